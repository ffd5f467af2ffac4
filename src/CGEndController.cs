using UnityEngine;

/// <summary>
/// Receives CGPlayEndCallBack when a cut scene ends or is skipped, and goes on as the victory menu
/// set it up: after a closing scene, to level select (returnLvSel) or to the next level; after an
/// opening scene, into the level.
/// </summary>
public class CGEndController : MonoBehaviour
{
	private bool mDone = false;

	void CGPlayEndCallBack()
	{
		if (mDone)
		{
			return;
		}
		mDone = true;

		if (!UserData.g_isPlayingBackCG)
		{
			PlayCurrentLevel();
			return;
		}

		UserData.g_isPlayingBackCG = false;
		if (UserData.returnLvSel)
		{
			if (!UserData.g_isDiaryLevel)
			{
				UserData.SwitchNextLevel_func();
			}
			UserData.SaveUserData();
			UserData.UI_All_Pos = UserData.g_isDiaryLevel ? 2 : 1;
			LevelLoadingManager.FadeAndLoadLevel(UserData.LevelSelScene, Color.black, 1f, true);
		}
		else if (!UserData.isEndLevel() && !UserData.g_isDiaryLevel)
		{
			UserData.SwitchNextLevel_func();
			LevelInfo next = UserData.getCurLevelInfo();
			if (next.frontCGScene != null && next.frontCGScene.Length > 0)
			{
				UserData.SaveUserData();
				LevelLoadingManager.FadeAndLoadLevel(next.frontCGScene, Color.black, 1f, false);
			}
			else
			{
				PlayCurrentLevel();
			}
		}
		else
		{
			UserData.g_CurDiaryLevelIndex++;
			UserData.g_isDiaryLevel = true;
			PlayCurrentLevel();
		}
	}

	/// <summary>Loads the current main or diary level, saving it as the one being played.</summary>
	private void PlayCurrentLevel()
	{
		if (UserData.g_isDiaryLevel)
		{
			UserData.setCurLevelFile(UserData.getCurDiaryLevelFile(UserData.g_CurDiaryLevelIndex));
			UserData.setCurLevelBG(UserData.getCurDiaryBG(UserData.g_CurDiaryLevelIndex));
		}
		else
		{
			UserData.setCurLevelFile(UserData.getCurMainLevelFile(UserData.g_CurSectionIndex, UserData.SwitchNextLevel));
			UserData.setCurLevelBG(UserData.getCurMainLevelBG(UserData.g_CurSectionIndex, UserData.SwitchNextLevel));
		}
		UserData.SaveUserData();
		LevelLoadingManager.LoadInPlayLevel();
	}
}
