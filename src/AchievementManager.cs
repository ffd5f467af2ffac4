using UnityEngine;

/// <summary>
/// Achievement entry points with empty bodies, like LeaderBoardManager; calls currently do nothing.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public static void OpenView()
	{
	}

	public static void OnLevelComplete(int levelSection, int levelIndex, int starCount, int movedCrateCount)
	{
	}

	public static void OnPlayerDead(int deadCount, int breakDeadCount, int boltDeadCount, int boomDeadCount)
	{
	}
}
