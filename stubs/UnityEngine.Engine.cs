// Plain stand-in, written for this project, of the Unity engine's player loop and services: the
// frame loop (Engine, driven by the example player and the tests), Time, Input, Screen, Camera,
// Physics2D with box colliders, PlayerPrefs, Application, SceneManager and Debug. Only the members
// that the game's scripts call; no physics beyond overlap tests, nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The frame loop that a Unity player runs; the example player and the tests drive it.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(GameObject obj, float time)> destroys = new List<(GameObject, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
        static string pendingScene;
        static int frame;
        static bool wasHeld;
        static Collider2D pressed;

        /// <summary>The pointer in screen pixels, and whether it is held down.</summary>
        public static Vector3 pointer { get; private set; }
        public static bool held { get; private set; }

        /// <summary>The scene that was loaded last.</summary>
        public static string scene { get; private set; }

        /// <summary>Exceptions thrown by scripts; each is printed, and the frame goes on as in Unity.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        public static void Register(string name, Action build) => scenes[name] = build;

        public static bool HasScene(string name) => scenes.ContainsKey(name);

        /// <summary>Unloads every object and builds the named scene now.</summary>
        public static void Load(string name)
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            objects.Clear();
            destroys.Clear();
            coroutines.Clear();
            overlaps.Clear();
            pressed = null;
            scene = name;
            scenes[name]();
        }

        internal static void RequestLoad(string name) => pendingScene = name;

        public static void PointerDown(float x, float y) { pointer = new Vector3(x, y, 0f); held = true; }
        public static void PointerMove(float x, float y) => pointer = new Vector3(x, y, 0f);
        public static void PointerUp() => held = false;

        /// <summary>Runs one frame of step seconds of unscaled time; true when it ended by loading a scene.</summary>
        public static bool Frame(float step)
        {
            frame++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.mousePosition = pointer;
            Input.down = held && !wasHeld;
            Input.up = !held && wasHeld;
            Input.held = held;
            wasHeld = held;

            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live.Where(b => !b.startCalled))
            {
                b.startCalled = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in live)
            {
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                // A coroutine here keeps running while its owner's object is inactive; Unity stops
                // an object's coroutines when the object is deactivated.
                if (c.owner.destroyed) coroutines.Remove(c);
                else if (frame >= c.resumeFrame && Time.time >= c.resumeTime) Step(c);
            }
            Triggers();
            Mouse();
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
                return true;
            }
            return false;
        }

        static List<MonoBehaviour> Behaviours() =>
            Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        // A message to every script on the object, as Unity's SendMessage does.
        static void Send(GameObject g, string method, params object[] args)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, method, args);
        }

        static void Call(Component target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        /// <summary>Prints a script's exception and keeps it in errors; the frame goes on.</summary>
        public static void Report(Exception e)
        {
            errors.Add(e);
            Console.WriteLine(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeFrame = frame + 1;
            // Any yield but WaitForSeconds resumes on the next frame: Unity resumes a
            // WaitForEndOfFrame in the same frame, and waits for a yielded coroutine to finish,
            // which this stub does not.
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        internal static void ScheduleDestroy(GameObject g, float time) => destroys.Add((g, time));

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
            Send(g, "OnDestroy");
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            g.transform.SetParentLocal(null);
            objects.Remove(g);
        }

        static List<BoxCollider2D> Colliders() =>
            Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToList();

        // OnTriggerEnter2D once, on both objects, when two colliders begin to overlap.
        static void Triggers()
        {
            // Every pair of enabled box colliders counts here, with no Rigidbody2D or trigger flag
            // needed, and nothing is sent when they part; Unity needs a rigidbody on one of them
            // and a trigger collider, and also sends stay and exit messages.
            List<BoxCollider2D> live = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (live[i].Overlaps(live[j])) now.Add((live[i], live[j]));
                }
            }
            foreach (var pair in now.Where(p => !overlaps.Contains(p)).ToList())
            {
                Send(pair.Item1.gameObject, "OnTriggerEnter2D", pair.Item2);
                Send(pair.Item2.gameObject, "OnTriggerEnter2D", pair.Item1);
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        // OnMouseUpAsButton when the pointer is released over the collider it was pressed on.
        static void Mouse()
        {
            if (!Input.down && !Input.up || Camera.main == null) return;
            Vector2 point = Camera.main.ScreenToWorldPoint(pointer);
            BoxCollider2D under = ColliderAt(point);
            if (Input.down)
            {
                pressed = under;
            }
            else
            {
                if (under != null && under == pressed)
                {
                    Send(under.gameObject, "OnMouseUpAsButton");
                }
                pressed = null;
            }
        }

        internal static BoxCollider2D ColliderAt(Vector2 point) => Colliders().FirstOrDefault(c => c.Contains(point));
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { Mouse0 }

    public static class Input
    {
        internal static bool down, up, held;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => held;
        public static bool GetKeyDown(KeyCode key) => down;
        public static bool GetKeyUp(KeyCode key) => up;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 screen; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        // Orthographic: the screen's height spans twice orthographicSize world units.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: a hit at the origin when a collider contains it.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored, so any ray acts as a point test; Unity casts along a
            // nonzero direction.
            BoxCollider2D c = Engine.ColliderAt(origin);
            return c == null ? new RaycastHit2D() : new RaycastHit2D { point = origin, collider = c };
        }
    }

    public class Collider2D : Behaviour { }

    /// <summary>An axis-aligned box from the position, offset, size and scale.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset = Vector2.zero;

        (float x0, float y0, float x1, float y1) Box()
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hx = Math.Abs(size.x * s.x) / 2f, hy = Math.Abs(size.y * s.y) / 2f;
            return (cx - hx, cy - hy, cx + hx, cy + hy);
        }

        internal bool Contains(Vector2 p)
        {
            var b = Box();
            return p.x >= b.x0 && p.x <= b.x1 && p.y >= b.y0 && p.y <= b.y1;
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            var a = Box();
            var b = other.Box();
            return a.x0 <= b.x1 && b.x0 <= a.x1 && a.y0 <= b.y1 && b.y0 <= a.y1;
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Only a flag: nothing in this stub moves a body by velocity or gravity, as Unity's
        /// physics does.
        /// </summary>
        public bool isKinematic;
    }

    /// <summary>Kept in a small file that Save writes and the next run reads; the path comes from the
    /// PLAYERPREFS_PATH environment variable, or lies beside the program.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(Path))
                    {
                        foreach (string line in File.ReadAllLines(Path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString();

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// Only this call writes the file; Unity also writes its preferences when the application
        /// quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(Path, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public static class Application
    {
        /// <summary>
        /// Only prints the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads a scene that the player registered, at the end of the frame.</summary>
        public static void LoadScene(string name)
        {
            if (Engine.HasScene(name)) Engine.RequestLoad(name);
            else Console.WriteLine($"No scene named {name}");
        }
    }
}
