// Stand-in for the Unity engine: Input (touches, keys, buttons, acceleration as the host sets them for a frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static List<Touch> current = new List<Touch>(), next = new List<Touch>();
        internal static HashSet<string> keys = new HashSet<string>(), nextKeys = new HashSet<string>();
        public static Vector3 acceleration { get; internal set; }

        public static Touch[] touches { get { return current.ToArray(); } }
        public static int touchCount { get { return current.Count; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key.ToString()); }
        /// <summary>
        /// True whenever the key is in this frame's set, the same test as GetKey; Unity's
        /// GetKeyDown is true only in the frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key.ToString()); }
        public static bool GetButtonDown(string button) { return keys.Contains(button); }

        internal static void BeginFrame()
        {
            (current, next) = (next, new List<Touch>());
            (keys, nextKeys) = (nextKeys, new HashSet<string>());
        }
    }
}
