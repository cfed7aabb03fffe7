using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What a scene file would hold: objects with names, tags, positions and components, and a filler
/// that gives a script's unset public fields blank objects, as the scene's references would.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) g.tag = tag;
        return g;
    }

    /// <summary>The main camera, looking straight down on the world from above.</summary>
    public static Camera TopCamera(string name, float size)
    {
        Transform cam = Obj(name, null, 0, 20, 0, "MainCamera").transform;
        cam.rotation = Quaternion.Euler(90, 0, 0);
        Camera camera = cam.gameObject.AddComponent<Camera>();
        camera.orthographicSize = size;
        return camera;
    }

    /// <summary>The root of a screen's NGUI widgets, far from the world, so raycasts into the world never hit them.</summary>
    public static GameObject UiRoot(string name) => Obj(name, null, 0, 0, 5000);

    public static GameObject Hidden(GameObject g) { g.SetActive(false); return g; }

    /// <summary>A box that taps and raycasts hit, its top one unit above the object.</summary>
    public static BoxCollider Box(GameObject g, float sx = 1, float sz = 1, bool enabled = true)
    {
        BoxCollider c = g.AddComponent<BoxCollider>();
        c.center = new Vector3(0, 0.5f, 0);
        c.size = new Vector3(sx, 1, sz);
        c.enabled = enabled;
        return c;
    }

    /// <summary>An NGUI button: pressing it sends its function to the target, with the button.</summary>
    public static GameObject Button(string name, Transform parent, MonoBehaviour target, string function)
    {
        GameObject g = Obj(name, parent);
        Box(g);
        HostButton b = g.AddComponent<HostButton>();
        b.target = target.gameObject;
        b.functionName = function;
        return g;
    }

    public static T Label<T>(string name, Transform parent, string text = "") where T : UIWidget
    {
        T w = Obj(name, parent).AddComponent<T>();
        if (w is UILabel l) l.text = text;
        return w;
    }

    public static GameObject Animated(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = Obj(name, parent, x, y, z);
        g.AddComponent<Animation>();
        return g;
    }

    /// <summary>Fills the script's unset public fields with blank children, engine or UI components and assets;
    /// arrays get the given length. References to other scripts are left to the builder.</summary>
    public static T Fill<T>(T script, int arrays = 1, params string[] skip) where T : Component
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (skip.Contains(f.Name) || f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
            object v = f.GetValue(script);
            if (f.FieldType.IsArray)
            {
                Type e = f.FieldType.GetElementType();
                Array a = v as Array;
                if (a == null || a.Length == 0) a = Array.CreateInstance(e, arrays);
                for (int i = 0; i < a.Length; i++)
                    if (a.GetValue(i) == null || (a.GetValue(i) is Object o && o == null)) a.SetValue(Blank(e, f.Name + i, script.transform), i);
                f.SetValue(script, a);
            }
            else if (v == null || (v is Object o && o == null))
                f.SetValue(script, Blank(f.FieldType, f.Name, script.transform));
        }
        return script;
    }

    static object Blank(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject)) return Obj(name, parent);
        if (type == typeof(Transform)) return Obj(name, parent).transform;
        if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly) return Obj(name, parent).AddComponent(type);
        if (type == typeof(Material)) return new Material { name = name };
        if (!typeof(Component).IsAssignableFrom(type) && (typeof(Object).IsAssignableFrom(type) || type == typeof(GUIStyle))) return Activator.CreateInstance(type);
        return null;
    }
}

/// <summary>The scene's wiring of an NGUI button: a press sends functionName to target, passing the button.</summary>
public class HostButton : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    public void Press() => target.SendMessage(functionName, gameObject);
}
