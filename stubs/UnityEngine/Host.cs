// Stand-in for the Unity player's engine loop: scene and asset registration (done by the example),
// the script lifecycle (Awake, Start, FixedUpdate, Update, Invoke, coroutines, OnAnimatorMove),
// copies of objects with their references remapped, Destroy at the end of the frame and scene loads.
// Host itself is not Unity API: it is what the example calls in place of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Scene name to the code that builds its objects, registered by the example.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int buildingAsset, suspendAwake;
        internal static string activeScene = "", pendingScene;
        internal static event Action BeforeUpdate, AfterFrame;
        public static bool QuitRequested { get; set; }

        static readonly List<Component> awakeQueue = new List<Component>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Timer { public MonoBehaviour owner; public string method; public IEnumerator routine; public float due, repeat; }

        /// <summary>Makes an asset: objects made by make are prefabs, not scene objects. A path puts it in Resources.</summary>
        public static T Asset<T>(string path, Func<T> make) where T : Object
        {
            buildingAsset++;
            try
            {
                T asset = make();
                if (path != null) assets[path] = asset;
                return asset;
            }
            finally { buildingAsset--; }
        }

        /// <summary>Loads the first scene, as the player does at launch.</summary>
        public static void Launch(string firstScene) { LoadNow(firstScene); }

        public static void PressKey(string name) { Input.down.Add(name); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }

        /// <summary>Runs one frame of Time.deltaTime seconds.</summary>
        public static void Step()
        {
            // Every frame here lasts Time.deltaTime, fixed at 0.02 seconds, with exactly one
            // FixedUpdate before Physics.Step. The Unity player varies deltaTime with the frame
            // rate and runs FixedUpdate zero or more times a frame to keep a fixed timestep.
            Time.time += Time.deltaTime;
            RunStarts();
            ForEachBehaviour(b => Send(b, "FixedUpdate"));
            Physics.Step();
            BeforeUpdate?.Invoke();
            ForEachBehaviour(b => Send(b, "Update"));
            RunTimers();
            foreach (Animator a in Object.FindObjectsOfType<Animator>().Where(a => a.enabled))
                foreach (MonoBehaviour b in a.gameObject.GetComponents<MonoBehaviour>().Where(b => b.enabled && b.started)) Send(b, "OnAnimatorMove");
            AfterFrame?.Invoke();
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            PlayerPrefs.Flush();
            Input.down.Clear();
            if (pendingScene != null) LoadNow(pendingScene);
        }

        static void RunStarts()
        {
            foreach (GameObject go in objects.Where(g => g.activeInHierarchy).ToArray())
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken && !b.started).ToArray())
                {
                    if (b.destroyed || !go.activeInHierarchy) continue;
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
        }

        static void ForEachBehaviour(Action<MonoBehaviour> call)
        {
            foreach (GameObject go in objects.Where(g => g.activeInHierarchy).ToArray())
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                    if (b.enabled && b.started && !b.destroyed && go.activeInHierarchy) call(b);
        }

        internal static void Schedule(MonoBehaviour owner, string method, IEnumerator routine, float delay, float repeat)
        {
            Timer t = new Timer { owner = owner, method = method, routine = routine, due = Time.time + delay, repeat = repeat };
            if (routine == null || Resume(t)) timers.Add(t);
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.owner == null) { timers.Remove(t); continue; }
                if (t.due > Time.time + 0.001f) continue;
                if (t.routine != null) { if (!t.owner.gameObject.activeInHierarchy || !Resume(t)) timers.Remove(t); continue; }
                if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
                Send(t.owner, t.method);
            }
        }

        // Runs a coroutine to its next yield; false when it has ended.
        static bool Resume(Timer t)
        {
            try
            {
                if (!t.routine.MoveNext()) return false;
            }
            catch (Exception e) { Debug.LogException(e); return false; }
            // Only WaitForSeconds sets a delay here; anything else yielded, including null,
            // WaitForEndOfFrame or another IEnumerator, resumes one frame later. Unity runs a
            // yielded IEnumerator as a nested coroutine and waits for it to finish.
            t.due = Time.time + (t.routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime);
            return true;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a script's method by name, as Unity sends its messages; an exception is logged and the frame goes on.</summary>
        internal static object Send(Component c, string name, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null || m.GetParameters().Length != args.Length) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Awake(Component c)
        {
            if (suspendAwake > 0) { awakeQueue.Add(c); return; }
            if (!(c is MonoBehaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            // Only Awake is sent here: Unity calls OnEnable right after Awake on an enabled
            // script, but this stub never sends OnEnable.
            Send(b, "Awake");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Awake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        static void ResumeAwake()
        {
            if (--suspendAwake > 0) return;
            Component[] queued = awakeQueue.ToArray();
            awakeQueue.Clear();
            foreach (Component c in queued)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Awake(c);
        }

        // Unity's serializer never leaves a serialized list or array null.
        internal static void FillLists(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsInterface))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }

        // A script keeps its public and [SerializeField] fields in a copy; an engine component keeps all but [NonSerialized] ones.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly.GetName().Name != "Assembly-CSharp"))
                        yield return f;
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            suspendAwake++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                    foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation; }
            }
            finally { ResumeAwake(); }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go.SetActiveQuietly(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = go.GetComponent(c.GetType()) is Component required && !map.ContainsValue(required) ? required : go.AddComponent(c.GetType());
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            // A destroyed object or component gets no OnDisable or OnDestroy here, though Unity
            // sends OnDestroy. Destroying a Transform is silently skipped, where Unity logs an
            // error.
            if (obj.destroyed || obj is Transform) return;
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            go.destroyed = true;
            foreach (Component comp in go.components) comp.destroyed = true;
            objects.Remove(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        static void LoadNow(string name)
        {
            pendingScene = null;
            if (!Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToArray()) DestroyNow(go);
            activeScene = name;
            suspendAwake++;
            try { build(); }
            finally { ResumeAwake(); }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>
        /// Returns every root object, including ones kept by DontDestroyOnLoad. Unity moves kept
        /// objects into a scene of their own, so they are not roots of the active scene.
        /// </summary>
        public GameObject[] GetRootGameObjects() { return Host.objects.Where(g => g.transform.parent == null).ToArray(); }
    }

    public static class SceneManager
    {
        /// <summary>Like Unity, the load happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Host.activeScene }; }
    }
}
