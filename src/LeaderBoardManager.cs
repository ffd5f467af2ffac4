using UnityEngine;

/// <summary>
/// Leaderboard entry points with empty bodies; calls currently do nothing.
/// </summary>
public class LeaderBoardManager : MonoBehaviour
{
	public static void OpenView(string category)
	{
	}

	public static void SetHighScore(string category, long score)
	{
	}

	public static void OnLevelComplete(int levelSection, int levelIndex, int startNum)
	{
	}
}
