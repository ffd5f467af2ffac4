using UnityEngine;

/// <summary>
/// Sits on the level-select star animation: when its last tween ends it tells LevelSelController
/// that the animation has stopped, which lets the map scroll again.
/// </summary>
public class LevelStarAniEnd : MonoBehaviour
{
	public LevelSelController levelSel;

	void OnStarAniEnd()
	{
		levelSel.isStarAniStoped = true;
	}
}
