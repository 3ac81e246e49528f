// Stand-in for the Unity engine: Time, Application, Screen, PlayerPrefs (in memory), Debug, Resources, device info and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static float levelStartTime;
        public static float timeSinceLevelLoad { get { return time - levelStartTime; } }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// isEditor is always false here, and platform on the lines below is always Android,
        /// whereas Unity reports the real editor state and the platform the player runs on.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(int index) { World.pendingLevel = index; }
        /// <summary>
        /// Only records the URL and logs it; Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Sets a flag and logs instead of shutting the player down as Unity does.
        /// </summary>
        public static void Quit() { Host.Quitted = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 960;
        public static int height { get; internal set; } = 640;
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the same identifier on every run, unlike Unity, which gives a value tied to the
        /// device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "stand-in-device-0001"; } }
        public static string deviceModel { get { return "StandIn Phone"; } }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable }

    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard current;
        public static bool hideInput { get; set; }
        public static bool visible { get { return current != null && current.active; } }
        public string text { get; set; }
        public bool active { get; set; } = true;
        public bool done { get; internal set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true,
            bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            // Every argument but text is ignored and no keyboard appears, whereas Unity shows the
            // on-screen keyboard.
            return current = new TouchScreenKeyboard { text = text };
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
    }

    public class LightmapData { public Texture2D lightmapFar; }
    public static class LightmapSettings { public static LightmapData[] lightmaps { get; set; } = new LightmapData[0]; }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception e) { Write("Error", e); }
        static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            Host.Logs.Add(line);
            if (Host.Echo) Console.WriteLine(line);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static void Clear() { values.Clear(); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Does nothing, so values live only in memory and are lost when the process ends, while
        /// Unity writes them to persistent storage.
        /// </summary>
        public static void Save() { }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; set; } = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
}
