// Stand-in for the iTween tweening library: each running tween is a component on the object it
// moves, advanced every frame after its delay, sending its onstart and oncomplete messages (with
// target and params) by SendMessage. Stop ends tweens without their callbacks. Easing is linear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum EaseType { linear }
public enum LoopType { none, pingPong }

public class iTween : MonoBehaviour
{
    public enum Kind { MoveTo, ScaleTo, ColorTo, FadeTo, LookTo, ShakeRotation, MoveBy, PunchScale }

    Kind kind;
    Hashtable args;
    float delay, time, elapsed;
    bool running;
    Vector3 fromV, toV;
    Vector3[] path;
    Quaternion fromQ, toQ;
    Color toColor;
    float toAlpha;
    Dictionary<object, Color> fromColors;

    public static Hashtable Hash(params object[] pairs)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
        return h;
    }

    static float F(Hashtable a, string key, float def) { return a.Contains(key) ? Convert.ToSingle(a[key]) : def; }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        if (target == null) return;
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.delay = F(args, "delay", 0);
        t.time = Math.Max(F(args, "time", 1), 0);
        if (t.delay <= 0) t.Begin();
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.MoveTo, args); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.ScaleTo, args); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.PunchScale, args); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, Kind.ColorTo, args); }
    public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.FadeTo, args); }
    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
    public static void LookTo(GameObject target, Hashtable args) { Launch(target, Kind.LookTo, args); }
    public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, Kind.ShakeRotation, args); }
    public static void ShakeRotation(GameObject target, Vector3 amount, float time) { ShakeRotation(target, Hash("amount", amount, "time", time)); }

    public static void Stop(GameObject target) { Stop(target, false); }
    public static void Stop(GameObject target, bool includeChildren)
    {
        if (!target) return;
        IEnumerable<GameObject> objs = includeChildren ? target.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject) : new[] { target };
        foreach (GameObject g in objs)
            foreach (iTween t in g.GetComponents<iTween>()) t.Kill();
    }

    void Kill() { running = false; enabled = false; Destroy(this); }

    /// <summary>Colours a fade or colour tween acts on: sprites, texts, materials, GUI textures, in the object and its children.</summary>
    internal static IEnumerable<object> Tinted(GameObject go)
    {
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            foreach (Component c in t.gameObject.GetComponents<Component>())
                if (c is SpriteRoot || c is SpriteText || c is Renderer || c is GUITexture) yield return c;
    }
    internal static Color GetColor(object c)
    {
        if (c is SpriteRoot s) return s.color;
        if (c is SpriteText st) return st.color;
        if (c is Renderer r) return r.material.color;
        return ((GUITexture)c).color;
    }
    internal static void SetColor(object c, Color v)
    {
        if (c is SpriteRoot s) s.color = v;
        else if (c is SpriteText st) st.color = v;
        else if (c is Renderer r) r.material.color = v;
        else ((GUITexture)c).color = v;
    }

    void Begin()
    {
        running = true;
        foreach (iTween other in gameObject.GetComponents<iTween>())
            if (other != this && other.running && other.kind == kind) other.Kill();
        Transform tr = transform;
        switch (kind)
        {
            case Kind.MoveTo:
                fromV = tr.position;
                if (args.Contains("path")) { path = (Vector3[])args["path"]; toV = path[path.Length - 1]; }
                else toV = args["position"] is Transform pt ? pt.position : (Vector3)args["position"];
                break;
            case Kind.MoveBy:
                fromV = Vector3.zero; toV = (Vector3)args["amount"];
                break;
            case Kind.ScaleTo:
                fromV = tr.localScale; toV = (Vector3)args["scale"];
                break;
            case Kind.PunchScale:
                fromV = tr.localScale; toV = (Vector3)args["amount"];
                break;
            case Kind.LookTo:
                fromQ = tr.rotation;
                Vector3 look = args["looktarget"] is Transform lt ? lt.position : (Vector3)args["looktarget"];
                toQ = Quaternion.LookRotation(look - tr.position);
                break;
            case Kind.ShakeRotation:
                fromQ = tr.localRotation; toV = (Vector3)args["amount"];
                break;
            case Kind.FadeTo:
            case Kind.ColorTo:
                fromColors = Tinted(gameObject).ToDictionary(c => c, GetColor);
                toAlpha = F(args, "alpha", 0);
                toColor = args.Contains("color") ? (Color)args["color"] : Color.white;
                break;
        }
        Send("onstart");
        if (time <= 0) { Apply(1); Finish(); }
    }

    void Send(string key)
    {
        if (!args.Contains(key)) return;
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        target.SendMessage((string)args[key], args[key + "params"], SendMessageOptions.DontRequireReceiver);
    }

    void Apply(float p)
    {
        Transform tr = transform;
        switch (kind)
        {
            case Kind.MoveBy:
                // Moves by the part of the amount due since the last frame, so a parent moving
                // at the same time carries the object along; fromV is the part already moved.
                tr.position += toV * p - fromV;
                fromV = toV * p;
                break;
            case Kind.MoveTo:
                // Moves along straight lines between the path points, while iTween moves along a
                // smooth curve through them.
                if (path != null)
                {
                    float seg = p * (path.Length - 1);
                    int i = Math.Min((int)seg, path.Length - 2);
                    tr.position = Vector3.Lerp(path[i], path[i + 1], seg - i);
                }
                else tr.position = Vector3.Lerp(fromV, toV, p);
                break;
            case Kind.ScaleTo: tr.localScale = Vector3.Lerp(fromV, toV, p); break;
            // A single sine bump out and back. iTween's punch swings back and forth and dies away.
            case Kind.PunchScale: tr.localScale = fromV + toV * (float)Math.Sin(p * Math.PI); break;
            case Kind.LookTo: tr.rotation = Quaternion.Slerp(fromQ, toQ, p); break;
            case Kind.ShakeRotation:
                if (p >= 1) { tr.localRotation = fromQ; break; }
                float k = 1 - p;
                tr.localRotation = fromQ * Quaternion.Euler(UnityEngine.Random.Range(-1f, 1f) * toV.x * k, UnityEngine.Random.Range(-1f, 1f) * toV.y * k, UnityEngine.Random.Range(-1f, 1f) * toV.z * k);
                break;
            case Kind.FadeTo:
            case Kind.ColorTo:
                foreach (var kv in fromColors)
                {
                    Color to = kind == Kind.FadeTo ? new Color(kv.Value.r, kv.Value.g, kv.Value.b, toAlpha) : toColor;
                    SetColor(kv.Key, Color.Lerp(kv.Value, to, p));
                }
                break;
        }
    }

    void Finish()
    {
        // Looping swaps only the two vector endpoints, so path, rotation and colour tweens replay
        // forward on each pass instead of going back as iTween's ping-pong does.
        if (args["looptype"] is LoopType loop && loop == LoopType.pingPong) { elapsed = 0; Vector3 s = fromV; fromV = toV; toV = s; return; }
        Kill();
        Send("oncomplete");
    }

    void Update()
    {
        if (!running)
        {
            delay -= Time.deltaTime;
            if (delay <= 0) Begin();
            return;
        }
        elapsed += Time.deltaTime;
        float p = time <= 0 ? 1 : Math.Min(1, elapsed / time);
        Apply(p);
        if (p >= 1) Finish();
    }
}
