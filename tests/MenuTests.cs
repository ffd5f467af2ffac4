/*
 * Drives the main menu through Game: each test boots a fresh run with Start, Unlock or Restart,
 * issues host commands (tap, wait, key, gui, swipe, toolbar) and checks the text dump from Show,
 * the captured Log, PlayerPrefs or static UserData fields. Tests that change progress write it
 * with UserData.SaveUserData and then Restart, so the checks run against what the next launch
 * loads. Environment variables the game reads at start are set before Start and cleared in
 * finally, because tests run one at a time in one process and share that environment.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartOpensTheMainMenu()
    {
        string shown = Game.Start();
        // Show's dump begins with the loaded scene list, so a plain Start must land on scene 0
        // with the menu objects present.
        Assert.StartsWith("scene 0", shown);
        Assert.Contains("PlayB", shown);
        Assert.Contains("LevelSelController", shown);
        Assert.Contains("gui label: GP.1.0.5.(1)", shown);
        // The very first launch has no quit time saved and still sets up the rest of the menu.
        Assert.Contains("[ChartBoost] init", Game.Log.ToString());
    }

    [Fact]
    public void ReturningAfterTwoDaysReportsTheVisitAndCargoPicksTheFeaturedGameAndInterstitial()
    {
        Game.Start();
        // The backdated time is written after the quit and saved, so the next Start(null, true)
        // reads a quit time two days back, stored as DateTime.ToBinary in decimal text.
        Application.Quit();
        PlayerPrefs.SetString("sysString", DateTime.Now.AddDays(-2).ToBinary().ToString());
        PlayerPrefs.Save();
        // Set before the start that reads them; with both set the checks below expect the
        // interstitial call and the DW feature, and no AC feature.
        Environment.SetEnvironmentVariable("GAME_CARGO_CHARTBOOST", "1");
        Environment.SetEnvironmentVariable("GAME_CARGO_DW", "1");
        try
        {
            // keepData reuses the first run's folder, so the prefs written above are what this
            // launch loads.
            string shown = Game.Start(null, true);
            Assert.Contains("[Muneris] CompleteAction Playagainonthe3rdday", Game.Log.ToString());
            Assert.Contains("[ChartBoost] showInterstitial", Game.Log.ToString());
            Assert.Contains("FeatureDW", shown);
            Assert.DoesNotContain("FeatureAC", shown);
            Assert.Contains("AppStore (-400.0, 300.0, 0.0) [button]", shown);
            Assert.Contains("Diary 1", shown);
        }
        finally
        {
            // Cleared even when an assertion fails, otherwise every later test would start with
            // these variables set.
            Environment.SetEnvironmentVariable("GAME_CARGO_CHARTBOOST", null);
            Environment.SetEnvironmentVariable("GAME_CARGO_DW", null);
        }
    }

    [Fact]
    public void PlaySlidesToLevelSelectEscapeSlidesBackAndAtTheCentreOpensTheQuitPrompt()
    {
        // With level 1 unlocked, Play opens level select; with no progress it goes straight into
        // level one instead, as FirstPlayStartsLevelOneDirectly shows.
        Game.Unlock(0, 1);
        Game.Run("tap PlayB", "wait 1");
        // _BlockX is the menu's slide position: 1 is level select, with UI-all shifted 1024 to the
        // left, and 0 is the centre.
        Assert.Equal(1, UIAllMoveScript._BlockX);
        Assert.Contains("UI-all (-1024.0, 0.0, 0.0)", Game.Show());
        Game.Run("key Escape", "wait 1");
        Assert.Equal(0, UIAllMoveScript._BlockX);
        // At the centre Escape no longer slides; it opens the quit prompt, which No closes and Yes
        // turns into a quit request.
        Game.Run("key Escape");
        Assert.Contains("gui label: Do you want to quit?", Game.Show());
        Game.Run("gui No");
        Assert.DoesNotContain("Do you want to quit?", Game.Show());
        Game.Run("key Escape", "gui Yes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void FirstPlayStartsLevelOneDirectly()
    {
        Game.Start();
        Game.Run("tap PlayB", "wait 3");
        // The scene command lists the loaded scenes joined by " + ".
        Assert.Equal("scene 2 + CGOpen\n", Game.Run("scene"));
    }

    [Fact]
    public void BuyShowsTheFailureWindowWhileUnpaidAndOkClosesIt()
    {
        Game.Start();
        Game.Run("tap AppStore");
        Assert.Contains("gui button: Buy it NOW!", Game.Show());
        // The short wait lets the failure answer arrive; with no paid answer the window asks to
        // try again and isPurchased stays 0.
        Game.Run("gui Buy it NOW!", "wait 0.2");
        Assert.Contains("gui label: Sorry, please try again.", Game.Show());
        Assert.Equal(0, PlayerPrefs.GetInt("isPurchased"));
        Game.Run("gui OK");
        Assert.DoesNotContain("Sorry", Game.Show());
    }

    [Fact]
    public void APaidAnswerUnlocksTheFullVersion()
    {
        Game.Start();
        // The success message goes straight to the EventHandler object, as Game.Unlock does for
        // bought.
        GameObject.Find("EventHandler").SendMessage("onPurchaseSucceeded", "full_version");
        Game.Run("wait 0.2");
        string shown = Game.Show();
        Assert.Equal(1, PlayerPrefs.GetInt("isPurchased"));
        Assert.DoesNotContain("AppStore", shown);
        Assert.Contains("Full version is now unlocked", shown);
        Game.Run("tap RightS", "wait 1");
        // On the second page Level5 is no longer hidden, unlike the unpaid run in
        // LevelSelectShowsLocksProgressStarsAndBestResults.
        Assert.DoesNotContain("hidden]", Game.Line(Game.Show(), "Level5"));
    }

    [Fact]
    public void LevelSelectShowsLocksProgressStarsAndBestResults()
    {
        string shown = Game.Start();
        Assert.Contains("[button state 1]", Game.Line(shown, "Level1"));
        Assert.Contains("[button state 2 disabled]", Game.Line(shown, "Level2"));
        // g_LevelSections holds one ArrayList of LevelInfo per section; the edited entry is stored
        // back into the list so the change holds even if LevelInfo is a value type.
        ArrayList section = (ArrayList)UserData.g_LevelSections[0];
        LevelInfo first = (LevelInfo)section[0];
        // 75 seconds is shown as 01:15; two stars show BigStar2 and leave BigStar3 hidden.
        first.bestScore = 700; first.fastestTime = 75; first.starNum = 2;
        section[0] = first;
        // Index 1 unlocks the second level, and the save plus restart make the menu rebuild from
        // disk.
        UserData.g_UnlockLevelIndex = 1;
        UserData.SaveUserData();
        Game.Restart();
        Game.Run("tap PlayB", "wait 1", "tap Level1");
        shown = Game.Show();
        Assert.Contains("\"Level:1-1\"", shown);
        Assert.Contains("\"BestScore  700\\nBonuses  --\\nTime  01:15\\nPower  --\"", shown);
        Assert.Contains("[button state 1 disabled]", Game.Line(shown, "Stars1"));
        Assert.DoesNotContain("(hidden)", Game.Line(shown, "BigStar2"));
        Assert.Contains("(hidden)", Game.Line(shown, "BigStar3"));
        // On the next section Level1 is locked and Level5 hidden; a further swipe hides Level1
        // too, and two LeftS taps return to the first section.
        Game.Run("tap RightS", "wait 1");
        shown = Game.Show();
        Assert.Contains("[button state 2 disabled]", Game.Line(shown, "Level1"));
        Assert.Contains("disabled hidden]", Game.Line(shown, "Level5"));
        Game.Run("swipe MapScroll 2");
        Assert.Contains("disabled hidden]", Game.Line(Game.Show(), "Level1"));
        Game.Run("tap LeftS", "wait 1", "tap LeftS", "wait 1");
        Assert.Contains("[button state 1]", Game.Line(Game.Show(), "Level1"));
    }

    [Fact]
    public void DiaryPagesShowLockedPartOneAndPartTwoByStars()
    {
        string shown = Game.Start();
        Assert.Contains("DiaryText01 (0.0, -668.0, 0.0) \"Part one of diary 1", shown);
        Assert.DoesNotContain("(hidden)", Game.Line(shown, "NewDiary"));
        Assert.Contains("DiaryCount (-400.0, -518.0, 0.0) \"0\"", shown);
        Game.Run("swipe DiaryScroll 1");
        Assert.Contains("StartD (350.0, -1018.0, 0.0) [button disabled hidden]", Game.Show());
        // Three stars on the first diary level open part two of diary 1 and part one of diary 2
        // after the restart, and DiaryCount then reads 3.
        LevelInfo diary = (LevelInfo)UserData.g_DiaryLevels[0];
        diary.starNum = 3;
        UserData.g_DiaryLevels[0] = diary;
        UserData.SaveUserData();
        Game.Restart();
        shown = Game.Show();
        Assert.Contains("DiaryText02 (0.0, -868.0, 0.0) \"Part two of diary 1", shown);
        Assert.Contains("DiaryText01 (600.0, -668.0, 0.0) \"Part one of diary 2", shown);
        Assert.Contains("DiaryCount (-400.0, -518.0, 0.0) \"3\"", shown);
        Game.Run("tap DiaryB", "wait 1");
        // Tapping DiaryB marks the first diary as read before StartD loads its level, whose tip
        // reads D-1.
        Assert.True(UserData.HasDiary(0));
        Assert.Contains("DiaryTextBG02 (0.0, 400.0, 0.0)", Game.Show());
        Game.Run("tap StartD", "wait 5");
        Assert.Contains("LevelTip (0.0, 340.0, 0.0) \"D-1\"", Game.Show());
    }

    [Fact]
    public void HelpPagesPageByArrowsAndSwipes()
    {
        Game.Start();
        // RightH steps one help page; the page dots and the LeftH arrow follow the list page, and
        // swiping to the last page removes RightH.
        Game.Run("tap RightH", "wait 1");
        string shown = Game.Show();
        Assert.Contains("[list page 1]", Game.Line(shown, "HelpScroll"));
        Assert.DoesNotContain("(hidden)", Game.Line(shown, "HelpDot2"));
        Assert.Contains("LeftH", shown);
        Game.Run("swipe HelpScroll 3");
        shown = Game.Show();
        Assert.DoesNotContain("RightH", shown);
        Assert.Contains("\"Special crates\"", shown);
    }

    [Fact]
    public void HelpListShowsTenItemsAndGoesBack()
    {
        // Start boots scene 0 and then loads scene 3, the help list, which builds ten HelpItem
        // clones.
        string shown = Game.Start("3");
        Assert.Equal(10, Game.Count(shown, "HelpItem(Clone)"));
        Assert.Contains("HelpItem(Clone) (0.0, 0.0, 0.0) \"10 Particles\" [button]", shown);
        Assert.Contains("HelpItem(Clone) (0.0, 0.0, 0.0) \"100 Particles\" [button]", shown);
        Game.Run("tap BackB", "wait 0.5");
        Assert.Equal("scene 0\n", Game.Run("scene"));
    }

    [Fact]
    public void OptionsBackSavesTheControlModeAndReturns()
    {
        Game.Start("4");
        Assert.Contains("gui toolbar: TouchTab | JoyStick [0]", Game.Show());
        // toolbar 1 picks JoyStick; Back saves it and loads scene 2 + 0, and the restart into
        // scene 4 must read the joystick mode back.
        Game.Run("toolbar 1", "gui Back", "wait 3");
        Assert.Equal("scene 2 + 0\n", Game.Run("scene"));
        Game.Restart("4");
        Assert.Equal(EPlayerControlMode.JoystickControl, UserData.g_PlayerControlMode);
        // The saved mode is the one the options open on, and Back alone keeps it.
        Game.Run("gui Back", "wait 3");
        Game.Restart();
        Assert.Equal(EPlayerControlMode.JoystickControl, UserData.g_PlayerControlMode);
    }

    [Fact]
    public void ServiceLinksReachTheirStandIns()
    {
        // With this value the menu shows FeatureAC, whose tap opens the store page checked in the
        // log below.
        Environment.SetEnvironmentVariable("GAME_CARGO_AC", "2");
        try
        {
            string shown = Game.Start();
            Assert.Contains("LeaderBoardB (-200.0, -300.0, 0.0) [button]", shown);
            Assert.Contains("AchievementB (-400.0, -300.0, 0.0) [button]", shown);
            // Each tap should only write to the log; the leaderboard and achievement buttons must
            // answer with a tapped line.
            Game.Run("tap MoreB", "tap PrivacyB", "tap FeatureAC");
            Assert.Contains("tapped LeaderBoardB", Game.Run("tap LeaderBoardB"));
            Assert.Contains("tapped AchievementB", Game.Run("tap AchievementB"));
            string log = Game.Log.ToString();
            Assert.Contains("[Muneris] ShowMoreApps", log);
            Assert.Contains("OpenURL http://www.studio.example/privacy.html", log);
            Assert.Contains("OpenURL market://details?id=com.example.featured.ac", log);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_CARGO_AC", null);
        }
    }
}
