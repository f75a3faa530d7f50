// Stand-in for the engine's player loop (not the real engine): messages, frames, coroutines, time, destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal const float step = 1f / 60f;
        internal static double now;
        public static float deltaTime => step;
        /// <summary>
        /// fixedDeltaTime equals deltaTime here, a fixed 1/60. In Unity, fixedDeltaTime defaults to
        /// 0.02 and deltaTime is the measured length of the last frame.
        /// </summary>
        public static float fixedDeltaTime => step;
        public static float time => (float)now;
        /// <summary>
        /// realtimeSinceStartup follows the simulated clock that RunFrames advances by one step per
        /// frame, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)now;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int frame;
        internal double until;
        internal object wait;
    }

    public static partial class EngineLoop
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Raised at the end of Reset() so stand-ins clear their static state.
        internal static event Action Resetting;

        public static void RunFrames(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.frameCount++;
                Time.now = Time.frameCount * (double)Time.step;
                for (bool any = true; any;)
                {
                    any = false;
                    foreach (Behaviour b in behaviours.ToArray())
                    {
                        if (!b.m_Started && b.m_Awoken && Live(b))
                        {
                            b.m_Started = true;
                            any = true;
                            Message(b, "Start");
                        }
                    }
                }
                // FixedUpdate is sent exactly once per simulated frame here, while Unity sends it
                // zero or more times per frame, depending on how much time has passed.
                Broadcast("FixedUpdate", null, true);
                Broadcast("Update", null, true);
                // Only FixedUpdate and Update are broadcast each frame, so LateUpdate never runs
                // here, unlike Unity, which sends it after Update every frame.
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (!c.endOfFrame && Ready(c))
                    {
                        Step(c);
                    }
                }
                foreach (Coroutine c in coroutines.FindAll(c => c.endOfFrame && c.frame <= Time.frameCount))
                {
                    if (Ready(c))
                    {
                        Step(c);
                    }
                }
                coroutines.RemoveAll(c => c.done);
                while (pendingDestroy.Count > 0)
                {
                    Object[] now = pendingDestroy.ToArray();
                    pendingDestroy.Clear();
                    foreach (Object o in now)
                    {
                        DestroyNow(o);
                    }
                }
            }
        }

        // Sends OnApplicationPause(paused) to the live behaviours, as when the app goes to or leaves the background.
        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused, false);

        public static void Reset()
        {
            foreach (GameObject g in gameObjects.ToArray())
            {
                if (!g.m_Destroyed && g.transform.m_Parent == null && !g.IsAsset)
                {
                    DestroyNow(g);
                }
            }
            foreach (ScriptableObject so in scriptables.ToArray())
            {
                DestroyNow(so);
            }
            gameObjects.Clear();
            behaviours.Clear();
            scriptables.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Time.frameCount = 0;
            Time.now = 0;
            PlayerPrefs.ResetCache();
            Resetting?.Invoke();
        }

        static bool Live(Behaviour b) => !b.m_Destroyed && b.m_Enabled && b.m_GameObject.activeInHierarchy && !b.m_GameObject.IsAsset;

        static void Broadcast(string message, object arg, bool startedOnly)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (Live(b) && (b.m_Started || !startedOnly))
                {
                    Message(b, message, arg);
                }
            }
        }

        // Awake (once, when first active in the scene), then OnEnable/OnDisable as the effective state changes.
        internal static void Refresh(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || go == null || !go.InScene)
            {
                return;
            }
            if (go.activeInHierarchy && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Message(b, "Awake");
            }
            bool want = !b.m_Destroyed && b.m_Enabled && go.activeInHierarchy;
            if (want != b.m_EnabledState && (b.m_Awoken || !want))
            {
                b.m_EnabledState = want;
                Message(b, want ? "OnEnable" : "OnDisable");
            }
            if (!go.activeInHierarchy && b is MonoBehaviour mb)
            {
                StopCoroutines(mb);
            }
        }

        internal static void Refresh(GameObject root)
        {
            var all = new List<GameObject>();
            root.Subtree(all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        Refresh(b);
                    }
                }
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if ((object)o != null && !o.m_Destroyed && !pendingDestroy.Contains(o))
            {
                pendingDestroy.Add(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.m_Destroyed)
            {
                return;
            }
            if (o is GameObject root)
            {
                var all = new List<GameObject>();
                root.Subtree(all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b && b.m_EnabledState)
                        {
                            b.m_EnabledState = false;
                            Message(b, "OnDisable");
                        }
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                    g.m_Destroyed = true;
                    gameObjects.Remove(g);
                }
                root.transform.SetParentRaw(null);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.m_EnabledState)
                {
                    b.m_EnabledState = false;
                    Message(b, "OnDisable");
                }
                DestroyComponent(c);
                c.m_GameObject.components.Remove(c);
            }
            else
            {
                if (o is ScriptableObject so && scriptables.Remove(so))
                {
                    Message(so, "OnDisable");
                    Message(so, "OnDestroy");
                }
                o.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.m_Awoken)
                {
                    Message(b, "OnDestroy");
                }
                behaviours.Remove(b);
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                }
            }
            c.m_Destroyed = true;
        }

        // Finds the most-derived declaration of a message, public or private, taking argCount arguments.
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        // Calls a message on target if it has one (with no argument or arg; for SendMessage either); exceptions are logged.
        internal static bool Message(Object target, string name, object arg = null, bool anyArity = false)
        {
            Type t = target.GetType();
            int n = arg != null ? 1 : 0;
            MethodInfo m = FindMethod(t, name, n) ?? (anyArity ? FindMethod(t, name, 1 - n) : null);
            if (m == null)
            {
                return false;
            }
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
            return true;
        }

        internal static void LogException(Exception e) => Debug.Write(LogType.Error, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner)
                {
                    c.done = true;
                }
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.done || c.owner.m_Destroyed)
            {
                c.done = true;
                return false;
            }
            if (Time.frameCount < c.frame || Time.now + 1e-9 < c.until)
            {
                return false;
            }
            switch (c.wait)
            {
                case CustomYieldInstruction k: return !k.keepWaiting;
                case AsyncOperation a: return a.isDone;
                case Coroutine n: return n.done;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                foreach (Coroutine w in coroutines.FindAll(w => w.wait == c && !w.done))
                {
                    w.wait = null;
                    if (Ready(w))
                    {
                        Step(w);
                    }
                }
                return;
            }
            object y = c.routine.Current;
            c.frame = Time.frameCount + 1;
            c.until = 0;
            c.wait = null;
            c.endOfFrame = y is WaitForEndOfFrame;
            if (c.endOfFrame)
            {
                c.frame = Time.frameCount;
            }
            else if (y is WaitForSeconds w)
            {
                c.until = Time.now + w.seconds;
            }
            else if (y is CustomYieldInstruction || y is AsyncOperation || y is Coroutine)
            {
                c.wait = y;
            }
            else if (y is IEnumerator nested)
            {
                c.wait = StartCoroutine(c.owner, nested);
            }
        }
    }
}
