using UnityEngine;

/// <summary>
/// Play state of the level being played. It lives on an object of the play scene, so every load of
/// that scene starts from fresh values.
/// </summary>
public class InGameData : MonoBehaviour
{
	private static InGameData _instance;
	public static InGameData instance
	{
		get
		{
			if (!_instance)
			{
				_instance = (InGameData)FindObjectOfType(typeof(InGameData));
			}
			return _instance;
		}
	}

	public EPlayMode playMode = EPlayMode.None;
	public bool paused;
	public bool pauseUseTime;
	public bool isDead;
	public bool isVictory;
	public bool isTraveling;
	public bool isScalingCamera;

	public float startTime;
	public float useTime;
	public float gameOverTime;

	/// <summary>Pushes and pulls made.</summary>
	public int power;
	/// <summary>Pushes and pulls left on a power-countdown level.</summary>
	public int overPower;

	public int score;
	public int heightScore;
	public int bonusScore;
	public int timeScore;
	public int powerScore;
	public int bonusCount;
	public int bonusMax;
	public int starCount;
	public int scoreLimitFirst;
	public int scoreLimitSecond;

	public bool IsOutOfTime()
	{
		return useTime >= gameOverTime;
	}

	public bool IsOutOfPower()
	{
		return overPower <= 0;
	}
}
