// Builders of the menu scenes: 0 (main menu with level select, credits, diary and help blocks),
// 3 (help list) and 4 (options), with the objects, references, buttons and tween events their
// scripts bind.
using UnityEngine;
using static Build;

/// <summary>
/// Registers builders for menu scenes "0", "3" and "4" and for the help item prefab; each builder
/// lays out objects and fills the fields of the menu scripts on them. The main menu sets four pages
/// around one moving root, UI-all: level select to the right, credits to the left, the diary below
/// and help above. Its buttons send tween names to UI-all to slide a page into view. The play
/// scene's HUD reuses the mask and the purchase handler, which is why both are public.
/// </summary>
static class MenuScenes
{
    public static void Register()
    {
        Engine.Scenes["0"] = MainMenu;
        Engine.Scenes["3"] = HelpList;
        Engine.Scenes["4"] = Options;
        // The help list gets this through Engine.Template, so every help entry starts as an object
        // carrying a list item.
        Engine.Prefabs["Prefab/HelpItem"] = () => { GameObject go = Obj("HelpItem"); go.AddComponent<UIListItem>(); return go; };
    }

    static GameObject Sounds(params string[] names)
    {
        GameObject sound = Obj("Sound");
        foreach (string n in names) Sound(n, sound);
        return sound;
    }

    /// <summary>The screen mask the menus fade in under their popups.</summary>
    public static GameObject Mask(GameObject parent)
    {
        // Placed at z 1 under the given parent with a fully transparent sprite, so it stays
        // invisible until inGameMaskShow fades it to 0.6 alpha over 0.3 s.
        GameObject mask = Obj("UIMask", parent, 0, 0, 1);
        mask.AddComponent<PackedSprite>().color = new Color(0, 0, 0, 0);
        Tween(mask, "inGameMaskShow", iTween.Kind.FadeTo, "alpha", 0.6f, "time", 0.3f);
        Tween(mask, "inGameMaskHide", iTween.Kind.FadeTo, "alpha", 0f, "time", 0.3f);
        return mask;
    }

    static void MainMenu()
    {
        Camera cam = Camera("Main Camera", null, true);
        cam.orthographic = true;
        // A half-height of 384 makes the view 768 units tall, the same distance at which the diary
        // and help pages sit below and above the centre.
        cam.orthographicSize = 384;
        Sounds("PageEffect", "LevelIconClick", "WindowEffect", "DiaryEffect");

        GameObject levelSel = LevelSelect();
        GameObject diary = Diary();
        GameObject help = Help();

        // UI-all is parented to the camera, and the three page roots built above are moved under
        // it, so every page slides together.
        GameObject all = Obj("UI-all", cam.gameObject);
        levelSel.transform.parent = all.transform;
        diary.transform.parent = all.transform;
        help.transform.parent = all.transform;
        UIAllMoveScript move = all.AddComponent<UIAllMoveScript>();
        // Each move covers one page, 1024 across or 768 up or down, over half a second, and when
        // it ends it sends enableButtonOnComplete to UI-all.
        TweenTo(all, "MoveLeft", iTween.Kind.MoveBy, all, "enableButtonOnComplete", "amount", new Vector3(-1024, 0, 0), "time", 0.5f);
        TweenTo(all, "MoveRight", iTween.Kind.MoveBy, all, "enableButtonOnComplete", "amount", new Vector3(1024, 0, 0), "time", 0.5f);
        TweenTo(all, "MoveUp", iTween.Kind.MoveBy, all, "enableButtonOnComplete", "amount", new Vector3(0, 768, 0), "time", 0.5f);
        TweenTo(all, "MoveDown", iTween.Kind.MoveBy, all, "enableButtonOnComplete", "amount", new Vector3(0, -768, 0), "time", 0.5f);

        GameObject menuObj = Obj("MainMenuController");
        MainMenuController menu = menuObj.AddComponent<MainMenuController>();
        Obj("GameService").AddComponent<GameService>();

        GameObject logo = Obj("Logo", all, 0, 500);
        Tween(logo, "LogoDrop", iTween.Kind.MoveTo, "position", new Vector3(0, 200, 0), "time", 0.5f);
        GameObject bottom = Obj("MainBottom", all, 0, -500);
        Tween(bottom, "ButtonsDrop", iTween.Kind.MoveTo, "position", new Vector3(0, -200, 0), "time", 0.5f);
        // Play moves left to bring level select (x 1024) to the centre. Diary moves up for the
        // page at y -768, help moves down for the page at 768, and credits moves right for the
        // page at -1024.
        GameObject[] mainButtons = {
            Button("PlayB", bottom, all, "MoveLeft", -300).gameObject,
            Button("DiaryB", bottom, all, "MoveUp", -100).gameObject,
            Button("HelpB", bottom, all, "MoveDown", 100).gameObject,
            Button("CreditsB", bottom, all, "MoveRight", 300).gameObject,
        };
        Button("MoreB", bottom, menuObj, "OnSelectMore", 0, -100);
        Button("PrivacyB", bottom, all, "showPrivacyPolicy", 200, -100);
        GameObject leaderBoard = Button("LeaderBoardB", bottom, menuObj, "OnSelsectGCLeaderBoard", -200, -100).gameObject;
        GameObject achievement = Button("AchievementB", bottom, menuObj, "OnSelectGCAchievement", -400, -100).gameObject;
        GameObject featureDW = Button("FeatureDW", all, menuObj, "OnSelectFeaturedDW", 400, 300).gameObject;
        GameObject featureAC = Button("FeatureAC", all, menuObj, "OnSelectFeaturedAC", 400, 200).gameObject;
        Button("AppStore", all, menuObj, "OnSelectLiteNotice", -400, 300);
        // The back buttons sit on the credits and level-select pages, at x -624 and 624, and move
        // the other way to return to the middle.
        Button("BackC", all, all, "MoveLeft", -1024 + 400, -300);
        Button("BackS", all, all, "MoveRight", 1024 - 400, -300);

        GameObject credits = Obj("Credits", all, -1024, 0);
        List("StaffScrollList", Obj("StaffList", credits), 1);

        GameObject mask = Mask(cam.gameObject);
        // The move script, the menu controller and the purchase handler share this one mainButtons
        // array.
        move.buttons = mainButtons;
        move.mUIMask = mask;
        move.font = Font(); move.font_small = Font(); move.font_large = Font();

        menu.LeaderBoradObj = leaderBoard;
        menu.AchievementObj = achievement;
        menu.buttons = mainButtons;
        menu.mUIMask = mask;
        menu.featureDW = featureDW;
        menu.featureAC = featureAC;
        menu.font = Font(); menu.font_small = Font(); menu.font_large = Font();
        menu.textBoxStyle = Style(); menu.buttonStyle = Style();

        Purchase(mainButtons);
    }

    /// <summary>The receiver of purchase answers with its failure window.</summary>
    public static void Purchase(GameObject[] buttons)
    {
        GameObject go = Obj("EventHandler");
        EventHandler handler = go.AddComponent<EventHandler>();
        go.AddComponent<GoogleIABEventListener>();
        handler.buttons = buttons;
        handler.font = Font(); handler.font_small = Font();
        handler.textBoxStyle = Style(); handler.buttonStyle = Style();
    }

    static GameObject LevelSelect()
    {
        GameObject root = Obj("LevelSel", null, 1024, 0);
        GameObject ctrlObj = Obj("LevelSelController", root);
        LevelSelController ctrl = ctrlObj.AddComponent<LevelSelController>();
        ctrl.mapScroll = List("MapScroll", root, 5);
        // Five maps, Map1 to Map5, stand 555 apart along the five-page map scroll.
        ctrl.levelMapSprites = Many(5, i => Obj("Map" + (i + 1), ctrl.mapScroll.gameObject, i * 555).AddComponent<SimpleSprite>());
        ctrl.PositionIdicator = Obj("PositionIdicator", root, -300, 0);
        ctrl.levelSelButtons = Obj("LevelButtons", root);
        // Each level button sends a message named by its index to the controller: Level1 sends
        // ToggleButton0Select and Level8 sends ToggleButton7Select.
        ctrl.levelStateBtns = Many(8, i => Toggle("Level" + (i + 1), ctrl.levelSelButtons, ctrlObj, "ToggleButton" + i + "Select"));
        // This runs after levelStateBtns is stored, so each star toggle can sit under its own
        // level button; it names no target and no method.
        ctrl.levelStars = Many(8, i => Toggle("Stars" + (i + 1), ctrl.levelStateBtns[i].gameObject, null, string.Empty));
        ctrl.levelStartButton = Button("StartB", root, ctrlObj, "OnSelectStart", 350, -250);
        ctrl.levelDesText = Text("LevelDes", root, "", 350, 0);
        ctrl.levelTitleText = Text("LevelTitle", root, "", 350, 200);
        ctrl.sectionTitle = Many(5, i => Sprite("SectionTitle" + (i + 1), root, 0, 320));
        // Spaced 50 apart: the big stars at x 300, 350 and 400, and the dots below at -100 to 100.
        ctrl.levelBigStars = Many(3, i => Sprite("BigStar" + (i + 1), root, 300 + i * 50, 120));
        ctrl.LevelDos = Many(5, i => Sprite("Dot" + (i + 1), root, -100 + i * 50, -340));
        ctrl.staraniparent = Obj("StarAni", ctrl.levelSelButtons);
        ctrl.lockstarani = Sprite("LockStar", ctrl.staraniparent);
        ctrl.unlockstarani = Sprite("UnlockStar", ctrl.staraniparent);
        ctrl.choosestarani = Sprite("ChooseStar", ctrl.staraniparent);
        Tween(ctrl.lockstarani.gameObject, "LockStarAni", iTween.Kind.FadeTo, "alpha", 0f, "time", 0.5f);
        Tween(ctrl.unlockstarani.gameObject, "UnlockStarAni", iTween.Kind.ScaleTo, "scale", new Vector3(1.5f, 1.5f, 1), "time", 0.5f);
        // The choose-star tween ends by sending OnStarAniEnd to its own object, and the
        // LevelStarAniEnd on that object is given the controller.
        ctrl.choosestarani.gameObject.AddComponent<LevelStarAniEnd>().levelSel = ctrl;
        TweenTo(ctrl.choosestarani.gameObject, "ChooseStarAni", iTween.Kind.ScaleTo, ctrl.choosestarani.gameObject, "OnStarAniEnd", "scale", new Vector3(1.2f, 1.2f, 1), "time", 1f);
        ctrl.LevelIconAppearAudio = Sound("LevelIconAppear", root);
        Button("LeftS", root, ctrlObj, "OnSelectLeftS", -450, 0);
        Button("RightS", root, ctrlObj, "OnSelectRightS", 450, 0);
        return root;
    }

    static GameObject Diary()
    {
        // The diary page starts one screen below the centre; MoveUp on UI-all brings it to y 0.
        GameObject root = Obj("Diary", null, 0, -768);
        GameObject ctrlObj = Obj("DiaryController", root);
        DiarySelController ctrl = ctrlObj.AddComponent<DiarySelController>();
        ctrlObj.AddComponent<DiaryManager>();
        ctrl.DiaryScrollList = List("DiaryScroll", root, 8);
        ctrl.DiaryPanels = Many(8, i =>
        {
            // The panels stand 600 apart along the eight-page diary scroll.
            GameObject panel = Obj("Panel" + (i + 1), ctrl.DiaryScrollList.gameObject, i * 600);
            Sprite("DiaryLock", panel);
            Text("DiaryText01", Sprite("DiaryTextBG01", panel, 0, 100).gameObject);
            GameObject bg2 = Sprite("DiaryTextBG02", panel, 0, -100).gameObject;
            Text("DiaryText02", bg2);
            // Part2Reveal raises the second text block by 500 units over half a second.
            Tween(bg2, "Part2Reveal", iTween.Kind.MoveBy, "amount", new Vector3(0, 500, 0), "time", 0.5f);
            Sprite("iconlock", panel, 200, 200);
            Sprite("iconUnlock", panel, 200, 200);
            return panel;
        });
        // Each panel gets one unlock text and one lock text, with the same names on every panel,
        // placed at the panel's origin.
        ctrl.unlockTxt = Many(8, i => Text("UnlockTxt", ctrl.DiaryPanels[i], "Unlocked with the full version").gameObject);
        ctrl.lockTxt = Many(8, i => Text("LockTxt", ctrl.DiaryPanels[i], "Collect more stars to unlock").gameObject);
        ctrl.DiaryTitle = Text("DiaryTitle", root, "", 0, 300).gameObject;
        ctrl.DiarySubtitle = Text("DiarySubtitle", root, "", 0, 260).gameObject;
        // Eight dots 50 apart, from x -175 to 175.
        ctrl.PageDots = Many(8, i => Sprite("DiaryDot" + (i + 1), root, -175 + i * 50, -340));
        ctrl.LevelStars = Many(3, i => Sprite("DiaryStar" + (i + 1), root, 300 + i * 50, 300));
        ctrl.StartButton = Button("StartD", root, ctrlObj, "DiaryClicked", 350, -250);
        ctrl.NewDiarySprite = Sprite("NewDiary", root, -400, 300);
        ctrl.DiaryCountText = Text("DiaryCount", root, "", -400, 250);
        Button("LeftD", root, ctrlObj, "OnSelectLeftD", -450, 0);
        Button("RightD", root, ctrlObj, "OnSelectRightD", 450, 0);
        return root;
    }

    static GameObject Help()
    {
        // The help page starts one screen above the centre; MoveDown brings it to y 0.
        GameObject root = Obj("Help", null, 0, 768);
        GameObject ctrlObj = Obj("HelpSelController", root);
        HelpSelController ctrl = ctrlObj.AddComponent<HelpSelController>();
        ctrl.HelpScrollList = List("HelpScroll", root, 4);
        string[] titles = { "Moving", "Pushing and pulling", "Climbing", "Special crates" };
        // All four titles share one spot at y 300, one per help page, and each has its own TitleIn
        // fade.
        ctrl.HelpTitle = Many(4, i => Text("HelpTitle" + (i + 1), root, titles[i], 0, 300));
        foreach (SpriteText t in ctrl.HelpTitle) Tween(t.gameObject, "TitleIn", iTween.Kind.FadeTo, "alpha", 1f, "time", 0.5f);
        // Four dots, from x -75 to 75.
        ctrl.HelpDots = Many(4, i => Sprite("HelpDot" + (i + 1), root, -75 + i * 50, -340));
        Button("LeftH", root, ctrlObj, "OnSelectLeftH", -450, 0);
        Button("RightH", root, ctrlObj, "OnSelectRightH", 450, 0);
        return root;
    }

    static void HelpList()
    {
        Camera("Main Camera", null, true).orthographic = true;
        GameObject ctrlObj = Obj("HelpMenu");
        HelpMenuController ctrl = ctrlObj.AddComponent<HelpMenuController>();
        ctrl.list = List("HelpList", ctrlObj, 1);
        // This is the prefab added in Register; the controller keeps it as its item template.
        ctrl.itemPrefab = Engine.Template("Prefab/HelpItem");
        Button("BackB", ctrlObj, ctrlObj, "OnSelectBack", -400, -300);
    }

    static void Options()
    {
        Camera("Main Camera", null, true).orthographic = true;
        // The options scene holds only a camera and the controller's object.
        Obj("OptionMenu").AddComponent<OptionMenuController>();
    }
}
