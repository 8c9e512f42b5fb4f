// Stand-in for the Unity engine's player loop (the Engine host class) and its small services: Time, Input, Screen, Debug, Application, Handheld, SceneManager (plain, for running the game's scripts outside Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public interface IScreenText
    {
        string ScreenText { get; }
    }

    public static class Engine
    {
        internal static bool loaded;
        static int frame;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> all = new List<Component>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        public static void Load()
        {
            foreach (Component c in all.ToArray())
                if (c is ISerializationCallbackReceiver r)
                    r.OnAfterDeserialize();
            loaded = true;
            foreach (Component c in all.ToArray())
                if (!c.destroyed && !c.awoken && c.gameObject.activeInHierarchy)
                    Activate(c);
        }

        public static void Frame()
        {
            // Every frame lasts exactly 1/30 s of game time, whereas Unity's deltaTime is the
            // measured frame time.
            Time.deltaTime = 1f / 30;
            Time.time += Time.deltaTime;
            frame++;
            Component[] list = all.ToArray();
            foreach (Component c in list)
                if (Live(c) && !c.started)
                {
                    c.started = true;
                    Call(c, "Start");
                }
            foreach (Component c in list)
                if (Live(c))
                    Call(c, "Update");
            foreach (Coroutine r in routines.ToArray())
                if (!r.done && Ready(r))
                    Step(r);
            foreach (Component c in all.ToArray())
                if (c is Animator a && Live(c))
                    a.Advance(Time.deltaTime);
            foreach (Component c in all.ToArray())
                if (Live(c))
                    Call(c, "LateUpdate");
            // Physics steps once per frame after LateUpdate, using the frame's delta, whereas
            // Unity runs physics in fixed steps before Update.
            Physics.Step(Time.deltaTime);
            Input.Clear();
            // While a download runs, a frame takes its real time, so the answer comes in game time as it would.
            if (WWW.running > 0)
                System.Threading.Thread.Sleep(33);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 30); i > 0; i--)
                Frame();
        }

        public static string Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject g in objects)
                if (g.transform.parent == null)
                    Dump(g, g.name, sb);
            return sb.ToString();
        }

        static void Dump(GameObject g, string path, StringBuilder sb)
        {
            if (!g.activeSelf)
                return;
            foreach (Component c in g.comps)
                if (c is IScreenText s && (!(c is Behaviour b) || b.enabled) && s.ScreenText != null)
                    sb.Append(path).Append(" : ").Append(s.ScreenText.Replace("\n", "\\n")).Append('\n');
            foreach (Transform k in g.transform.kids)
                Dump(k.gameObject, path + "/" + k.name, sb);
        }

        static bool Live(Component c)
        {
            return !c.destroyed && c.awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        internal static IEnumerable<Component> Found(Type t)
        {
            foreach (Component c in all)
                if (t.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy)
                    yield return c;
        }

        internal static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.live && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.live = true;
                Call(c, "OnEnable");
            }
        }

        internal static void Deactivate(Component c)
        {
            if (c.live)
            {
                c.live = false;
                Call(c, "OnDisable");
            }
        }

        internal static void ChangeActive(GameObject root, Action change)
        {
            List<(GameObject, bool)> before = new List<(GameObject, bool)>();
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                before.Add((t.gameObject, t.gameObject.activeInHierarchy));
            change();
            if (!loaded)
                return;
            foreach ((GameObject g, bool was) in before)
            {
                if (g.activeInHierarchy == was)
                    continue;
                foreach (Component c in g.comps.ToArray())
                {
                    if (was)
                        Deactivate(c);
                    else if (!was && g.activeInHierarchy)
                        Activate(c);
                }
                if (was)
                    routines.RemoveAll(r => r.owner.gameObject == g);
            }
        }

        internal static GameObject Clone(GameObject g, Dictionary<Object, Object> map)
        {
            GameObject n = new GameObject(g.name, g.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            n.active = false;
            n.tag = g.tag;
            n.layer = g.layer;
            map[g] = n;
            map[g.transform] = n.transform;
            foreach (Component c in g.comps)
                if (!(c is Transform))
                {
                    Component k = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.Attach(k);
                    map[c] = k;
                }
            foreach (Transform t in g.transform.kids)
            {
                GameObject k = Clone(t.gameObject, map);
                k.transform.SetParent(n.transform, false);
                k.active = t.gameObject.active;
            }
            return n;
        }

        internal static void FillClone(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> p in map)
            {
                if (p.Key is Transform t)
                {
                    Transform n = (Transform)p.Value;
                    n.lp = t.lp;
                    n.lr = t.lr;
                    n.ls = t.ls;
                    if (t is RectTransform rt)
                        ((RectTransform)n).sizeDelta = rt.sizeDelta;
                    continue;
                }
                if (p.Key is Behaviour b)
                    ((Behaviour)p.Value).enabled = b.enabled;
                for (Type k = p.Key.GetType(); k != typeof(Behaviour) && k != typeof(Component) && k != typeof(GameObject); k = k.BaseType)
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly || f.IsDefined(typeof(SerializeField)))
                            f.SetValue(p.Value, Remap(f.GetValue(p.Key), map));
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o && map.TryGetValue(o, out Object m))
                return m;
            if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++)
                    c.SetValue(Remap(c.GetValue(i), map), i);
                return c;
            }
            return v;
        }

        internal static void Step(Coroutine r)
        {
            try
            {
                while (r.stack.Count > 0)
                {
                    IEnumerator e = r.stack.Peek();
                    if (!e.MoveNext())
                    {
                        r.stack.Pop();
                        continue;
                    }
                    if (e.Current is IEnumerator n)
                    {
                        r.stack.Push(n);
                        continue;
                    }
                    r.wait = e.Current;
                    r.frame = frame;
                    if (r.wait is WaitForSeconds w)
                        r.until = Time.time + w.seconds - 1e-4f;
                    return;
                }
            }
            catch (Exception ex)
            {
                Report(ex);
            }
            r.done = true;
            routines.Remove(r);
        }

        static bool Ready(Coroutine r)
        {
            if (r.frame == frame)
                return false;
            if (r.wait is WaitForSeconds)
                return Time.time >= r.until;
            if (r.wait is WWW w)
                return w.isDone;
            if (r.wait is Coroutine c)
                return c.done;
            // Any other yielded value, such as WaitForEndOfFrame, waits until the next frame,
            // whereas in Unity that one resumes at the end of the same frame.
            return true;
        }

        internal static void Call(Component c, string name, object arg = null)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name, arg != null), out MethodInfo m))
            {
                MethodInfo any = null;
                for (Type t = type; t != null && t != typeof(Object) && m == null; t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1)
                        {
                            any = any ?? mi;
                            if ((mi.GetParameters().Length == 1) == (arg != null))
                                m = mi;
                        }
                methods[(type, name, arg != null)] = m = m ?? any;
            }
            if (m == null)
                return;
            try
            {
                object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
                if (r is IEnumerator e && c is MonoBehaviour mb)
                    mb.StartCoroutine(e);
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        static void Report(Exception ex)
        {
            Console.WriteLine("Exception: " + ex.GetType().Name + ": " + ex.Message);
            Console.Error.WriteLine(ex);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public class Gyroscope
    {
        public Vector3 gravity = new Vector3(0, -1, 0);
    }

    public static class Input
    {
        static List<Touch> list = new List<Touch>();
        static bool down;

        public static Vector3 mousePosition;
        public static Gyroscope gyro = new Gyroscope();
        public static int touchCount { get { return list.Count; } }
        public static Touch[] touches { get { return list.ToArray(); } }
        public static Touch GetTouch(int index) { return list[index]; }
        /// <summary>
        /// Only button 0 is ever reported, and only in the frame after SetTouch; Unity tracks every
        /// mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

        public static void SetTouch(Vector2 screenPos)
        {
            list.Clear();
            list.Add(new Touch { position = screenPos, phase = TouchPhase.Began });
            mousePosition = screenPos;
            down = true;
        }

        internal static void Clear()
        {
            list.Clear();
            down = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is a fixed portrait size, whereas Unity reports the real display or
        /// window size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
        public static void LogWarning(object message, Object context = null) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message, Object context = null) { Console.WriteLine("Error: " + message); }
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        Korean = 23
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Only prints, and frames go on running, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit() { Console.WriteLine("quit"); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("vibrate"); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            // Only the active scene's name changes; objects are neither destroyed nor loaded,
            // whereas Unity unloads the current scene and loads the new one.
            active.name = sceneName;
            System.Console.WriteLine("scene: " + sceneName);
        }
    }
}
