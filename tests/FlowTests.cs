/*
 * Plays the game end to end through the Game test host. Each test opens a level or menu and sends
 * scripted input to Game.Run as strings: taps on named buttons, touches at points with an optional
 * direction word, keys, GUI buttons, and waits in seconds. It then checks game data, saved
 * counters, PlayerPrefs, the log or the object dump from Game.Show, in which a menu panel at (0,
 * 0, 0) is on screen and one at (0, 800, 0) has slid away. Game.Restart comes before a check whose
 * value must outlast a restart.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class FlowTests
{
    /// <summary>
    /// Read afresh at each use, so every assert sees the player after the last Run.
    /// </summary>
    static Vector3 Pos { get { return Game.Player.transform.position; } }

    /// <summary>Plays level 1-1 from level select, past its opening cut scene.</summary>
    static void PlayFirstLevel()
    {
        Game.PlayLevel(0, 0);
        // The click gets past the cut scene, and the five seconds give the scene change time to
        // finish before a test sends input.
        Game.Run("click 10 10", "wait 5");
    }

    [Fact]
    public void PauseResumeRestartAndQuit()
    {
        // PlayLevel takes zero-based section and level numbers: PlayFirstLevel's 0, 0 is level
        // 1-1, so 0, 3 here is 1-4.
        Game.PlayLevel(0, 3);
        Game.Run("tap PauseB", "wait 0.5");
        Assert.True(Game.Data.paused);
        Assert.Contains("PauseMenu (0.0, 0.0, 0.0)", Game.Show());
        Game.Run("tap ResumeB", "wait 3");
        Assert.False(Game.Data.paused);
        Assert.Contains("PauseMenu (0.0, 800.0, 0.0)", Game.Show());
        Assert.Equal(new Vector3(0, 1, 0), Pos);
        Game.Run("key Escape", "wait 0.5");
        Assert.True(Game.Data.paused);
        Game.Run("key Escape", "wait 0.5");
        Assert.False(Game.Data.paused);
        // Going to the background and back must leave the game paused with its menu shown.
        Game.Run("background", "wait 0.5", "foreground", "wait 0.5");
        Assert.True(Game.Data.paused);
        Assert.Contains("PauseMenu (0.0, 0.0, 0.0)", Game.Show());
        Game.Run("tap RestartB", "wait 5", "key Escape", "wait 0.5");
        Assert.True(Game.Data.paused);
        Game.Run("tap QuitB", "wait 5");
        // Quit must end on level select, listed as scenes 2 + 0, the same list the level-select
        // tests check.
        Assert.Equal("scene 2 + 0\n", Game.Run("scene"));
        Assert.Equal(1, UIAllMoveScript._BlockX);
    }

    [Fact]
    public void TwoUndosGiveBackTwoCollectedBonusesAndTheirScore()
    {
        Game.PlayLevel(0, 6);
        // Two touches collect two bonuses, worth 150 points together.
        Game.Run("touch 0 0.5 1", "wait 1.5", "touch -1 0.5 1", "wait 1.5");
        Assert.Equal(150, Game.Data.score);
        Assert.Equal(2, Game.Data.bonusCount);
        // One undo per collected bonus: two undos bring score and bonus count back to 0 and put
        // B2(Clone) back at (0, 1.3, 1).
        Game.Run("tap UndoB", "wait 0.2", "tap UndoB", "wait 0.2");
        Assert.Equal(0, Game.Data.score);
        Assert.Equal(0, Game.Data.bonusCount);
        Assert.Contains("B2(Clone) (0.0, 1.3, 1.0)", Game.Show());
    }

    [Fact]
    public void BoltDefeatShowsTheMenuCountsItAndBackToCheckpointReturnsToTheLastRecord()
    {
        // Level 1-6. The first touch brings the player to (1, 1, 0), the point the checkpoint must
        // return to.
        Game.PlayLevel(0, 5);
        Game.Run("touch 1 0.5 0", "wait 1");
        Assert.Equal(new Vector3(1, 1, 0), Pos);
        // The same point with a direction word makes the fatal move, and eight seconds let the
        // defeat and the lose menu play out.
        Game.Run("touch 1 0.5 0 right", "wait 8");
        Assert.True(Game.Data.isDead);
        Assert.Equal(1, UserData.g_BoltDeadCount);
        Assert.Contains("LoseMenu (0.0, 0.0, 0.0)", Game.Show());
        // Back to checkpoint must revive the player at (1, 1, 0) and slide the lose menu away.
        Game.Run("tap BackToCheckPointB", "wait 0.5");
        Assert.False(Game.Data.isDead);
        Assert.Equal(new Vector3(1, 1, 0), Pos);
        Assert.Contains("LoseMenu (0.0, 800.0, 0.0)", Game.Show());
    }

    [Fact]
    public void ACrateFallingOnThePlayerCrushesIt()
    {
        Game.PlayLevel(0, 4);
        // Level 1-5. These moves leave a crate falling on the player, and the defeat counts as a
        // break.
        Game.Run("touch 1 0.5 -1", "wait 2", "touch 2 1 -1", "wait 0.6", "touch 2 1 -1 right", "wait 4");
        Assert.True(Game.Data.isDead);
        Assert.Equal(1, UserData.g_BreakDeadCount);
        Assert.Contains("LoseMenu (0.0, 0.0, 0.0)", Game.Show());
    }

    [Fact]
    public void BoomDefeatCountsInTheSavedCounters()
    {
        Game.PlayLevel(0, 5);
        Game.Run("touch -2 0.5 0", "wait 8");
        Assert.Equal(1, UserData.g_BoomDeadCount);
        Assert.Contains("LoseMenu (0.0, 0.0, 0.0)", Game.Show());
        // Quitting and restarting the game must keep the count, so it is saved and not only held
        // in memory.
        Game.Run("tap DQuitB", "wait 5", "tap StartB");
        Game.Restart();
        Assert.Equal(1, UserData.g_BoomDeadCount);
    }

    [Fact]
    public void RunningOutOfTimeIsADefeat()
    {
        Game.PlayLevel(0, 1);
        // Level 1-2 has a time limit. The click clears its help overlay, and 22 seconds let the
        // timer run out.
        Game.Run("click 10 10", "wait 22");
        Assert.True(Game.Data.isDead);
        Assert.Contains("LoseMenu (0.0, 0.0, 0.0)", Game.Show());
        Game.Run("tap BackToCheckPointB", "wait 5");
        Assert.False(Game.Data.isDead);
        // After the return the timer must show 00:10 to 00:19, the range the pattern 1[0-9]
        // allows.
        Assert.Matches("TimerText .*\"00:1[0-9]\"", Game.Show());
    }

    [Fact]
    public void WinningShowsScoreStarsAndRecordSavesItAndNextPlaysTheNextLevel()
    {
        PlayFirstLevel();
        // Touching (0, 1, 2) takes the player into the exit, seen by its PipeIndraft animation
        // running.
        Game.Run("touch 0 1 2", "wait 5");
        Assert.True(Game.Player.animation["PipeIndraft"].enabled);
        // Escape during the ending scene waits for the results.
        Game.Run("key Escape", "wait 5");
        string shown = Game.Show();
        Assert.Contains("WinMenu (0.0, 0.0, 0.0)", shown);
        Assert.Contains("ScoreTextNew (0.0, 200.0, 0.0) \"Score:" + Game.Data.score + "\"", shown);
        // Neither of the two bonuses was collected, so two stars: star 2 shows, star 3 stays
        // hidden, and the first finish is a new record.
        Assert.Contains("\"Bonus:0/2\"", Game.Line(shown, "BonusTextNew"));
        Assert.Equal(2, Game.Data.starCount);
        Assert.DoesNotContain("(hidden)", Game.Line(shown, "WinStar2"));
        Assert.Contains("(hidden)", Game.Line(shown, "WinStar3"));
        Assert.DoesNotContain("(hidden)", Game.Line(shown, "NewRecord"));
        Assert.Contains("NextTutB", shown);
        int score = Game.Data.score;
        Game.Run("tap NextTutB", "wait 6");
        Assert.Contains("LevelTip (0.0, 340.0, 0.0) \"1-2\"", Game.Show());
        // After a restart, the best score of section 0, level 0 must equal the score just made, so
        // it was saved.
        Game.Restart();
        Assert.Equal(score, ((LevelInfo)((ArrayList)UserData.g_LevelSections[0])[0]).bestScore);
        Assert.Equal(1, UserData.SwitchNextLevel);
    }

    [Fact]
    public void ReplayAndLevelSelectFromTheVictoryMenu()
    {
        PlayFirstLevel();
        Game.Run("touch 0 1 2", "wait 8", "tap ReplayB", "wait 5");
        Assert.Equal(new Vector3(0, 1, 0), Pos);
        Assert.Contains("LevelTip (0.0, 340.0, 0.0) \"1-1\"", Game.Show());
        Game.Run("touch 0 1 2", "wait 8", "tap LevelSelB", "wait 6");
        Assert.Equal("scene 2 + 0\n", Game.Run("scene"));
        Assert.Contains("[button state 1]", Game.Line(Game.Show(), "Level2"));
        // The star animation on the new current level held the map until it ended.
        Assert.True(GameObject.Find("LevelSelController").GetComponent<LevelSelController>().isStarAniStoped);
        // Once that animation has ended, the map must accept a swipe to page 1.
        Assert.Contains("swiped MapScroll to page 1", Game.Run("swipe MapScroll 1"));
    }

    [Fact]
    public void LastLevelOfASectionPlaysItsEndingAsksForARatingAndItsClosingSceneLeadsOn()
    {
        // Index 7 is the section's last level, 1-8, and twelve seconds cover its ending up to the
        // rating question.
        Game.PlayLevel(0, 7);
        Game.Run("touch 0 1 2", "wait 12");
        string shown = Game.Show();
        Assert.Contains("gui label: Enjoying ", shown);
        Game.Run("gui Don't ask me again");
        Assert.Equal(1, PlayerPrefs.GetInt("isRate"));
        // Next after a section's last level goes to the closing scene CGClose, which after its
        // waits must open level 2-1.
        Game.Run("tap NextB", "wait 4");
        Assert.Equal("scene 2 + CGClose\n", Game.Run("scene"));
        Game.Run("wait 3", "wait 6");
        Assert.Contains("LevelTip (0.0, 340.0, 0.0) \"2-1\"", Game.Show());
    }

    [Fact]
    public void QuittingAfterALevelWithAClosingSceneEndsInLevelSelect()
    {
        Game.PlayLevel(0, 7);
        // Remind me later closes the rating question. LevelSelB must still play the closing scene
        // first.
        Game.Run("touch 0 1 2", "wait 12", "gui Remind me later", "tap LevelSelB", "wait 4");
        Assert.Equal("scene 2 + CGClose\n", Game.Run("scene"));
        // A click ends the closing scene and lands in level select with the next section, index 1,
        // chosen.
        Game.Run("click 10 10", "wait 4");
        Assert.Equal("scene 2 + 0\n", Game.Run("scene"));
        Assert.Equal(1, UIAllMoveScript._BlockX);
        Assert.Equal(1, UserData.g_CurSectionIndex);
    }

    [Fact]
    public void WinningADiaryLevelOffersDiarySelectWhenTheNextDiaryNeedsMoreStars()
    {
        Game.Start();
        Game.Run("tap DiaryB", "wait 1", "tap StartD", "wait 5", "touch 0 1 2", "wait 8");
        // Winning the diary level brings up this offer. Once it is dismissed, the victory menu
        // gives dLevelSelB and no NextB.
        Assert.Contains("gui button: Maybe Later", Game.Show());
        Game.Run("gui Maybe Later");
        string shown = Game.Show();
        Assert.Contains("dLevelSelB", shown);
        Assert.DoesNotContain("NextB", shown);
    }

    [Fact]
    public void EverySectionEndingLeadsToTheVictoryMenuOnceBought()
    {
        // Section indices 1 to 4, each at its last level (index 7). Sixteen seconds cover the
        // section's ending.
        for (int section = 1; section < 5; section++)
        {
            Game.Unlock(section, 7, true);
            Game.FromMenu(7);
            Game.Run("touch 0 1 2", "wait 16");
            Assert.Contains("WinMenu (0.0, 0.0, 0.0)", Game.Show());
        }
    }

    [Fact]
    public void UpgradeWindowAfterSectionTwoLevelFourWhileUnpaidAndNextStaysThere()
    {
        Game.PlayLevel(1, 3);
        Game.Run("touch -3 1 -3", "wait 10");
        Assert.Contains("gui button: Maybe Later", Game.Show());
        // While unpaid, Next brings the upgrade window back instead of moving on, and a purchase
        // in the test host ends in the retry message.
        Game.Run("gui Maybe Later", "tap NextB", "wait 0.2");
        Assert.Contains("gui button: Maybe Later", Game.Show());
        Game.Run("gui Buy it NOW!", "wait 0.2");
        Assert.Contains("gui label: Sorry, please try again.", Game.Show());
    }

    [Fact]
    public void TutorialTipsGoToTheTipsLogWhichOpensAndCloses()
    {
        PlayFirstLevel();
        string shown = Game.Show();
        // The first tip, its finger at (0, 2, 2) and the title Moving are all shown as the level
        // starts. The tips log slides in to x = -300 and out to x = -800.
        Assert.Contains("TopTipsText (0.0, 460.0, 0.0) \"Tap a crate next to you to hold it, then slide to push or pull it.\"", shown);
        Assert.Contains("Finger(Clone) (0.0, 2.0, 2.0)", shown);
        Assert.Contains("TitleText (0.0, 0.0, 0.0) \"Moving\"", shown);
        Assert.Contains("TipsShowB (-460.0, 0.0, 0.0) [button]", shown);
        Game.Run("tap TipsShowB", "wait 0.5");
        Assert.True(GameTipsController.isShowTips);
        Assert.Contains("TipsFrame (-300.0, 0.0, 0.0)", Game.Show());
        Game.Run("tap TipsHideB", "wait 0.5");
        Assert.False(GameTipsController.isShowTips);
        Assert.Contains("TipsFrame (-800.0, 0.0, 0.0)", Game.Show());
    }

    [Fact]
    public void TriggerAddsAndDeletesCratesAndPausesForAWhileWithItsTip()
    {
        PlayFirstLevel();
        Game.Run("touch 0 0.5 0 up", "wait 1");
        Assert.True(GoalController.instance.IsPaused());
        Assert.Contains("TopTipsText (0.0, 260.0, 0.0) \"Collect every bonus for an extra star.\"", Game.Show());
        // The trigger added a crate at (2, 1, -2) and removed the one at (2, 0, 2).
        Assert.NotNull(RayHitChecker.FindCrateByPos(new Vector3(2, 1, -2)));
        Assert.Null(RayHitChecker.FindCrateByPos(new Vector3(2, 0, 2)));
        // Four seconds later the pause is over, and the tip can be reopened from the tips log.
        Game.Run("wait 4");
        Assert.False(GoalController.instance.IsPaused());
        Game.Run("tap TipsShowB", "wait 0.5");
        Assert.True(GameTipsController.isShowTips);
    }

    [Fact]
    public void TriggerImageHoldsTheGameUntilItIsTapped()
    {
        PlayFirstLevel();
        // These two moves must put the player at (-1, 1, -1), where the trigger's image pauses
        // play until a tap, with no wait needed.
        Game.Run("touch -1 0.5 0", "wait 1", "touch -1 0.5 0 down", "wait 1");
        Assert.Equal(new Vector3(-1, 1, -1), Pos);
        Assert.True(GoalController.instance.IsPaused());
        Game.Run("tap DecImage");
        Assert.False(GoalController.instance.IsPaused());
    }

    [Fact]
    public void LimitLevelShowsItsHelpOverlayUntilATap()
    {
        Game.PlayLevel(0, 1);
        // The time-limit help overlay keeps input off until a click hides it.
        Assert.Contains("LevelMask_TimeLimit(Clone)", Game.Show());
        Assert.False(Game.Player.GetComponent<PlayerController>().EnableInput);
        Game.Run("click 10 10", "wait 0.5");
        Assert.True(Game.Player.GetComponent<PlayerController>().EnableInput);
        Assert.Contains("(hidden)", Game.Line(Game.Show(), "LevelMask_TimeLimit(Clone)"));
    }

    [Fact]
    public void AClickDuringTheOpeningCutScenesFadeInGoesStraightToTheLevel()
    {
        Game.Unlock(0, 1);
        Game.Run("tap PlayB", "wait 1", "tap Level1", "tap StartB");
        // Steps single frames, at most 300, until CGOpen has loaded, so the click lands during the
        // cut scene's fade-in and not after a fixed wait.
        for (int i = 0; i < 300 && !Engine.Loaded.Contains("CGOpen"); i++) Engine.Step();
        Game.Run("click 10 10", "wait 2");
        Assert.Equal("scene 2 + 1 + bg_level1\n", Game.Run("scene"));
    }

    [Fact]
    public void EndingSwitchLoadsAnEnding()
    {
        Game.Start("CGFinal");
        Game.Run("tap ButtonOn", "wait 3");
        Assert.Equal("scene 2 + Ending1\n", Game.Run("scene"));
        Assert.True(UserData.g_isPlayingBackCG);
    }

    [Fact]
    public void ShareDialogBackAndSkipGiveTheVictoryButtonsBack()
    {
        PlayFirstLevel();
        // Sharing disables the victory buttons until Back or Skip closes the share dialog.
        Game.Run("touch 0 1 2", "wait 8", "tap ShareFacebookB");
        Assert.Contains("[button disabled]", Game.Line(Game.Show(), "ReplayB"));
        Assert.Contains("[Social] Facebook Well Done", Game.Log.ToString());
        Game.Run("tap ShareBackB");
        Assert.Contains("ReplayB (0.0, -200.0, 0.0) [button]", Game.Show());
        Game.Run("tap ShareTwitterB", "tap ShareSkipB");
        Assert.Contains("ReplayB (0.0, -200.0, 0.0) [button]", Game.Show());
    }

    [Fact]
    public void AdBannerLoadsWhileUnpaidAndClosesAfterAPurchase()
    {
        Game.PlayLevel(0, 3);
        Assert.Contains("Banner loaded", Game.Log.ToString());
        // Sends the purchase-success message for full_version straight to EventHandler, as a
        // finished purchase would, and the ads must then close.
        GameObject.Find("EventHandler").SendMessage("onPurchaseSucceeded", "full_version");
        Assert.Contains("[Muneris] CloseAds", Game.Log.ToString());
    }
}
