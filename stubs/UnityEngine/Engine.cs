// Stand-in for the Unity engine, not Unity itself: the host's part (scenes, the frame step and a
// real-time loop on the console), with time, keys, the log and quitting.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> waiting = new List<MonoBehaviour>();
        static readonly List<(Object target, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static string nextScene;

        public static bool Quitting { get; internal set; }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Clears every object, kept ones too, resets time and loads the first scene.
        /// </summary>
        public static void Boot(string firstScene)
        {
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList())
            {
                Remove(root);
            }
            doomed.Clear();
            Time.time = 0f;
            Time.timeScale = 1f;
            Quitting = false;
            nextScene = firstScene;
            LoadPending();
        }

        /// <summary>
        /// Sets a field, private ones too, as Unity's scene loader sets [SerializeField] fields.
        /// </summary>
        public static void Set(Object target, string field, object value)
        {
            FieldInfo found = null;
            for (Type type = target.GetType(); found == null; type = type.BaseType)
            {
                found = type.GetField(field, Members);
            }
            found.SetValue(target, value);
        }

        /// <summary>
        /// Makes a GameObject a prefab asset, which only Instantiate copies.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.asset = true;
            return gameObject;
        }

        /// <summary>
        /// One frame: Start where due, physics, Update, coroutines, LateUpdate, due destroys, then a
        /// pending scene load.
        /// </summary>
        public static void Step(float seconds, KeyCode? key = null)
        {
            Input.pressed = key;
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> behaviours = SceneComponents<MonoBehaviour>().Where(b => b.awake).ToList();
            Each(behaviours, b =>
            {
                if (b.started) return;
                b.started = true;
                Send(b, "Start");
            });
            // Physics steps once a frame by the frame's scaled time and only applies gravity and
            // velocity; Unity simulates in fixed steps.
            foreach (Rigidbody2D body in SceneComponents<Rigidbody2D>().ToList())
            {
                body.Simulate(Time.deltaTime);
            }
            Each(behaviours, b => Send(b, "Update"));
            Each(behaviours, b => b.TickRoutines());
            Each(behaviours, b => Send(b, "LateUpdate"));

            List<(Object target, float at)> due = doomed.FindAll(d => d.at <= Time.time);
            doomed.RemoveAll(d => d.at <= Time.time);
            foreach ((Object target, float at) in due)
            {
                Remove(target);
            }
            LoadPending();
        }

        /// <summary>
        /// Steps in real time until Application.Quit, taking keys typed on the console without Enter.
        /// </summary>
        public static void Run()
        {
            ConcurrentQueue<KeyCode> keys = new ConcurrentQueue<KeyCode>();
            new Thread(() =>
            {
                for (int c; (c = Console.IsInputRedirected ? Console.In.Read() : Console.ReadKey(true).KeyChar) >= 0;)
                {
                    keys.Enqueue((KeyCode)char.ToLowerInvariant((char)c));
                }
            }) { IsBackground = true }.Start();

            Stopwatch clock = Stopwatch.StartNew();
            while (!Quitting)
            {
                Thread.Sleep(16);
                float seconds = (float)clock.Elapsed.TotalSeconds;
                clock.Restart();
                Step(seconds, keys.TryDequeue(out KeyCode key) ? key : (KeyCode?)null);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.activeInHierarchy);

        internal static IEnumerable<T> SceneComponents<T>() => SceneObjects().SelectMany(g => g.components).OfType<T>();

        internal static void LoadScene(string name)
        {
            nextScene = name;
        }

        static void LoadPending()
        {
            if (nextScene == null) return;
            string name = nextScene;
            nextScene = null;
            foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.kept).ToList())
            {
                Remove(root);
            }
            Build(scenes[name]);
        }

        /// <summary>
        /// Awake and OnEnable of what the build adds wait until all of it is made and set.
        /// </summary>
        static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            while (building == 0 && waiting.Count > 0)
            {
                MonoBehaviour behaviour = waiting[0];
                waiting.RemoveAt(0);
                Wake(behaviour);
            }
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (building > 0) waiting.Add(behaviour);
            else Wake(behaviour);
        }

        static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour == null || behaviour.awake || !behaviour.gameObject.activeInHierarchy) return;
            behaviour.awake = true;
            Send(behaviour, "Awake");
            Send(behaviour, "OnEnable");
        }

        internal static void Activate(GameObject gameObject, bool value)
        {
            foreach (MonoBehaviour behaviour in Hierarchy(gameObject).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.awake) Wake(behaviour);
                else if (value) Send(behaviour, "OnEnable");
                else Disable(behaviour);
            }
        }

        static void Disable(MonoBehaviour behaviour)
        {
            Send(behaviour, "OnDisable");
            behaviour.routines.Clear();
        }

        static IEnumerable<GameObject> Hierarchy(GameObject gameObject)
        {
            return new[] { gameObject }.Concat(gameObject.transform.children.SelectMany(c => Hierarchy(c.gameObject)));
        }

        /// <summary>
        /// Copies a GameObject with its children and components; references into the copied
        /// hierarchy point at the copies.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject clone = null;
            Build(() =>
            {
                clone = Copy(original, copies);
                clone.name = original.name + "(Clone)";
                clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                foreach (KeyValuePair<Object, Object> pair in copies)
                {
                    if (pair.Key is Component source && !(source is Transform)) CopyFields(source, pair.Value, copies);
                }
            });
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            Transform source = original.transform;
            GameObject copy = new GameObject(original.name, source is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = original.tag;
            copy.active = original.active;
            copy.transform.localPosition = source.localPosition;
            copy.transform.localScale = source.localScale;
            if (source is RectTransform rect) ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition;
            copies[original] = copy;
            copies[source] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                copies[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.children)
            {
                Copy(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component source, Object target, Dictionary<Object, Object> copies)
        {
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Members))
                {
                    object value = field.GetValue(source);
                    // Every declared field is copied, private and unserialized ones too, and a
                    // list or array is shared with the original; Unity's Instantiate copies only
                    // serialized fields and gives the clone its own lists.
                    field.SetValue(target, value is Object reference && copies.TryGetValue(reference, out Object copy) ? copy : value);
                }
            }
        }

        internal static void Destroy(Object target, float delay)
        {
            doomed.Add((target, Time.time + delay));
        }

        /// <summary>
        /// A GameObject goes with its children and components; a component goes alone.
        /// </summary>
        static void Remove(Object target)
        {
            if (target == null) return;
            if (target is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList())
                {
                    Remove(child.gameObject);
                }
                foreach (Component component in gameObject.components.Skip(1).ToList())
                {
                    Remove(component);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                gameObject.transform.destroyed = true;
                gameObject.destroyed = true;
                objects.Remove(gameObject);
                return;
            }
            Component removed = (Component)target;
            if (removed is MonoBehaviour behaviour && behaviour.awake)
            {
                if (behaviour.gameObject.activeInHierarchy) Disable(behaviour);
                Send(behaviour, "OnDestroy");
            }
            removed.destroyed = true;
            removed.gameObject.components.Remove(removed);
        }

        static void Each(List<MonoBehaviour> behaviours, Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour != null && behaviour.gameObject.activeInHierarchy) action(behaviour);
            }
        }

        /// <summary>
        /// Calls a message method found in the class or its base classes, private ones included.
        /// </summary>
        static void Send(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, Members, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            // An exception in a message stops the rest of the frame here, while Unity logs it and
            // goes on with the other scripts.
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Values are the characters typed, as in Unity.
    /// </summary>
    public enum KeyCode
    {
        Space = 32,
        F = 102,
        J = 106,
        Q = 113,
        R = 114
    }

    public static class Input
    {
        internal static KeyCode? pressed;

        /// <summary>
        /// Only the one key passed to Engine.Step counts as down in a frame, whereas Unity reports
        /// every key pressed that frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => pressed == key;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// In this stub LogWarning prints exactly as Log does, whereas Unity marks it as a warning.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Quitting = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Replaces the scene at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // A name that was never registered throws KeyNotFoundException when the load runs at
            // the end of Step, whereas Unity logs an error and loads nothing.
            Engine.LoadScene(sceneName);
        }
    }
}
