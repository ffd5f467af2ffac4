/*
 * Value types shared by the play scripts: play mode flags read from a level's play_mode attribute,
 * the control mode chosen in the options, bonus kinds, timed buffer kinds and languages.
 */

/// <summary>Bit flags: 1 counts the time down, 2 counts the power down.</summary>
[System.Flags]
public enum EPlayMode
{
	None = 0,
	CountDown = 1,
	PowerCountDown = 2,
}

public enum EPlayerControlMode
{
	TouchControl = 0,
	JoystickControl = 1,
}

/// <summary>B0 score only; B1, B2 and B6 count towards the bonus total; B3 freezes time; B4 gives
/// power; B5 changes the player's speed.</summary>
public enum BonusType
{
	B0, B1, B2, B3, B4, B5, B6,
}

public enum BufferType
{
	None,
	GameTimeStill,
	ChangeSpeed,
}

public enum ELanguageTypes
{
	None,
	EN,
	CN,
}

/// <summary>A timed effect on the player, run by PlayerBufferManager.</summary>
public interface PlayerBuffer
{
	void OnStart();
	void OnEnd();
}

/// <summary>An object whose state is recorded before each player action and restored by undo.</summary>
public interface UndoInterface
{
	void DoRecord();
	void DoUndo();
}
