// Stand-in for UnityEngine (the Unity engine, not rebuilt): Application, Time, Screen and Debug of a console
// player. Time advances only through EngineLoop.Step; platform/language/data path/screen size are settable.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_persistentDataPath;

        /// <summary>
        /// Settable here and LinuxPlayer by default, unlike Unity, where this property is read-only
        /// and reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Only Korean or English is ever reported here, picked from the UI culture, and the value
        /// is settable; Unity's read-only value can be any of its many languages.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } =
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English;

        // Settable; else env var HUNTER_DATA_DIR; else <LocalApplicationData>/HunterGame.
        public static string persistentDataPath
        {
            get
            {
                if (!string.IsNullOrEmpty(s_persistentDataPath)) return s_persistentDataPath;
                string env = Environment.GetEnvironmentVariable("HUNTER_DATA_DIR");
                if (!string.IsNullOrEmpty(env)) return env;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HunterGame");
            }
            set { s_persistentDataPath = value; }
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Time
    {
        internal static double s_time, s_realtime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)s_time; } }
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            s_time += deltaTime;
            s_realtime += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            s_time = s_realtime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }
}
