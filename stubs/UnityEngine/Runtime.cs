// Stand-in for the engine's (UnityEngine) Time, Input, Application, Screen, PlayerPrefs,
// Resources and Debug. PlayerPrefs live in memory; the host can load and save them to a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, realtimeSinceStartup;
        public static float timeScale = 1f;
        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            // Real time advances by the step the host passes in, not by the wall clock as in
            // Unity.
            realtimeSinceStartup += step;
        }
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0f; timeScale = 1f; }
    }

    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    /// <summary>Input for one frame; the host sets a press, a release or a key before it runs the frame.</summary>
    public static class Input
    {
        static bool down, held, up;
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static float dragX;
        public static Vector3 mousePosition;
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        /// <summary>
        /// Only button 0 is modelled, so buttons 1 and 2 always read as up, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static float GetAxis(string axis) => axis == "Mouse X" ? dragX : 0f;

        // As in the engine, the mouse position has no depth.
        public static void PressMouse(Vector3 position) { mousePosition = new Vector3(position.x, position.y, 0); down = held = true; }
        public static void DragMouse(Vector3 position, float deltaX) { mousePosition = new Vector3(position.x, position.y, 0); held = true; dragX = deltaX; }
        public static void ReleaseMouse() { held = false; up = true; }
        public static void ReleaseKey(KeyCode key) => keysUp.Add(key);
        internal static void EndFrame() { down = up = false; dragX = 0; keysUp.Clear(); }
        internal static void Clear() { EndFrame(); held = false; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName;
        public static int loadedLevel => Engine.SceneIndex(loadedLevelName);
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>The scene changes at the end of the frame.</summary>
        public static void LoadLevel(string name) => Engine.pendingScene = name;
        public static void LoadLevel(int index) => LoadLevel(Engine.SceneName(index));
        /// <summary>
        /// No browser is opened; the address is only recorded and printed.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Console.WriteLine("[open] " + url); }
    }

    public static class Screen
    {
        public static int width = 1136, height = 640;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Save does nothing here, because values stay in memory until the host calls SaveFile;
        /// Unity writes them to disk.
        /// </summary>
        public static void Save() { }

        public static void LoadFile(string path)
        {
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (XElement e in XDocument.Load(path).Root.Elements())
                values[(string)e.Attribute("key")] = e.Name == "int" ? (object)int.Parse(e.Value) : e.Value;
        }

        public static void SaveFile(string path) =>
            new XElement("prefs", values.Select(p => new XElement(p.Value is int ? "int" : "string", new XAttribute("key", p.Key), p.Value))).Save(path);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Reads text assets from the Resources folder beside the program.</summary>
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Object Load(string path)
        {
            string file = Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    /// <summary>Prints messages, collapsing a message repeated frame after frame into one line.</summary>
    public static class Debug
    {
        static string last;
        public static void Log(object message) => Print("[log] " + message);
        public static void LogError(object message) => Print("[log error] " + message);
        static void Print(string line)
        {
            if (line != last) Console.WriteLine(line);
            last = line;
        }
    }
}
