// Stand-in for UnityEngine (the Unity engine, not rebuilt): PlayerPrefs, kept as JSON in
// <Application.persistentDataPath>/PlayerPrefs.json, loaded lazily (again when the path changes) and
// written through on every Set/Delete/Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_store;
        static string s_file;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                string file = FilePath;
                if (s_store == null || s_file != file)
                {
                    s_file = file;
                    s_store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
                }
                return s_store;
            }
        }

        /// <summary>
        /// Unity keeps prefs in platform storage such as the Windows registry, but this stub
        /// serializes the whole store to a .tmp file and then moves it over the JSON file, so a
        /// write that fails partway leaves the previous file intact.
        /// </summary>
        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            string temp = s_file + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(s_store, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temp, s_file, true);
        }

        static void Remove(Store d, string key)
        {
            d.ints.Remove(key);
            d.strings.Remove(key);
        }

        public static void SetInt(string key, int value) { var d = Data; Remove(d, key); d.ints[key] = value; Write(); }
        public static void SetString(string key, string value) { var d = Data; Remove(d, key); d.strings[key] = value ?? ""; Write(); }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static bool HasKey(string key) { var d = Data; return d.ints.ContainsKey(key) || d.strings.ContainsKey(key); }

        public static void DeleteKey(string key) { Remove(Data, key); Write(); }
        public static void DeleteAll() { Data.ints.Clear(); s_store.strings.Clear(); Write(); }
        public static void Save() { if (Data != null) Write(); }
    }
}
