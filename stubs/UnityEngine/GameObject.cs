// Stand-in for UnityEngine (the Unity engine, not rebuilt): GameObject, a named, layered, tagged holder of
// components with a Transform; SetActive drives Awake/OnEnable/OnDisable through EngineLoop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly bool m_isAsset;   // built by a prefab factory for Resources.Load: never in the scene
        internal string m_prefabPath;       // the Resources path whose factory built this root
        bool m_activeSelf = true;
        readonly Transform m_transform;

        public GameObject(string name)
        {
            this.name = name;
            m_isAsset = EngineLoop.InAssetMode;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!m_isAsset) EngineLoop.Register(this, m_transform);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any integer is kept here; Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is kept here; Unity throws for a tag that is not defined in the project's tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) EngineLoop.ActiveChanged(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (m_destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                Debug.LogError("AddComponent: cannot add component of type '" + type + "' to " + name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (!m_isAsset)
            {
                EngineLoop.Register(null, c);
                EngineLoop.Sync(c);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        internal T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

        // Self and descendants, depth first; inactive objects only when includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(m_transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            var go = t.m_gameObject;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_components)
                if (!c.m_destroyed && c is T tc) list.Add(tc);
            foreach (var child in t.m_children.ToArray()) Collect(child, includeInactive, list);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        // Self, then ancestors (active objects only, as in Unity).
        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy) continue;
                object c = t.m_gameObject.GetComponent(typeof(T));
                if (c != null) return (T)c;
            }
            return default(T);
        }

        // ---- messages ----
        public void SendMessage(string methodName, SendMessageOptions options) { Deliver(methodName, null, false, options, false); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Deliver(methodName, value, value != null, options, false);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { Deliver(methodName, null, false, options, true); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Deliver(methodName, parameter, parameter != null, options, true);
        }

        void Deliver(string methodName, object arg, bool hasArg, SendMessageOptions options, bool children)
        {
            var targets = children ? GetComponentsInChildren<MonoBehaviour>() : (activeInHierarchy ? GetComponents<MonoBehaviour>() : new MonoBehaviour[0]);
            bool received = false;
            foreach (var mb in targets)
            {
                if (mb.m_destroyed) continue;
                MethodInfo m = EngineLoop.FindMethod(mb.GetType(), methodName, hasArg);
                if (m == null) continue;
                received = true;
                EngineLoop.Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
    }
}
