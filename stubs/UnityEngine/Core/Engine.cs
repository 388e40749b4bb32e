// The host API of the engine stand-in (no Unity counterpart): data folder, host mapping, the frame loop and the lifecycle messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // Host name (exact, or "*.suffix") -> "127.0.0.1:port"; WWW and other HTTP users connect through MapUrl.
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Suppresses the console output of Debug.Log (warnings and errors still print).
        public static bool Quiet;

        // Every Debug message with its level.
        public static event Action<LogType, string> LogMessage;

        public static int FrameCount { get; private set; }

        // Set by Application.Quit.
        public static bool QuitRequested { get; internal set; }

        public static IList<GameObject> Roots
        {
            get
            {
                var list = new List<GameObject>();
                foreach (GameObject go in s_objects)
                    if (!go.m_destroyed && !go.m_isAsset && go.m_transform.m_parent == null) list.Add(go);
                return list;
            }
        }

        public static void Init(string dataFolder)
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.m_transform.m_parent == null) DestroyGameObject(go);
            s_objects.Clear();
            s_components.Clear();
            s_pendingDestroy.Clear();
            s_coroutines.Clear();
            FrameCount = 0;
            QuitRequested = false;
            Time.s_deltaTime = Time.s_time = Time.s_realtime = 0f;
            string data = Path.GetFullPath(dataFolder);
            Application.s_persistentDataPath = Dir(Path.Combine(data, "persistent"));
            Application.s_dataPath = Dir(Path.Combine(data, "data"));
            Application.s_temporaryCachePath = Dir(Path.Combine(data, "cache"));
            PlayerPrefs.Reset();
            Resources.Reset();
        }

        static string Dir(string path)
        {
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        public static string MapUrl(string url)
        {
            Uri u;
            if (HostMap.Count == 0 || !Uri.TryCreate(url, UriKind.Absolute, out u) || u.IsFile) return url;
            string target;
            if (!HostMap.TryGetValue(u.Host, out target))
            {
                foreach (var kv in HostMap)
                {
                    if (!kv.Key.StartsWith("*.")) continue;
                    string suffix = kv.Key.Substring(1);
                    if (u.Host.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) || u.Host.Equals(suffix.Substring(1), StringComparison.OrdinalIgnoreCase))
                    {
                        target = kv.Value;
                        break;
                    }
                }
            }
            return target == null ? url : u.Scheme + "://" + target + u.PathAndQuery + u.Fragment;
        }

        // One frame: clock, Start, FixedUpdate, Update, coroutines, LateUpdate, end-of-frame coroutines, deferred destroys.
        public static void Frame(float deltaTime)
        {
            FrameCount++;
            Time.s_deltaTime = deltaTime;
            Time.s_time += deltaTime;
            // realtime advances by the same deltaTime as game time instead of by wall-clock time,
            // unlike Unity's realtimeSinceStartup.
            Time.s_realtime += deltaTime;
            Component[] comps = s_components.ToArray();
            foreach (Component c in comps)
            {
                if (c.m_enableCalled && !c.m_startCalled && !c.m_destroyed)
                {
                    c.m_startCalled = true;
                    Call(c, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame whatever deltaTime is; Unity runs it zero or
            // more times per frame at its fixed timestep.
            Run(comps, "FixedUpdate");
            Run(comps, "Update");
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co.Alive) s_coroutines.Remove(co);
                else if (!co.WaitsForEndOfFrame && co.Ready()) co.Step();
            }
            Run(comps, "LateUpdate");
            foreach (Coroutine co in s_coroutines.ToArray())
                if (co.WaitsForEndOfFrame && co.Alive) co.Step();
            while (s_pendingDestroy.Count > 0)
            {
                Object[] pending = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object o in pending) Object.DestroyNow(o);
            }
            s_components.RemoveAll(c => c.m_destroyed);
            s_objects.RemoveAll(g => g.m_destroyed);
            s_coroutines.RemoveAll(co => !co.Alive);
        }

        static void Run(Component[] comps, string message)
        {
            foreach (Component c in comps)
                if (c.m_enableCalled && c.m_startCalled && !c.m_destroyed) Call(c, message);
        }

        internal static void ApplicationQuit()
        {
            QuitRequested = true;
            foreach (Component c in s_components.ToArray())
                if (!c.m_destroyed && c.m_awakeCalled) Call(c, "OnApplicationQuit");
        }

        // Awake (once) then OnEnable, for a component whose object is active in hierarchy.
        internal static void Wake(Component c)
        {
            if (c.m_destroyed) return;
            if (!c.m_awakeCalled)
            {
                c.m_awakeCalled = true;
                Call(c, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && b.m_enabled && !c.m_enableCalled && !c.m_destroyed && c.m_gameObject.activeInHierarchy)
            {
                c.m_enableCalled = true;
                Call(c, "OnEnable");
            }
        }

        internal static void Disable(Component c)
        {
            if (!c.m_enableCalled) return;
            c.m_enableCalled = false;
            Call(c, "OnDisable");
        }

        // The object has just become active in hierarchy: wake it and its active descendants.
        internal static void Activate(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray()) Wake(c);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) Activate(child.gameObject);
        }

        // The object has just stopped being active in hierarchy: OnDisable on it and its formerly active descendants.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray()) Disable(c);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) Deactivate(child.gameObject);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (!c.m_destroyed && c.m_awakeCalled) Call(c, "OnDestroy");
            go.m_transform.Detach();
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_components) c.m_destroyed = true;
                g.m_destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.m_transform.m_children.ToArray()) Collect(child.gameObject, all);
        }

        internal static void DestroyComponent(Component c, bool callbacks)
        {
            if (c.m_destroyed) return;
            if (callbacks)
            {
                Disable(c);
                if (c.m_awakeCalled) Call(c, "OnDestroy");
            }
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
        }

        static MethodInfo Message(Type type, string name)
        {
            Dictionary<string, MethodInfo> table;
            if (!s_messages.TryGetValue(type, out table)) s_messages[type] = table = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (table.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) { found = m; break; }
            table[name] = found;
            return found;
        }

        internal static void Call(Component c, string message)
        {
            MethodInfo m = Message(c.GetType(), message);
            if (m == null) return;
            // The return value is discarded, so a Start or other message that returns IEnumerator
            // only builds its iterator and its body never runs; Unity runs such a Start as a
            // coroutine.
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // SendMessage: a method of that name taking the value (or nothing).
        internal static bool CallMessage(Component c, string name, object value)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    object[] args;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) args = new[] { value };
                    else if (ps.Length == 0) args = null;
                    else continue;
                    try { m.Invoke(c, args); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    return true;
                }
            }
            return false;
        }

        internal static void Log(LogType type, string message)
        {
            if (type != LogType.Log || !Quiet)
            {
                string tag = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : "Error";
                Console.Out.WriteLine("[" + tag + "] " + message);
            }
            var handler = LogMessage;
            if (handler != null) handler(type, message);
        }
    }
}
