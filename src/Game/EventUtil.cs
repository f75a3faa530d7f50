// Analytics events; with no analytics service they are logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class EventUtil
{
    public static void CheckEvent(string name, Dictionary<string, string> args = null)
    {
        string text = args == null ? string.Empty : " " + string.Join(", ", args.Select(p => p.Key + "=" + p.Value));
        Debug.Log("Event: " + name + text);
    }
}
