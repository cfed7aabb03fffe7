// Stand-in for the engine's (UnityEngine) player loop. The console host drives it: it registers a
// builder per scene, loads the first scene and runs frames. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        internal static string pendingScene;

        /// <summary>Seconds of unscaled time that one frame lasts.</summary>
        public static float FrameStep = 1f / 30f;
        public static int frameCount;
        /// <summary>Exceptions thrown by scripts; as in the engine they are logged and the frame goes on.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }
        internal static int SceneIndex(string name) => sceneOrder.IndexOf(name);
        internal static string SceneName(int index) => sceneOrder[index];

        /// <summary>Clears every object, prefab, coroutine and timer, for a fresh run.</summary>
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            later.Clear();
            Coroutine.all.Clear();
            Errors.Clear();
            pendingScene = null;
            Application.loadedLevelName = null;
            Time.Reset();
            Input.Clear();
            frameCount = 0;
        }

        /// <summary>Loads a scene now: the old scene's objects go, except those kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            int first = objects.Count;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            Application.loadedLevelName = name;
            foreach (GameObject g in objects.Skip(first).Where(InScene).ToList()) Wake(g);
            foreach (MonoBehaviour b in Behaviours()) Call(b, "OnLevelWasLoaded");
        }

        /// <summary>Queues a call for the next frame, as a plug-in's answer arrives.</summary>
        public static void Later(Action action) => later.Add(action);

        public static void Frame()
        {
            Time.Advance(FrameStep);
            foreach (Action a in later.ToList()) { later.Remove(a); Guard(null, a); }
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started).ToList())
                if (Live(b)) { b.started = true; Call(b, "Start"); }
            // FixedUpdate is never sent here, while Unity sends it on each fixed time step.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList()) if (Live(b)) Call(b, "Update");
            Coroutine.RunAll();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList()) if (Live(b)) Call(b, "LateUpdate");
            GUI.BeginFrame();
            // Sent once per frame; Unity calls OnGUI at least twice each frame, for layout and
            // repaint, and again for each input event.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList()) if (Live(b)) Call(b, "OnGUI");
            GUI.EndFrame();
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) { doomed.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
            frameCount++;
            if (pendingScene != null) LoadScene(pendingScene);
        }

        /// <summary>Runs frames until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameStep); n > 0; n--) Frame();
        }

        /// <summary>Sends a message to every script in the scene, as the engine does for OnApplicationPause.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour b in Behaviours()) Send(b, message, arg);
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabledSelf && b.gameObject.activeInHierarchy;

        static bool InScene(GameObject g) => !g.destroyed && !g.transform.root.gameObject.isPrefab;
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(InScene);
        static IEnumerable<MonoBehaviour> Behaviours() => SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void ComponentAdded(Component c)
        {
            if (!building && c is MonoBehaviour m && InScene(c.gameObject) && c.gameObject.activeInHierarchy) WakeOne(m);
        }

        internal static void Instantiated(GameObject g) { if (!building) Wake(g); }

        static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (Transform t in g.transform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList()) WakeOne(m);
        }

        static void WakeOne(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
            if (m.enabledSelf && !m.destroyed) Call(m, "OnEnable");
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (building || !InScene(g) || was == g.activeInHierarchy) return;
            if (g.activeInHierarchy) Wake(g);
            else
                foreach (Transform t in g.transform.SelfAndDescendants())
                    foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        m.StopAllCoroutines();
                        if (m.awoken && m.enabledSelf) Call(m, "OnDisable");
                    }
        }

        internal static void ScheduleDestroy(Object o, float at) => doomed.Add((o, at));

        internal static void DestroyNow(Object o)
        {
            // Unity sends OnDestroy to each destroyed script; this stub sends only OnDisable, for
            // a lone script and for a whole object alike.
            if (o.destroyed) return;
            if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour m) { m.StopAllCoroutines(); if (m.awoken && m.enabledSelf && m.gameObject.activeInHierarchy) Call(m, "OnDisable"); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject g = o as GameObject ?? ((Component)o).gameObject;
            bool live = InScene(g) && g.activeInHierarchy;
            foreach (Transform t in g.transform.SelfAndDescendants().ToList())
            {
                foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    m.StopAllCoroutines();
                    if (live && m.awoken && m.enabledSelf && !m.destroyed) Call(m, "OnDisable");
                    m.destroyed = true;
                }
                t.gameObject.destroyed = true;
                t.destroyed = true;
                objects.Remove(t.gameObject);
            }
            g.transform.SetParentRaw(null);
        }

        /// <summary>Calls a message method if the script has it; a coroutine method is started.</summary>
        internal static void Call(MonoBehaviour b, string name) => Send(b, name, null, true);

        internal static void Send(MonoBehaviour b, string name, object arg, bool noArg = false)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[(type, name)] = m;
            }
            if (m == null || b.destroyed) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { noArg ? DefaultArg(ps[0].ParameterType, name) : arg };
            Guard(b, () =>
            {
                object r = m.Invoke(b, args);
                // Any message that returns an IEnumerator starts a coroutine; Unity does not run
                // Update, LateUpdate or OnGUI as coroutines.
                if (r is IEnumerator e) b.StartCoroutine(e);
            });
        }

        static object DefaultArg(Type t, string name) =>
            name == "OnLevelWasLoaded" ? Application.loadedLevel : t.IsValueType ? Activator.CreateInstance(t) : null;

        static void Guard(MonoBehaviour b, Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Fail(b, e.InnerException); }
            catch (Exception e) { Fail(b, e); }
        }

        internal static void Fail(MonoBehaviour b, Exception e)
        {
            string text = (b != null ? b.GetType().Name + " on " + b.gameObject?.name + ": " : "") + e.GetType().Name + ": " + e.Message;
            Errors.Add(text + "\n" + e.StackTrace);
            Console.Error.WriteLine("[error] " + text);
        }
    }
}
