// The project's UI widget base (named children, texts, buttons, events, visibility) and the plugin tracking widgets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Child, filled by Install, maps names to objects and is what every name-based helper here looks
/// up. texts remembers each SetText call so RefreshText can redo the Lang lookups, and events
/// records engine subscriptions so UnsubscribeEvents can undo them.
/// </summary>
public class IUIWidget : MonoBehaviour
{
    public delegate void CBLoadWidgetDone<T>(T widget);

    [NonSerialized]
    public Dictionary<string, GameObject> Child = new Dictionary<string, GameObject>();
    private readonly Dictionary<string, KeyValuePair<string, string[]>> texts = new Dictionary<string, KeyValuePair<string, string[]>>();
    private readonly List<KeyValuePair<int, EventCallback>> events = new List<KeyValuePair<int, EventCallback>>();

    public virtual bool CanShowingTop { get { return true; } }
    public virtual bool CanShowingBehind { get { return true; } }

    // The first object of each name; ScriptHelp.GetAllChild skips inactive objects, so those come after.
    public void Install(params string[] names)
    {
        HashSet<string> wanted = new HashSet<string>(names);
        // Duplicate names keep the first match. A name found nowhere stays absent: Show and
        // SetText then skip it quietly, while AddButtonOnClick and IUIBox.RegisterClickEvent
        // throw.
        foreach (Transform t in ScriptHelp.GetAllChild(gameObject).Concat(GetComponentsInChildren<Transform>(true)))
        {
            if (wanted.Contains(t.name) && !Child.ContainsKey(t.name))
            {
                Child[t.name] = t.gameObject;
            }
        }
    }

    public void Show(string name, bool show)
    {
        GameObject go;
        if (Child.TryGetValue(name, out go))
        {
            go.SetActive(show);
        }
    }

    public void SetText(string name, string text, params string[] replaces)
    {
        // Stored even when the child is not installed, so a later RefreshText still applies it
        // once Install has found that child.
        texts[name] = new KeyValuePair<string, string[]>(text, replaces);
        ApplyText(name, text, replaces);
    }

    public void RefreshText()
    {
        foreach (KeyValuePair<string, KeyValuePair<string, string[]>> t in texts)
        {
            ApplyText(t.Key, t.Value.Key, t.Value.Value);
        }
    }

    private void ApplyText(string name, string text, string[] replaces)
    {
        GameObject go;
        if (Child.TryGetValue(name, out go))
        {
            // Inactive labels count too, and only the first label under the child gets the text.
            Text[] labels = go.GetComponentsInChildren<Text>(true);
            if (labels.Length > 0)
            {
                labels[0].text = Lang.GetSingleton().GetText(text, replaces);
            }
        }
    }

    public void AddButtonOnClick(string name, UnityAction action)
    {
        // Throws if the name is not installed or the object has no Button; listeners accumulate on
        // repeated calls.
        Child[name].GetComponent<Button>().onClick.AddListener(action);
    }

    public void SubscribeEvent(int id, EventCallback cb)
    {
        GameEngine.GetSingleton().Subscribe(id, cb);
        events.Add(new KeyValuePair<int, EventCallback>(id, cb));
    }

    internal void UnsubscribeEvents()
    {
        foreach (KeyValuePair<int, EventCallback> e in events)
        {
            GameEngine.GetSingleton().Unsubscribe(e.Key, e.Value);
        }
        events.Clear();
    }

    public void CloseSelf()
    {
        // Unloads by this GameObject's name, so the widget must be loaded in UISystem under that
        // same name.
        UISystem.GetSingleton().UnloadWidget(name);
    }

    public CanvasGroup AddCanvasGroup()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        return group != null ? group : gameObject.AddComponent<CanvasGroup>();
    }

    public void SetVisible(bool visible)
    {
        CanvasGroup group = AddCanvasGroup();
        // Hiding through the CanvasGroup leaves the object active: it stops drawing and stops
        // taking clicks, and GetVisible reads the alpha back.
        group.alpha = visible ? 1f : 0f;
        group.interactable = visible;
        group.blocksRaycasts = visible;
        if (visible)
        {
            SetVisible();
        }
    }

    public virtual void SetVisible()
    {
    }

    public bool GetVisible()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        // A widget without a CanvasGroup counts as visible.
        return group == null || group.alpha > 0f;
    }

    public void ShowingTop()
    {
        // Runs the same hook as SetVisible(true) without touching the CanvasGroup.
        SetVisible();
    }

    public void ShowingBehind()
    {
        OnShowingBehind();
    }

    public virtual void OnShowingBehind()
    {
    }

    public virtual bool IsShowByQueue()
    {
        return false;
    }

    public IEnumerator PlayAwakeAnim()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            // Only sets the trigger; the coroutine ends at once instead of waiting for the
            // animation.
            animator.SetTrigger("Awake");
        }
        yield break;
    }

    public void RemoveFullScreenBg(bool destroy)
    {
        Transform bg = transform.Find("FullScreenBg");
        if (bg == null)
        {
            return;
        }
        if (destroy)
        {
            Destroy(bg.gameObject);
        }
        else
        {
            bg.gameObject.SetActive(false);
        }
    }
}

public class IUIPlugin
{
    /// <summary>
    /// Registering a name again replaces the old widget without unsubscribing its events.
    /// </summary>
    private readonly Dictionary<string, IUIWidget> observers = new Dictionary<string, IUIWidget>();

    public void RegisterObserver(string name, IUIWidget widget)
    {
        observers[name] = widget;
    }

    public void UnregisterObserver(string name)
    {
        IUIWidget widget;
        if (observers.TryGetValue(name, out widget))
        {
            observers.Remove(name);
            // ReferenceEquals skips Unity's null override, so a destroyed widget still has its
            // engine subscriptions removed.
            if (!ReferenceEquals(widget, null))
            {
                widget.UnsubscribeEvents();
            }
        }
    }
}
