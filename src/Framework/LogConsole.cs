// The project's in-game log console: the lines logged since it woke, listed while show is on.
using System.Collections.Generic;
using UnityEngine;

public class LogConsole : MonoBehaviour
{
    public bool show;
    private readonly List<string> lines = new List<string>();

    private void Awake()
    {
        Application.logMessageReceived += OnLog;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= OnLog;
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        lines.Add(condition);
    }

    private void OnGUI()
    {
        if (!show)
        {
            return;
        }
        foreach (string line in lines)
        {
            GUILayout.Label(line);
        }
    }
}
