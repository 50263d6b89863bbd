// Stand-in for UnityEngine (the Unity engine, not rebuilt): Resources. Prefabs are code: the host registers a
// factory per path (RegisterPrefab); Load returns a template built once in asset mode (outside the scene) and
// Instantiate builds a fresh scene copy with the same factory. Other assets come from files under
// <app>/Resources: text as TextAsset, anything else as a blank asset of the asked type named after the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> s_factories = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> s_templates = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // Host hook: `build` makes the prefab's object tree with new GameObject / AddComponent / field assignments.
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            path = Normalize(path);
            s_factories[path] = build;
            s_templates.Remove(path);
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            // a prefab answers for a GameObject or component; another type at the same path (a clip) is a file
            if (s_factories.ContainsKey(path) && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject template = Template(path);
                if (template == null) return null;
                if (type.IsAssignableFrom(typeof(GameObject))) return template;
                return template.GetComponent(type);
            }
            string file = FindFile(path);
            if (file == null) return null;
            string key = path + "|" + type.FullName;
            if (s_assets.TryGetValue(key, out var cached) && cached) return cached;
            Object asset = MakeAsset(file, type);
            if (asset != null) s_assets[key] = asset;
            return asset;
        }

        public static void UnloadUnusedAssets() { }

        static Object MakeAsset(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(GameObject))
            {
                Debug.LogWarning("Resources.Load: no prefab registered for '" + file + "'");
                return null;
            }
            if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllText(file, Encoding.UTF8)) { name = name };
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                EngineLoop.BeginAsset();
                try { return new GameObject(name).AddComponent(type); }
                finally { EngineLoop.EndAsset(); }
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // The file at `path` (Unity paths have no extension; Unity matches them case-insensitively).
        static string FindFile(string path)
        {
            string dir = root;
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Pick(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], Path.GetFileName);
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            var files = Array.FindAll(Directory.GetFiles(dir), f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase));
            string last = parts[parts.Length - 1];
            return Pick(files, last, Path.GetFileNameWithoutExtension) ?? Pick(files, last, Path.GetFileName);
        }

        static string Pick(string[] candidates, string name, Func<string, string> key)
        {
            foreach (var c in candidates) if (key(c) == name) return c;
            foreach (var c in candidates) if (string.Equals(key(c), name, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }

        static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        static GameObject Template(string path)
        {
            if (s_templates.TryGetValue(path, out var t) && t) return t;
            EngineLoop.BeginAsset();
            try { t = s_factories[path](); }
            finally { EngineLoop.EndAsset(); }
            if (t == null) return null;
            t.m_prefabPath = path;
            if (t.name.Length == 0) t.name = path.Substring(path.LastIndexOf('/') + 1);
            s_templates[path] = t;
            return t;
        }

        // Object.Instantiate: build a fresh copy with the original's factory, with Awake deferred until it is complete.
        internal static Object Clone(Object original, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (ReferenceEquals(source, null) || source.m_prefabPath == null || !s_factories.TryGetValue(source.m_prefabPath, out var build))
                throw new NotSupportedException("Instantiate: no prefab factory for '" + original.name + "' (register it with Resources.RegisterPrefab)");
            GameObject copy;
            EngineLoop.BeginLoad();
            try
            {
                copy = build();
                copy.m_prefabPath = source.m_prefabPath;
                copy.name = source.name + "(Clone)";
                if (setPose)
                {
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                }
            }
            finally { EngineLoop.EndLoad(); }
            if (original is Component comp)
            {
                int index = Array.IndexOf(source.GetComponents(comp.GetType()), comp);
                var same = copy.GetComponents(comp.GetType());
                return index >= 0 && index < same.Length ? same[index] : null;
            }
            return copy;
        }

        internal static void ResetCache()
        {
            s_templates.Clear();
            s_assets.Clear();
        }
    }
}
