// Stand-in for the Unity engine: the host side that Unity itself would play (frames, input, assets, level layout), for the example and the tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Drawn = new List<string>();
        // The clips that sources played as one-shots, in order.
        public static readonly List<AudioClip> Played = new List<AudioClip>();
        public static bool Quitted;
        public static bool Echo = true;
        // A host lays out a level's objects here when Application.LoadLevel completes.
        public static event Action<int> LevelLoaded;
        static float fixedAccumulator;

        public static void Reset()
        {
            foreach (GameObject go in World.SceneObjects()) World.DestroyNow(go);
            World.Reset();
            Resources.assets.Clear();
            PlayerPrefs.Clear();
            Logs.Clear();
            OpenedUrls.Clear();
            Drawn.Clear();
            Played.Clear();
            Quitted = false;
            LevelLoaded = null;
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = Time.levelStartTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.frameCount = 0;
            fixedAccumulator = 0f;
            Application.loadedLevel = 0;
            AudioListener.volume = 1f;
            Input.current.Clear(); Input.next.Clear(); Input.keys.Clear(); Input.nextKeys.Clear();
            Input.acceleration = Vector3.zero;
            TouchScreenKeyboard.current = null;
        }

        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += deltaTime;
            Time.deltaTime = Math.Min(deltaTime, Time.maximumDeltaTime) * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            World.RunStarts();
            fixedAccumulator += Time.deltaTime;
            for (int i = 0; fixedAccumulator >= Time.fixedDeltaTime && i < 10; i++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                World.Broadcast("FixedUpdate");
                Physics.Step();
            }
            if (fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0f;
            World.Broadcast("Update");
            Coroutines.Resume();
            World.Broadcast("LateUpdate");
            World.VisibilityChanged();
            World.WillRender();
            Drawn.Clear();
            World.Broadcast("OnGUI");
            World.EndFrame();
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            for (float t = 0f; t < seconds; t += deltaTime) Step(deltaTime);
        }

        // Runs frames until done() holds or realSeconds of wall time pass (for answers that come over the network).
        public static bool RunUntil(Func<bool> done, float realSeconds = 10f, float deltaTime = 1f / 30f)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds > realSeconds) return false;
                Step(deltaTime);
                System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        public static void Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 delta = default)
        {
            Input.next.Add(new Touch { fingerId = fingerId, position = position, phase = phase, deltaPosition = delta, tapCount = 1 });
        }
        public static void Key(KeyCode key) { Input.nextKeys.Add(key.ToString()); }
        public static void Button(string name) { Input.nextKeys.Add(name); }
        public static void Tilt(Vector3 acceleration) { Input.acceleration = acceleration; }

        // Registers an asset under a Resources path; a GameObject becomes a prefab that lives outside the scene.
        public static T Resource<T>(string path, T asset) where T : Object
        {
            Prefab(asset as GameObject);
            Resources.assets[path] = asset;
            return asset;
        }
        // Takes a GameObject out of the scene so that it serves as a prefab for Instantiate.
        public static GameObject Prefab(GameObject go)
        {
            if (go != null) go.isAsset = true;
            return go;
        }
        // Answers the open on-screen keyboard as the user would.
        public static void Keyboard(string text, bool done = true)
        {
            TouchScreenKeyboard.current.text = text;
            TouchScreenKeyboard.current.done = done;
            if (done) TouchScreenKeyboard.current.active = false;
        }
        public static IEnumerable<string> Errors { get { return Logs.Where(l => l.StartsWith("Error")); } }

        internal static void OnLevelLoaded(int level) { LevelLoaded?.Invoke(level); }
    }
}
