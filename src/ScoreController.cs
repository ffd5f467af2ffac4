using UnityEngine;

/// <summary>
/// Height score of the player it sits on: each cell climbed above the highest one reached so far
/// adds scorePerHeight to the height score and the score. CurY is that highest cell, which undo
/// puts back.
/// </summary>
public class ScoreController : MonoBehaviour
{
	public int scorePerHeight = 10;
	private int mCurY = 0;
	private bool mInited = false;

	public int CurY
	{
		get { return mCurY; }
		set { mCurY = value; }
	}

	void Update()
	{
		LevelManager levelManager = LevelManager.GetInstance();
		if (!levelManager || InGameData.instance.isDead)
		{
			return;
		}
		// Counting starts from the born height, set by LevelManager.Start.
		if (!mInited)
		{
			mCurY = levelManager.PlayerBronHeight;
			mInited = true;
		}
		int y = Mathf.RoundToInt(transform.position.y);
		if (y > mCurY)
		{
			int gain = (y - mCurY) * scorePerHeight;
			InGameData.instance.heightScore += gain;
			InGameData.instance.score += gain;
			mCurY = y;
		}
	}
}
