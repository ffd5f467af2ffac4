/*
 * Play-scene tests boot a level with Game.PlayLevel (unlock, restart, then the menu path) and
 * drive it with touch, click and wait commands, stepping single frames with Engine.Step where a
 * state only lasts briefly. They read positions and labels from Show's dump, components on objects
 * found by name, InGameData for score and play state, and UserData for saved diaries. CrateTests
 * fetch crates by grid cell through RayHitChecker.FindCrateByPos; BonusAndHudTests use Jumps to
 * record which HUD parts animated over a fixed stretch of frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaySceneTests
{
    [Fact]
    public void StartFromLevelSelectShowsTheLoadingTipThenThePlaySceneAndBackground()
    {
        Game.Unlock(0, 1);
        Game.Run("tap PlayB", "wait 1", "tap Level2", "tap StartB");
        string loading = Game.Show();
        // The loading tip shows only briefly, so frames are stepped one at a time, at most 90,
        // until its text is filled in; a single wait could step past it.
        for (int i = 0; i < 90 && !loading.Contains("TipsText (0.0, -300.0, 0.0) \""); i++)
        {
            Engine.Step();
            loading = Game.Show();
        }
        Assert.Contains("LoadingObj(Clone)", loading);
        // The tip is picked from several texts, so any of these openings passes.
        Assert.Matches("TipsText .*\"(Crates|A cracked|Keep away|Undo)", loading);
        Game.Run("wait 4");
        // Level2 is level index 1: once loaded, scene 2 carries level scene 1 and its background,
        // and the loading object is gone.
        Assert.Equal("scene 2 + 1 + bg_level1\n", Game.Run("scene"));
        Assert.Equal(0, Game.Count(Game.Show(), "LoadingObj(Clone)"));
    }

    [Fact]
    public void LevelLoadsLayerZeroThePlayerAndTheHudAndMoreLayersAsThePlayerClimbs()
    {
        // Level index 0 opens with CGOpen over scene 2; the click dismisses it and the level then
        // loads.
        Game.PlayLevel(0, 0);
        Assert.Equal("scene 2 + CGOpen\n", Game.Run("scene"));
        // Run returns the output of its last command, here the dump from show.
        string shown = Game.Run("click 10 10", "wait 5", "show");
        // Layer zero has 25 C1 crates and the crates up to y 6, but nothing yet at y 7.
        Assert.Equal(25, Game.Count(shown, "C1(Clone)"));
        Assert.Contains("C6(Clone) (-2.0, 6.0, -2.0)", shown);
        Assert.DoesNotContain("(-2.0, 7.0, -2.0)", shown);
        Assert.StartsWith("Robot5 (0.0, 1.0, 0.0)", Game.Line(shown, "Robot5"));
        Assert.Matches("TimerText .*\"00:0[1-9]\"", shown);
        Assert.Contains("LevelTip (0.0, 340.0, 0.0) \"1-1\"", shown);
        // Once the player has climbed to (0, 2, 2), the next layer appears with a crate at y 7.
        Game.Run("touch 0 1 2", "wait 2");
        shown = Game.Show();
        Assert.StartsWith("Robot5 (0.0, 2.0, 2.0)", Game.Line(shown, "Robot5"));
        Assert.Contains("C1(Clone) (-2.0, 7.0, -2.0)", shown);
    }

    [Fact]
    public void TimeLimitLevelCountsDown()
    {
        // Level index 1 counts down: two seconds in the timer reads between 10 and 17.
        Game.PlayLevel(0, 1);
        Game.Run("wait 2");
        Assert.Matches("TimerText .*\"00:1[0-7]\"", Game.Show());
        Assert.Equal(EPlayMode.CountDown, Game.Data.playMode);
        // Ten more seconds push the countdown into its warning, which turns the timer red.
        Game.Run("wait 10");
        SpriteText timer = GameObject.Find("TimerText").GetComponent<SpriteText>();
        Assert.Equal(Color.red, timer.color);
        // The warning tints the progress bar back and forth, and starts again after a pause.
        Game.Run("tap PauseB", "wait 0.5", "tap ResumeB", "wait 0.5");
        PackedSprite bar = GameObject.Find("ProgressBar").GetComponent<PackedSprite>();
        Color tint = bar.color;
        Game.Run("wait 0.1");
        Assert.NotEqual(tint, bar.color);
    }

    [Fact]
    public void BackgroundPlanesComeFromTheLevelsBackgroundFile()
    {
        string shown = Game.PlayLevel(0, 1);
        // Level index 1 builds four background planes; the second one in Level1BG is the hill with
        // speed 0.3 and texture scale (0.5, 0.25).
        Assert.Equal(4, Game.Count(shown, "BGPlane(Clone)"));
        Transform hill = GameObject.Find("Level1BG").GetComponentsInChildren<PlaneData>()[1].transform;
        Assert.Equal(0.3f, hill.GetComponent<PlaneData>().speed);
        Assert.Equal(new Vector2(0.5f, 0.25f), (Vector2)hill.GetComponent<Renderer>().material.mainTextureScale);
    }
}

public class CrateTests
{
    /// <summary>
    /// Returns null when no crate sits at that cell, so a broken or moved crate can be asserted as
    /// missing.
    /// </summary>
    static CrateAnimation CrateAt(float x, float y, float z)
    {
        Transform t = RayHitChecker.FindCrateByPos(new Vector3(x, y, z));
        return t == null ? null : t.GetComponent<CrateAnimation>();
    }

    [Fact]
    public void CrateWithoutSupportWobblesThenFallsOneCellAtATime()
    {
        Game.PlayLevel(0, 4);
        Game.Run("touch 0 1 1", "wait 0.6", "touch 0 1 1 up", "wait 0.5");
        // The pushed crate hangs on the floor's edge below it and the crate above on the pushed
        // one; the crate beside that one had only the moved crate below it.
        Assert.Contains("LinkEffect(Clone)", Game.Show());
        // Another 0.9 s into the fall the loose crate at (1, 2, 1) is rotated and can't be picked;
        // one more second later it has dropped a single cell to (1, 1, 1) and can be picked again.
        Game.Run("wait 0.9");
        CrateAnimation loose = CrateAt(1, 2, 1);
        Assert.NotNull(loose);
        Assert.False(loose.CanPick);
        Assert.NotEqual(Quaternion.identity, loose.transform.rotation);
        Game.Run("wait 1");
        Assert.Equal(new Vector3(1, 1, 1), loose.transform.position);
        Assert.True(loose.CanPick);
        // The crates on the floor's edge and on the pushed crate stay in place.
        Assert.NotNull(CrateAt(0, 1, 2));
        Assert.NotNull(CrateAt(0, 2, 1));
    }

    [Fact]
    public void BoltCrateStrikesOnItsInterval()
    {
        Game.PlayLevel(0, 5);
        CrateBoltController bolt = CrateAt(2, 0, 0).GetComponent<CrateBoltController>();
        bool struck = false;
        // Jumps takes 75 frames as 2.5 s, so 7 * 30 is seven seconds of frames, stepped one by one
        // so a strike that ends quickly is still seen.
        for (int i = 0; i < 7 * 30 && !struck; i++)
        {
            Engine.Step();
            struck = bolt.boltEffectObj.isPlaying;
        }
        Assert.True(struck);
    }

    [Fact]
    public void BoomCrateCountsDownOnceTouched()
    {
        Game.PlayLevel(0, 5);
        CrateUV uv = CrateAt(-2, 0, 0).GetComponent<CrateUV>();
        Game.Run("wait 2");
        // CurIndex is the crate's texture frame; it stays 0 until the player stands on it, then
        // moves at least two frames in 3 s, and the player is dead 3 s later.
        Assert.Equal(0, uv.CurIndex);
        Game.Run("touch -2 0.5 0", "wait 3");
        Assert.Equal(new Vector3(-2, 1, 0), Game.Player.transform.position);
        Assert.True(uv.CurIndex >= 2);
        Game.Run("wait 3");
        Assert.True(Game.Data.isDead);
    }

    [Fact]
    public void MaskedCrateUnveilsItsRealCrate()
    {
        Game.PlayLevel(0, 6);
        // The C8 mask at (-3, 0, 0) gives way to a C2 crate once the player reaches it, and the
        // mask is parked at (-1000, -1000, -1000).
        Assert.Equal("C8(Clone)", CrateAt(-3, 0, 0).name);
        Game.Run("touch -3 0.5 0", "wait 5");
        Assert.Equal("C2(Clone)", CrateAt(-3, 0, 0).name);
        Assert.Contains("C8(Clone) (-1000.0, -1000.0, -1000.0)", Game.Show());
    }

    [Fact]
    public void TransportCrateTakesThePlayerToItsTarget()
    {
        Game.PlayLevel(0, 6);
        Game.Run("touch 3 0.5 0", "wait 5");
        // The transport crate at (3, 0, 0) sets the player down at (-3, 1, 1) with travel over.
        Assert.Equal(new Vector3(-3, 1, 1), Game.Player.transform.position);
        Assert.False(Game.Data.isTraveling);
    }

    [Fact]
    public void BreakableCrateCracksUnderfootAndBreaksOnceLeftWithoutLife()
    {
        Game.PlayLevel(0, 4);
        CrateUV uv = CrateAt(-1, 0, 0).GetComponent<CrateUV>();
        // One visit cracks the crate to frame 1; stepping off, back on and off again removes it.
        Game.Run("touch -1 0.5 0", "wait 1.5");
        Assert.Equal(1, uv.CurIndex);
        Game.Run("touch 0 0.5 0", "wait 1.5", "touch -1 0.5 0", "wait 1.5", "touch 0 0.5 0", "wait 2");
        Assert.Null(CrateAt(-1, 0, 0));
    }
}

public class BonusAndHudTests
{
    [Fact]
    public void CollectedBonusesAddScoreCountAndFreezeTheClock()
    {
        Game.PlayLevel(0, 6);
        Game.Run("touch 0 0.5 1", "wait 0.6");
        // The bonus spawns two score sprites; both are still flying 0.9 s later, and score and
        // bonus count are already updated.
        Assert.Equal(2, Game.Count(Game.Show(), "BonusScoreSprite(Clone)"));
        Game.Run("wait 0.9");
        // The score sprites fly all the way to the counter before they go.
        Assert.Equal(2, Game.Count(Game.Show(), "BonusScoreSprite(Clone)"));
        Assert.Equal(100, Game.Data.score);
        Assert.Equal(1, Game.Data.bonusCount);
        // The time bonus stops useTime, so it stays equal over a further second.
        Game.Run("touch 1 0.5 1", "wait 1.5");
        Assert.True(Game.Data.pauseUseTime);
        float frozen = Game.Data.useTime;
        Game.Run("wait 1");
        Assert.Equal(frozen, Game.Data.useTime);
        Assert.DoesNotContain("TimeEffect (0.0, 0.0, 0.0) (hidden)", Game.Show());
    }

    [Fact]
    public void SpeedAndPowerBonuses()
    {
        Game.PlayLevel(0, 6);
        Game.Run("touch -1 0.5 -1", "wait 2");
        // Speed bonus doubles PlayerAnimation.Speed to 2, the power bonus sets overPower to 3, and
        // the last bonus saves diary 2.
        Assert.Equal(2f, Game.Player.GetComponent<PlayerAnimation>().Speed);
        Game.Run("touch -2 0.5 -1", "wait 1");
        Assert.Equal(3, Game.Data.overPower);
        Game.Run("touch 1 0.5 -1", "wait 3");
        Assert.True(UserData.HasDiary(2));
    }

    [Fact]
    public void HudShowsTimeScoreAndBonusCount()
    {
        Game.PlayLevel(0, 6);
        // A score bonus makes Score and Item jump, in that order, and the counter reads 1/3.
        Assert.Equal(new[] { "Score", "Item" }, Jumps("touch 0 0.5 1"));
        string shown = Game.Show();
        Assert.Contains("ScoreText (200.0, 340.0, 0.0) \"100\"", shown);
        Assert.Contains("BonusText (400.0, 340.0, 0.0) \"1/3\"", shown);
        Assert.Matches("TimerText .*\"00:0[1-9]\"", shown);
        Assert.Equal(new[] { "Score", "Item" }, Jumps("touch -1 0.5 1"));
    }

    [Fact]
    public void PowerBonusOnAPowerLimitLevelAddsMovesLeft()
    {
        Game.PlayLevel(0, 2);
        Game.Run("click 10 10", "wait 0.5");
        // This power-limit level starts with 2 moves; the power bonus raises it to 5 and only
        // Power jumps.
        Assert.Contains("PowerText (-200.0, 340.0, 0.0) \"2\"", Game.Show());
        Assert.Equal(new[] { "Power" }, Jumps("touch 0 0.5 -1"));
        Assert.Contains("PowerText (-200.0, 340.0, 0.0) \"5\"", Game.Show());
    }

    /// <summary>Runs a command, then 2.5 s of frames, and names the HUD parts that jumped (showed a scale) meanwhile.</summary>
    static string[] Jumps(string command)
    {
        // Game.Line matches a name followed by a space, so these are the objects named exactly
        // Timer, Power, Score and Item, not TimerText and the other texts.
        string[] parts = { "Timer", "Power", "Score", "Item" };
        var jumped = new System.Collections.Generic.List<string>();
        Game.Run(command);
        for (int i = 0; i < 75; i++)
        {
            Engine.Step();
            string shown = Game.Show();
            // Each part is added once, when first seen with a scale, so the array lists parts in
            // the order they began to jump.
            jumped.AddRange(parts.Where(p => !jumped.Contains(p) && Game.Line(shown, p).Contains(" scale ")));
        }
        return jumped.ToArray();
    }

    [Fact]
    public void CameraFliesInFromTheLevelsStartAndZoomsByPinch()
    {
        Game.PlayLevel(0, 0);
        // Steps at most 300 frames until the level manager exists, so the camera checks run on a
        // loaded level.
        for (int i = 0; i < 300 && LevelManager.GetInstance() == null; i++) Engine.Step();
        Game.Run("wait 0.5");
        SmoothFollow follow = Camera.main.GetComponent<SmoothFollow>();
        // During the fly-in the camera holds (0, 8, -10) with follow off; follow switches on
        // within three seconds.
        Assert.False(follow.EndbleFollow);
        Assert.Equal(new Vector3(0, 8, -10), Camera.main.transform.position);
        Game.Run("wait 3");
        Assert.True(follow.EndbleFollow);
        string before = Game.Show();
        Vector3 far = Camera.main.transform.position;
        // The first pinch must lower the camera by more than 0.3; the larger one zooms until
        // distance stops at minDistance.
        Game.Run("pinch 100 200", "wait 1");
        Assert.True(Camera.main.transform.position.y < far.y - 0.3f);
        Game.Run("pinch 100 1000", "wait 1");
        Assert.Equal(follow.minDistance, follow.distance);
        // The billboards turn with the camera; the XZ look-at lies flat below it.
        string after = Game.Show();
        Assert.NotEqual(Game.Line(before, "LandDust"), Game.Line(after, "LandDust"));
        Assert.NotEqual(Game.Line(before, "B1(Clone)"), Game.Line(after, "B1(Clone)"));
        Assert.Contains("facing (0.0, 1.0, 0.0)", Game.Line(after, "BreakEffect"));
    }

    [Fact]
    public void CameraFollowsThePlayer()
    {
        Game.PlayLevel(0, 4);
        Camera cam = Camera.main;
        Game.Run("touch 1 0.5 0", "wait 3");
        // Moving to x 1 pulls the camera right while it keeps looking along positive z.
        Assert.True(cam.transform.position.x > 0.5f);
        Assert.True(cam.transform.forward.z > 0.5f);
    }
}
