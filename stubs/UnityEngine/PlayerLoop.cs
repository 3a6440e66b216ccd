// Stand-in for Unity's engine: the player loop that the host program drives, frame by frame,
// with messages reached by name, Invoke on game time, Time, Input, scenes and quitting.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeatRate;
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<GameObject> dying = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // One frame of 1/50 s: Starts, FixedUpdate and physics, Update, Invokes, destroys, then a scene load
        // that was asked for, whose first frame follows at once.
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            StartPending();
            // FixedUpdate and physics run exactly once a frame here, or not at all while time is
            // stopped, whereas Unity runs as many fixed steps as fit the frame's time.
            if (Time.timeScale > 0f)
            {
                ForEachRunning(b => Send(b, "FixedUpdate"));
                Physics.Step();
            }
            ForEachRunning(b => Send(b, "Update"));
            RunInvokes();
            DestroyDying();
            Input.EndFrame();
            if (SceneManagement.SceneManager.LoadPending()) Frame();
        }

        private static void StartPending()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        private static void ForEachRunning(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) action(b);
        }

        internal static void Schedule(MonoBehaviour target, string method, float time, float repeatRate) =>
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, repeatRate = repeatRate });

        private static void RunInvokes()
        {
            while (true)
            {
                Invocation next = null;
                foreach (Invocation i in invokes)
                    if (i.due <= Time.time && (next == null || i.due < next.due)) next = i;
                if (next == null) return;
                if (next.repeatRate > 0f) next.due += next.repeatRate;
                else invokes.Remove(next);
                Send(next.target, next.method);
            }
        }

        internal static void DestroyDying()
        {
            if (dying.Count == 0) return;
            foreach (GameObject go in dying.ToArray())
            {
                foreach (Component c in go.components)
                    if (c is MonoBehaviour b && b.enabled && go.activeInHierarchy) Send(b, "OnDisable");
                go.destroyed = true;
                GameObject.all.Remove(go);
                if (go.transform.parent != null && !go.transform.parent.gameObject.dying) go.transform.SetParent(null, false);
            }
            behaviours.RemoveAll(b => b.gameObject.destroyed);
            invokes.RemoveAll(i => i.target.gameObject.destroyed);
            dying.Clear();
        }

        // Calls the named message on the script, private or public, if it has one.
        internal static void Send(Component target, string name, object argument = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, name)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void SendToAll(string name)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.gameObject.activeInHierarchy) Send(b, name);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        // Game time since the active scene was loaded, stopped as Time.time is.
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float levelLoadTime;
        public static float timeScale = 1f;
        /// <summary>
        /// This stub fixes the value at 0.02, whereas Unity lets Time.fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => fixedDeltaTime * timeScale;
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> pressed = new HashSet<string>();

        // What the host sets for the coming frame.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressButton(string buttonName) => pressed.Add(buttonName);

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        /// <summary>
        /// This returns the raw value with no smoothing, whereas Unity's GetAxis eases keyboard
        /// input toward its target.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);

        internal static void EndFrame()
        {
            axes.Clear();
            pressed.Clear();
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static bool hasQuit { get; private set; }

        // The folder the game keeps its data in: here, the working directory the host starts in.
        public static string persistentDataPath = System.IO.Directory.GetCurrentDirectory();

        public static void Quit()
        {
            PlayerLoop.SendToAll("OnApplicationQuit");
            hasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class JsonUtility
    {
        private static JsonSerializerOptions Options(bool prettyPrint) => new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint };

        /// <summary>
        /// Unlike Unity's JsonUtility, which writes public and [SerializeField] fields but no
        /// properties, this writes public properties as well and leaves out private fields.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options(false));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        private static int active = -1;
        private static int pending = -1;

        // The host's builder of the scene at this build index.
        public static void Register(int buildIndex, Action build) => builders[buildIndex] = build;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        internal static bool LoadPending()
        {
            if (pending < 0) return false;
            foreach (GameObject go in GameObject.all.ToArray()) if (go.transform.parent == null) go.MarkDestroyed();
            PlayerLoop.DestroyDying();
            active = pending;
            pending = -1;
            Time.levelLoadTime = Time.time;
            builders[active]();
            return true;
        }
    }
}
