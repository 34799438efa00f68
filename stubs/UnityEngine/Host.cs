// Stand-in for the Unity engine's player loop and its static services (Time, Input, Application,
// Screen): a plain replacement, not the engine. Host is the host's side: the scene, its levels and
// the frame call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        // The scene's objects, in creation order.
        public static readonly List<GameObject> objects = new List<GameObject>();
        // The levels that Application.LoadLevel builds, by index and name.
        public static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
        internal static readonly List<(GameObject obj, float at)> dying = new List<(GameObject, float)>();
        internal static int? loading;
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float at;
        }

        // One frame of dt seconds: updates, coroutines, rigidbodies, contacts, destroys due, then a
        // level load. Returns the name of the level loaded in this frame, or null.
        public static string Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var o in objects.ToList())
                foreach (var script in o.components.OfType<MonoBehaviour>().ToList())
                    if (o.activeInHierarchy)
                    {
                        if (!script.started)
                        {
                            script.started = true;
                            Call(script, "Start");
                        }
                        Call(script, "Update");
                    }
            foreach (var routine in routines.ToList())
                if (routine.at <= Time.time)
                    Resume(routine);
            foreach (var o in objects.Where(o => o.activeInHierarchy))
                foreach (var body in o.components.OfType<Rigidbody>())
                    o.transform.position += body.velocity * Time.deltaTime;
            Contacts();
            foreach (var due in dying.ToList())
                if (due.at <= Time.time)
                {
                    dying.Remove(due);
                    Kill(due.obj);
                }
            string loaded = null;
            if (loading != null)
            {
                loaded = levels[loading.Value].name;
                Load(loading.Value);
            }
            Input.before.Clear();
            Input.before.UnionWith(Input.held);
            return loaded;
        }

        // Every scene object goes and the level of that index is built.
        public static void Load(int index)
        {
            foreach (var o in objects)
                o.destroyed = true;
            objects.Clear();
            routines.Clear();
            dying.Clear();
            touching.Clear();
            loading = null;
            Application.loadedLevel = index;
            levels[index].build();
        }

        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (routine.owner && routine.steps.MoveNext())
            {
                routine.at = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
                routines.Add(routine);
            }
        }

        static void Kill(GameObject o)
        {
            o.destroyed = true;
            objects.Remove(o);
            o.transform.parentTransform?.children.Remove(o.transform);
            foreach (var child in o.transform.children.ToList())
                Kill(child.gameObject);
        }

        // Colliders of active objects that begin to overlap: OnTriggerEnter where either is a
        // trigger, else OnCollisionEnter, to both objects.
        static void Contacts()
        {
            var colliders = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                        Send(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
                    }
                }
            touching = now;
        }

        // The colliders of the scene's active objects.
        internal static IEnumerable<Collider> Colliders() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>());

        internal static void Call(Component component, string name, params object[] args)
        {
            var method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        internal static void Send(GameObject o, string name, object value)
        {
            foreach (var script in o.components.OfType<MonoBehaviour>().ToList())
                Call(script, name, value);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1;
    }

    // The host says what is held in each frame: key and button names ("r", "escape", "Fire1", "mouse 0"),
    // the mouse's position and the axes; what was held in the frame before is kept in before.
    public static class Input
    {
        public static readonly HashSet<string> held = new HashSet<string>();
        public static readonly HashSet<string> before = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static bool GetKey(string name) => held.Contains(name);

        public static bool GetKey(KeyCode key) => GetKey(key.ToString().ToLowerInvariant());

        public static bool GetKeyDown(string name) => held.Contains(name) && !before.Contains(name);

        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());

        public static bool GetButton(string name) => GetKey(name);

        public static bool GetButtonDown(string name) => GetKeyDown(name);

        public static bool GetMouseButtonDown(int button) => GetKeyDown("mouse " + button);

        public static float GetAxis(string name) => axes.TryGetValue(name, out var value) ? value : 0;
    }

    // A load takes effect at the end of the frame.
    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index) => Host.loading = index;

        public static void LoadLevel(string name) => Host.loading = Host.levels.FindIndex(level => level.name == name);
    }

    public static class Screen
    {
        public static bool showCursor = true;
        public static int width = 640;
        public static int height = 480;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum KeyCode { Escape }

    public enum SendMessageOptions { DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
