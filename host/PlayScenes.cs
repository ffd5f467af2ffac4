// Builders of the play scene (1), the loading scene (2), the background scenes the levels name,
// and the prefabs the play scripts load or reference: crates, bonuses, effects, fingers, the
// loading screen, tutorial triggers and the limit help overlays.
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// Registers builders for play scene "1", loading scene "2" and the five background scenes, and
/// factories for the prefabs the play scripts use, then builds the play scene itself. Play creates
/// the managers, the main camera and the player, points LevelManager at the crate templates, and
/// hands off to Hud. Hud builds the overlays and menus and links PlayMenuController with the
/// defeat, victory, director, tips and help controllers. Scenes reach prefabs through
/// Engine.Template by the names Register gives them. All crate variants share one builder and
/// differ only in the step that sets their kind. Many tweens end by sending a method name to a
/// controller, so those names must match the scripts.
/// </summary>
static class PlayScenes
{
    /// <summary>
    /// The player's clip names; Clips gives each of them one second, and Play then changes some
    /// lengths.
    /// </summary>
    static readonly string[] PlayerClips = {
        "Idle", "ClimbIdle", "Walk", "JumpUp", "JumpDown", "StandToClimb", "ClimbUp", "ClimbDown", "ClimbLeft", "ClimbRight",
        "ClimbTurnLeftIn", "ClimbTurnRightIn", "ClimbTurnLeftOut", "ClimbTurnRightOut", "FastJumpLeft", "FastJumpRight",
        "ReadyCrate", "PushCrate", "PullCrate", "DeathBreak", "DeathElectro", "Victory", "PipeIndraft" };

    public static void Register()
    {
        // Scene 2 holds only a camera, and that camera is not tagged main.
        Engine.Scenes["1"] = Play;
        Engine.Scenes["2"] = () => Camera("LoadingCamera", null, false);
        for (int i = 1; i <= 5; i++)
        {
            // A copy is taken on each pass because a C# for variable is shared by every closure;
            // without it, all five builders would see 6 once the loop ends.
            int n = i;
            Engine.Scenes["bg_level" + n] = () => Background(n);
        }

        Engine.Prefabs["Prefab/C0"] = () => Crate("C0", null);
        Engine.Prefabs["Prefab/C1"] = () => Crate("C1", null);
        // Each kind step runs after the shared crate setup and before the random-UV flag is worked
        // out, so it can set flags and replace the UV list.
        Engine.Prefabs["Prefab/C2"] = () => Crate("C2", (go, a) => { a.canBreak = true; go.AddComponent<CrateBreakController>(); });
        Engine.Prefabs["Prefab/C3"] = () => Crate("C3", (go, a) => a.canBlock = true);
        Engine.Prefabs["Prefab/C4"] = () => Crate("C4", (go, a) =>
        {
            go.AddComponent<CrateBoomController>().boomEffectObj = Effect("BoomEffect", go, false);
            // Range(8, 8) gives the indexes 8 to 15, replacing the base list 0, 1, 2.
            go.GetComponent<CrateUV>().UVIndexs = Enumerable.Range(8, 8).ToArray();
        });
        Engine.Prefabs["Prefab/C5"] = () => Crate("C5", (go, a) =>
        {
            go.AddComponent<CrateBoltController>().boltEffectObj = Effect("BoltEffect", go, false);
            // Range(16, 5) gives the indexes 16 to 20.
            go.GetComponent<CrateUV>().UVIndexs = Enumerable.Range(16, 5).ToArray();
        });
        Engine.Prefabs["Prefab/C6"] = () => Crate("C6", (go, a) => a.canFall = false);
        Engine.Prefabs["Prefab/C7"] = () => Crate("C7", (go, a) => go.AddComponent<CrateTransformController>());
        Engine.Prefabs["Prefab/C8"] = () => Crate("C8", (go, a) => go.AddComponent<CrateMaskController>().unveilMaskEffect = Effect("UnveilEffect", go, false));
        // CE and CEE differ only by name: both set isFin.
        Engine.Prefabs["Prefab/CE"] = () => Crate("CE", (go, a) => a.isFin = true);
        Engine.Prefabs["Prefab/CEE"] = () => Crate("CEE", (go, a) => a.isFin = true);

        BonusType[] types = { BonusType.B0, BonusType.B1, BonusType.B2, BonusType.B3, BonusType.B4, BonusType.B5, BonusType.B6 };
        // Bonus looks up each score by the type's numeric value, so this table's order must follow
        // the enum's values. The prefab name is the enum's name, as in Prefab/B2.
        int[] scores = { 10, 50, 100, 0, 0, 0, 200 };
        foreach (BonusType t in types)
        {
            BonusType type = t;
            Engine.Prefabs["Prefab/" + type] = () => Bonus(type.ToString(), type, scores[(int)type]);
        }
        // The diary bonus reuses type B0 with a score of 0 and adds a DiaryController.
        Engine.Prefabs["Prefab/BDiary"] = () => { GameObject go = Bonus("BDiary", BonusType.B0, 0); go.AddComponent<DiaryController>(); return go; };

        Engine.Prefabs["Prefab/LinkEffect"] = () =>
        {
            GameObject go = Obj("LinkEffect");
            Clips(go, "Link");
            // The effect has one clip, Link, and AniAutoDestroy is given that same name.
            go.AddComponent<AniAutoDestroy>().OnDestroyAniName = "Link";
            return go;
        };
        Engine.Prefabs["Prefab/CrateBreakEffect"] = () =>
        {
            GameObject go = Obj("CrateBreakEffect");
            go.AddComponent<Renderer>();
            go.AddComponent<UVAnimationController>().playOnStart = true;
            AudioPlayerEvent sound = go.AddComponent<AudioPlayerEvent>();
            sound.audioSource = go.AddComponent<AudioSource>();
            // The break effect plays its UV animation on start and has its own audio source for
            // AudioPlayerEvent, with playTime 1.
            sound.playTime = 1f;
            return go;
        };
        Engine.Prefabs["Prefab/Finger"] = () => Finger("Finger");
        Engine.Prefabs["Prefab/FingerLeft"] = () => Finger("FingerLeft");
        Engine.Prefabs["Prefab/FingerRight"] = () => Finger("FingerRight");
        Engine.Prefabs["Prefab/FingerUp"] = () => Finger("FingerUp");
        Engine.Prefabs["Prefab/FingerDown"] = () => Finger("FingerDown");
        Engine.Prefabs["Prefab/BonusScoreSprite"] = () => { GameObject go = Obj("BonusScoreSprite"); go.AddComponent<PackedSprite>(); return go; };
        Engine.Prefabs["Prefab/TipsItem"] = () =>
        {
            GameObject go = Obj("TipsItem");
            go.AddComponent<UIListItemContainer>();
            Text("TitleText", go);
            return go;
        };
        Engine.Prefabs["Prefab/BGPlane"] = () =>
        {
            GameObject go = Obj("BGPlane");
            go.AddComponent<Renderer>();
            go.AddComponent<PlaneData>();
            return go;
        };
        Engine.Prefabs["Prefab/LoadingObj"] = () =>
        {
            GameObject go = Obj("LoadingObj");
            // The loading sprite gets two new textures, 405 by 174 and 34 by 34.
            go.AddComponent<LoadingSprite>().textures = new Texture[] { new Texture2D(405, 174), new Texture2D(34, 34) };
            go.AddComponent<LoadingTipsController>().tipsText = Text("TipsText", go, "", 0, -300);
            return go;
        };
        Engine.Prefabs["Prefab/DirectorTrigger"] = () =>
        {
            GameObject go = Obj("DirectorTrigger");
            // A trigger box, so the player passes through it instead of being stopped.
            Box(go, 1, 1, 1).isTrigger = true;
            go.AddComponent<DirectorTrigger>();
            return go;
        };
        // LimitMask names its tweens after the kind: TimeLimitShow and TimeLimitHide here,
        // PowerLimitShow and PowerLimitHide for the power mask.
        Engine.Prefabs["Prefab/LevelMask_TimeLimit"] = () => LimitMask("LevelMask_TimeLimit", "TimeLimit");
        Engine.Prefabs["Prefab/LevelMask_PowerKLimit"] = () => LimitMask("LevelMask_PowerKLimit", "PowerLimit");
    }

    static GameObject Crate(string name, System.Action<GameObject, CrateAnimation> kind)
    {
        GameObject go = Obj(name);
        go.tag = "Crate";
        // Every crate gets the Crate tag and a unit box collider.
        Box(go, 1, 1, 1);
        go.AddComponent<Renderer>();
        go.AddComponent<MeshFilter>();
        go.AddComponent<MutilTexController>().meshs = new[] { new Mesh(), new Mesh() };
        Clips(go, "CrateFlare").wrapMode = WrapMode.Loop;
        go.AddComponent<CrateUV>().UVIndexs = new[] { 0, 1, 2 };
        CrateAnimation ani = go.AddComponent<CrateAnimation>();
        // Every crate holds the LinkEffect template, so that prefab must be registered before any
        // crate is made.
        ani.linkEffectPrefab = Engine.Template("Prefab/LinkEffect");
        ani.breakEffectConroller = Effect("BreakEffect", go, false);
        ani.breakEffectConroller.gameObject.AddComponent<LookAtCameraXZonly>();
        if (kind != null) kind(go, ani);
        // Worked out after kind has run, so C2's canBreak and the controllers added for C4 and C5
        // are seen. Those three crates come out false and the others true.
        go.GetComponent<CrateUV>().RandomCeate = !ani.canBreak && go.GetComponent<CrateBoomController>() == null && go.GetComponent<CrateBoltController>() == null;
        return go;
    }

    static UVAnimationController Effect(string name, GameObject parent, bool playOnStart)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Renderer>();
        UVAnimationController uv = go.AddComponent<UVAnimationController>();
        uv.playOnStart = playOnStart;
        return uv;
    }

    static GameObject Bonus(string name, BonusType type, int score)
    {
        GameObject go = Obj(name);
        go.AddComponent<Renderer>();
        Clips(go, "Spin");
        go.AddComponent<LookAtCameraXonly>();
        BonusController b = go.AddComponent<BonusController>();
        b.type = type;
        b.score = score;
        // Every bonus starts with the same values (PowerGet 3, gameTimeStillTime and
        // changePlayerSpeedTime 5, changePlayerSpeed 2); only the type and score come from the
        // caller.
        b.PowerGet = 3;
        b.gameTimeStillTime = 5f;
        b.changePlayerSpeedTime = 5f;
        b.changePlayerSpeed = 2f;
        return go;
    }

    static GameObject Finger(string name)
    {
        GameObject go = Obj(name);
        go.AddComponent<PackedSprite>();
        go.AddComponent<DirectorFinger>();
        return go;
    }

    static GameObject LimitMask(string name, string kind)
    {
        GameObject go = Obj(name);
        go.AddComponent<PackedSprite>();
        Tween(go, kind + "Show", iTween.Kind.FadeTo, "alpha", 1f, "time", 0.3f);
        Tween(go, kind + "Hide", iTween.Kind.FadeTo, "alpha", 0f, "time", 0.3f);
        return go;
    }

    static void Background(int n)
    {
        // Not tagged main, so this camera does not answer Camera.main.
        Camera cam = Camera("Level" + n + "BG", null, false);
        BackgroundManager bg = cam.gameObject.AddComponent<BackgroundManager>();
        bg.plane = Engine.Template("Prefab/BGPlane").transform;
        GUIBGCamera parallax = cam.gameObject.AddComponent<GUIBGCamera>();
        parallax.bgCameras = new[] { cam };
        // The parallax lists pair up by index: camera 0 goes with ratio (0.1, 0.1).
        parallax.ratios = new[] { new Vector2(0.1f, 0.1f) };
        // The section endings look for these objects in the last level's background.
        if (n == 2) Obj("b-001", Obj("BGMObjs", Obj("Level408")));
        // Each chain is built from the innermost call outward: Level308 is made first, then
        // BGNObjs under it, then Event1 to Event3 under BGNObjs with the tweens 03Event01 to
        // 03Event03.
        if (n == 3)
        {
            GameObject objs = Obj("BGNObjs", Obj("Level308"));
            for (int i = 1; i <= 3; i++) Tween(Obj("Event" + i, objs), "03Event0" + i, iTween.Kind.ScaleTo, "scale", new Vector3(2, 2, 1), "time", 1f);
        }
        if (n == 4)
        {
            // One object carries two tweens: 04Event01 lifts it 5 units and 04Event02 shrinks it
            // to 0.2, each over 2 s.
            GameObject ev = Obj("EventObj", Obj("BGMObjs", Obj("Level208")));
            Tween(ev, "04Event01", iTween.Kind.MoveBy, "amount", new Vector3(0, 5, 0), "time", 2f);
            Tween(ev, "04Event02", iTween.Kind.ScaleTo, "scale", new Vector3(0.2f, 0.2f, 1), "time", 2f);
        }
    }

    static void Play()
    {
        // The data, event, undo and goal managers share one object, and it is built first.
        GameObject manager = Obj("GameManager");
        manager.AddComponent<InGameData>();
        manager.AddComponent<EventManager>();
        manager.AddComponent<UndoManager>();
        manager.AddComponent<GoalController>();

        Camera cam = Camera("Main Camera", null, true);
        // The main camera starts 5 units up and 6 back from the origin.
        cam.transform.position = new Vector3(0, 5, -6);
        SmoothFollow follow = cam.gameObject.AddComponent<SmoothFollow>();
        SoundManager sound = cam.gameObject.AddComponent<SoundManager>();
        sound.BackGround = Sound("BackGround", cam.gameObject);
        sound.CameraShake = Sound("CameraShake", cam.gameObject);
        sound.ClockMusic = Sound("ClockMusic", cam.gameObject);
        sound.GoldenMusic = Sound("GoldenMusic", cam.gameObject);
        Light light = Obj("Direction Light").AddComponent<Light>();

        GameObject player = Obj("Robot5");
        player.layer = 8;
        Box(player, 0.5f, 0.5f, 0.5f);
        player.AddComponent<Rigidbody>();
        Animation ani = Clips(player, PlayerClips);
        // Ten movement and crate clips are cut to half a second and PipeIndraft is set to 2 s; the
        // other twelve clips keep Clips' one second.
        foreach (string clip in new[] { "Walk", "JumpUp", "JumpDown", "ClimbUp", "ClimbDown", "ClimbLeft", "ClimbRight", "ReadyCrate", "PushCrate", "PullCrate" })
            ani[clip].clip.length = 0.5f;
        ani["PipeIndraft"].clip.length = 2f;
        // Model carries the transform effects, while the dust and shadow hang from the player
        // itself.
        GameObject model = Obj("Model", player);
        player.AddComponent<PlayerAnimation>();
        player.AddComponent<ScoreController>();
        player.AddComponent<PlayerBufferManager>();
        PlayerEffectController effects = player.AddComponent<PlayerEffectController>();
        effects.TransformInEffect = Effect("TransformIn", model, false);
        effects.TransformOutEffect = Effect("TransformOut", model, false);
        GameObject dust = Obj("LandDust", player);
        dust.AddComponent<CrateEffectController>();
        dust.AddComponent<CameraFacingBillboard>();
        Clips(dust, "Dust");
        Obj("Shadow", player).AddComponent<LookAtCameraYonly>();

        // The level manager sits 5 units below the origin and receives the player, the camera, the
        // light and all eleven crate templates.
        GameObject levelObj = Obj("LevelManager", null, 0, -5);
        LevelManager level = levelObj.AddComponent<LevelManager>();
        level.player = player;
        level.mainCamera = cam;
        level.DirectionLight = light;
        level.C0 = Engine.Template("Prefab/C0"); level.C1 = Engine.Template("Prefab/C1"); level.C2 = Engine.Template("Prefab/C2");
        level.C3 = Engine.Template("Prefab/C3"); level.C4 = Engine.Template("Prefab/C4"); level.C5 = Engine.Template("Prefab/C5");
        level.C6 = Engine.Template("Prefab/C6"); level.C7 = Engine.Template("Prefab/C7"); level.C8 = Engine.Template("Prefab/C8");
        level.CE = Engine.Template("Prefab/CE"); level.CEE = Engine.Template("Prefab/CEE");

        // The crate break effect is the effect manager's only entry.
        Obj("EffectManager").AddComponent<EffectManager>().effectPrefabs = new[] { Engine.Template("Prefab/CrateBreakEffect") };

        Camera guiCam = Camera("GUICamera", null, false);
        guiCam.orthographic = true;
        // It has the same half-height as the menu camera, so the menus parked at y 800 under it
        // lie above the 384 edge until they slide in.
        guiCam.orthographicSize = 384;
        level.FPSText = Text("FPS", guiCam.gameObject);
        Hud(guiCam, follow, level);
    }

    /// <summary>The HUD, the pause, defeat and victory menus, the tips log, the director and the help overlay.</summary>
    static void Hud(Camera guiCam, SmoothFollow follow, LevelManager level)
    {
        GameObject gui = Obj("GUIControler");
        PlayMenuController menu = gui.AddComponent<PlayMenuController>();
        GameObject sounds = Obj("Sound");
        GameObject windowEffect = Sound("WindowEffect", sounds).gameObject;
        // Reuses the menu scenes' fading mask, parented to the GUI camera.
        GameObject mask = MenuScenes.Mask(guiCam.gameObject);

        // The HUD stands at the top of the scene, where PlayMenuController's paths find it.
        GameObject ingame = Obj("Ingame");
        GameObject hud = Obj("inGame", ingame);
        // The HUD counters run across the top at y 340: timer at x -400, power at -200, score at
        // 200 and item at 400.
        GameObject timer = Obj("Timer", hud, -400, 340);
        GameObject power = Obj("Power", hud, -200, 340);
        GameObject score = Obj("Score", hud, 200, 340);
        GameObject item = Obj("Item", hud, 400, 340);
        // Each jump tween punches the scale by 0.2 in x and y for 0.2 s; those on power, score and
        // item also tell the controller when they end.
        Vector3 jump = new Vector3(0.2f, 0.2f, 0);
        Tween(timer, "TimerJump", iTween.Kind.PunchScale, "amount", jump, "time", 0.2f);
        // The deadline tweens swing to red and back in a ping-pong loop, half a second each way.
        Tween(timer, "TimerDeadLine", iTween.Kind.ColorTo, "color", Color.red, "time", 0.5f, "looptype", LoopType.pingPong);
        TweenTo(power, "PowerJump", iTween.Kind.PunchScale, gui, "StepJumpEnd", "amount", jump, "time", 0.2f);
        Tween(power, "PowerDeadLine", iTween.Kind.ColorTo, "color", Color.red, "time", 0.5f, "looptype", LoopType.pingPong);
        TweenTo(score, "ScoreJump", iTween.Kind.PunchScale, gui, "ScoreJumpEnd", "amount", jump, "time", 0.2f);
        TweenTo(item, "ItemJump", iTween.Kind.PunchScale, gui, "BonusJumpEnd", "amount", jump, "time", 0.2f);
        GameObject progress = Obj("Progress", hud, 480, 0);
        Tween(progress, "ProcessDeadLine", iTween.Kind.ColorTo, "color", Color.red, "time", 0.5f, "looptype", LoopType.pingPong);
        menu.TimerObj = timer; menu.PowerObj = power; menu.ProgressObj = progress;
        menu.mTimerText = Text("TimerText", timer);
        menu.mPowerText = Text("PowerText", power);
        menu.mScoreText = Text("ScoreText", score);
        menu.mBonusText = Text("BonusText", item);
        menu.mProgressBar = Sprite("ProgressBar", progress, 0, -123).gameObject;
        menu.LevelTips = new[] { Text("LevelTip", hud, "", 0, 340) };
        menu.ReminderTime = 10;
        menu.ReminderStep = 3;
        // Only the HUD root fades here; the pause button gets its own tweens with these two names
        // below.
        foreach (GameObject g in new[] { hud })
        {
            Tween(g, "InGameGUIHide", iTween.Kind.FadeTo, "alpha", 0f, "time", 0.3f);
            TweenTo(g, "InGameGUIShow", iTween.Kind.FadeTo, gui, "ShowInGameGUIEnd", "alpha", 1f, "time", 0.3f);
        }
        menu.Inplay_Undo = Button("UndoB", hud, gui, "OnSelectUndo", -460, -330);
        menu.Inplay_Pause = Button("PauseB", hud, gui, "OnSelectPause", 460, -330);
        // The pause button hides and shows with the HUD, and so allows pausing or not.
        TweenTo(menu.Inplay_Pause.gameObject, "InGameGUIHide", iTween.Kind.FadeTo, gui, "HidePauseButton", "alpha", 0f, "time", 0.3f);
        TweenTo(menu.Inplay_Pause.gameObject, "InGameGUIShow", iTween.Kind.FadeTo, gui, "ShowPauseButton", "alpha", 1f, "time", 0.3f);
        // Both listed objects carry tweens named InGameGUIHide and InGameGUIShow.
        menu.InGameGUIObject = new[] { hud, menu.Inplay_Pause.gameObject };
        menu.TwinkleObjects = new[] { timer };
        // The timer is the only twinkle object; Twinkle swings its colour to (1, 0.8, 0) and back.
        Tween(timer, "Twinkle", iTween.Kind.ColorTo, "color", new Color(1, 0.8f, 0, 1), "time", 0.3f, "looptype", LoopType.pingPong);
        menu.GUICamera = guiCam;
        menu.GUIFont = Font();
        menu.WindowEffect = windowEffect;
        menu.mUIMask = mask;

        string[] dirs = { "Left", "Right", "Up", "Down" };
        // Built in the order Left, Right, Up, Down, which the index assignments below rely on.
        GameObject[] direct = dirs.Select(d => Sprite("DirectTip" + d, ingame).gameObject).ToArray();
        GameObject[] auto = dirs.Select(d => Sprite("AutoMoveTip" + d, ingame).gameObject).ToArray();
        // All eight tips start at zero scale and fully transparent.
        foreach (GameObject g in direct.Concat(auto)) { g.transform.localScale = Vector3.zero; g.GetComponent<PackedSprite>().color = new Color(1, 1, 1, 0); }
        menu.DirectTipLeft = direct[0]; menu.DirectTipRight = direct[1]; menu.DirectTipUp = direct[2]; menu.DirectTipDown = direct[3];
        menu.AutoMoveTipLeft = auto[0]; menu.AutoMoveTipRight = auto[1]; menu.AutoMoveTipUp = auto[2]; menu.AutoMoveTipDown = auto[3];

        menu.mSpeedEffect01 = Sprite("SpeedEffect01", ingame).gameObject;
        menu.mSpeedEffect02 = Sprite("SpeedEffect02", ingame).gameObject;
        menu.mTimeEffect = Sprite("TimeEffect", ingame).gameObject;
        Tween(menu.mSpeedEffect01, "Golden01Show", iTween.Kind.FadeTo, "alpha", 1f, "time", 0.3f);
        Tween(menu.mSpeedEffect01, "Golden01Hide", iTween.Kind.FadeTo, "alpha", 0f, "time", 0.3f);
        Tween(menu.mSpeedEffect02, "Golden02Show", iTween.Kind.FadeTo, "alpha", 1f, "time", 0.3f);
        Tween(menu.mSpeedEffect02, "Golden02Hide", iTween.Kind.FadeTo, "alpha", 0f, "time", 0.3f);
        Tween(menu.mTimeEffect, "UIEff_TimeShow", iTween.Kind.FadeTo, "alpha", 1f, "time", 0.3f);
        Tween(menu.mTimeEffect, "UIEff_TimeHide", iTween.Kind.FadeTo, "alpha", 0f, "time", 0.3f);
        // The three effects start hidden, and each also has a show fade and a hide fade.
        foreach (GameObject g in new[] { menu.mSpeedEffect01, menu.mSpeedEffect02, menu.mTimeEffect }) g.GetComponent<PackedSprite>().Hide(true);
        menu.mNoPowerTips = Text("NoPowerTips", ingame, "No power left!", 0, 100).gameObject;
        // The no-power tip starts transparent and has only a show fade.
        menu.mNoPowerTips.GetComponent<SpriteText>().color = new Color(1, 1, 1, 0);
        Tween(menu.mNoPowerTips, "NoPowerShow", iTween.Kind.FadeTo, "alpha", 1f, "time", 0.3f);
        menu.BonusScoreSprite = Engine.Template("Prefab/BonusScoreSprite");

        // Pause menu: it drops in from above the screen.
        GameObject pause = Obj("PauseMenu", guiCam.gameObject, 0, 800);
        // The menu starts at y 800, above the view. PauseOut drops it to the centre and then sends
        // PauseMenuShowEnd; PauseIn lifts it back and sends no message.
        TweenTo(pause, "PauseOut", iTween.Kind.MoveTo, gui, "PauseMenuShowEnd", "position", new Vector3(0, 0, 0), "time", 0.3f);
        Tween(pause, "PauseIn", iTween.Kind.MoveTo, "position", new Vector3(0, 800, 0), "time", 0.3f);
        // PauseMenu and PauseObj are the same object.
        menu.PauseMenu = pause;
        menu.PauseObj = pause;
        menu.mResumeButton = Button("ResumeB", pause, gui, "OnSelectResume", 0, 100);
        menu.mRestartButton = Button("RestartB", pause, gui, "OnSelectRestart", 0, 0);
        menu.mQuitButton = Button("QuitB", pause, gui, "OnSelectQuit", 0, -100);

        // Defeat menu.
        GameObject defeatObj = Obj("DefeatMenu");
        // The lose menu follows the pause layout: parked at y 800, LoseOut brings it down and
        // LoseIn lifts it, and neither sends a message.
        DefeatMenuController defeat = defeatObj.AddComponent<DefeatMenuController>();
        GameObject lose = Obj("LoseMenu", guiCam.gameObject, 0, 800);
        Tween(lose, "LoseOut", iTween.Kind.MoveTo, "position", new Vector3(0, 0, 0), "time", 0.3f);
        Tween(lose, "LoseIn", iTween.Kind.MoveTo, "position", new Vector3(0, 800, 0), "time", 0.3f);
        defeat.LoseMenu = lose;
        defeat.DefeatGUIObj = lose;
        defeat.PlayMenuScriptObject = gui;
        defeat.WindowEffect = windowEffect;
        // Each defeat button is stored in both the defeat controller and the play menu, and all
        // three send their taps to the play menu, not to the defeat object.
        defeat.B2CButton = menu.mDB2CButton = Button("BackToCheckPointB", lose, gui, "OnSelectCheckPoint", 0, 100);
        defeat.RestartButton = menu.mDRestartButton = Button("DRestartB", lose, gui, "OnSelectRestart", 0, 0);
        defeat.QuitButton = menu.mDQuitButton = Button("DQuitB", lose, gui, "OnSelectQuit", 0, -100);
        menu.DefeatMenu = defeat;
        menu.LoseMenu = lose;

        Victory(guiCam, gui, follow, windowEffect, menu);

        // Tutorial director, its top tips and the tips log.
        GameObject directorObj = Obj("PlayDirector");
        PlayDirector director = directorObj.AddComponent<PlayDirector>();
        // The top tips wait at y 500. TopHelpOut brings them down to 300, and TopHelpIn returns
        // them and then tells the director.
        director.TopTipsBGNew = Obj("TopTips", guiCam.gameObject, 0, 500);
        Tween(director.TopTipsBGNew, "TopHelpOut", iTween.Kind.MoveTo, "position", new Vector3(0, 300, 0), "time", 0.3f);
        TweenTo(director.TopTipsBGNew, "TopHelpIn", iTween.Kind.MoveTo, directorObj, "OnHideTopTipsAniEnd", "position", new Vector3(0, 500, 0), "time", 0.3f);
        director.TopTipsTitle = Text("TopTipsTitle", director.TopTipsBGNew);
        director.TopTipsText = Text("TopTipsText", director.TopTipsBGNew, "", 0, -40);
        director.GUIFont = Font();
        // Five finger templates: one plain and one for each direction.
        director.clickHelpFinger = Engine.Template("Prefab/Finger");
        director.clickLeftHelpFinger = Engine.Template("Prefab/FingerLeft");
        director.clickRightHelpFinger = Engine.Template("Prefab/FingerRight");
        director.clickUpHelpFinger = Engine.Template("Prefab/FingerUp");
        director.clickDownHelpFinger = Engine.Template("Prefab/FingerDown");
        Button("DecImage", guiCam.gameObject, directorObj, "OnSelectImage", 0, -200);

        GameObject tipsObj = Obj("TipsLogController");
        GameTipsController tips = tipsObj.AddComponent<GameTipsController>();
        // The tips log waits at x -800. TipsLogShow slides it to -300 and TipsLogHide slides it
        // back, and each tells the tips controller when it ends.
        tips.TipsFrameObj = Obj("TipsFrame", guiCam.gameObject, -800, 0);
        TweenTo(tips.TipsFrameObj, "TipsLogShow", iTween.Kind.MoveTo, tipsObj, "OnOpenTipsAniEnd", "position", new Vector3(-300, 0, 0), "time", 0.3f);
        TweenTo(tips.TipsFrameObj, "TipsLogHide", iTween.Kind.MoveTo, tipsObj, "OnCloseTipsAniEnd", "position", new Vector3(-800, 0, 0), "time", 0.3f);
        tips.TipsScrolList = List("TipsList", tips.TipsFrameObj, 1);
        // The show button stays on the GUI camera, while the hide button moves with the frame.
        tips.ShowButton = Button("TipsShowB", guiCam.gameObject, tipsObj, "OpenTipsLog", -460, 0);
        tips.HideButton = Button("TipsHideB", tips.TipsFrameObj, tipsObj, "CloseTipsLog", 200, 0);
        tips.TipsItemPrefab = Engine.Template("Prefab/TipsItem");
        tips.PlayDirectorController = director;

        GameObject helpObj = Obj("HelpController");
        HelpController help = helpObj.AddComponent<HelpController>();
        help.playMenuController = gui;
        menu.HelpCrl = help;

        // Passes an empty button list; the main menu passes its four main buttons here instead.
        MenuScenes.Purchase(new GameObject[0]);
    }

    static void Victory(Camera guiCam, GameObject gui, SmoothFollow follow, GameObject windowEffect, PlayMenuController menu)
    {
        GameObject vicObj = Obj("VictoryMenu");
        VictoryMenuController vic = vicObj.AddComponent<VictoryMenuController>();
        GameObject win = Obj("WinMenu", guiCam.gameObject, 0, 800);
        // Parked at y 800 like the other menus; WinOut brings it down and sends DownAniEnd to the
        // victory controller, and no tween lifts it back.
        TweenTo(win, "WinOut", iTween.Kind.MoveTo, vicObj, "DownAniEnd", "position", new Vector3(0, 0, 0), "time", 0.3f);
        vic.WinMenu = win;
        vic.VictoryGUIObj = win;
        vic.cameraController = follow;
        vic.WindowEffect = windowEffect;
        vic.PlayMenuScriptObject = gui;
        menu.WinMenu = win;
        // The score, time, step and bonus lines stack from y 200 down to 50.
        vic.mScoreTextNew = Text("ScoreTextNew", win, "", 0, 200);
        vic.mTimeTextNew = Text("TimeTextNew", win, "", 0, 150);
        vic.mStepTextNew = Text("StepTextNew", win, "", 0, 100);
        vic.mBonusTextNew = Text("BonusTextNew", win, "", 0, 50);
        vic.gamestars = Many(3, i =>
        {
            // Stars at x -100, 0 and 100, each hidden at first and given a scale-up to 1.3.
            PackedSprite star = Sprite("WinStar" + (i + 1), win, -100 + i * 100, 300);
            star.Hide(true);
            Tween(star.gameObject, "WinStar_out", iTween.Kind.ScaleTo, "scale", new Vector3(1.3f, 1.3f, 1), "time", 0.2f);
            return star.gameObject;
        });
        PackedSprite record = Sprite("NewRecord", win, 200, 300);
        record.Hide(true);
        Tween(record.gameObject, "NewRecFadein", iTween.Kind.FadeTo, "alpha", 1f, "time", 0.3f);
        Tween(record.gameObject, "NewRecScale", iTween.Kind.ScaleTo, "scale", new Vector3(1.3f, 1.3f, 1), "time", 0.3f);
        vic.newRecord = record.gameObject;
        vic.mNextButton = Button("NextB", win, vicObj, "OnSelectNext", 200, -200);
        // NextB, NextTutB and dLevelSelB share the spot x 200, y -200; NextB and NextTutB send the
        // same OnSelectNext.
        vic.mNextTutButton = Button("NextTutB", win, vicObj, "OnSelectNext", 200, -200);
        vic.mRestartButton = Button("ReplayB", win, vicObj, "OnSelectReplay", 0, -200);
        vic.mDLevelSelButton = Button("dLevelSelB", win, vicObj, "OnSelectQuit", 200, -200);
        GameObject levelSel = Button("LevelSelB", win, vicObj, "OnSelectQuit", -200, -200).gameObject;
        vic.buttons = new[] { vic.mNextButton.gameObject, vic.mNextTutButton.gameObject, vic.mRestartButton.gameObject, vic.mDLevelSelButton.gameObject, levelSel };
        GameObject social = Obj("FacebookAndTwitter", win);
        vic.FacebookAndTwitterObj = social;
        // The two social buttons name no target and no method.
        vic.mFacebookButton = Button("FacebookB", social, null, string.Empty);
        vic.mTwitterButton = Button("TwitterB", social, null, string.Empty);
        vic.NumEffectAudio = Sound("NumEffect", win);
        vic.NumberBadColor = Color.red;
        vic.NumberGoodColor = new Color(0, 1, 0, 1);
        vic.font = Font(); vic.font_small = Font(); vic.font_large = Font();
        vic.GUIFont22 = Font(); vic.GUIFont25 = Font();
        vic.textBoxStyle = Style(); vic.buttonStyle = Style();

        // The share dialog waits at y -800, below the view; its two opening buttons sit on the win
        // menu but send to the dialog.
        GameObject shareObj = Obj("ShareDialog", guiCam.gameObject, 0, -800);
        ShareDialogController share = shareObj.AddComponent<ShareDialogController>();
        share.victorymenu = vicObj;
        Button("ShareFacebookB", win, shareObj, "FacebookButtonClicked", -300, -300);
        Button("ShareTwitterB", win, shareObj, "TwitterButtonClicked", 300, -300);
        Button("ShareBackB", shareObj, shareObj, "ShareDialogBackClicked", -100, 0);
        Button("ShareSkipB", shareObj, shareObj, "ShareDialogSkipClicked", 100, 0);
        Button("ShareSwitchB", shareObj, shareObj, "ShareDialogSwitchUserClicked", -100, -100);
        Button("ShareAcceptB", shareObj, shareObj, "ShareDialogAcceptClicked", 100, -100);
    }
}
