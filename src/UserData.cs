/*
 * Holds the game's progress in static fields and moves it between bundled XML, memory and
 * PlayerPrefs. LoadSections builds the level lists from the levelSetup and diarySetup text
 * resources. LoadUserData calls it first when needed, then overlays saved scores, stars, unlock
 * position and counters from a Base64 blob under the "user_data" key. During play, SwitchNextLevel
 * and g_CurSectionIndex select the current LevelInfo, or g_CurDiaryLevelIndex does when
 * g_isDiaryLevel is set; CompleteLevel updates that entry and UnLockLevel advances the unlock
 * position. Nothing reaches storage until SaveUserData runs, and its write order must match
 * LoadUserData's read order field for field.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System.Collections;
using System.Xml;
using System;

public static class UserData
{
    private static string _data;
    public static int UI_All_Pos = 0;
	public static int DefaultPlayScene = 1;
	public static int MainScene = 0;
	public static int LevelSelScene = 0;
	public static int OptionScene = 4;
	public static int LoadingScene = 2;
	public static int DiaryScene = 0;
	public static int HelpScene = 0;

    public static string LastPlayLevelIndex = "LastPlayLevelIndex";
    public static string LastPlaySectionIndex = "LastPlaySectionIndex";
    public static string UnlockLevelIndex = "UnlockLevelIndex";
    public static string UnlockSectionIndex = "UnlockSectionIndex";
    public static string PlayerControlModeName = "PlayerControlMode";

    /// <summary>
    /// One ArrayList of LevelInfo per section, in XML order; null until LoadSections runs, so it
    /// must be loaded before any section-based method is called.
    /// </summary>
    public static ArrayList g_LevelSections = null;
    /// <summary>
    /// Diary levels in diarySetup order, indexed by g_CurDiaryLevelIndex; null until LoadDiarys
    /// runs.
    /// </summary>
    public static ArrayList g_DiaryLevels = null;
    /// <summary>
    /// Diary ids collected through AddDiary, which keeps them free of duplicates; saved and
    /// restored with the user data.
    /// </summary>
    public static ArrayList g_HoldDiarys = new ArrayList();
    /// <summary>
    /// Diary indices that have been started, recorded by OnStartLevelScene at most once each.
    /// </summary>
    public static ArrayList g_PlayedDiarys = new ArrayList();

    /// <summary>
    /// Written first in every save; LoadUserData ignores any save whose first int is lower.
    /// </summary>
    public static int SaveFileVersion_1 = 10001;
    /// <summary>
    /// Index of the current level inside the section that g_CurSectionIndex points to.
    /// </summary>
    public static int SwitchNextLevel = 0;
    public static int g_CurSectionIndex = 0;
    /// <summary>
    /// Furthest unlocked level, counted inside section g_UnlockSectionIndex; only UnLockLevel moves
    /// this pair forward.
    /// </summary>
    public static int g_UnlockLevelIndex = 0;
    public static int g_UnlockSectionIndex = 0;
    public static int g_CurDiaryLevelIndex = 0;
	public static bool g_aniInited = false;
	public static bool g_isDiaryLevel = false;
	public static EPlayerControlMode g_PlayerControlMode = EPlayerControlMode.TouchControl;
	public static bool g_isPlayingBackCG = false;

    public static int g_MovedCrateCount = 0;
    public static int g_DeadCount = 0;
    public static int g_FallDeadCount = 0;
    public static int g_BreakDeadCount = 0;
    public static int g_BoltDeadCount = 0;
    public static int g_BoomDeadCount = 0;
    public static bool firstLaunch = true;
    public static bool checkGameCircle = false;
    public static bool firstLaunchIAP = true;
	public static bool returnLvSel = false;
	public static bool firstShow = true;
	
    private static string g_CurLevelFile = "level_1";
    private static string g_CurLevelBG = string.Empty;
	
    /// <summary>
    /// Set after a successful load or when an old-version save is skipped, so later LoadUserData
    /// calls return at once; an empty or rejected save leaves it false.
    /// </summary>
    private static bool g_isLoadUserData = false;
 
    public static string FileLocation
    {
        get { return Application.persistentDataPath; }
    }
	
	/// <summary>
	/// Returns false and adds nothing when the id is already held, so callers can tell a new pickup
	/// from a repeat.
	/// </summary>
	public static bool AddDiary(int id)
	{
		if(g_HoldDiarys.Contains(id))
			return false;
		
		g_HoldDiarys.Add(id);
		return true;
	}
	
	public static bool HasDiary(int id)
	{
		return g_HoldDiarys.Contains(id);
	}
	
	public static bool HasPlayedDiary(int id)
    {
        return g_PlayedDiarys.Contains(id);
    }

    public static string FileName
    {
        get { return "SaveFile.dat"; }
    }
	
	public static string getCurLevelFile()
	{
		return g_CurLevelFile;
	}
	
	public static string getCurLevelBG()
	{
		return g_CurLevelBG;
	}
	
	/// <summary>
	/// Reads without range checks: in diary mode the slot is g_CurDiaryLevelIndex, otherwise
	/// section g_CurSectionIndex at position SwitchNextLevel, so those indices must be valid.
	/// </summary>
	public static LevelInfo getCurLevelInfo()
	{
		if(g_isDiaryLevel)
			return (LevelInfo)g_DiaryLevels[g_CurDiaryLevelIndex];
		else
		{
			ArrayList sectionInfo = (ArrayList)g_LevelSections[g_CurSectionIndex];
			return (LevelInfo)sectionInfo[SwitchNextLevel];
		}
	}
	
	public static void setCurLevelFile(string name)
	{
		g_CurLevelFile = name;
	}
	
	public static void setCurLevelBG(string name)
	{
		g_CurLevelBG = name;
	}
	
	/// <summary>
	/// Returns an empty string when either index is at or beyond the end of its list, e.g.
	/// levelIndex 5 in a five-level section.
	/// </summary>
	public static string getCurMainLevelFile(int sectionIndex, int levelIndex)
	{
		if(sectionIndex>=g_LevelSections.Count)
			return string.Empty;
		
		ArrayList sectionInfo = (ArrayList)g_LevelSections[sectionIndex];
		if(levelIndex>=sectionInfo.Count)
			return string.Empty;
		
		return ((LevelInfo)sectionInfo[levelIndex]).file;
	}
	
	public static string getCurMainLevelBG(int sectionIndex, int levelIndex)
	{
		if(sectionIndex>=g_LevelSections.Count)
			return string.Empty;
		
		ArrayList sectionInfo = (ArrayList)g_LevelSections[sectionIndex];
		if(levelIndex>=sectionInfo.Count)
			return string.Empty;
		
		return ((LevelInfo)sectionInfo[levelIndex]).background;
	}
	
	public static string getCurDiaryLevelFile(int index)
	{
		if(index>=g_DiaryLevels.Count)
			return string.Empty;
		
		return ((LevelInfo)g_DiaryLevels[index]).file;
	}
	
	public static string getCurDiaryBG(int index)
	{
		if(index>=g_DiaryLevels.Count)
			return string.Empty;
		
		return ((LevelInfo)g_DiaryLevels[index]).background;
	}
	
	/// <summary>
	/// True only once SwitchNextLevel is at or past the level count of the final section; sitting
	/// on the final level itself, e.g. index 4 of 5, gives false, unlike IsEndingLevel.
	/// </summary>
	public static bool isEndLevel()
	{
		ArrayList sectionInfo = (ArrayList)g_LevelSections[g_CurSectionIndex];
        if (SwitchNextLevel >= sectionInfo.Count && g_CurSectionIndex >= g_LevelSections.Count-1)
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// A level counts as complete only when both bestScore and fastestTime are nonzero; an
	/// out-of-range section gives false and an empty section gives true.
	/// </summary>
	public static bool isCompleteSectionLevel(int sectionIndex)
	{
		if(sectionIndex >= g_LevelSections.Count)
			return false;
		
		ArrayList curLevel = (ArrayList)g_LevelSections[sectionIndex];
		
		foreach(LevelInfo info in curLevel)
		{
			if(info.bestScore==0 || info.fastestTime==0)
				return false;
		}
		
		return true;
	}
	
	public static bool isAllLevelComplete()
	{
		for(int sec=0;sec<g_LevelSections.Count;sec++)
		{
			ArrayList curLevel = (ArrayList)g_LevelSections[sec];
			
			foreach(LevelInfo info in curLevel)
			{
				if(info.bestScore==0 || info.fastestTime==0)
					return false;
			}
		}
		
		// Diary levels only need a nonzero bestScore; their fastestTime is not checked.
		foreach(LevelInfo info in g_DiaryLevels)
		{
			if(info.bestScore==0)
				return false;
		}
		
		return true;
		
		
	}
	
	public static bool getLevelInfo(int sectionIndex, int levelIndex, out LevelInfo info)
	{
		info = new LevelInfo();
		if(sectionIndex >= g_LevelSections.Count)
			return false;

		ArrayList curLevel = (ArrayList)g_LevelSections[sectionIndex];
		if(levelIndex >= curLevel.Count)
			return false;

		info = (LevelInfo)curLevel[levelIndex];
		
		return true;
	}
	
	/// <summary>
	/// Advances within the section; from its last level it moves to level 0 of the next section,
	/// and on the last level of the last section it changes nothing. With 3 levels in section 0,
	/// index 2 becomes section 1, index 0.
	/// </summary>
	public static int SwitchNextLevel_func()
	{
		ArrayList sectionInfo = (ArrayList)g_LevelSections[g_CurSectionIndex];

		if (SwitchNextLevel < sectionInfo.Count - 1)
		{
			SwitchNextLevel++;

            // While the unlock section is 1 and the isPurchased pref is 0, stepping to index 4 is
            // turned back to 3; the test reads g_UnlockSectionIndex, not g_CurSectionIndex.
            if (g_UnlockSectionIndex == 1 && SwitchNextLevel == 4 && PlayerPrefs.GetInt("isPurchased") == 0)
            {
                SwitchNextLevel = 3;
            }
		}
		else if (g_CurSectionIndex < g_LevelSections.Count - 1)
		{
			g_CurSectionIndex++;
			SwitchNextLevel = 0;
		} 
		return SwitchNextLevel;
	}
	
	public static void OnStartLevelScene()
	{
		if(g_isDiaryLevel && !g_PlayedDiarys.Contains(g_CurDiaryLevelIndex))
			g_PlayedDiarys.Add(g_CurDiaryLevelIndex);
	}
	
	/// <summary>
	/// Loads diaries first, then turns each section element under the levels root into a list
	/// holding one LevelInfo per child node. Results are appended to existing lists, so a second
	/// call duplicates every entry; LoadUserData calls it only while g_LevelSections is null.
	/// </summary>
	public static void LoadSections()
	{
		LoadDiarys();
		
        XmlDocument xmlDoc = new XmlDocument();
        TextAsset text = (TextAsset)Resources.Load("levelSetup");
        xmlDoc.LoadXml(text.text);

		XmlNodeList sections = xmlDoc.SelectNodes("levels/section");
        if (g_LevelSections == null)
            g_LevelSections = new ArrayList();

		
        foreach (XmlNode section in sections)
        {
            XmlNodeList nodes = section.ChildNodes;

            ArrayList levels = new ArrayList();
            foreach (XmlNode node in nodes)
            {
						LevelInfo info;
						info = new LevelInfo();
						info.file = Util.getXmlStringNode(node.Attributes["file"], "Level_Empty");
						info.background = Util.getXmlStringNode(node.Attributes["bg"], "bg_level1");
						info.backCGScene = Util.getXmlStringNode(node.Attributes["cg_back"], string.Empty);
						info.frontCGScene = Util.getXmlStringNode(node.Attributes["cg_front"], string.Empty);
						info.name = Util.getXmlStringNode(node.Attributes["name"], "none");
						info.dec = Util.getXmlStringNode(node.Attributes["dec"], "none");
						info.pos = new Vector2(Util.getXmlFloatNode(node.Attributes["x"], 0),Util.getXmlFloatNode(node.Attributes["y"], 0));
						info.icon = Util.getXmlStringNode(node.Attributes["icon"], "none");
						levels.Add(info);
			}

            g_LevelSections.Add(levels);
        }
	}
	
	/// <summary>
	/// Diary entries take their file name from the level attribute, not file, and set only file,
	/// background, backCGScene and frontCGScene.
	/// </summary>
	private static void LoadDiarys()
	{
		XmlDocument xmlDoc = new XmlDocument();
        TextAsset text = (TextAsset)Resources.Load("diarySetup");
        xmlDoc.LoadXml(text.text);

		XmlNodeList diarys = xmlDoc.SelectNodes("diarys/diary");
        if (g_DiaryLevels == null)
            g_DiaryLevels = new ArrayList();
		

        foreach (XmlNode diary in diarys)
        {
						LevelInfo info;
						info = new LevelInfo();
						info.file = Util.getXmlStringNode(diary.Attributes["level"], "Level_Empty");
						info.background = Util.getXmlStringNode(diary.Attributes["bg"], "bg_level1");
						info.backCGScene = Util.getXmlStringNode(diary.Attributes["cg_back"], string.Empty);
						info.frontCGScene = Util.getXmlStringNode(diary.Attributes["cg_front"], string.Empty);
						g_DiaryLevels.Add(info);
         }
	}
	
	
	//Unlock
	public static void UnLockLevel()
	{
		ArrayList sectionInfo = (ArrayList)g_LevelSections[g_CurSectionIndex];

		if (SwitchNextLevel < sectionInfo.Count - 1
			 && SwitchNextLevel == g_UnlockLevelIndex
			 && !g_isDiaryLevel
			 && g_CurSectionIndex == g_UnlockSectionIndex)
		{
			g_UnlockLevelIndex++;

            // Same hold as in SwitchNextLevel_func: in unlock section 1 with the isPurchased pref
            // at 0, the unlock index stops at 3.
            if (g_UnlockSectionIndex == 1 && g_UnlockLevelIndex == 4 && PlayerPrefs.GetInt("isPurchased") == 0)
            {
                g_UnlockLevelIndex = 3;
            }
		}
		else if (g_CurSectionIndex < g_LevelSections.Count - 1
			 && SwitchNextLevel == g_UnlockLevelIndex
			 && SwitchNextLevel == sectionInfo.Count-1
			 && !g_isDiaryLevel
			 && g_CurSectionIndex == g_UnlockSectionIndex)
		{
			g_UnlockSectionIndex++;
			if(g_UnlockSectionIndex >= g_LevelSections.Count){
				g_UnlockSectionIndex = g_LevelSections.Count-1;
			}
			g_UnlockLevelIndex = 0;
		}	
	}
    public static void UnLockAllLevel() { 

    
    
    }
	
	//Score
	public static long GetSectionScore(int sectionIndex)
	{
		long score = 0;
		if(sectionIndex < g_LevelSections.Count)
		{
			ArrayList curSection = (ArrayList)g_LevelSections[sectionIndex];
			foreach(LevelInfo li in curSection)
			{
				score += li.bestScore;
			}
		}
		return score;
	}
	
	public static long GetAllScore()
	{
		long score = 0;
		for (int i = 0; i < g_LevelSections.Count; i++)
		{
			ArrayList section = (ArrayList)g_LevelSections[i];
			foreach (LevelInfo info in section)
			{
				score += info.bestScore;
			}
		}
		
		return score;
	}
	

    public static int GetAllStarCount()
    {
        return GetLevelStarCount() + GetDiaryStarCount();
    }
	
	public static int GetLevelStarCount()
    {
        int count = 0;
        for (int i = 0; i < g_LevelSections.Count; i++)
        {
            ArrayList section = (ArrayList)g_LevelSections[i];
            foreach (LevelInfo info in section)
            {
                count += info.starNum;
            }
        }
        return count;
    }
	
	public static int GetDiaryStarCount()
    {
        int count = 0;
        foreach (LevelInfo info in g_DiaryLevels)
        {
            count += info.starNum;
        }
        return count;
    }

    public static int GetDiaryStarCount(int index)
    {
		if(index < g_DiaryLevels.Count)
        	return ((LevelInfo)g_DiaryLevels[index]).starNum;
		else
			return 0;
    }

    /// <summary>
    /// Returns the total over all levels and diaries, the same as GetAllStarCount.
    /// </summary>
    public static int CalculateCurrentLevelStars()
    {
        int count = GetAllStarCount();

        return count;
    }

    /// <summary>
    /// A run is a new record when it earns more stars, or equal stars with a higher score; then all
    /// five fields are replaced together, so fastestTime and leastSteps come from the record run.
    /// With 2 stars and 500 stored, a 2-star 600 run or a 3-star 100 run replaces it; a 2-star 400
    /// run does not. Nothing is saved or unlocked here.
    /// </summary>
    public static bool CompleteLevel(int time, int step, int score, int star, int bonusCount)
    {             
        ArrayList sectionInfo = null;
		
		if(!g_isDiaryLevel)
		{
			sectionInfo = (ArrayList)g_LevelSections[g_CurSectionIndex];
		}
		else
		{
			sectionInfo = g_DiaryLevels;
		}
        
		LevelInfo info = getCurLevelInfo();
		
		bool newRecord = false;
		
        if (star > info.starNum || (star == info.starNum && score > info.bestScore))
		{
			//new level completed
			//save last complete time
			info.bestScore = score;
            info.fastestTime = time;
            info.leastSteps = step;
            info.starNum = star;
            info.bounsCount = bonusCount;
			newRecord = true;
		}
		
		if(!g_isDiaryLevel)
		{
			sectionInfo[SwitchNextLevel] = info;
		}
		else
		{
			sectionInfo[g_CurDiaryLevelIndex] = info;
		}
		
		return newRecord;
    }

    /// <summary>
    /// True while on the last level of the last section, e.g. index 4 of a five-level final
    /// section.
    /// </summary>
    public static bool IsEndingLevel()
    {
        if (g_CurSectionIndex == g_LevelSections.Count - 1)
        {
            ArrayList sectionInfo = (ArrayList)g_LevelSections[g_CurSectionIndex];
            if (SwitchNextLevel == sectionInfo.Count - 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes everything as 32-bit ints with BinaryWriter, then stores the bytes as Base64 under
    /// user_data and saves prefs. Each list is a count followed by its items; LoadUserData reads in
    /// exactly this order, so a new field must go at the same position in both.
    /// </summary>
    public static void SaveUserData()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);

        writer.Write(SaveFileVersion_1); //file version

        writer.Write(SwitchNextLevel);
        writer.Write(g_CurSectionIndex);
        writer.Write((int)g_PlayerControlMode);
        writer.Write(g_UnlockLevelIndex);
        writer.Write(g_UnlockSectionIndex);

        //Write Level Details
        writer.Write(g_LevelSections.Count);
        for (int sec = 0; sec < g_LevelSections.Count; sec++)
        {
            ArrayList curLevel = (ArrayList)g_LevelSections[sec];
            writer.Write(curLevel.Count);
            for (int i = 0; i < curLevel.Count; i++)
            {
                LevelInfo info = (LevelInfo)(curLevel[i]);
                writer.Write(info.fastestTime);
                writer.Write(info.leastSteps);
                writer.Write(info.bestScore);
                writer.Write(info.starNum);
                writer.Write(info.bounsCount);
            }
        }
		
		//Write Holding Diarys
		writer.Write(g_HoldDiarys.Count);
		for(int i=0;i<g_HoldDiarys.Count;i++)
		{
			writer.Write((int)g_HoldDiarys[i]);
		}
		
		//Write Diary Detail
		writer.Write(g_DiaryLevels.Count);
        for (int i = 0; i < g_DiaryLevels.Count; i++)
        {
            LevelInfo info = (LevelInfo)(g_DiaryLevels[i]);
            writer.Write(info.fastestTime);
            writer.Write(info.leastSteps);
            writer.Write(info.bestScore);
            writer.Write(info.starNum);
            writer.Write(info.bounsCount);
        }
		
		writer.Write(g_CurDiaryLevelIndex);
		
		writer.Write(g_MovedCrateCount);
        writer.Write(g_DeadCount);
        writer.Write(g_FallDeadCount);
        writer.Write(g_BreakDeadCount);
        writer.Write(g_BoltDeadCount);
        writer.Write(g_BoomDeadCount);	
		
		//Write played diarys
		writer.Write(g_PlayedDiarys.Count);
		for(int i=0;i<g_PlayedDiarys.Count;i++)
		{
			int pc = (int)g_PlayedDiarys[i];
			writer.Write(pc);
		}

        byte[] bArray = stream.ToArray();
        string data = Convert.ToBase64String(bArray);


        PlayerPrefs.DeleteKey("user_data");
        PlayerPrefs.SetString("user_data", data);
        PlayerPrefs.Save();

        stream.Close();
        writer.Close();
    }
	
	public static void DeleteuserDate()
	{
		PlayerPrefs.DeleteKey("user_data");
	}

    /// <summary>
    /// Runs once per session: builds the level lists if needed so saved counts can be checked
    /// against them, then decodes user_data over the in-memory progress. An empty pref returns
    /// without setting g_isLoadUserData, so a later call tries again.
    /// </summary>
    public static void LoadUserData()
    {
        if (g_isLoadUserData)
            return;

        if (g_LevelSections == null)
            LoadSections();

        string data = PlayerPrefs.GetString("user_data");

        if (data.Length <= 0)
        {
            return;

        }

        byte[] rawData = Convert.FromBase64String(data);

        MemoryStream stream = new MemoryStream(rawData);
        BinaryReader reader = new BinaryReader(stream);

        int version = reader.ReadInt32();

        //Discard old version of save Data
        if (version < SaveFileVersion_1)
        {
            stream.Close();
            reader.Close();
            g_isLoadUserData = true;
            return;
        }

        SwitchNextLevel = reader.ReadInt32();
        g_CurSectionIndex = reader.ReadInt32();
        // Read as an unsigned int; the four bytes match the int SaveUserData wrote.
        g_PlayerControlMode = (EPlayerControlMode)reader.ReadUInt32();
        g_UnlockLevelIndex = reader.ReadInt32();
        g_UnlockSectionIndex = reader.ReadInt32();

        //Read Level Details
        int sc = reader.ReadInt32();
        // A save with more sections than the XML now has is deleted and loading stops, while
        // fields already read, such as SwitchNextLevel, stay assigned. Fewer saved sections is
        // accepted.
        if (sc > g_LevelSections.Count)
        {
            DeleteuserDate();
            return;
        }

        for (int sec = 0; sec < sc; sec++)
        {
            if (sec < g_LevelSections.Count)
            {
                ArrayList curLevel = (ArrayList)g_LevelSections[sec];

                int cc = reader.ReadInt32();
                // Fewer saved levels than the section now has is accepted; the extra levels keep
                // their loaded values.
                if (cc > curLevel.Count)
                {
                    //More data in local version, this version cannot be recognized
                    DeleteuserDate();
                    return;
                }

                for (int i = 0; i < cc; i++)
                {
					LevelInfo info = (LevelInfo)curLevel[i];
                    info.fastestTime = reader.ReadInt32();
                    info.leastSteps = reader.ReadInt32();
                    info.bestScore = reader.ReadInt32();
                    info.starNum = reader.ReadInt32();
                    info.bounsCount = reader.ReadInt32();
					curLevel[i] = info;
                }
            }
        }
		
		//Read Holding Diarys
		int hc = reader.ReadInt32();
		// Held ids replace the list, as played diaries do below.
		g_HoldDiarys.Clear();
		for(int i=0;i<hc;i++)
		{
			int dc = reader.ReadInt32();
			g_HoldDiarys.Add(dc);
		}
		
		//Diary Detail
        int dc1 = reader.ReadInt32();
        if (dc1 > g_DiaryLevels.Count)
        {
            DeleteuserDate();
            return;
        }

        for (int i = 0; i < dc1; i++)
        {
			LevelInfo info = (LevelInfo)g_DiaryLevels[i];
            info.fastestTime = reader.ReadInt32();
            info.leastSteps = reader.ReadInt32();
            info.bestScore = reader.ReadInt32();
            info.starNum = reader.ReadInt32();
            info.bounsCount = reader.ReadInt32();
			g_DiaryLevels[i] = info;
        }
		
		g_CurDiaryLevelIndex = reader.ReadInt32();
		
        g_MovedCrateCount = reader.ReadInt32();
        g_DeadCount = reader.ReadInt32();
        g_FallDeadCount = reader.ReadInt32();
        g_BreakDeadCount = reader.ReadInt32();
        g_BoltDeadCount = reader.ReadInt32();
        g_BoomDeadCount = reader.ReadInt32();
		
		//Read played diarys
		int ppc = reader.ReadInt32();
		g_PlayedDiarys.Clear();
		for(int i=0;i<ppc;i++)
		{
			int pc = reader.ReadInt32();
			g_PlayedDiarys.Add(pc);
		}


        stream.Close();
        reader.Close();
		
		g_isLoadUserData = true;
    }
}
