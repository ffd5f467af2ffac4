/*
 * Defines the play events and defeat kinds, and a scene-bound EventManager that holds one event
 * per EEvents value. Senders call TriggerEvent with a value, a sender object and an argument.
 * TriggerEvent finds the event's backing delegate by reflection, using the value's name, and
 * invokes it. The shared instance is cached, and it is looked up again once the cached one is
 * destroyed.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each name must match an event declared in EventManager exactly. TriggerEvent looks the field up
/// by this name, so renaming only one side leaves GetField returning null and the next GetValue
/// throwing.
/// </summary>
public enum EEvents
{
	OnPlayerVictory,
	OnPlayerDefeat,
	OnPlayerBackToCheckPoint,
	OnGamePaused,
	OnGameResumed,
	OnGameUndo,
	OnUserPaused,
	OnUserResumed,
	OnPlayerHoldCrate,
	OnPlayerHoldCrateEnd,
	OnPlayPushCrate,
	OnPlayPullCrate,
	OnPlayNoPowerMoveCrate,
	OnPlayerClickCrate,
	OnPlayerClickAndSlideLeftCrate,
	OnPlayerClickAndSlideRightCrate,
	OnPlayerClickAndSlideUpCrate,
	OnPlayerClickAndSlideDownCrate,
	OnPlayerAutoMoveCrate,
	OnPlayerAutoMoveCrateEnd,
	OnPlayerCollideBonus,
	OnPlayerTurnLeft,
	OnPlayerTurnRight,
	OnPlayerStartMoveing,
	OnPlayerStopMoveing,
	OnPlayerJumpUp,
	OnPlayerJumpDown,
	OnDirectorHelpStart,
	OnDirectorHelpEnd,
	OnShowTipsBegin,
	OnShowTipsEnd,
	OnOpenShowBegin,
	OnOpenShowEnd,
	OnStartScaleCamera,
	OnEndScaleCamera,
}

public enum EDefeatType
{
	Break,
	Bolt,
	Boom,
	Fall,
	TimeOut,
}

/// <summary>
/// The play scene's events, one for each EEvents value. It lives on an object of the play scene,
/// so the handlers of a finished level go with it.
/// </summary>
public class EventManager : MonoBehaviour
{
	public delegate void EventHandler(GameObject sender, object arg);

	private static EventManager _instance;
	public static EventManager instance
	{
		get
		{
			// Unity's bool test is false for a destroyed object too. After a scene change, the
			// next access therefore searches for the new scene's manager instead of keeping the
			// old one.
			if (!_instance)
			{
				_instance = (EventManager)FindObjectOfType(typeof(EventManager));
			}
			return _instance;
		}
	}

	public event EventHandler OnPlayerVictory;
	public event EventHandler OnPlayerDefeat;
	public event EventHandler OnPlayerBackToCheckPoint;
	public event EventHandler OnGamePaused;
	public event EventHandler OnGameResumed;
	public event EventHandler OnGameUndo;
	public event EventHandler OnUserPaused;
	public event EventHandler OnUserResumed;
	public event EventHandler OnPlayerHoldCrate;
	public event EventHandler OnPlayerHoldCrateEnd;
	public event EventHandler OnPlayPushCrate;
	public event EventHandler OnPlayPullCrate;
	public event EventHandler OnPlayNoPowerMoveCrate;
	public event EventHandler OnPlayerClickCrate;
	public event EventHandler OnPlayerClickAndSlideLeftCrate;
	public event EventHandler OnPlayerClickAndSlideRightCrate;
	public event EventHandler OnPlayerClickAndSlideUpCrate;
	public event EventHandler OnPlayerClickAndSlideDownCrate;
	public event EventHandler OnPlayerAutoMoveCrate;
	public event EventHandler OnPlayerAutoMoveCrateEnd;
	public event EventHandler OnPlayerCollideBonus;
	public event EventHandler OnPlayerTurnLeft;
	public event EventHandler OnPlayerTurnRight;
	public event EventHandler OnPlayerStartMoveing;
	public event EventHandler OnPlayerStopMoveing;
	public event EventHandler OnPlayerJumpUp;
	public event EventHandler OnPlayerJumpDown;
	public event EventHandler OnDirectorHelpStart;
	public event EventHandler OnDirectorHelpEnd;
	public event EventHandler OnShowTipsBegin;
	public event EventHandler OnShowTipsEnd;
	public event EventHandler OnOpenShowBegin;
	public event EventHandler OnOpenShowEnd;
	public event EventHandler OnStartScaleCamera;
	public event EventHandler OnEndScaleCamera;

	/// <summary>
	/// Raises the event of the same name as the value.
	/// </summary>
	public void TriggerEvent(EEvents evt, GameObject sender, object arg)
	{
		// A field-like event stores its delegate in a private instance field of the same name, so
		// NonPublic and Instance are the flags that find it. For example, EEvents.OnGameUndo reads
		// the field OnGameUndo.
		FieldInfo field = typeof(EventManager).GetField(evt.ToString(), BindingFlags.Instance | BindingFlags.NonPublic);
		EventHandler handler = (EventHandler)field.GetValue(this);
		// The delegate is null while nothing is subscribed, so such events are skipped silently.
		if (handler != null)
		{
			handler(sender, arg);
		}
	}
}
