// Stand-in for UnityEngine (the Unity engine, not rebuilt): UnityEngine.Object, the base of every engine object,
// with Unity's "fake null" (a destroyed object compares equal to null and converts to false), Instantiate of
// registered prefabs, Destroy and FindObjectOfType. The work is done by EngineLoop and Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        string m_name;
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name ?? ""; }
            set { m_name = value; }
        }


        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsDead(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static implicit operator bool(Object o) { return !IsDead(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool aDead = IsDead(a), bDead = IsDead(b);
            if (aDead || bDead) return aDead && bDead;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && IsDead(this);
        }

        public override int GetHashCode() { return m_id; }

        // ---- Instantiate: rebuilds the prefab from its registered factory (see Resources.RegisterPrefab) ----
        public static Object Instantiate(Object original) { return Resources.Clone(original, false, default(Vector3), default(Quaternion)); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Resources.Clone(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Resources.Clone(original, false, default(Vector3), default(Quaternion)); }

        // ---- Destroy: Destroy waits for the end of the frame (or t seconds), DestroyImmediate acts now ----
        public static void Destroy(Object obj) { EngineLoop.ScheduleDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineLoop.ScheduleDestroy(obj, t); }
        public static void DestroyObject(Object obj) { EngineLoop.ScheduleDestroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { EngineLoop.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

        /// <summary>
        /// The body is empty: Unity keeps the target through scene loads, but this stub does
        /// nothing with it.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- Find: live scene objects that are active in hierarchy (templates are not in the scene) ----
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (var go in EngineLoop.SceneObjects)
                    if (!go.m_destroyed && go.activeInHierarchy) found.Add(go);
            }
            else
            {
                foreach (var c in EngineLoop.SceneComponents)
                    if (!c.m_destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) found.Add(c);
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    // AddComponent adds the required components first, as Unity does.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Unity also has constructors taking two and three required types; this stub takes only
        /// one.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
