// Stand-in for Unity's engine (UnityEngine): the player loop. This class is the stand-in's own API,
// used by the host program (the example) and the tests to do what Unity does around the scripts:
// build scenes, run frames, feed input and register assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly List<string> sceneNames = new List<string>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static List<MonoBehaviour> deferred;
        private static string pendingScene;
        private static bool inEndOfFrame;
        internal static bool assetMode;

        public static int frameCount { get; private set; }
        public static string loadedScene { get; private set; }
        public static readonly List<string> log = new List<string>();
        public static readonly List<string> openedUrls = new List<string>();
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// Empties the world: objects (destroyed as when Unity stops playing, with OnDisable and
        /// OnDestroy), scenes, assets, time, input, logs and saved settings cache.
        /// </summary>
        public static void Reset()
        {
            DestroyObjects(objects.FindAll(go => go.transform.parent == null));
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            resources.Clear();
            sceneNames.Clear();
            scenes.Clear();
            deferred = null;
            pendingScene = loadedScene = null;
            frameCount = 0;
            log.Clear();
            openedUrls.Clear();
            quitRequested = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>The keys held in the next frames: a key newly held reads as down, one let go as up.</summary>
        public static void SetKeys(params KeyCode[] held)
        {
            Input.nextKeys = new HashSet<KeyCode>(held);
        }

        /// <summary>The left mouse button and the mouse position (screen pixels, origin bottom left) from the next frame on.</summary>
        public static void SetMouse(bool held, Vector2 position)
        {
            Input.nextMouse = held;
            Input.nextMousePosition = position;
        }

        /// <summary>The platform the scripts run on, such as a phone, whose players read touches.</summary>
        public static void SetPlatform(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.nextTouches = touches;
        }

        /// <summary>A character typed in the next frame only.</summary>
        public static void TypeCharacter(char c)
        {
            Input.nextCharacter = c;
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneNames.Add(name);
            scenes[name] = build;
        }

        /// <summary>Whether a scene load keeps the object (DontDestroyOnLoad on it or its root).</summary>
        public static bool KeptOnLoad(GameObject go)
        {
            return go.transform.root.gameObject.keepOnLoad;
        }

        internal static bool HasScene(string name)
        {
            return scenes.ContainsKey(name);
        }

        internal static void RequestLoad(string name)
        {
            pendingScene = name;
        }

        /// <summary>Registers an asset (a prefab, a sprite) that Resources.Load finds under path.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        /// <summary>Builds an asset such as a prefab: its objects stay out of the scene and get no messages.</summary>
        public static T Asset<T>(Func<T> build)
        {
            bool was = assetMode;
            assetMode = true;
            try { return build(); }
            finally { assetMode = was; }
        }

        /// <summary>Builds objects as a scene holds them: Awake and OnEnable are sent once all are built.</summary>
        public static void Build(Action build)
        {
            var outer = deferred;
            deferred = new List<MonoBehaviour>();
            var built = deferred;
            try { build(); }
            finally { deferred = outer; }
            foreach (MonoBehaviour mb in built) Activate(mb);
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            frameCount++;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            RunStarts();
            // No FixedUpdate is ever sent and no physics step runs between frames, unlike Unity,
            // which sends FixedUpdate zero or more times a frame, on its fixed timestep, ahead of
            // Update.
            ForEachBehaviour("Update", true);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.time > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method, null, false);
            }
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.waitingFor == null && c.endOfFrameAt < 0 && c.frame < frameCount && c.resumeAt <= Time.time)
                    Step(c);
            ForEachBehaviour("LateUpdate", true);
            foreach (Event e in Input.GuiEvents())
            {
                Event.current = e;
                ForEachBehaviour("OnGUI", true);
            }
            Event.current = null;
            inEndOfFrame = true;
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.endOfFrameAt >= 0 && c.endOfFrameAt <= frameCount)
                {
                    c.endOfFrameAt = -1;
                    Step(c);
                }
            inEndOfFrame = false;
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene != null) LoadNow();
        }

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        private static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            DestroyObjects(objects.FindAll(go => go.transform.parent == null && !go.keepOnLoad));
            loadedScene = name;
            Build(scenes[name]);
            int index = sceneNames.IndexOf(name);
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && go.activeInHierarchy) Call(c, "OnLevelWasLoaded", index, true);
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                    if (!mb.started && mb.awoken && mb.enabled)
                    {
                        mb.started = any = true;
                        Call(mb, "Start", null, false);
                    }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
            return list;
        }

        private static void ForEachBehaviour(string message, bool startedOnly)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.enabled && !mb.destroyed && (mb.started || !startedOnly) && mb.gameObject.activeInHierarchy)
                    Call(mb, message, null, false);
        }

        internal static void Added(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset) return;
            if (deferred != null) deferred.Add(mb);
            else Activate(mb);
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null, false);
        }

        internal static void Activate(GameObject go)
        {
            if (go.isAsset) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) Activate((MonoBehaviour)c);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || !mb.awoken) continue;
                coroutines.RemoveAll(co => co.owner == mb);
                if (mb.enabled) Call(mb, "OnDisable", null, false);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                DestroyObjects(new List<GameObject> { go });
                return;
            }
            var comp = o as Component;
            if (comp != null)
            {
                DisableComponent(comp);
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else o.destroyed = true;
        }

        /// <summary>As Unity does, every script of the objects gets OnDisable before any gets OnDestroy.</summary>
        private static void DestroyObjects(List<GameObject> roots)
        {
            var subtree = new List<GameObject>();
            foreach (GameObject root in roots) root.Collect(subtree);
            foreach (GameObject g in subtree)
                foreach (Component c in g.components.ToArray()) DisableComponent(c);
            foreach (GameObject g in subtree)
                foreach (Component c in g.components.ToArray()) DestroyComponent(c);
            foreach (GameObject g in subtree)
            {
                g.destroyed = true;
                objects.Remove(g);
            }
            foreach (GameObject root in roots)
                if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
        }

        private static void DisableComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                Call(mb, "OnDisable", null, false);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null && mb.awoken) Call(mb, "OnDestroy", null, false);
            c.destroyed = true;
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        // ---- messages ----

        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            string key = type.FullName + ":" + name + ":" + maxParams;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= maxParams)
                    {
                        found = m;
                        if (m.GetParameters().Length == maxParams) break;
                    }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message method on a script, with or without its one argument.</summary>
        internal static bool Call(Component target, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, withArg ? 1 : 0);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator && (name == "Start" || name.StartsWith("On")))
                    StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || !coroutines.Contains(c))
            {
                c.done = true;
                coroutines.Remove(c);
                foreach (Coroutine waiter in coroutines.ToArray())
                    if (waiter.waitingFor == c)
                    {
                        waiter.waitingFor = null;
                        Step(waiter);
                    }
                return;
            }
            object yielded = c.routine.Current;
            c.frame = frameCount;
            c.resumeAt = 0;
            // A yield of anything else, null included, only waits for the next frame's coroutine
            // pass after Update. Unity treats null the same way, but it waits on other
            // instructions too: an AsyncOperation until it is done, and a CustomYieldInstruction
            // while keepWaiting is true.
            if (yielded is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)yielded).seconds;
            else if (yielded is WaitForEndOfFrame) c.endOfFrameAt = inEndOfFrame ? frameCount + 1 : frameCount;
            else if (yielded is Coroutine && !((Coroutine)yielded).done) c.waitingFor = (Coroutine)yielded;
        }

        // ---- instantiation ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null) throw new NotSupportedException("The Unity stand-in instantiates game objects and components only");
            GameObject source = go ?? comp.gameObject;
            var map = new Dictionary<Object, Object>();
            var outer = deferred;
            deferred = new List<MonoBehaviour>();
            var built = deferred;
            GameObject copy;
            try
            {
                copy = CopyObjects(source, null, map);
                foreach (var pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                copy.name = source.name + "(Clone)";
            }
            finally { deferred = outer; }
            foreach (MonoBehaviour mb in built)
            {
                if (outer != null) outer.Add(mb);
                else Activate(mb);
            }
            return go != null ? copy : map[comp];
        }

        private static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (!source.activeSelf) copy.SetActive(false);
            if (parent != null) copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour) ((Behaviour)cc).isEnabled = ((Behaviour)c).isEnabled;
                copy.Attach(cc);
                map[c] = cc;
                Added(cc);
            }
            foreach (Transform child in source.transform.children.ToArray())
                CopyObjects(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Copies what Unity serializes for scripts, and every field of engine components.</summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (script && !f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
                    object value;
                    if (CopyValue(f.GetValue(from), f.FieldType, script, map, out value)) f.SetValue(to, value);
                }
        }

        private static bool CopyValue(object value, Type type, bool script, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null) return !script || !IsSkipped(type);
            if (value is Object)
            {
                Object mapped;
                if (map.TryGetValue((Object)value, out mapped)) copy = mapped;
                return true;
            }
            if (value is string || type.IsValueType) return true;
            if (value is Array)
            {
                var array = (Array)value;
                var result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    CopyValue(array.GetValue(i), array.GetType().GetElementType(), script, map, out item);
                    result.SetValue(item, i);
                }
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object itemCopy;
                    CopyValue(item, type.GetGenericArguments()[0], script, map, out itemCopy);
                    list.Add(itemCopy);
                }
                copy = list;
                return true;
            }
            if (!script) return true;
            if (IsSkipped(type)) return false;
            copy = Activator.CreateInstance(value.GetType(), true);
            // Here every field of a nested serializable value is copied, private and readonly ones
            // included. Unity copies only the public fields and those marked [SerializeField]
            // there, as it does on the script itself.
            foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object fieldCopy;
                if (!f.IsNotSerialized && CopyValue(f.GetValue(value), f.FieldType, script, map, out fieldCopy)) f.SetValue(copy, fieldCopy);
            }
            return true;
        }

        /// <summary>Unity does not serialize delegates, dictionaries or classes without [Serializable].</summary>
        private static bool IsSkipped(Type type)
        {
            if (type.IsArray || typeof(Object).IsAssignableFrom(type) || type == typeof(string) || type.IsValueType) return false;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return false;
            return typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || !type.IsSerializable || typeof(IDictionary).IsAssignableFrom(type);
        }
    }
}
