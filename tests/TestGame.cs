using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, each test in a fresh engine and its own data folder.
/// </summary>
public static class TestGame
{
    public static readonly List<string> Log = new List<string>();

    static TestGame()
    {
        Application.logMessageReceived += (condition, stackTrace, type) => Log.Add(condition);
    }

    /// <summary>
    /// A fresh engine with its own GAME_DATA_PATH; the data folder is kept when dataPath is given
    /// (a restart).
    /// </summary>
    public static string Reset(string dataPath = null)
    {
        EngineLoop.Reset();
        dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("GAME_URL_MAP", null);
        EngineLoop.Reset();
        Log.Clear();
        return dataPath;
    }

    /// <summary>
    /// Starts the scene; unless asked is false, a consent answer (yes) is stored first when none is.
    /// </summary>
    public static string Start(string dataPath = null, bool asked = true)
    {
        dataPath = Reset(dataPath);
        if (asked && !PlayerPrefs.HasKey("GDPR_SET"))
        {
            PlayerPrefs.SetInt("GDPR_SET", 1);
        }
        PlayerHost.BuildScene();
        EngineLoop.RunFrames(2);
        return dataPath;
    }

    public static void Wait(float seconds)
    {
        EngineLoop.RunFrames((int)Math.Round(seconds * 60) + 1);
    }

    public static void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active " + name);
        EngineLoop.Click(go);
        EngineLoop.RunFrames(1);
    }

    public static void Send(int id, object args = null)
    {
        GameEngine.GetSingleton().SendEvent(new IEvent(id, args));
        EngineLoop.RunFrames(1);
    }

    public static GameObject Child(string widget, string child)
    {
        return UISystem.GetSingleton().getWidgetByKey<IUIWidget>(widget).Child[child];
    }

    public static string TextOf(string widget, string child)
    {
        return Child(widget, child).GetComponentsInChildren<UnityEngine.UI.Text>(true)[0].text;
    }
}
