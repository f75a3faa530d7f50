// The project's event hub: events by id to subscribed callbacks, and per-type plugins.
using System;
using System.Collections.Generic;

/// <summary>
/// Returning true consumes the event: SendEvent stops, and later subscribers of that id are not
/// called.
/// </summary>
public delegate bool EventCallback(IEvent evt);

/// <summary>
/// Args is an untyped payload that receivers cast, as GameMain casts the Args of the -50100 event
/// to CmdEvent.ReportScoreArgs.
/// </summary>
public class IEvent
{
    public int Id { get; private set; }
    public object Args { get; private set; }

    public IEvent(int id, object args = null)
    {
        Id = id;
        Args = args;
    }
}

public enum GameEventID
{
    EventRestartGame
}

public static class EventId
{
    public const int MtgNativeLoaded = -80001;
    public const int RewardCanShow = -80002;
}

public static class CmdEvent
{
    public class GameSignalArgs { public GameConst.GameState Signal; }
    public class GameResultArgs { public bool Result; }
    public class LevelInfoUpdateArgs { public bool Result; }
    public class GameScoreArgs { public int Score; }
    public class ReportScoreArgs { public string Board; public long Score; }
    public class MtgNativeLoadedArgs { public string Content; }
}

public class GameEngine : ScriptableSingleton<GameEngine>
{
    /// <summary>
    /// Each id's list is kept in subscription order and is never removed, even when emptied.
    /// </summary>
    private readonly Dictionary<int, List<EventCallback>> callbacks = new Dictionary<int, List<EventCallback>>();
    private readonly Dictionary<Type, object> plugins = new Dictionary<Type, object>();

    // Calls the id's callbacks in subscription order until one returns true; a callback removed
    // meanwhile is skipped, one added meanwhile waits for the next event.
    public void SendEvent(IEvent evt)
    {
        List<EventCallback> list;
        // A null event, or an id nobody subscribed to, is dropped silently.
        if (evt == null || !callbacks.TryGetValue(evt.Id, out list))
        {
            return;
        }
        foreach (EventCallback cb in list.ToArray())
        {
            if (list.Contains(cb) && cb(evt))
            {
                return;
            }
        }
    }

    public void Subscribe(int id, EventCallback cb)
    {
        List<EventCallback> list;
        if (!callbacks.TryGetValue(id, out list))
        {
            // The same callback may be added twice and then runs twice per event; Unsubscribe
            // removes only one copy, the earliest.
            callbacks[id] = list = new List<EventCallback>();
        }
        list.Add(cb);
    }

    public void Unsubscribe(int id, EventCallback cb)
    {
        List<EventCallback> list;
        if (callbacks.TryGetValue(id, out list))
        {
            list.Remove(cb);
        }
    }

    /// <summary>
    /// Creates one T per type on the first query and returns that same instance afterwards, so all
    /// callers share its state.
    /// </summary>
    public T QueryPlugin<T>() where T : class, new()
    {
        object plugin;
        if (!plugins.TryGetValue(typeof(T), out plugin))
        {
            plugins[typeof(T)] = plugin = new T();
        }
        return (T)plugin;
    }
}
