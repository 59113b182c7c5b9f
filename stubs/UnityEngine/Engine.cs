/*
 * Stands in for the Unity engine's host side: the scene list and loading, the frame loop with its
 * messages and coroutines, the keys and axes the host holds, and a top-down text screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        public const float deltaTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int activeScene = -1, frameCount;
        internal static int? pendingScene;
        internal static bool loading, quit;
        internal static double time;

        public static bool Quitting => quit;

        // A fresh engine: every object destroyed, no scenes, no time passed.
        public static void Reset()
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList())
                Object.Destroy(root);
            coroutines.Clear();
            scenes.Clear();
            keys.Clear();
            axes.Clear();
            activeScene = -1;
            pendingScene = null;
            quit = false;
            time = frameCount = 0;
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        // Takes an object out of the scene: no messages, not drawn, not hit.
        public static GameObject Prefab(GameObject gameObject)
        {
            objects.Remove(gameObject);
            return gameObject;
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
                keys.Add(key);
            else
                keys.Remove(key);
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static T Find<T>() where T : Component => Live<T>().FirstOrDefault();

        internal static IEnumerable<T> Live<T>() where T : Component =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => c != null);

        // One frame: Start, then the host's input (as the UI's events would come), Update, coroutines,
        // and a scene load asked for during the frame.
        public static void Frame(Action input = null)
        {
            frameCount++;
            time += deltaTime;
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().ToList())
                if (behaviour != null && behaviour.enabled && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            input?.Invoke();
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().ToList())
                if (behaviour != null && behaviour.gameObject.activeInHierarchy && behaviour.enabled && behaviour.started)
                    Send(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.owner != null && coroutine.Ready)
                    coroutine.Step();
                if (coroutine.done || coroutine.owner == null)
                    coroutines.Remove(coroutine);
            }
            if (pendingScene is int index)
            {
                pendingScene = null;
                foreach (GameObject root in objects.Where(o => !o.kept && o.transform.parent == null).ToList())
                    Object.Destroy(root);
                activeScene = index;
                loading = true;
                try
                {
                    scenes[index].build();
                }
                finally
                {
                    loading = false;
                }
                foreach (GameObject gameObject in objects.ToList())
                    Awaken(gameObject);
            }
        }

        // Awake runs once, for active objects in the scene, and not while a scene is being built.
        internal static void Awaken(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy || !objects.Contains(gameObject))
                return;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            foreach (Transform child in gameObject.transform.children.ToList())
                Awaken(child.gameObject);
        }

        // Calls the most derived declaration of a message, private ones too; an exception is printed.
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            if (!messages.TryGetValue((behaviour.GetType(), message), out MethodInfo method))
            {
                for (Type type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                messages[(behaviour.GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        // The camera that shows, then one character a point of a 3-unit grid, rows (x) upward and
        // columns (z) rightward: the topmost drawn box holding the point, by its colour.
        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            Camera shown = Live<Camera>().FirstOrDefault(c => c.enabled);
            screen.AppendLine(shown == null ? "Camera: none" : $"Camera: {shown.gameObject.name} at {shown.transform.position}");
            var boxes = Live<Renderer>().Where(r => r.drawn != null).Select(r =>
            {
                var corners = Enumerable.Range(0, 8).Select(i => r.transform.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, (i >> 2) - 0.5f))).ToList();
                return (r, corners, top: corners.Max(c => c.y));
            }).OrderByDescending(b => b.top).ToList();
            if (boxes.Count == 0)
                return screen.ToString();
            const float eps = 1e-3f;
            int Low(Func<Vector3, float> axis) => (int)Math.Ceiling((boxes.Min(b => b.corners.Min(axis)) - eps) / 3);
            int High(Func<Vector3, float> axis) => (int)Math.Floor((boxes.Max(b => b.corners.Max(axis)) + eps) / 3);
            for (int row = High(c => c.x); row >= Low(c => c.x); row--)
            {
                for (int column = Low(c => c.z); column <= High(c => c.z); column++)
                {
                    var hit = boxes.FirstOrDefault(b =>
                    {
                        Vector3 p = b.r.transform.InverseTransformPoint(new Vector3(row * 3, b.r.transform.position.y, column * 3));
                        return Math.Abs(p.x) <= 0.5f + eps && Math.Abs(p.y) <= 0.5f + eps && Math.Abs(p.z) <= 0.5f + eps;
                    });
                    Color color = hit.r == null ? new Color(1, 1, 1) : hit.r.drawn.color;
                    float light = (color.r + color.g + color.b) / 3;
                    screen.Append(color.r - Math.Max(color.g, color.b) > 0.3f ? '*' : light < 0.35f ? '#' : light < 0.7f ? '.' : ' ');
                }
                screen.AppendLine();
            }
            return screen.ToString();
        }
    }
}
