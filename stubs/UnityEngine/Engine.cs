// Plain stand-in for the Unity engine, written from this project's calls: the frame loop, time,
// input, scenes, coroutines, logging and random numbers. The host (player/) and the tests drive it
// through Engine.Boot and Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        internal class SceneData { public string name; }

        static (string name, Action build)[] buildOrder;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static SceneData building;
        static readonly List<Action> pending = new List<Action>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double fixedTime;

        /// <summary>Every live object, in the order made.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>
        /// Destroys whatever a previous run left, takes the scenes in build order (each a name and
        /// the action that builds it) and loads the first.
        /// </summary>
        public static void Boot(params (string name, Action build)[] scenes) {
            foreach (var go in objects.ToArray()) { Kill(go); }
            loaded.Clear();
            pending.Clear();
            doomed.Clear();
            routines.Clear();
            Time.timeScale = 1;
            Time.unscaledTime = 0;
            fixedTime = 0;
            buildOrder = scenes;
            Load(scenes[0].name, LoadSceneMode.Single);
        }

        /// <summary>One frame of 0.02 s, with a key pressed or the wheel turned in it.</summary>
        public static void Frame(KeyCode? key = null, float scroll = 0) {
            Input.down = key;
            Input.mouseScrollDelta = new Vector2(0, scroll);
            Time.unscaledTime += Time.unscaledDeltaTime;
            Run(null);
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime) {
                Run("FixedUpdate");
            }
            // Only FixedUpdate and Update are called by name; no LateUpdate runs, unlike Unity,
            // which calls it after Update each frame.
            Run("Update");
            foreach (var r in routines.ToArray()) {
                if (r.owner && r.routine.Current is WaitForSecondsRealtime wait && Time.unscaledTime < wait.until) { continue; }
                if (!r.owner || !r.routine.MoveNext()) { routines.Remove(r); }
            }
            foreach (var c in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToArray()) { c.Tick(); }
            foreach (var o in doomed.ToArray()) { Kill(o); }
            doomed.Clear();
            foreach (var p in pending.ToArray()) { p(); }
            pending.Clear();
            Input.down = null;
            Input.mouseScrollDelta = new Vector2(0, 0);
        }

        /// <summary>Start first, once, for each active and enabled behaviour, then the method.</summary>
        static void Run(string method) {
            foreach (var b in objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<MonoBehaviour>()) {
                if (!b.isActiveAndEnabled) { continue; }
                if (!b.started) {
                    b.started = true;
                    Call(b, "Start");
                }
                if (method != null && b.isActiveAndEnabled) { Call(b, method); }
            }
        }

        /// <summary>Calls a script's method by name, private ones and those of its base classes too.</summary>
        internal static void Call(Component c, string name) {
            var type = c.GetType();
            MethodInfo m;
            if (!methods.TryGetValue((type, name), out m)) {
                for (var t = type; m == null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType) {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            try {
                m?.Invoke(c, null);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException, c);
            }
        }

        internal static void Wake(Component c) {
            var b = c as Behaviour;
            if (b == null) { return; }
            if (!b.awoken) {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled) { Call(b, "OnEnable"); }
        }

        internal static void Activate(GameObject go, bool on) {
            foreach (var c in go.components.ToArray()) {
                if (on) { Wake(c); }
                else if (c is Behaviour b && b.awoken && b.enabled) { Call(b, "OnDisable"); }
            }
            foreach (var child in go.transform.children.ToArray()) {
                if (child.gameObject.activeSelf) { Activate(child.gameObject, on); }
            }
        }

        static void Kill(Object o) {
            if (!o) { return; }
            if (o is GameObject go) {
                if (go.activeInHierarchy) { Activate(go, false); }
                go.transform.SetParent(null, false);
                Finish(go);
            } else {
                var c = (Component) o;
                if (c is Behaviour b && b.isActiveAndEnabled) { Call(b, "OnDisable"); }
                End(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void Finish(GameObject go) {
            foreach (var child in go.transform.children.ToArray()) { Finish(child.gameObject); }
            foreach (var c in go.components) { End(c); }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void End(Component c) {
            if (c is Behaviour b && b.awoken) { Call(b, "OnDestroy"); }
            c.destroyed = true;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (routine.MoveNext()) { routines.Add((owner, routine)); }
        }

        internal static void Request(Action action) { pending.Add(action); }

        internal static string NameOf(int buildIndex) { return buildOrder[buildIndex].name; }

        /// <summary>Objects made while a scene builds belong to it and wake once it is built.</summary>
        internal static void Load(string name, LoadSceneMode mode) {
            if (mode == LoadSceneMode.Single) {
                foreach (var s in loaded.ToArray()) { Unload(s.name); }
            }
            building = new SceneData { name = name };
            loaded.Add(building);
            var first = objects.Count;
            try {
                buildOrder.First(s => s.name == name).build();
            } finally {
                building = null;
            }
            foreach (var go in objects.Skip(first).ToArray()) {
                if (go.activeInHierarchy) {
                    foreach (var c in go.components.ToArray()) { Wake(c); }
                }
            }
        }

        internal static void Unload(string name) {
            var scene = loaded.FirstOrDefault(s => s.name == name);
            if (scene == null) { return; }
            loaded.Remove(scene);
            foreach (var go in objects.Where(o => o.scene == scene).ToArray()) { Kill(go); }
        }
    }

    public static class Time {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime / timeScale; } }
        /// <summary>
        /// Every frame lasts exactly 0.02 s scaled by timeScale, unlike Unity, where deltaTime
        /// follows the measured frame time.
        /// </summary>
        public static float deltaTime { get { return 0.02f * timeScale; } }
        public static float unscaledDeltaTime { get { return 0.02f; } }
        public static float unscaledTime { get; internal set; }
    }

    /// <summary>
    /// Only Escape is defined, unlike Unity's full key list.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    public static class Input {
        internal static KeyCode? down;
        public static Vector2 mouseScrollDelta { get; internal set; }
        public static bool GetKeyDown(KeyCode key) { return down == key; }
    }

    public class WaitForSecondsRealtime {
        internal readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
    }

    public static class Debug {
        public static void LogException(Exception exception, Object context) {
            // Writes only the type, message and context name to standard error, without the stack
            // trace that Unity logs.
            Console.Error.WriteLine("{0}: {1} ({2})", exception.GetType().Name, exception.Message, context?.name);
        }
    }

    public static class Random {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        /// <summary>
        /// NextDouble never gives 1, unlike Unity's Random.value, which can return 1.
        /// </summary>
        public static float value { get { return (float) random.NextDouble(); } }
        /// <summary>
        /// The maximum is never returned here either, while Unity's float Range includes it.
        /// </summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
        /// <summary>The maximum is left out.</summary>
        public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        internal Engine.SceneData data;
        public bool IsValid() { return data != null; }
        public bool isLoaded { get { return data != null && Engine.loaded.Contains(data); } }
    }

    /// <summary>Loads and unloads asked for during a frame are done at its end.</summary>
    public static class SceneManager {
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.NameOf(sceneBuildIndex)); }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.Request(() => Engine.Load(sceneName, mode)); }
        /// <summary>
        /// Returns nothing here, unlike Unity, which returns an AsyncOperation.
        /// </summary>
        public static void UnloadSceneAsync(string sceneName) { Engine.Request(() => Engine.Unload(sceneName)); }
        public static Scene GetSceneByName(string name) { return new Scene { data = Engine.loaded.FirstOrDefault(s => s.name == name) }; }
    }
}
