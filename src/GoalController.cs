using UnityEngine;

/// <summary>
/// Pauses and resumes the level, telling the play scripts through OnGamePaused and OnGameResumed.
/// </summary>
public class GoalController : MonoBehaviour
{
	private static GoalController _instance;
	public static GoalController instance
	{
		get
		{
			if (!_instance)
			{
				_instance = (GoalController)FindObjectOfType(typeof(GoalController));
			}
			return _instance;
		}
	}

	private bool mIsPaused = false;

	public bool IsPaused()
	{
		return mIsPaused;
	}

	public void Pause()
	{
		mIsPaused = true;
		EventManager.instance.TriggerEvent(EEvents.OnGamePaused, gameObject, null);
	}

	public void Resume()
	{
		mIsPaused = false;
		EventManager.instance.TriggerEvent(EEvents.OnGameResumed, gameObject, null);
	}
}
