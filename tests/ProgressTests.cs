/*
 * Tests the level tables read from XML, saving and loading progress through the "user_data"
 * PlayerPrefs entry, how record, unlock and next-level state moves on, and language strings with
 * the first loading tip. Level reaches a LevelInfo through the nested ArrayLists of sections. Blob
 * hand-builds save strings, so tests can feed in data the game did not write. Game.Restart between
 * saving and checking makes the values come back from storage rather than from memory.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    static LevelInfo Level(int section, int index) { return (LevelInfo)((ArrayList)UserData.g_LevelSections[section])[index]; }

    static string Blob(params int[] values)
    {
        // BinaryWriter writes each int as four little-endian bytes, so Blob(1, 2) gives 8 bytes
        // and a 12-character Base64 string.
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        foreach (int v in values) writer.Write(v);
        return Convert.ToBase64String(stream.ToArray());
    }

    [Fact]
    public void SectionsAndDiariesComeFromTheXml()
    {
        Game.Start();
        Assert.Equal(5, UserData.g_LevelSections.Count);
        Assert.Equal(8, ((ArrayList)UserData.g_LevelSections[4]).Count);
        Assert.Equal(8, UserData.g_DiaryLevels.Count);
        Assert.Equal("level_2", Level(1, 1).file);
        Assert.Equal("bg_level2", Level(1, 1).background);
        Assert.Equal("CGOpen", Level(0, 0).frontCGScene);
    }

    [Fact]
    public void SavedProgressIsLoadedInTheNextRun()
    {
        Game.Start();
        UserData.SwitchNextLevel = 2;
        UserData.g_UnlockLevelIndex = 3;
        UserData.g_CurSectionIndex = 0;
        UserData.g_CurDiaryLevelIndex = 1;
        UserData.g_BoltDeadCount = 4;
        UserData.AddDiary(5);
        UserData.g_PlayedDiarys.Add(1);
        UserData.g_PlayerControlMode = EPlayerControlMode.JoystickControl;
        // The arguments used here land in level 2 of section 0 as a best score of 900 and add 3 to
        // the star total.
        UserData.CompleteLevel(40, 3, 900, 3, 2);
        UserData.SaveUserData();
        Game.Restart();
        Assert.Equal(2, UserData.SwitchNextLevel);
        Assert.Equal(3, UserData.g_UnlockLevelIndex);
        Assert.Equal(1, UserData.g_CurDiaryLevelIndex);
        Assert.Equal(4, UserData.g_BoltDeadCount);
        Assert.True(UserData.HasDiary(5));
        Assert.True(UserData.HasPlayedDiary(1));
        Assert.Equal(EPlayerControlMode.JoystickControl, UserData.g_PlayerControlMode);
        Assert.Equal(900, Level(0, 2).bestScore);
        Assert.Equal(3, UserData.GetAllStarCount());
    }

    [Fact]
    public void AnOldVersionSaveIsIgnoredAndAnOversizedOneDeleted()
    {
        Game.Start();
        // A version one below SaveFileVersion_1 is not loaded but stays stored. A current-version
        // blob with this content is deleted on the next start and nothing from it is applied.
        PlayerPrefs.SetString("user_data", Blob(UserData.SaveFileVersion_1 - 1, 5));
        PlayerPrefs.Save();
        Game.Restart();
        Assert.Equal(0, UserData.SwitchNextLevel);
        Assert.True(PlayerPrefs.HasKey("user_data"));
        PlayerPrefs.SetString("user_data", Blob(UserData.SaveFileVersion_1, 1, 0, 0, 0, 0, 6));
        PlayerPrefs.Save();
        Game.Restart();
        Assert.False(PlayerPrefs.HasKey("user_data"));
        Assert.Equal(0, UserData.g_UnlockLevelIndex);
    }

    [Fact]
    public void CompleteLevelKeepsTheBetterRecord()
    {
        Game.Start();
        Assert.True(UserData.CompleteLevel(50, 4, 500, 2, 1));
        // Replaying level 1 with a lower score and the same stars returns false, and the record
        // stays. The call on untouched level 0 returns true and stores 100 and 60.
        Assert.False(UserData.CompleteLevel(30, 2, 400, 2, 1));
        Assert.True(UserData.CompleteLevel(60, 9, 100, 3, 0));
        Assert.Equal(100, Level(0, 0).bestScore);
        Assert.Equal(60, Level(0, 0).fastestTime);
        // Completing two levels is not enough for section 0 to count as complete.
        Assert.False(UserData.isCompleteSectionLevel(0));
    }

    [Fact]
    public void UnlockMovesAlongASectionOnToTheNextAndHoldsAtTheFreeLimit()
    {
        Game.Start();
        UserData.SwitchNextLevel = 0;
        UserData.UnLockLevel();
        Assert.Equal(1, UserData.g_UnlockLevelIndex);
        UserData.SwitchNextLevel = 7;
        // Here index 7 is treated as the end of section 0, so unlocking moves on to section 1,
        // level 0.
        UserData.g_UnlockLevelIndex = 7;
        UserData.UnLockLevel();
        Assert.Equal(1, UserData.g_UnlockSectionIndex);
        Assert.Equal(0, UserData.g_UnlockLevelIndex);
        UserData.g_CurSectionIndex = 1;
        UserData.SwitchNextLevel = 3;
        UserData.g_UnlockLevelIndex = 3;
        // In section 1 at level 3, unlocking holds the index at 3, and the next-level call also
        // stays at 3.
        UserData.UnLockLevel();
        Assert.Equal(3, UserData.g_UnlockLevelIndex);
        Assert.Equal(3, UserData.SwitchNextLevel_func());
        UserData.g_CurSectionIndex = 0;
        UserData.SwitchNextLevel = 7;
        UserData.SwitchNextLevel_func();
        Assert.Equal(1, UserData.g_CurSectionIndex);
        Assert.Equal(0, UserData.SwitchNextLevel);
    }
}

public class StringTests
{
    [Fact]
    public void StringsComeFromTheLanguageFileAndUnknownKeysStayAsTheyAre()
    {
        Game.Start();
        Assert.Equal(ELanguageTypes.EN, LanguageManager.LanguageType);
        Assert.Equal("Climbing", LanguageManager.GetString("tip_title_climb"));
        Assert.Equal("no_such_key", LanguageManager.GetString("no_such_key"));
    }

    [Fact]
    public void TheVeryFirstLoadingScreenShowsTheFirstTip()
    {
        Game.Start();
        Game.Run("tap PlayB", "wait 3", "click 10 10");
        string shown = Game.Show();
        // The tip text can appear a few frames after the click, so the engine is stepped up to 90
        // times until a quoted tip shows up.
        for (int i = 0; i < 90 && !shown.Contains("TipsText (0.0, -300.0, 0.0) \""); i++)
        {
            Engine.Step();
            shown = Game.Show();
        }
        Assert.Contains("TipsText (0.0, -300.0, 0.0) \"Tap a crate to walk to it.\"", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("firstPlay"));
    }
}
