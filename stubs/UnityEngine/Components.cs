// Stand-in for the engine's (UnityEngine) built-in components and assets: camera, colliders and
// raycasts, navigation, animation, audio, GUI textures, materials, text meshes and skinned meshes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera: a tap at an object's screen point casts a ray that hits it.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// Unity takes only an enabled camera tagged MainCamera; here a disabled one counts too.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.camera).FirstOrDefault(c => c != null);
        public static Camera mainCamera => main;

        /// <summary>
        /// Always orthographic, where Unity's camera uses perspective unless set to orthographic.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(Screen.width / 2f * (1 + l.x / (orthographicSize * aspect)), Screen.height / 2f * (1 + l.y / orthographicSize), l.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 l = new Vector3((s.x / (Screen.width / 2f) - 1) * orthographicSize * aspect, (s.y / (Screen.height / 2f) - 1) * orthographicSize, 0);
            return new Ray(transform.position + transform.rotation * l, transform.forward);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The distance along the ray to this box, aligned with the world axes, or -1.</summary>
        internal float Hit(Ray ray)
        {
            // The box ignores rotation and stays aligned with the world axes, unlike Unity's box
            // collider, which turns with its transform.
            Vector3 c = transform.TransformPoint(center), s = Vector3.Scale(transform.lossyScale, size) / 2f;
            // Starting near at 0 makes a ray from inside the box hit at distance 0; Unity's
            // raycast misses colliders that contain its origin.
            float near = 0f, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - Math.Abs(s.x), c.y - Math.Abs(s.y), c.z - Math.Abs(s.z) }, hi = { c.x + Math.Abs(s.x), c.y + Math.Abs(s.y), c.z + Math.Abs(s.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-7f) { if (o[i] < lo[i] || o[i] > hi[i]) return -1f; continue; }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far ? near : -1f;
        }
    }

    public class BoxCollider : Collider { }

    public static class Physics
    {
        /// <summary>
        /// All layers are tested; Unity's default mask leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray, out hit, distance, ~0);

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (GameObject g in Engine.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).ToList())
                foreach (Collider c in g.components.OfType<Collider>().Where(c => c.enabled))
                {
                    float t = c.Hit(ray);
                    if (t >= 0 && t <= distance && t < best) { best = t; hit = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) }; }
                }
            return hit.collider != null;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public bool updateRotation = true;
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
        public void ClearCorners() => corners = new Vector3[0];
    }

    public static class NavMesh
    {
        /// <summary>The shop floor has no obstacles here, so a path is the straight line between the points.</summary>
        public static bool CalculatePath(Vector3 source, Vector3 target, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { source, target };
            return true;
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationState
    {
        public string name;
        public WrapMode wrapMode;
        public float speed = 1f;
        public float length = 1f;
    }

    /// <summary>Plays named clips, each with its own state; a queued clip follows when a clip that does not loop ends.</summary>
    public class Animation : MonoBehaviour
    {
        [NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [NonSerialized] readonly Queue<string> queued = new Queue<string>();
        [NonSerialized] public string current;
        [NonSerialized] float startedAt;

        public AnimationState this[string clip]
        {
            get
            {
                if (!states.TryGetValue(clip, out AnimationState s)) states[clip] = s = new AnimationState { name = clip };
                return s;
            }
        }

        public bool isPlaying => current != null;
        public bool IsPlaying(string clip) => current == clip;
        /// <summary>
        /// Gives true for any clip name; Unity's Play gives false when the clip is missing.
        /// </summary>
        public bool Play(string clip) { queued.Clear(); current = clip; startedAt = Time.time; return true; }
        public void CrossFade(string clip) => Play(clip);
        public void CrossFade(string clip, float fadeLength) => Play(clip);
        public void Stop() { queued.Clear(); current = null; }
        public AnimationState PlayQueued(string clip)
        {
            if (current == null) Play(clip); else queued.Enqueue(clip);
            return this[clip];
        }
        public AnimationState CrossFadeQueued(string clip) => PlayQueued(clip);

        public virtual void Update()
        {
            if (current == null) return;
            AnimationState s = this[current];
            if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.ClampForever || s.wrapMode == WrapMode.PingPong) return;
            if (Time.time - startedAt >= s.length / Math.Max(s.speed, 0.01f))
            {
                current = queued.Count > 0 ? queued.Dequeue() : null;
                startedAt = Time.time;
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        public bool loop;
        [NonSerialized] public bool isPlaying;
        [NonSerialized] public int playCount;
        /// <summary>
        /// isPlaying stays true until Stop, where Unity clears it when a clip that does not loop
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; playCount++; }
        public void Stop() => isPlaying = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a shader here; Unity returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material() { }
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
    }

    public class GUIStyle { }

    /// <summary>Immediate-mode GUI: the host presses a button by its text, and the next OnGUI pass reports it.</summary>
    public static class GUI
    {
        static string pressed;
        static readonly List<string> drawing = new List<string>();
        public static List<string> Shown = new List<string>();

        public static void Press(string text) => pressed = text;
        internal static void BeginFrame() => drawing.Clear();
        internal static void EndFrame() { Shown = drawing.ToList(); pressed = null; }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            drawing.Add("[" + text + "]");
            if (pressed != text) return false;
            pressed = null;
            return true;
        }
        public static void Label(Rect position, string text, GUIStyle style) => drawing.Add(text);
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
