// Stand-in for UnityEngine (the Unity engine, not rebuilt): Input, fed by the host/tests through SetTouches,
// SetMouse and SetKeyDown instead of a touch screen, mouse and keyboard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static Touch[] s_touches = new Touch[0];
        static Vector3 s_mousePosition;
        static bool s_mouseHeld, s_mouseDown, s_mouseUp;
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        /// <summary>
        /// Other buttons are always false here; Unity also reports 1 (right) and 2 (middle).
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        // ---- host hooks ----
        // The touches seen by every frame until the next call.
        public static void SetTouches(params Touch[] touches) { s_touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        // Mouse button 0 state; a press/release also counts as Down/Up until the end of the next frame.
        public static void SetMouse(Vector3 position, bool down)
        {
            s_mousePosition = position;
            if (down && !s_mouseHeld) s_mouseDown = true;
            if (!down && s_mouseHeld) s_mouseUp = true;
            s_mouseHeld = down;
        }

        // The key counts as pressed until the end of the next frame.
        public static void SetKeyDown(KeyCode key) { s_keysDown.Add(key); }

        internal static void EndFrame()
        {
            s_mouseDown = s_mouseUp = false;
            s_keysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_touches = new Touch[0];
            s_mousePosition = default(Vector3);
            s_mouseHeld = false;
        }
    }
}
