// Stand-in for the engine's asset loading (not the real engine): bundles are folders of plain files, prefabs a text format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }

        public string text
        {
            get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8).ReadToEnd(); }
        }
    }

    public class AssetBundle : Object
    {
        private string dir;
        private string tempDir;
        private readonly AssetCache cache = new AssetCache();

        public static AssetBundle LoadFromFile(string path)
        {
            // Here a bundle is an existing directory, and its folder name becomes the bundle name;
            // Unity instead reads a built bundle file, and both give null when loading fails.
            return Directory.Exists(path) ? new AssetBundle { dir = path, name = Path.GetFileName(path) } : null;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            string temp = Path.Combine(Path.GetTempPath(), "bundle-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The bytes must be a zip archive here, unpacked to a fresh temp folder; a bad
                // archive gives null with that folder removed, and a lone top folder with no loose
                // files becomes the bundle root, so an archive holding only Level1/ makes a bundle
                // named Level1.
                ZipFile.ExtractToDirectory(new MemoryStream(binary), temp);
            }
            catch (Exception)
            {
                if (Directory.Exists(temp))
                {
                    Directory.Delete(temp, true);
                }
                return null;
            }
            string dir = temp;
            string[] subs = Directory.GetDirectories(dir);
            if (subs.Length == 1 && Directory.GetFiles(dir).Length == 0)
            {
                dir = subs[0];
            }
            return new AssetBundle { dir = dir, tempDir = temp, name = Path.GetFileName(dir) };
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return dir == null ? null : (T)cache.Load(dir, name, typeof(T));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                // Unity destroys every object loaded from the bundle, but here only prefab objects
                // go through Destroy; other assets are just flagged destroyed.
                foreach (Object o in cache.Values.ToList())
                {
                    if (o is GameObject)
                    {
                        Destroy(o);
                    }
                    else
                    {
                        o.m_Destroyed = true;
                    }
                }
            }
            cache.Clear();
            AssetCache.All.Remove(cache);
            dir = null;
            if (tempDir != null && Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, true);
            }
            m_Destroyed = true;
        }
    }

    public static class Resources
    {
        private static readonly AssetCache cache = new AssetCache();

        public static T Load<T>(string path) where T : Object
        {
            // Files are looked up under dataPath/Resources by an extension chosen from the type
            // (.prefab, .wav, .png, .mat); a TextAsset takes the ordinally first file whose name,
            // with or without extension, matches. Unity finds any supported file whatever its
            // extension.
            return (T)cache.Load(Path.Combine(Application.dataPath, "Resources"), path, typeof(T));
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (AssetCache c in AssetCache.All)
            {
                foreach (var kv in c.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).ToList())
                {
                    c.Remove(kv.Key);
                }
            }
        }
    }

    // Loaded assets of one source by (name, type), so a second load returns the same object.
    internal class AssetCache : Dictionary<(string, Type), Object>
    {
        internal static readonly List<AssetCache> All = new List<AssetCache>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static AssetCache()
        {
            EngineLoop.Resetting += () => All.ForEach(c => c.Clear());
        }

        internal AssetCache()
        {
            All.Add(this);
        }

        internal Object Load(string dir, string path, Type type)
        {
            Object asset;
            if (TryGetValue((path, type), out asset) && asset != null)
            {
                return asset;
            }
            string name = Path.GetFileName(path);
            string folder = Path.Combine(dir, Path.GetDirectoryName(path) ?? "");
            string ext = type == typeof(GameObject) ? ".prefab" : type == typeof(AudioClip) ? ".wav"
                : type == typeof(Sprite) ? ".png" : type == typeof(Material) ? ".mat" : null;
            string file = null;
            if (ext != null)
            {
                file = Path.Combine(folder, name + ext);
            }
            else if (type == typeof(TextAsset) && Directory.Exists(folder))
            {
                file = Directory.GetFiles(folder).Where(f => Path.GetFileName(f) == name
                    || Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            }
            if (file == null || !File.Exists(file))
            {
                return null;
            }
            if (type == typeof(TextAsset))
            {
                asset = new TextAsset { bytes = File.ReadAllBytes(file) };
            }
            else if (type == typeof(AudioClip))
            {
                asset = new AudioClip { length = WavLength(File.ReadAllBytes(file)) };
            }
            else if (type == typeof(Sprite))
            {
                asset = new Sprite();
            }
            else if (type == typeof(Material))
            {
                asset = new Material(name);
            }
            else
            {
                asset = LoadPrefab(File.ReadAllLines(file));
            }
            if (asset == null)
            {
                return null;
            }
            if (!(asset is GameObject))
            {
                asset.name = name;
            }
            this[(path, type)] = asset;
            return asset;
        }

        // Seconds of sound in a RIFF wave file: the data chunk's size over the fmt chunk's byte rate.
        private static float WavLength(byte[] b)
        {
            int byteRate = 0;
            long data = 0;
            for (int i = 12; i + 8 <= b.Length; )
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt " && i + 20 <= b.Length)
                {
                    byteRate = BitConverter.ToInt32(b, i + 16);
                }
                else if (id == "data")
                {
                    data = size;
                }
                i += 8 + size + (size & 1);
            }
            return byteRate > 0 ? (float)data / byteRate : 0f;
        }

        /// <summary>
        /// Prefabs here are indented text, not Unity's serialized YAML: two spaces per level, and
        /// each line is a name optionally followed by a colon and words that name components, set
        /// members such as Text.text="Hi there", or say inactive. A second line at depth zero ends
        /// the prefab, so only the first root is built.
        /// </summary>
        private static GameObject LoadPrefab(string[] lines)
        {
            var stack = new List<GameObject>();
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                if (stack.Count == 0 ? depth != 0 : depth > stack.Count)
                {
                    throw new InvalidDataException("Bad prefab indent: " + line);
                }
                if (depth == 0 && stack.Count > 0)
                {
                    break;
                }
                string text = line.Trim();
                int colon = text.IndexOf(':');
                GameObject go = GameObject.CreateAsset(colon < 0 ? text : text.Substring(0, colon).Trim());
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth > 0)
                {
                    go.transform.SetParent(stack[depth - 1].transform, false);
                }
                stack.Add(go);
                if (colon >= 0)
                {
                    Build(go, Words(text.Substring(colon + 1)));
                }
            }
            return stack.Count > 0 ? stack[0] : null;
        }

        private static List<string> Words(string s)
        {
            var words = new List<string>();
            var w = new StringBuilder();
            bool quoted = false;
            foreach (char c in s + " ")
            {
                if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ' ' && !quoted)
                {
                    if (w.Length > 0)
                    {
                        words.Add(w.ToString());
                    }
                    w.Clear();
                }
                else
                {
                    w.Append(c);
                }
            }
            return words;
        }

        private static void Build(GameObject go, List<string> words)
        {
            bool inactive = false;
            var sets = new List<string>();
            foreach (string w in words.OrderBy(w => w == "RectTransform" ? 0 : 1))
            {
                if (w == "inactive")
                {
                    inactive = true;
                }
                else if (w.Contains('='))
                {
                    sets.Add(w);
                }
                else
                {
                    GetOrAdd(go, w, true);
                }
            }
            foreach (string w in sets)
            {
                int eq = w.IndexOf('='), dot = w.IndexOf('.');
                Component c = dot > 0 && dot < eq ? GetOrAdd(go, w.Substring(0, dot), false) : null;
                if (c == null)
                {
                    Debug.LogError("Prefab " + go.name + ": cannot set " + w);
                    continue;
                }
                SetMember(c, w.Substring(dot + 1, eq - dot - 1), w.Substring(eq + 1));
            }
            if (inactive)
            {
                go.SetActive(false);
            }
        }

        // The named component of go, added when missing (or always, for a listed type).
        private static Component GetOrAdd(GameObject go, string typeName, bool listed)
        {
            Type t = FindType(typeName);
            if (t == null)
            {
                Debug.LogError("Prefab " + go.name + ": no component type " + typeName);
                return null;
            }
            Component c = go.GetComponent(t);
            if (c != null && (!listed || t == typeof(Transform) || t == typeof(RectTransform)))
            {
                return c;
            }
            return t == typeof(Transform) ? go.transform : go.AddComponent(t);
        }

        private static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t))
            {
                return t;
            }
            Func<Assembly, Type> find = a =>
            {
                Type[] all;
                try
                {
                    all = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types;
                }
                catch (Exception)
                {
                    return null;
                }
                return all.FirstOrDefault(x => x != null && x.Name == name && !x.IsAbstract
                    && typeof(Component).IsAssignableFrom(x));
            };
            t = find(typeof(AssetCache).Assembly)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(find).FirstOrDefault(x => x != null);
            if (t == null)
            {
                try
                {
                    t = find(Assembly.Load("Game"));
                }
                catch (Exception)
                {
                }
            }
            if (t != null)
            {
                types[name] = t;
            }
            return t;
        }

        private static void SetMember(object target, string member, string value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, flags);
                if (f != null)
                {
                    f.SetValue(target, Parse(f.FieldType, value));
                    return;
                }
                PropertyInfo p = t.GetProperty(member, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Parse(p.PropertyType, value));
                    return;
                }
            }
            Debug.LogError("Prefab: " + target.GetType().Name + " has no member " + member);
        }

        private static object Parse(Type type, string value)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(value, type, inv);
            }
            object[] nums = value.Split(',').Select(n => (object)float.Parse(n, inv)).ToArray();
            ConstructorInfo ctor = type.GetConstructor(Enumerable.Repeat(typeof(float), nums.Length).ToArray());
            if (ctor == null)
            {
                throw new InvalidDataException("Prefab: cannot make a " + type.Name + " of " + value);
            }
            return ctor.Invoke(nums);
        }
    }
}
