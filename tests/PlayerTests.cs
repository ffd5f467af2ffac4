/*
 * Tests player movement by loading levels, sending scripted touch, key, tap and wait commands
 * through Game.Run, then checking the player's position, facing, hang state, crates and counters.
 * The helper properties read the live player object at each call, so they give the state after the
 * last command. Each test's later positions build on the earlier steps, so inserting or dropping a
 * command shifts every assertion after it.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static Vector3 Pos { get { return Game.Player.transform.position; } }
    /// <summary>
    /// Each component of the forward vector is rounded to a whole number, so a slightly off
    /// rotation such as (0.9999, 0, 0.0001) becomes (1, 0, 0) and can be compared exactly with
    /// Vector3.left and the like.
    /// </summary>
    static Vector3 Facing { get { Vector3 f = Game.Player.transform.forward; return new Vector3(Mathf.RoundToInt(f.x), Mathf.RoundToInt(f.y), Mathf.RoundToInt(f.z)); } }
    static PlayerController Controller { get { return Game.Player.GetComponent<PlayerController>(); } }
    static Transform CrateAt(float x, float y, float z) { return RayHitChecker.FindCrateByPos(new Vector3(x, y, z)); }

    [Fact]
    public void TouchSlidesWalkJumpHangAndClimb()
    {
        Game.PlayLevel(0, 3);
        // Each step moves one unit: up onto (2,2,0), down to (3,1,0), then over the edge to hang
        // at (4,0,0) facing back toward the crates. The hang gets a longer wait of 1.5 seconds.
        Game.Run("touch 0 0.5 0 right", "wait 1");
        Assert.Equal(new Vector3(1, 1, 0), Pos);
        Assert.Equal(50, Game.Data.score);
        Game.Run("touch 1 0.5 0 right", "wait 1");
        Assert.Equal(new Vector3(2, 2, 0), Pos);
        Game.Run("touch 2 1.5 0 right", "wait 1");
        Assert.Equal(new Vector3(3, 1, 0), Pos);
        Game.Run("touch 3 0.5 0 right", "wait 1.5");
        Assert.Equal(new Vector3(4, 0, 0), Pos);
        Assert.True(Controller.IsClimb);
        Assert.Equal(Vector3.left, Facing);
        // While hanging, touching the same crate again slides the player along the edge by one in
        // z. A touch with "up" then pulls the player onto the top at (3,1,1) and ends the hang.
        Game.Run("touch 3 0.5 0 right", "wait 1");
        Assert.Equal(new Vector3(4, 0, 1), Pos);
        Game.Run("touch 3 0.5 1 up", "wait 1");
        Assert.Equal(new Vector3(3, 1, 1), Pos);
        Assert.False(Controller.IsClimb);
    }

    [Fact]
    public void JoystickChosenInTheOptionsMovesThePlayerWithArrowKeys()
    {
        Game.Unlock(0, 3);
        // The player picks the joystick option and goes back out of the menu. A second Restart
        // then shows the setting survives a fresh start, before two arrow presses reach the same
        // (2,2,0) the touch steps reached.
        Game.Restart("4");
        Game.Run("toolbar 1", "gui Back", "wait 3");
        Game.Restart();
        Game.FromMenu(3);
        Assert.Equal(EPlayerControlMode.JoystickControl, UserData.g_PlayerControlMode);
        Game.Run("key RightArrow", "wait 1", "key RightArrow", "wait 1");
        Assert.Equal(new Vector3(2, 2, 0), Pos);
    }

    static void Keys(params string[] keys)
    {
        // The 1.2 second pause after each key lets one move finish before the next key is sent, so
        // each key counts as exactly one step.
        foreach (string k in keys) Game.Run("key " + k, "wait 1.2");
    }

    [Fact]
    public void HangingTurnsAroundCorners()
    {
        UserData.g_PlayerControlMode = EPlayerControlMode.JoystickControl;
        Game.PlayLevel(0, 3);
        // The mode is set again after loading, as the other joystick tests do, so the keys act in
        // joystick mode whatever loading leaves in the setting.
        UserData.g_PlayerControlMode = EPlayerControlMode.JoystickControl;
        Keys("RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow");
        Assert.Equal(new Vector3(4, 0, 2), Pos);
        // At the corner the first press only turns the player toward forward without moving. The
        // second press carries the player round to (5,0,3), facing left and still hanging.
        Keys("RightArrow");
        Assert.Equal(new Vector3(4, 0, 2), Pos);
        Assert.Equal(Vector3.forward, Facing);
        Keys("RightArrow");
        Assert.Equal(new Vector3(5, 0, 3), Pos);
        Assert.Equal(Vector3.left, Facing);
        Assert.True(Controller.IsClimb);
    }

    [Fact]
    public void HangingClimbsDownOntoACrate()
    {
        Game.PlayLevel(0, 3);
        UserData.g_PlayerControlMode = EPlayerControlMode.JoystickControl;
        Keys("RightArrow", "RightArrow", "RightArrow", "RightArrow", "LeftArrow", "LeftArrow");
        Assert.Equal(new Vector3(4, 0, -2), Pos);
        // Down keeps the same coordinates but ends the hang, so the player is now standing there.
        Keys("DownArrow");
        Assert.Equal(new Vector3(4, 0, -2), Pos);
        Assert.False(Controller.IsClimb);
    }

    [Fact]
    public void HangingFastJumpsOntoTheCrateBelowTheGap()
    {
        Game.PlayLevel(0, 3);
        UserData.g_PlayerControlMode = EPlayerControlMode.JoystickControl;
        Keys("RightArrow", "RightArrow", "RightArrow", "RightArrow", "LeftArrow", "LeftArrow", "LeftArrow");
        Assert.Equal(new Vector3(4, 0, -3), Pos);
        Keys("LeftArrow");
        Assert.Equal(new Vector3(3, 0, -4), Pos);
        Assert.False(Controller.IsClimb);
    }

    [Fact]
    public void PushMovesARowAndCountsPower()
    {
        string shown = Game.PlayLevel(0, 2);
        Game.Run("click 10 10", "wait 0.5");
        Assert.Contains("PowerText (-200.0, 340.0, 0.0) \"2\"", shown);
        // A touch with no direction only turns the player to face the crate. The directed touch
        // then pushes the whole row: crates at x=1 and x=2 end at x=2 and x=3. The power counter
        // rises from 0 to 1 while the shown text drops from "2" to "1".
        Game.Run("touch 1 1 0", "wait 0.6");
        Assert.Equal(Vector3.right, Facing);
        Game.Run("touch 1 1 0 right", "wait 1");
        Assert.NotNull(CrateAt(3, 1, 0));
        Assert.NotNull(CrateAt(2, 1, 0));
        Assert.Null(CrateAt(1, 1, 0));
        Assert.Equal(1, Game.Data.power);
        Assert.Contains("PowerText (-200.0, 340.0, 0.0) \"1\"", Game.Show());
    }

    [Fact]
    public void BlockedCrateStaysAndPullStepsBack()
    {
        Game.PlayLevel(0, 2);
        Game.Run("click 10 10", "wait 0.5");
        Game.Run("touch -1 1 0", "wait 0.6", "touch -1 1 0 left", "wait 1");
        // A push against a blocked crate leaves it in place and costs no power. The later pull
        // brings the crate from z=2 to z=1, steps the player back to z=0 and costs one power.
        Assert.NotNull(CrateAt(-1, 1, 0));
        Assert.Equal(0, Game.Data.power);
        Game.Run("touch 0 0.5 0 up", "wait 1", "touch 0 1 2", "wait 0.6", "touch 0 1 2 down", "wait 1");
        Assert.Equal(new Vector3(0, 1, 0), Pos);
        Assert.NotNull(CrateAt(0, 1, 1));
        Assert.Equal(1, Game.Data.power);
    }

    [Fact]
    public void WithoutPowerLeftAPushShowsTheTipAndMovesNothing()
    {
        Game.PlayLevel(0, 2);
        Game.Run("click 10 10", "wait 0.5");
        // Setting overPower to zero after the level starts leaves no pushes available.
        Game.Data.overPower = 0;
        Game.Run("touch 1 1 0", "wait 0.6", "touch 1 1 0 right", "wait 1");
        Assert.NotNull(CrateAt(1, 1, 0));
        Assert.Contains("NoPowerTips (0.0, 100.0, 0.0) \"No power left!\"", Game.Show());
    }

    [Fact]
    public void ClickOnAFartherCrateWalksThereStepByStepWithTheAutoMoveTip()
    {
        Game.PlayLevel(0, 3);
        Game.Run("touch -2 0.5 0", "wait 0.3");
        // After only 0.3 seconds the auto-move tip must not be in its hidden state. The longer
        // wait then lets the walk reach the far crate.
        Assert.DoesNotContain("AutoMoveTipLeft (0.0, 0.0, 0.0) (hidden)", Game.Show());
        Game.Run("wait 1.5");
        Assert.Equal(new Vector3(-2, 1, 0), Pos);
    }

    [Fact]
    public void UndoPutsThePlayerCratesAndPowerBack()
    {
        Game.PlayLevel(0, 2);
        Game.Run("click 10 10", "wait 0.5");
        Game.Run("touch 1 1 0", "wait 0.6", "touch 1 1 0 right", "wait 1", "tap UndoB", "wait 0.5");
        // Undo restores both crates to x=1 and x=2, the power counter to 0, overPower to 2 and the
        // player to (0,1,0).
        Assert.NotNull(CrateAt(1, 1, 0));
        Assert.NotNull(CrateAt(2, 1, 0));
        Assert.Null(CrateAt(3, 1, 0));
        Assert.Equal(0, Game.Data.power);
        Assert.Equal(2, Game.Data.overPower);
        Assert.Equal(new Vector3(0, 1, 0), Pos);
    }

    [Fact]
    public void DroppingBelowTheDeathZoneEndsInTheDefeatMenu()
    {
        Game.PlayLevel(0, 5);
        Game.Run("touch 0 0.5 0 up", "wait 5");
        Assert.True(Game.Data.isDead);
        Assert.Contains("LoseMenu (0.0, 0.0, 0.0)", Game.Show());
        Assert.Equal(1, UserData.g_DeadCount);
    }
}
