// Helpers the scene and prefab builders use to lay out objects, as the engine's editor would.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates the game objects and components that the scene and prefab builders wire together. Most
/// helpers make one new object, placed at a local offset under an optional parent, add one
/// component and return it so the caller can set its fields or store it in a script's references.
/// Tappable controls all share one shape: a tap target and method name, a unit box collider and the
/// control layer. The tween helpers fill an iTweenEvent's value table from key, value pairs, and
/// TweenTo also names a method to call when the tween ends.
/// </summary>
static class Build
{
    /// <summary>The layer of the GUI controls, which the crate layer's ray casts leave out.</summary>
    const int ControlLayer = 9;

    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        // Set after parenting, so x, y and z are an offset from the parent; with no parent they
        // are a world position.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    public static UIButton Button(string name, GameObject parent, GameObject target, string method, float x = 0, float y = 0)
    {
        return Control<UIButton>(name, parent, target, method, x, y);
    }

    public static UIStateToggleBtn Toggle(string name, GameObject parent, GameObject target, string method)
    {
        return Control<UIStateToggleBtn>(name, parent, target, method, 0, 0);
    }

    /// <summary>A button of kind T whose tap sends method to target, boxed on the control layer.</summary>
    static T Control<T>(string name, GameObject parent, GameObject target, string method, float x, float y) where T : UIButton
    {
        GameObject go = Obj(name, parent, x, y);
        T b = go.AddComponent<T>();
        b.tapTarget = target;
        b.tapMethod = method;
        // The unit box gives the button a shape that a pointer ray can hit.
        Box(go, 1, 1, 1);
        go.layer = ControlLayer;
        return b;
    }

    public static SpriteText Text(string name, GameObject parent, string text = "", float x = 0, float y = 0)
    {
        SpriteText t = Obj(name, parent, x, y).AddComponent<SpriteText>();
        t.Text = text;
        return t;
    }

    public static PackedSprite Sprite(string name, GameObject parent, float x = 0, float y = 0)
    {
        return Obj(name, parent, x, y).AddComponent<PackedSprite>();
    }

    public static AudioSource Sound(string name, GameObject parent)
    {
        AudioSource a = Obj(name, parent).AddComponent<AudioSource>();
        a.playOnAwake = false;
        return a;
    }

    public static BoxCollider Box(GameObject go, float sx, float sy, float sz)
    {
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.size = new Vector3(sx, sy, sz);
        return c;
    }

    public static UIScrollList List(string name, GameObject parent, int pages)
    {
        UIScrollList l = Obj(name, parent).AddComponent<UIScrollList>();
        l.pageCount = pages;
        return l;
    }

    /// <summary>An iTweenEvent with its name, tween type and values (key, value pairs).</summary>
    public static iTweenEvent Tween(GameObject go, string name, iTween.Kind kind, params object[] values)
    {
        iTweenEvent e = go.AddComponent<iTweenEvent>();
        e.tweenName = name;
        e.type = kind;
        // Reads the values as pairs: ("alpha", 0.6f, "time", 0.3f) fills alpha and time. A
        // trailing key with no value is dropped by the i + 1 bound, and a key that is not a string
        // throws on the cast.
        for (int i = 0; i + 1 < values.Length; i += 2) e.Values[(string)values[i]] = values[i + 1];
        return e;
    }

    /// <summary>A tween event whose end sends method to target.</summary>
    public static iTweenEvent TweenTo(GameObject go, string name, iTween.Kind kind, GameObject target, string method, params object[] values)
    {
        iTweenEvent e = Tween(go, name, kind, values);
        // Written after the pairs, so these two replace any oncomplete values passed in.
        e.Values["oncomplete"] = method;
        e.Values["oncompletetarget"] = target;
        return e;
    }

    public static Camera Camera(string name, GameObject parent, bool main)
    {
        GameObject go = Obj(name, parent);
        // Camera.main looks up this tag, and the touch command relies on it.
        if (main) go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    public static Animation Clips(GameObject go, params string[] names)
    {
        Animation a = go.AddComponent<Animation>();
        // Each clip gets a length of one second; callers that need other lengths change them
        // afterwards.
        foreach (string n in names) a.AddClip(n, 1f);
        return a;
    }

    public static T[] Many<T>(int count, System.Func<int, T> make)
    {
        T[] a = new T[count];
        // make runs once for each index, from 0 upward and in order; a count of 0 gives an empty
        // array.
        for (int i = 0; i < count; i++) a[i] = make(i);
        return a;
    }

    public static GUIStyle Style() { return new GUIStyle(); }
    public static Font Font() { return new Font(); }
}
