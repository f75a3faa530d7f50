// Stand-in for the engine's GameObject and Transform (not the real engine): hierarchy, components, activation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        readonly bool asset;
        Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool rect, bool asset)
        {
            m_Name = name;
            this.asset = asset;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            EngineLoop.gameObjects.Add(this);
        }

        // A prefab root: not in the scene, nor is anything under it.
        internal static GameObject CreateAsset(string name) => new GameObject(name, false, true);

        internal bool IsAsset => asset || (m_Transform.m_Parent != null && m_Transform.m_Parent.m_GameObject.IsAsset);
        internal bool InScene => !m_Destroyed && !IsAsset;

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active != value)
            {
                m_Active = value;
                EngineLoop.Refresh(this);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineLoop.gameObjects)
            {
                // Only an exact name is matched here, so a path like Canvas/Button finds nothing,
                // while Unity walks such a path through the hierarchy.
                if (g.m_Name == name && g.InScene && g.activeInHierarchy)
                {
                    return g;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add " + type + " to " + m_Name);
                return null;
            }
            if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
            {
                ReplaceTransform(new RectTransform());
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return m_Transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (req != null && !req.IsAbstract && GetComponent(req) == null)
                    {
                        AddComponent(req);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            if (c is Behaviour b)
            {
                EngineLoop.behaviours.Add(b);
                EngineLoop.Refresh(b);
            }
            return c;
        }

        void ReplaceTransform(Transform rt)
        {
            Transform old = m_Transform;
            rt.m_GameObject = this;
            rt.CopyFrom(old);
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            }
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children)
            {
                child.m_Parent = rt;
            }
            old.children.Clear();
            old.m_Destroyed = true;
            components[components.IndexOf(old)] = rt;
            m_Transform = rt;
        }

        public T GetComponent<T>()
        {
            T[] all = GetComponents<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !g.activeInHierarchy)
            {
                return;
            }
            found.AddRange(g.GetComponents<T>());
            foreach (Transform child in g.m_Transform.children)
            {
                Collect(child.m_GameObject, includeInactive, found);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is Behaviour && !c.m_Destroyed)
                    {
                        EngineLoop.Message(c, methodName, value, true);
                    }
                }
            }
        }

        internal void Subtree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in m_Transform.children)
            {
                child.m_GameObject.Subtree(list);
            }
        }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Scales multiply per axis here, ignoring parent rotation; Unity's lossyScale folds
        /// rotation into an approximation, so the two differ under rotated, non-uniformly scaled
        /// parents.
        /// </summary>
        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : m_Parent.rotation.Inverse() * value; }
        }
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, localPosition); }
            set
            {
                if (m_Parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 v = m_Parent.rotation.Inverse() * (value - m_Parent.position), s = m_Parent.lossyScale;
                localPosition = new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
            }
        }
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            EngineLoop.Refresh(m_GameObject);
        }

        internal void SetParentRaw(Transform parent)
        {
            m_Parent?.children.Remove(this);
            m_Parent = parent;
            parent?.children.Add(this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetAsFirstSibling() => Move(0);
        public void SetAsLastSibling() => Move(-1);

        void Move(int index)
        {
            // A root transform stays where it is here; Unity would move it among the scene's root
            // objects.
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
                m_Parent.children.Insert(index < 0 ? m_Parent.children.Count : index, this);
            }
        }

        internal virtual void CopyFrom(Transform s)
        {
            localPosition = s.localPosition;
            localRotation = s.localRotation;
            localScale = s.localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        internal override void CopyFrom(Transform s)
        {
            base.CopyFrom(s);
            if (s is RectTransform r)
            {
                anchoredPosition = r.anchoredPosition;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
            }
        }
    }
}
