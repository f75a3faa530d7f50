// Stand-in for the engine's platform services (not the real engine): log, application, prefs, screen, JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", null);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", null);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", null);

        internal static void Write(LogType type, string condition, string stackTrace)
        {
            stackTrace ??= new System.Diagnostics.StackTrace(2, false).ToString();
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? condition : type + ": " + condition);
            Application.Raise(condition, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                {
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                }
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string identifier => "com.example.game";
        /// <summary>
        /// Only logs the URL here, whereas Unity opens it in the system browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static Dictionary<string, int> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(file)) : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        /// <summary>
        /// Each SetInt writes the whole file at once here, whereas Unity keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }
        public static void Save()
        {
            if (values != null)
            {
                File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
            }
        }
        internal static void ResetCache() { values = null; loadedFrom = null; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 750 by 1334 here, whereas Unity reports the current screen or window size.
        /// </summary>
        public static int width => 750;
        public static int height => 1334;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only the built-in layer names are known here, so a project's own layers give -1, whereas
        /// Unity returns their index.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class GUILayout
    {
        public static void Label(string text) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
        {
            m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3;
        }
    }
}
