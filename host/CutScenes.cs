// Builders of the cut scenes the level lists name and of the two endings: each plays a clip whose
// end event sends CGPlayEndCallBack (a click skips to it); the final one holds the ending switch.
using UnityEngine;
using static Build;

static class CutScenes
{
    public static void Register()
    {
        foreach (string name in new[] { "CGOpen", "CGClose", "Ending1", "Ending2" })
        {
            string n = name;
            Engine.Scenes[n] = () => Cut(n, 3f);
        }
        Engine.Scenes["CGFinal"] = Final;
    }

    static GameObject Cut(string name, float length)
    {
        Camera("CGCamera", null, true);
        GameObject cg = Obj(name);
        Animation ani = cg.AddComponent<Animation>();
        ani.AddClip("Play", length).clip.AddEvent(new AnimationEvent { time = length, functionName = "CGPlayEndCallBack" });
        ani.playAutomatically = true;
        cg.AddComponent<CGSkipController>();
        cg.AddComponent<CGEndController>();
        return cg;
    }

    /// <summary>The closing scene of the last level: the switch picks one of the two endings.</summary>
    static void Final()
    {
        Camera("CGCamera", null, true);
        GameObject obj = Obj("CGSwitch");
        SwitchCGController sw = obj.AddComponent<SwitchCGController>();
        sw.ButtonOn = Button("ButtonOn", obj, obj, "SwitchBTOn", -200, 0);
        sw.ButtonOff = Button("ButtonOff", obj, obj, "SwitchBTOff", 200, 0);
        sw.OnObjs = new[] { Obj("OnLight", obj) };
        sw.OffObjs = new[] { Obj("OffLight", obj) };
        Tween(sw.OnObjs[0], "LightOn", iTween.Kind.ScaleTo, "scale", new Vector3(2, 2, 1), "time", 0.5f, "onstart", "OnNumberEventCallBack", "onstarttarget", obj);
        Tween(sw.OffObjs[0], "LightOff", iTween.Kind.ScaleTo, "scale", Vector3.zero, "time", 0.5f, "onstart", "BoomCallBack", "onstarttarget", obj);
        sw.BlackSceen = Sprite("BlackScreen", obj).gameObject;
        TweenTo(sw.BlackSceen, "CountDownFade", iTween.Kind.FadeTo, obj, "CGSwitchEnding1", "alpha", 1f, "time", 1f);
        TweenTo(sw.BlackSceen, "SysCloseFade", iTween.Kind.FadeTo, obj, "CGSwitchEnding2", "alpha", 1f, "time", 1f);
        sw.NumberSource = Sound("Number", obj);
        sw.BoomSource = Sound("Boom", obj);
    }
}
