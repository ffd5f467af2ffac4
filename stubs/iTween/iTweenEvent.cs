// Stand-in for the iTween event component and the iTween extension methods: an iTweenEvent is a
// named, preset tween on an object (its type and Values set by the host, as the editor would);
// Play starts that tween. The extensions are the short forms the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public string tweenName = string.Empty;
    public iTween.Kind type = iTween.Kind.MoveTo;
    public Dictionary<string, object> Values = new Dictionary<string, object>();

    public static iTweenEvent GetEvent(GameObject obj, string name)
    {
        if (!obj) return null;
        // An unknown name gives null here. The iTween visual editor's GetEvent throws an
        // ArgumentException when no event has that name.
        return obj.GetComponents<iTweenEvent>().FirstOrDefault(e => e.tweenName == name);
    }

    public static void PlayAllEvents(GameObject obj, bool includeChildren)
    {
        IEnumerable<iTweenEvent> events = includeChildren ? obj.GetComponentsInChildren<iTweenEvent>() : obj.GetComponents<iTweenEvent>();
        foreach (iTweenEvent e in events.ToList()) e.Play();
    }

    public void Play()
    {
        Hashtable args = new Hashtable();
        foreach (var kv in Values) args[kv.Key] = kv.Value;
        switch (type)
        {
            case iTween.Kind.MoveTo: iTween.MoveTo(gameObject, args); break;
            case iTween.Kind.MoveBy: iTween.MoveBy(gameObject, args); break;
            case iTween.Kind.ScaleTo: iTween.ScaleTo(gameObject, args); break;
            case iTween.Kind.PunchScale: iTween.PunchScale(gameObject, args); break;
            case iTween.Kind.ColorTo: iTween.ColorTo(gameObject, args); break;
            case iTween.Kind.FadeTo: iTween.FadeTo(gameObject, args); break;
            case iTween.Kind.LookTo: iTween.LookTo(gameObject, args); break;
            case iTween.Kind.ShakeRotation: iTween.ShakeRotation(gameObject, args); break;
        }
    }
}

public static class iTweenExtensions
{
    public static void Init(this GameObject go) { }
    public static void PlayAllEvents(this GameObject go, bool includeChildren) { iTweenEvent.PlayAllEvents(go, includeChildren); }
    public static void FadeTo(this GameObject go, float alpha, float time, float delay) { iTween.FadeTo(go, iTween.Hash("alpha", alpha, "time", time, "delay", delay)); }
    public static void FadeTo(this GameObject go, float alpha, float time, float delay, bool includeChildren) { FadeTo(go, alpha, time, delay); }
    public static void ScaleTo(this GameObject go, Vector3 scale, float time, float delay) { iTween.ScaleTo(go, iTween.Hash("scale", scale, "time", time, "delay", delay)); }
    public static void MoveTo(this GameObject go, Vector3 position, float time, float delay, EaseType ease) { iTween.MoveTo(go, iTween.Hash("position", position, "time", time, "delay", delay, "easetype", ease)); }
    public static void MoveTo(this GameObject go, Vector3 position, float time, float delay, EaseType ease, LoopType loop) { iTween.MoveTo(go, iTween.Hash("position", position, "time", time, "delay", delay, "easetype", ease, "looptype", loop)); }
    public static void MoveBy(this GameObject go, Vector3 amount, float time, float delay) { iTween.MoveBy(go, iTween.Hash("amount", amount, "time", time, "delay", delay)); }
}
