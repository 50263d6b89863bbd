// Stand-in for UnityEngine (the Unity engine, not rebuilt): the player loop. Not a Unity API: the host and the
// tests drive it. It keeps the scene (every live GameObject and component in creation order), sends the Unity
// messages (found by name, any visibility, most-derived type first), runs frames, coroutines and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Component> s_pendingAwake = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> s_pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static int s_loadDepth, s_assetDepth;

        // Exceptions thrown by game code inside messages and coroutines (logged and swallowed, as Unity does).
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static List<GameObject> SceneObjects { get { return s_objects; } }
        internal static List<Component> SceneComponents { get { return s_components; } }
        internal static bool InAssetMode { get { return s_assetDepth > 0; } }
        internal static void BeginAsset() { s_assetDepth++; }
        internal static void EndAsset() { s_assetDepth--; }

        internal static void Register(GameObject go, Component c)
        {
            if (!ReferenceEquals(go, null)) s_objects.Add(go);
            s_components.Add(c);
        }

        // ---- loading: Awake/OnEnable of what is created in between wait for the outermost EndLoad ----
        public static void BeginLoad() { s_loadDepth++; }

        public static void EndLoad()
        {
            if (s_loadDepth == 0) throw new InvalidOperationException("EngineLoop.EndLoad without BeginLoad");
            if (--s_loadDepth > 0) return;
            while (s_pendingAwake.Count > 0)
            {
                var batch = s_pendingAwake.ToArray();
                s_pendingAwake.Clear();
                foreach (var c in batch)
                {
                    c.m_pending = false;
                    Sync(c);
                }
            }
        }

        // Brings a component's messages in line with its state: Awake once when first active in hierarchy,
        // OnEnable/OnDisable as (enabled && active) changes; deactivation stops its coroutines.
        internal static void Sync(Component c)
        {
            var go = c.m_gameObject;
            if (c.m_destroyed || go.m_isAsset) return;
            var b = c as Behaviour;
            if (!go.activeInHierarchy)
            {
                if (b != null && b.m_on)
                {
                    b.m_on = false;
                    Message(c, "OnDisable");
                }
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                return;
            }
            if (!c.m_awoken)
            {
                if (s_loadDepth > 0)
                {
                    if (!c.m_pending) { c.m_pending = true; s_pendingAwake.Add(c); }
                    return;
                }
                c.m_awoken = true;
                Message(c, "Awake");
                if (c.m_destroyed || !go.activeInHierarchy) return;
            }
            if (b == null) return;
            if (b.enabled && !b.m_on)
            {
                b.m_on = true;
                Message(c, "OnEnable");
            }
            else if (!b.enabled && b.m_on)
            {
                b.m_on = false;
                Message(c, "OnDisable");
            }
        }

        // A GameObject's activeInHierarchy flipped: sync every component below it whose state flipped too.
        internal static void ActiveChanged(GameObject go)
        {
            var list = new List<Component>();
            CollectComponents(go.transform, list, true);
            foreach (var c in list) Sync(c);
        }

        static void CollectComponents(Transform t, List<Component> list, bool isRoot)
        {
            if (!isRoot && !t.m_gameObject.activeSelf) return;
            list.AddRange(t.m_gameObject.m_components);
            foreach (var child in t.m_children) CollectComponents(child, list, false);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in s_coroutines)
                if (ReferenceEquals(co.m_owner, mb)) co.Stop();
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (s_methods.TryGetValue(key, out var found)) return found;
            MethodInfo best = null, fallback = null;
            for (var t = type; t != null && best == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0)) { best = m; break; }
                    if (n <= 1 && fallback == null) fallback = m;
                }
            }
            return s_methods[key] = best ?? fallback;
        }

        internal static void Call(Component target, MethodInfo m, object[] args)
        {
            int n = m.GetParameters().Length;
            object[] a = n == 0 ? null : (args ?? new object[n]);
            try
            {
                object result = m.Invoke(target, a);
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // Awake and Update included, whereas Unity accepts a coroutine for only some
                // messages such as Start and rejects one for Awake or Update.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { ReportException(e.InnerException ?? e); }
            catch (ArgumentException e) { ReportException(e); }
        }

        static void Message(Component c, string name, object arg = null, bool withArg = false)
        {
            var m = FindMethod(c.GetType(), name, withArg);
            if (m != null) Call(c, m, withArg ? new[] { arg } : null);
        }

        internal static void ReportException(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        // ---- the frame ----
        public static void Step(float dt)
        {
            if (s_loadDepth > 0) throw new InvalidOperationException("EngineLoop.Step inside BeginLoad/EndLoad");
            // Only Start, Update and LateUpdate are sent each frame; FixedUpdate, OnGUI, physics
            // and rendering messages never run, unlike Unity's player loop.
            Time.Advance(dt);
            var snapshot = s_components.ToArray();
            foreach (var c in snapshot)
                if (c is Behaviour b && b.m_on && !b.m_started)
                {
                    b.m_started = true;
                    Message(b, "Start");
                }
            foreach (var c in snapshot)
                if (c is Behaviour b && b.m_on && b.m_started) Message(b, "Update");
            RunCoroutines();
            foreach (var c in snapshot)
                if (c is Behaviour b && b.m_on && b.m_started) Message(b, "LateUpdate");
            RunDestroys();
            Input.EndFrame();
            s_objects.RemoveAll(g => g.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
        }

        static void RunCoroutines()
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (!Runnable(co)) { co.Stop(); continue; }
                if (co.m_yieldFrame >= Time.frameCount) continue;
                if (co.m_waitFor != null && !co.m_waitFor.m_done) continue;
                if (Time.s_time + 1e-6 < co.m_waitUntil) continue;
                Advance(co);
            }
            s_coroutines.RemoveAll(co => co.m_done);
        }

        static bool Runnable(Coroutine co) { return !co.m_owner.m_destroyed && co.m_owner.gameObject.activeInHierarchy; }

        // Runs a coroutine until its next yield (nested enumerators run on top and resume the parent when done).
        internal static void Advance(Coroutine co)
        {
            co.m_waitFor = null;
            co.m_waitUntil = 0;
            while (!co.m_done)
            {
                var top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { ReportException(e); co.Stop(); return; }
                if (co.m_done) return;
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                if (current is WaitForSeconds w) co.m_waitUntil = Time.s_time + w.m_Seconds;
                else if (current is Coroutine other) co.m_waitFor = other;
                // Every other yielded value, null and WaitForEndOfFrame alike, waits for the next
                // frame's coroutine pass, whereas Unity resumes a WaitForEndOfFrame at the end of
                // the same frame.
                co.m_yieldFrame = Time.frameCount;
                return;
            }
        }

        // A coroutine that waits for this one resumes in the same frame, as in Unity.
        static void Finish(Coroutine co)
        {
            co.m_done = true;
            foreach (var waiting in s_coroutines.ToArray())
                if (!waiting.m_done && ReferenceEquals(waiting.m_waitFor, co) && Runnable(waiting)) Advance(waiting);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!obj) return;
            s_pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
        }

        static void RunDestroys()
        {
            for (int i = 0; i < s_pendingDestroy.Count;)
            {
                var entry = s_pendingDestroy[i];
                if (Time.s_time + 1e-6 >= entry.Value)
                {
                    s_pendingDestroy.RemoveAt(i);
                    DestroyNow(entry.Key);
                }
                else i++;
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var objects = new List<GameObject>();
                CollectObjects(go.transform, objects);
                foreach (var g in objects)
                    foreach (var c in g.m_components.ToArray()) Teardown(c);
                foreach (var g in objects) g.m_destroyed = true;
                go.transform.Detach();
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'; destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                Teardown(comp);
                comp.m_gameObject.m_components.Remove(comp);
            }
            else obj.m_destroyed = true;
        }

        static void CollectObjects(Transform t, List<GameObject> list)
        {
            list.Add(t.m_gameObject);
            foreach (var child in t.m_children) CollectObjects(child, list);
        }

        static void Teardown(Component c)
        {
            if (c.m_destroyed) return;
            if (c is Behaviour b && b.m_on)
            {
                b.m_on = false;
                Message(c, "OnDisable");
            }
            if (c is MonoBehaviour mb) StopCoroutines(mb);
            if (c.m_awoken) Message(c, "OnDestroy");
            c.m_destroyed = true;
        }

        // ---- host hooks ----
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused, true); }
        public static void ApplicationQuit() { Broadcast("OnApplicationQuit", null, false); }

        static void Broadcast(string name, object arg, bool withArg)
        {
            foreach (var c in s_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed && c.m_awoken && c.m_gameObject.activeInHierarchy) Message(c, name, arg, withArg);
        }

        // Destroys every scene object (with OnDisable/OnDestroy), forgets loaded assets and clears Time/Input.
        public static void Reset()
        {
            s_loadDepth = 0;
            s_assetDepth = 0;
            s_pendingAwake.Clear();
            for (int pass = 0; pass < 10 && s_objects.Exists(g => !g.m_destroyed); pass++)
                foreach (var go in s_objects.ToArray())
                    if (!go.m_destroyed) DestroyNow(go);
            s_objects.Clear();
            s_components.Clear();
            s_coroutines.Clear();
            s_pendingDestroy.Clear();
            Resources.ResetCache();
            Time.Reset();
            Input.Reset();
            Errors.Clear();
        }
    }
}
