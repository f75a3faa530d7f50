// Stand-in for the engine's object model (not the real engine): Object, components, behaviours, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c ? c.m_GameObject?.m_Name : m_Name; }
            set
            {
                if (this is Component c)
                {
                    c.m_GameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && m_Destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        protected internal virtual Object CloneObject() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj);
        /// <summary>
        /// DontDestroyOnLoad does nothing in this stub, so the object stays an ordinary scene
        /// object and EngineLoop.Reset destroys it. Unity moves it to a scene that survives scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject g in EngineLoop.gameObjects.ToArray())
            {
                if (g.InScene && g.activeInHierarchy)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is T t && !c.m_Destroyed)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            foreach (ScriptableObject so in EngineLoop.scriptables)
            {
                if (so is T t && !so.m_Destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original) => Clone(original, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent);
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

        static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A ScriptableObject or other non-GameObject is copied with MemberwiseClone, so
                // reference fields such as lists and arrays stay shared with the original, unlike
                // Unity, which deep-copies the serialised fields.
                Object o = original.CloneObject();
                o.m_Name = original.name + "(Clone)";
                if (o is ScriptableObject so)
                {
                    EngineLoop.scriptables.Add(so);
                }
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<Component>();
            GameObject copy = CopyTree(src, map, pairs);
            copy.m_Name = src.m_Name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParentRaw(parent);
            }
            else
            {
                copy.transform.localPosition = src.transform.position;
                copy.transform.localRotation = src.transform.rotation;
            }
            foreach (Component c in pairs)
            {
                CopyFields(c, map[c], c.GetType(), map);
            }
            EngineLoop.Refresh(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            var dst = new GameObject(src.m_Name, src.transform is RectTransform, false);
            dst.m_Active = src.m_Active;
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.transform.CopyFrom(src.transform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = dst;
                dst.components.Add(n);
                if (n is Behaviour b)
                {
                    b.m_Enabled = ((Behaviour)c).m_Enabled;
                    EngineLoop.behaviours.Add(b);
                }
                map[c] = n;
                pairs.Add(c);
            }
            foreach (Transform child in src.transform.children)
            {
                CopyTree(child.gameObject, map, pairs).transform.SetParentRaw(dst.transform);
            }
            return dst;
        }

        // Copies what the engine serialises: public and [SerializeField] fields of serialisable types.
        static void CopyFields(object src, object dst, Type t, Dictionary<object, object> map)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialisable(f.FieldType))
                    {
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
                    }
                }
            }
        }

        static bool Serialisable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Arrays and lists whose elements are themselves arrays or lists pass these checks,
            // while Unity's serialiser does not serialise such nested collections.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serialisable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serialisable(t.GetGenericArguments()[0]);
            }
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null array, list or [Serializable] class field stays null in the copy here,
            // whereas Unity's serialiser turns it into an empty array or list or a new default
            // instance.
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object m) ? m : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.Assembly == typeof(Object).Assembly && t.IsValueType)
            {
                return v;
            }
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                {
                    r.Add(CopyValue(e, map));
                }
                return r;
            }
            object copy = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, t, map);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken, m_Started, m_EnabledState;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    EngineLoop.Refresh(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.m_Name = "";
            EngineLoop.scriptables.Add(so);
            EngineLoop.Message(so, "Awake");
            EngineLoop.Message(so, "OnEnable");
            return so;
        }
    }
}
