/*
 * Runs the game as a console program. BuildScene creates the cameras, the Map object and a
 * GameMain. One EngineLoop frame lets GameMain start and open its widgets, and Screen prints the
 * UISystem stack as text. Commands from standard input then drive the loop: click passes a named
 * object to EngineLoop.Click, wait runs frames for a span of seconds, and quit or the end of input
 * stops. After every command, including an unknown one, one more frame runs and the screen is
 * printed again.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the start: builds the scene the engine would load, runs its frames and
/// prints the screen as text.
/// </summary>
public static class PlayerHost
{
    public static void BuildScene()
    {
        GameObject mainCamera = new GameObject("Main Camera");
        // The tag lets Camera.main find this camera, which PlayerCube.GetPlayerCameraPos relies
        // on.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        // Tilted for the isometric view of the maps.
        mainCamera.transform.rotation = Quaternion.Euler(30, 45, 0);
        new GameObject("UICamera").AddComponent<Camera>();
        new GameObject("Map");
        new GameObject("GameMain").AddComponent<GameMain>();
    }

    /// <summary>
    /// The UISystem stack, bottom first, with each widget's active children and their texts.
    /// </summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (UISystem.UISystemData data in UISystem.GetSingleton().WidgetList)
        {
            IUIWidget widget = data.Widget;
            sb.AppendLine(data.Name + (widget.GetVisible() && widget.gameObject.activeInHierarchy ? "" : " (hidden)"));
            // Skips entries whose object is null, the widget's own root and inactive children, so
            // only shown parts are listed.
            foreach (var child in widget.Child.Where(c => c.Value != null && c.Value != widget.gameObject && c.Value.activeInHierarchy))
            {
                Text text = child.Value.GetComponentInChildren<Text>();
                sb.AppendLine("  " + child.Key + (text != null ? ": " + text.text : ""));
            }
        }
        return sb.ToString();
    }

    public static void Main()
    {
        BuildScene();
        EngineLoop.RunFrames(1);
        Console.Write(Screen());
        Console.WriteLine("Commands: click NAME, wait SECONDS, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A count of 2 keeps the rest of the line as one word, so "click Btn Start" looks for
            // an object named "Btn Start".
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            if (words[0] == "click" && words.Length == 2)
            {
                GameObject target = GameObject.Find(words[1]);
                if (target != null)
                {
                    EngineLoop.Click(target);
                }
                else
                {
                    Console.WriteLine("no active object named " + words[1]);
                }
            }
            else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out float seconds))
            {
                // Seconds become fixed steps: with a fixedDeltaTime of 0.02, "wait 1" runs 50
                // frames.
                EngineLoop.RunFrames((int)Math.Round(seconds / Time.fixedDeltaTime));
            }
            else
            {
                Console.WriteLine("unknown command: " + line);
            }
            EngineLoop.RunFrames(1);
            Console.Write(Screen());
        }
    }
}
