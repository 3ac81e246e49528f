// Stand-in for the Unity engine: rendering, text, GUI, audio, animation and particles as plain state (nothing is drawn or played).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
    public enum AnimationBlendMode { Blend, Additive }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public byte[] data { get; private set; }
        /// <summary>
        /// Unity decodes PNG or JPG bytes, resizes the texture to fit and returns false on bad
        /// data; here the raw bytes are kept, width and height stay as they were and the result is
        /// always true.
        /// </summary>
        public bool LoadImage(byte[] bytes) { data = bytes; return true; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { foreach (var p in source.properties) properties[p.Key] = p.Value; name = source.name; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { properties["_MainTex"] = value; } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return Get("_MainTex.scale", Vector2.one); } set { properties["_MainTex.scale"] = value; } }
        public void SetColor(string property, Color value) { properties[property] = value; }
        public Color GetColor(string property) { return Get(property, Color.white); }
        public void SetTextureOffset(string property, Vector2 offset) { properties[property + ".offset"] = offset; }
        public Vector2 GetTextureOffset(string property) { return Get(property + ".offset", Vector2.zero); }
        T Get<T>(string key, T fallback = default) { return properties.TryGetValue(key, out object v) && v is T t ? t : fallback; }
    }

    public class Renderer : Component
    {
        Material shared, own;
        bool on = true;
        [System.NonSerialized] internal bool wasVisible;   // a copy becomes visible anew
        public bool enabled { get { return on; } set { on = value; } }
        /// <summary>
        /// Unity sets isVisible only while some camera renders the object; here it is true whenever
        /// the renderer is enabled and its object is active in the hierarchy.
        /// </summary>
        public bool isVisible { get { return on && gameObject.activeInHierarchy; } }
        public Material sharedMaterial { get { return shared; } set { shared = value; own = null; } }
        public Material material
        {
            get { return own ?? (own = shared == null ? new Material() : new Material(shared)); }
            set { shared = own = value; }
        }
        public Bounds bounds { get { return Physics.WorldBounds(transform, Vector3.zero, Vector3.one); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class Projector : Behaviour { }

    public class Font : Object
    {
        /// <summary>
        /// Unity checks the font's own glyphs; here every printable ASCII character counts as
        /// present and nothing else does.
        /// </summary>
        public bool HasCharacter(char c) { return c >= ' ' && c <= '~'; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
    }

    public class GUIElement : Behaviour { }
    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public Material material { get; set; } = new Material();
    }
    public class GUITexture : GUIElement
    {
        public Rect pixelInset { get; set; }
    }

    public class GUIStyleState { public Color textColor; }
    public class GUIStyle { public Font font; public TextAnchor alignment; public GUIStyleState normal = new GUIStyleState(); }
    public class GUISkin : Object { }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static void Label(Rect position, string text, GUIStyle style) { Host.Drawn.Add(text); }
        /// <summary>
        /// Returns the scroll position unchanged; Unity updates it from user input.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float startedAt = float.NegativeInfinity;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return clip != null && (loop ? startedAt > float.NegativeInfinity : Time.realtimeSinceStartup - startedAt < clip.length); } }
        public void Play() { startedAt = Time.realtimeSinceStartup; }
        public void PlayOneShot(AudioClip clip) { Host.Played.Add(clip); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { Host.Played.Add(clip); }
        public void Stop() { startedAt = float.NegativeInfinity; }
        /// <summary>
        /// Pause resets the same as Stop here, while Unity keeps the playback position so the sound
        /// can resume from it.
        /// </summary>
        public void Pause() { startedAt = float.NegativeInfinity; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal float startedAt = float.NegativeInfinity;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public float time { get; set; }
        public int layer { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        internal bool Playing { get { return startedAt > float.NegativeInfinity && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.ClampForever || Time.time - startedAt < length); } }
    }

    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }
        public System.Collections.IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }

        // Instantiate gives the copy the same clips, each in a state of its own.
        internal void CopyClips(Animation source)
        {
            foreach (AnimationState s in source.states.Values)
            {
                AddClip(s.clip, s.name);
                AnimationState c = this[s.name];
                c.wrapMode = s.wrapMode; c.blendMode = s.blendMode; c.layer = s.layer; c.weight = s.weight; c.speed = s.speed;
            }
        }

        public void AddClip(AnimationClip clip, string name) { states[name] = new AnimationState { name = name, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default }; }
        // An instantiated copy holds the same clips, each with its own state.
        public bool IsPlaying(string name) { return this[name] != null && this[name].Playing; }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState other in states.Values) if (other.layer == s.layer) other.startedAt = float.NegativeInfinity;
            s.startedAt = Time.time;
            s.time = 0f;
            s.enabled = true;
            return true;
        }
        /// <summary>
        /// Switches at once with no fade, unlike Unity.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        /// <summary>
        /// Starts the named state at once; Unity waits until the current animation ends and returns
        /// a new copied state.
        /// </summary>
        public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
        public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }
        public void Stop() { foreach (AnimationState s in states.Values) s.startedAt = float.NegativeInfinity; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; }
        public float startSize { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
        public void Clear() { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; }
        public bool enabled { get; set; } = true;
    }
}
