// Stand-in for the Unity engine: the player loop (object registry, messages, coroutines, destroy, clone, level load).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        static List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, float due)> pendingDestroy = new List<(Object, float)>();
        internal static int pendingLevel = -1;

        internal static void Reset()
        {
            objects = new List<GameObject>();
            pendingDestroy.Clear();
            pendingLevel = -1;
            Coroutines.all.Clear();
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList();
        }

        internal static bool IsNamed(Type t, string name)
        {
            for (; t != null; t = t.BaseType) if (t.Name == name) return true;
            return false;
        }
        internal static Component[] Typed(Type type, IEnumerable<Component> items)
        {
            Component[] list = items.ToArray();
            Type element = typeof(Component).IsAssignableFrom(type) ? type : typeof(Component);
            Array result = Array.CreateInstance(element, list.Length);
            Array.Copy(list, result, list.Length);
            return (Component[])result;
        }

        // ---- life cycle ----
        internal static bool IsLive(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        internal static Component Added(Component c)
        {
            if (c.gameObject.activeInHierarchy) Wake(c);
            return c;
        }

        static void Wake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken)
            {
                mb.awoken = true;
                Messages.Run(mb, "Awake");
            }
            if (c is Behaviour b && IsLive(b)) Messages.Run(b, "OnEnable");
        }

        internal static List<Behaviour> LiveBehaviours(GameObject go)
        {
            return go.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).OfType<Behaviour>().Where(IsLive).ToList();
        }

        internal static void ActivationChanged(GameObject go, List<Behaviour> before)
        {
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                foreach (Component c in t.gameObject.components.ToList())
                {
                    bool wasLive = c is Behaviour b0 && before.Contains(b0);
                    if (t.gameObject.activeInHierarchy)
                    {
                        if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Messages.Run(mb, "Awake"); }
                        if (c is Behaviour b && !wasLive && IsLive(b)) Messages.Run(b, "OnEnable");
                    }
                    else if (c is Behaviour b)
                    {
                        if (wasLive) Messages.Run(b, "OnDisable");
                        if (b is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool wasLive)
        {
            bool live = IsLive(b);
            if (live && !wasLive)
            {
                if (b is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Messages.Run(mb, "Awake"); }
                Messages.Run(b, "OnEnable");
            }
            else if (wasLive && !live) Messages.Run(b, "OnDisable");
        }

        internal static List<MonoBehaviour> LiveScripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in LiveScripts())
                if (!mb.started && mb.awoken && IsLive(mb)) { mb.started = true; Messages.Run(mb, "Start"); }
        }

        internal static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in LiveScripts())
                if (IsLive(mb) && (mb.started || message == "OnLevelWasLoaded" || message == "OnApplicationPause")) Messages.Run(mb, message, arg);
        }

        // Before a frame is drawn, the scripts on each visible renderer's object hear that it will be rendered.
        internal static void WillRender()
        {
            foreach (MonoBehaviour mb in LiveScripts())
                if (IsLive(mb) && mb.started && mb.renderer != null && mb.renderer.isVisible) Messages.Run(mb, "OnWillRenderObject");
        }

        // A renderer that starts or stops being visible tells the scripts on its object.
        internal static void VisibilityChanged()
        {
            foreach (GameObject go in SceneObjects())
                foreach (Renderer r in go.components.OfType<Renderer>().ToList())
                    if (r.wasVisible != r.isVisible)
                    {
                        r.wasVisible = r.isVisible;
                        foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                            if (IsLive(mb)) Messages.Run(mb, r.wasVisible ? "OnBecameVisible" : "OnBecameInvisible");
                    }
        }

        // ---- messages sent by name ----
        internal static void Send(IList<GameObject> targets, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets)
            {
                if (go == null || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToList())
                    if (!c.destroyed && c is MonoBehaviour && Messages.Find(c.GetType(), method, value) != null)
                    {
                        received = true;
                        Messages.Run(c, method, value);
                    }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float delay) { pendingDestroy.Add((o, Time.time + delay)); }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (Component c in t.gameObject.components.ToList()) Unload(c);
                foreach (Transform t in go.transform.SelfAndDescendants().ToList()) t.gameObject.destroyed = true;
                go.transform.DetachFromParent();
                objects.RemoveAll(g => g.destroyed);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Unload(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Unload(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && IsLive(b)) Messages.Run(b, "OnDisable");
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Messages.Run(mb, "OnDestroy");
                Coroutines.Stop(mb, r => true);
            }
            c.destroyed = true;
        }

        internal static void EndFrame()
        {
            foreach (var d in pendingDestroy.Where(d => d.due <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.target);
            }
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(go);
                Application.loadedLevel = level;
                Time.levelStartTime = Time.time;
                Host.OnLevelLoaded(level);
                Broadcast("OnLevelWasLoaded", level);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneShallow();

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var sources = source.transform.SelfAndDescendants().ToList();
            foreach (Transform st in sources)
            {
                GameObject sg = st.gameObject;
                var dg = new GameObject(sg.name) { selfActive = sg.selfActive, tag = sg.tag, layer = sg.layer };
                map[sg] = dg;
                map[st] = dg.transform;
                foreach (Component sc in sg.components.Skip(1)) map[sc] = dg.AddComponentInternal(sc.GetType());
            }
            foreach (Transform st in sources)
            {
                var dt = (Transform)map[st];
                if (st != source.transform) dt.SetParentRaw((Transform)map[st.parent]);
                dt.localPosition = st.localPosition;
                dt.localRotation = st.localRotation;
                dt.localScale = st.localScale;
                foreach (Component sc in st.gameObject.components.Skip(1))
                {
                    CopyFields(sc, (Component)map[sc], map);
                    if (sc is Animation animation) ((Animation)map[sc]).CopyClips(animation);
                }
            }
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (Transform t in root.transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components.ToList()) Wake(c);
            return map[original] as Object;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] CopiedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            bool engine = type.Assembly == typeof(Object).Assembly;
            var list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (engine && !f.IsNotSerialized) || t == typeof(Behaviour) || (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField));
                    if (serialized && !f.IsInitOnly && !f.IsLiteral) list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        // As the engine's serializer leaves them: serialized strings, arrays, lists and plain [Serializable]
        // objects of a script are never null (references to engine objects stay null).
        internal static void FillSerialized(object target, int depth)
        {
            Type type = target.GetType();
            if (depth > 6 || type.Assembly == typeof(Object).Assembly) return;
            foreach (FieldInfo f in CopiedFields(type))
            {
                object v = f.GetValue(target);
                Type t = f.FieldType;
                if (v == null) f.SetValue(target, v = NewSerialized(t));
                if (v is Array arr && IsPlainSerializable(t.GetElementType()))
                    for (int i = 0; i < arr.Length; i++) if (arr.GetValue(i) == null) arr.SetValue(NewSerialized(t.GetElementType()), i);
                if (v != null && IsPlainSerializable(t)) FillSerialized(v, depth + 1);
                if (v is Array items && IsPlainSerializable(t.GetElementType()))
                    foreach (object item in items) FillSerialized(item, depth + 1);
            }
        }

        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && t.IsSerializable && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t != typeof(string) && !t.IsArray && t.Assembly != typeof(object).Assembly;
        }

        static object NewSerialized(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (!IsPlainSerializable(t)) return null;
            return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in CopiedFields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map, 0));
        }

        static object Remap(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType || depth > 8) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            if (value is Array arr)
            {
                Type el = arr.GetType().GetElementType();
                if (el.IsValueType || el == typeof(string)) return arr.Clone();
                Array copy = Array.CreateInstance(el, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map, depth + 1));
                return copy;
            }
            if (value.GetType().IsSerializable && !(value is Delegate) && value.GetType().Assembly != typeof(object).Assembly)
            {
                Type type = value.GetType();
                // As the engine's serializer, it needs no parameterless constructor.
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                // The copy is recorded before its fields are filled, so an object reached twice
                // within one Instantiate is copied once and both fields share that copy; Unity's
                // serializer copies such plain objects inline, giving each field its own instance.
                map[value] = copy;
                // Every non-readonly field of a plain object is copied, private and
                // [NonSerialized] ones included; Unity copies only the fields it serializes.
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // Any other reference, such as a Dictionary or HashSet, is returned as it is, so the
            // original and the copy share it; Unity does not serialize such collections, so its
            // copy keeps whatever the new object's field initializer made.
            return value;
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Candidates(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
            return cache[(type, name)] = list.ToArray();
        }

        internal static MethodInfo Find(Type type, string name, object arg)
        {
            MethodInfo[] all = Candidates(type, name);
            if (arg != null)
            {
                MethodInfo withArg = all.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, arg));
                if (withArg != null) return withArg;
            }
            return all.FirstOrDefault(m => m.GetParameters().Length == 0) ?? all.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null || Accepts(m.GetParameters()[0].ParameterType, arg)));
        }

        static bool Accepts(Type p, object arg)
        {
            if (p.IsInstanceOfType(arg)) return true;
            try { Convert.ChangeType(arg, p); return p.IsPrimitive; } catch { return false; }
        }

        internal static object Call(Component target, string name, object arg, out bool found)
        {
            MethodInfo m = Find(target.GetType(), name, arg);
            found = m != null;
            if (m == null) return null;
            object[] args = new object[m.GetParameters().Length];
            if (args.Length == 1)
            {
                Type p = m.GetParameters()[0].ParameterType;
                args[0] = arg == null ? (p.IsValueType ? Activator.CreateInstance(p) : null) : p.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, p);
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // Calls a message the way the engine does: a failure is logged, an IEnumerator result runs as a coroutine.
        internal static void Run(Component target, string name, object arg = null)
        {
            try
            {
                object result = Call(target, name, arg, out bool found);
                // A message whose method returns an IEnumerator runs as a coroutine here whatever
                // the message is, Awake and Update included; Unity does this only for some
                // messages, such as Start, and cannot run Awake or Update as coroutines.
                if (result is IEnumerator routine && target is MonoBehaviour mb) Coroutines.Start(mb, routine, null);
            }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (routine == null) { c.done = true; return c; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            all.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in all.Where(c => c.owner == (object)owner && which(c)).ToList()) { c.done = true; all.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.done) { c.done = true; all.Remove(c); return; }
            // A yielded value that is not a nested IEnumerator, a WaitForSeconds, a Coroutine or a
            // WWW resumes on a later frame, so a WaitForEndOfFrame would wait for the next frame;
            // Unity resumes it within the same frame after rendering.
            object y = c.routine.Current;
            if (y is IEnumerator nested) y = Start(c.owner, nested, null);
            else if (y is WaitForSeconds w) y = new Deadline { time = Time.time + w.seconds, frame = Time.frameCount };
            else if (!(y is Coroutine) && !(y is WWW)) y = new Deadline { frame = Time.frameCount };
            c.waitingOn = y;
        }

        sealed class Deadline { internal float time = float.NegativeInfinity; internal int frame = int.MinValue; }

        internal static void Resume()
        {
            foreach (Coroutine c in all.ToList())
            {
                if (c.done || !all.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; all.Remove(c); continue; }
                object w = c.waitingOn;
                bool ready = w is Coroutine other ? other.done
                    : w is WWW www ? www.isDone
                    : w is Deadline d && Time.frameCount > d.frame && Time.time >= d.time;
                if (ready) Step(c);
            }
        }
    }
}
