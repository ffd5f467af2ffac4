/*
 * Runs the level selection screen: a scroll list of map pages, one per section, with level
 * buttons, star sprites, a section title and a page dot. Awake loads section and user data. Start
 * wires the scroll delegates and shows the current section. The first drag or scroll movement
 * fades and disables everything through MapBeginScrollThings, and a stop rebuilds the section with
 * LoadLevels. tempSectionIndex is the section on screen. UserData.g_CurSectionIndex and
 * SwitchNextLevel hold the selected level, which LevelToggleButtonSelect writes and OnSelectStart
 * reads to launch the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class LevelSelController : MonoBehaviour 
{
	public SimpleSprite[] levelMapSprites;
	public UIStateToggleBtn[] levelStateBtns;
    public UIStateToggleBtn[] levelStars;
	public UIButton levelStartButton;

    public SpriteText levelDesText;
    public SpriteText levelTitleText;
    
    public UIScrollList mapScroll;
    public PackedSprite[] sectionTitle;
    public PackedSprite[] levelBigStars;
    public PackedSprite[] LevelDos;
    public GameObject levelSelButtons;
    public GameObject PositionIdicator;

    public GameObject staraniparent;
    public PackedSprite lockstarani;
    public PackedSprite unlockstarani;
    public PackedSprite choosestarani;
    /// <summary>
    /// Set in Start when UserData.UI_All_Pos is 1, and consumed by the first LoadLevels pass that
    /// reaches the selected button, so the star animation plays at most once per arm.
    /// </summary>
    public bool isNeedStarAni;
    public AudioSource LevelIconAppearAudio;

	public float fadeTime = 0.5f;
    private bool scrollstoped = true;
    /// <summary>
    /// StartSelStarAni sets this false, keeps touch scrolling off, and polls every 0.1 s until it
    /// becomes true again.
    /// </summary>
    public bool isStarAniStoped = true;
    /// <summary>
    /// The section being shown. It can differ from UserData.g_CurSectionIndex, which changes only
    /// when LevelToggleButtonSelect selects a level.
    /// </summary>
    int tempSectionIndex;
    GameObject pageeffect;
    GameObject levelseleffect;

    /// <summary>
    /// Records that Update already disabled the controls for isReadyQuit, so the disable and the
    /// later reload each happen once per change.
    /// </summary>
    public bool isPause = false;

    public static GameObject leftS;
    public static GameObject rightS;

    /// <summary>
    /// When set and PlayerPrefs "isPurchased" is 1, Update clears this and reloads the shown
    /// section once, so the gated levels appear.
    /// </summary>
    public static bool isLoadAfterPurchase = false;
	
    private void EnableButtons(bool enable)
	{
		levelStartButton.controlIsEnabled = enable;
		foreach (var cBtn in levelStateBtns)
		{
			cBtn.controlIsEnabled = enable;
		}
	}

    void ScrollStopedDelegate(IUIObject obj)
    {
        UIScrollList scroll = (UIScrollList)obj;

        tempSectionIndex = scroll.Page;
        LoadLevels(scroll.Page);

        Vector3 temp = PositionIdicator.transform.position;
        // Pages are 555 units apart; page 2 puts the button container 1110 units right of the
        // indicator, so the buttons sit over their map page.
        temp.x = PositionIdicator.transform.position.x + 555 * scroll.Page;
        levelSelButtons.transform.position = temp;

        for (int i = 0; i < LevelDos.Length; i++)
        {
            if (i != scroll.Page)
            {
                LevelDos[i].gameObject.FadeTo(0f, fadeTime, 0f);
            }
            else
            {
                LevelDos[i].gameObject.FadeTo(1f, fadeTime, 0f);
            }
        }
        scrollstoped = true;
    }

    /// <summary>
    /// Fades buttons, stars and titles with staggered delays of 0, 0.1 and 0.2 s, and disables the
    /// buttons mid-scroll; LoadLevels enables them again.
    /// </summary>
    private void MapBeginScrollThings()
    {
        foreach (var lb in levelStateBtns)
        {
            lb.controlIsEnabled = false;
            lb.gameObject.FadeTo(0f, fadeTime, 0f);
        }

        foreach (var s in levelStars)
        {
            s.controlIsEnabled = false;
            s.gameObject.FadeTo(0f, fadeTime, 0.1f);

        }
        foreach (var st in sectionTitle)
        {
            st.gameObject.FadeTo(0f, fadeTime, 0.2f);
        }

        if (pageeffect != null && pageeffect.audio != null)
        {
            pageeffect.audio.Play();
        }
        // This is the dot of the page being left, since Page has not changed yet.
        LevelDos[mapScroll.Page].gameObject.FadeTo(0f, 0.01f, 0);

    }

    private void MapScrollDelegate(ref POINTER_INFO ptr)
    {
        // Drags are one of two triggers; Update also catches scrolling with IsScrolling.
        // scrollstoped makes sure only one of them runs MapBeginScrollThings per scroll.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && scrollstoped)
        {

            MapBeginScrollThings();

            scrollstoped = false;
        }
    }

	void Awake()
	{
        // The section table is static, so it loads once per run, while user data is reloaded each
        // time this scene awakes.
        if (UserData.g_LevelSections == null)
        {
            UserData.LoadSections();
        }

        UserData.LoadUserData();
	}

    void ResizeLevelSelectorCollider()
    {
        foreach (var lb in levelStateBtns)
        {
            BoxCollider col = lb.gameObject.GetComponent<BoxCollider>();
            if (col)
            {
                // Fits each collider to the sprite's current width and height, with zero depth.
                Vector3 size = new Vector3(lb.width, lb.height, 0);
                col.size = size;
            }
        }
        foreach (var s in levelStars)
        {
            BoxCollider col = s.gameObject.GetComponent<BoxCollider>();
            if (col)
            {
                Vector3 size = new Vector3(s.width, s.height, 0);
                col.size = size;
            }
        }
    }

	// Use this for initialization
	void Start () 
	{
        pageeffect = GameObject.Find("/Sound/PageEffect");
        levelseleffect = GameObject.Find("/Sound/LevelIconClick");

        leftS = GameObject.Find("LeftS");
        rightS = GameObject.Find("RightS");

        leftS.active = false;

        // init delegates
        mapScroll.SetInputDelegate(MapScrollDelegate);
        mapScroll.SetScrollStopedDelegate(ScrollStopedDelegate);

        // The star animation is armed only when UserData.UI_All_Pos is 1.
        if (UserData.UI_All_Pos == 1)
        {
            isNeedStarAni = true;
        }

        foreach (var lb in levelStateBtns)
        {
            lb.gameObject.Init();
            lb.controlIsEnabled = true;
        }

        foreach (var s in levelStars)
        {
            s.controlIsEnabled = false;
            s.gameObject.Init();
            // Stars start hidden and never clickable; LoadLevels shows the ones for levels that
            // have stars.
            s.Hide(true);
        }

        foreach (var st in sectionTitle)
        {
            st.gameObject.Init();
        }

        foreach (var ld in LevelDos)
        {
            ld.gameObject.FadeTo(0f, 0.01f, 0);
        }
        // The 0.1 s delay lets this fade-in start after the 0.01 s fade-out given to every dot
        // just above.
        LevelDos[UserData.g_CurSectionIndex].gameObject.FadeTo(1f, 0.01f, 0.1f);

        tempSectionIndex = UserData.g_CurSectionIndex;
        
        Vector3 temp = PositionIdicator.transform.position;
        temp.x = PositionIdicator.transform.position.x + 555 * UserData.g_CurSectionIndex;
        levelSelButtons.transform.position = temp;

        mapScroll.ScrollToPage(UserData.g_CurSectionIndex);
        LoadLevels(UserData.g_CurSectionIndex);

        // Reselects the stored level so its description, title and big stars show on entry.
        LevelToggleButtonSelect(UserData.SwitchNextLevel);
	}
    public void HideAllStarAni()
    {
        unlockstarani.Hide(true);
        lockstarani.Hide(true);
        choosestarani.Hide(true);
    }

     /// <summary>
     /// Moves the animation parent to the level's map position. A level with stars plays the unlock
     /// and choose animations, and one without stars also plays the lock animation first.
     /// </summary>
     IEnumerator StartSelStarAni(LevelInfo levelinfo)
    {
        staraniparent.transform.localPosition = new Vector3(levelinfo.pos.x, levelinfo.pos.y, 0);
        isStarAniStoped = false;
        mapScroll.touchScroll = false;

        if (LevelIconAppearAudio)
        {
            LevelIconAppearAudio.Play();
        }

        if (levelinfo.starNum>0)
        {
            unlockstarani.Hide(false);
            unlockstarani.gameObject.PlayAllEvents(true);

            choosestarani.Hide(false);
            choosestarani.gameObject.PlayAllEvents(true);
        }
        else
        {
            lockstarani.Hide(false);
            lockstarani.gameObject.PlayAllEvents(true);

            unlockstarani.Hide(false);
            unlockstarani.gameObject.PlayAllEvents(true);

            choosestarani.Hide(false);
            choosestarani.gameObject.PlayAllEvents(true);
        }
       
        // Touch scrolling stays off until isStarAniStoped is true, and only then is the click
        // sound played.
        while(!isStarAniStoped)
        {
            yield return new WaitForSeconds(0.1f);
        }
        mapScroll.touchScroll = true;
        if (levelseleffect != null)
        {
            levelseleffect.audio.Play();
        }
        
    }

	// Update is called once per frame
	void Update () 
	{
        if (mapScroll.IsScrolling() && scrollstoped)
        {
            MapBeginScrollThings();

            scrollstoped = false;
        }

        // PlayerPrefs is read every frame; the reload fires once, because the flag is cleared
        // first.
        if (PlayerPrefs.GetInt("isPurchased") == 1 && isLoadAfterPurchase == true)
        {
            isLoadAfterPurchase = false;
            LoadLevels(tempSectionIndex);
        }


        if (MainMenuController.isReadyQuit)
        {
            if (isPause == false)
            {
                foreach (var lb in levelStateBtns)
                {
                    lb.controlIsEnabled = false;
                }
                mapScroll.controlIsEnabled = false;
                isPause = true;
            }
        }
        else
        {
            if (isPause == true)
            {
                // Leaving isReadyQuit rebuilds the section instead of re-enabling every button, so
                // locked and gated buttons stay disabled.
                LoadLevels(tempSectionIndex);
                mapScroll.controlIsEnabled = true;
                isPause = false;
            }
        }

	}
    void LoadLevels(int section)
    {
        // If both UIAllMoveScript._BlockX and _BlockY are 0, both arrows are hidden; otherwise
        // sections 0 to 4 pick the arrows, and any other section leaves them unchanged.
        if (UIAllMoveScript._BlockX == 0 && UIAllMoveScript._BlockY == 0)
        {
            leftS.active = false;
            rightS.active = false;
        }
        else if (section == 0)
        {
            leftS.active = false;
            rightS.active = true;
        }
        else if (section > 0 && section < 4)
        {
            leftS.active = true;
            rightS.active = true;
        }
        else if (section == 4)
        {
            leftS.active = true;
            rightS.active = false;
        }
		// Resets every button to state 2, hidden by fade and disabled, so buttons left over from a
		// section with more levels stay invisible and can't be pressed.
		foreach (var LevelBtnSprite in levelStateBtns)
		{
			LevelBtnSprite.controlIsEnabled = false;
            LevelBtnSprite.SetState(2);
            LevelBtnSprite.Hide(false);
            LevelBtnSprite.gameObject.FadeTo(0f, 0.01f, 0);
        }
        foreach (var star in levelStars)
        {
            star.controlIsEnabled = false;
		    star.Hide(false);
            star.gameObject.FadeTo(0f, 0.01f, 0);
        }
        
        foreach (var title in sectionTitle)
        {
            title.gameObject.FadeTo(0f, 0.01f, 0);
        }
        
        // The section title is chosen before the data bounds check, so section must also be a
        // valid index into sectionTitle.
        sectionTitle[section].gameObject.FadeTo(1f, fadeTime, 0);
        
        // A section with no data shows its title but keeps every button hidden.
        if (section >= UserData.g_LevelSections.Count) return;
        
        var lvList = ((ArrayList)UserData.g_LevelSections[section]);
        var enumer = lvList.GetEnumerator();
        int nBtnIndex = 0;
        while(enumer.MoveNext())
        {
            var cur = (LevelInfo)enumer.Current;
            // Levels beyond the number of buttons are dropped; levelStars must be at least as long
            // as levelStateBtns.
            if (nBtnIndex >= levelStateBtns.Length) break;
            var lvBtn = levelStateBtns[nBtnIndex];
            var lvStar = levelStars[nBtnIndex];
            lvBtn.transform.localPosition = new Vector3(cur.pos.x, cur.pos.y, 0f);
            lvBtn.controlIsEnabled = true;
            lvBtn.gameObject.FadeTo(1f, fadeTime, 0f, false);

            // Purchase gate: section 0 is free, and in section 1 buttons 0 to 3 are free. Button 4
            // of section 1 and every button from section 2 on stay hidden until "isPurchased" is
            // 1.
            if ((section == 1 && nBtnIndex > 3) || section > 1)
            {
                if(PlayerPrefs.GetInt("isPurchased") == 0)
                {
                    lvBtn.controlIsEnabled = false;
                    lvBtn.Hide(true);
                    lvBtn.gameObject.FadeTo(0f, fadeTime, 0f, false);
                }               
            }

            if (cur.starNum > 0)
            {
                // Maps a star count to a toggle state: 1 star gives state 0, 2 gives 1, and 3
                // gives 2.
                lvStar.SetState((cur.starNum + 3) % 4);
                lvStar.gameObject.FadeTo(1f, fadeTime, 0f);
            }
            else
            {
                lvStar.Hide(true);
            }
            

            LevelIndex idx;
            idx.level = nBtnIndex;
            // For example, with unlock section 2 and unlock level 3, every level of sections 0 and
            // 1 is open, section 2 opens buttons 0 to 3, and everything else is locked.
            if (section < UserData.g_UnlockSectionIndex // To previous sections
                || (section == UserData.g_UnlockSectionIndex // or on unlocked section
                    && nBtnIndex <= UserData.g_UnlockLevelIndex ))// when n level is locked, only unlocked levels can be clicked
            {
                lvBtn.controlIsEnabled = true;

                // An unlock level index of 7 or more treats the unlock section as fully open, like
                // earlier sections.
                if(section < UserData.g_UnlockSectionIndex 
                    || (section == UserData.g_UnlockSectionIndex && UserData.g_UnlockLevelIndex >= 7))
                {
                    if (nBtnIndex != UserData.SwitchNextLevel)
                    {
                        lvBtn.SetState(0);
                    }
                    else
                    {
                        if (isNeedStarAni)
                        {
                            print("spin spin");
                            StartCoroutine(StartSelStarAni(cur));
                            isNeedStarAni = false;
                        }
                        lvBtn.SetState(1);
                        // LevelToggleButtonSelect also sets UserData.g_CurSectionIndex to the
                        // shown section, so browsing to a section where that level number is open
                        // moves the selection there.
                        LevelToggleButtonSelect(UserData.SwitchNextLevel);
                    }
                }
                else if (section == UserData.g_UnlockSectionIndex)
                {
                    if (nBtnIndex == UserData.SwitchNextLevel)
                    {
                        if (isNeedStarAni)
                        {
                            print("spin");
                            StartCoroutine(StartSelStarAni(cur));
                            isNeedStarAni = false;
                        }
                        lvBtn.SetState(1);
                        LevelToggleButtonSelect(UserData.SwitchNextLevel);
                    }
                    else
                    {
                        lvBtn.SetState(0);
                    }
                }
            }
            else  // the others are locked
            {
                lvBtn.controlIsEnabled = false;
                lvBtn.SetState(2);
                // A level of -1 in the button's Data marks it as locked.
                idx.level = -1;
                lvStar.gameObject.FadeTo(0f, 0.01f, 0);
            }
            idx.section = section;
            lvBtn.Data = idx;

            nBtnIndex++;
        }  
    }
    

	public void OnSelectLeftS()
    {
        // Clamped at 0. Unlike a swipe, this loads the section right away rather than waiting for
        // the scroll to stop.
        if (tempSectionIndex > 0)
        {
            tempSectionIndex--;
        }
        Vector3 temp = PositionIdicator.transform.position;
        temp.x = PositionIdicator.transform.position.x + 555 * tempSectionIndex;
        levelSelButtons.transform.position = temp;
        mapScroll.ScrollToPage(tempSectionIndex);
        LoadLevels(tempSectionIndex);

        for (int i = 0; i < LevelDos.Length; i++)
        {
            if (i != tempSectionIndex)
            {
                LevelDos[i].gameObject.FadeTo(0f, fadeTime, 0f);
            }
            else
            {
                LevelDos[i].gameObject.FadeTo(1f, fadeTime, 0f);
            }
        }
    }

	public void OnSelectRightS()
    {
        // The limit of 4 matches the arrow rule in LoadLevels, which expects sections 0 to 4.
        if (tempSectionIndex < 4)
        {
            tempSectionIndex++;
        }
        Vector3 temp = PositionIdicator.transform.position;
        temp.x = PositionIdicator.transform.position.x + 555 * tempSectionIndex;
        levelSelButtons.transform.position = temp;

        mapScroll.ScrollToPage(tempSectionIndex);
        LoadLevels(tempSectionIndex);

        for (int i = 0; i < LevelDos.Length; i++)
        {
            if (i != tempSectionIndex)
            {
                LevelDos[i].gameObject.FadeTo(0f, fadeTime, 0f);
            }
            else
            {
                LevelDos[i].gameObject.FadeTo(1f, fadeTime, 0f);
            }
        }
    }
	
	public void OnSelectStart()
	{
        // Ignored while a load is in progress, and all buttons are disabled so a second press
        // can't start another load.
        if (LevelLoadingManager.isLoading) return;
        EnableButtons(false);

        var prev = UserData.getCurLevelInfo();
        // If the level has a front CG scene, that scene loads first; otherwise the level file and
        // background are resolved, stored and saved before the play level loads.
        if (prev.frontCGScene != null && !prev.frontCGScene.Equals(string.Empty))
        {
            UserData.g_isPlayingBackCG = false;
            LevelLoadingManager.FadeAndLoadLevel(prev.frontCGScene, Color.black, 1.0f, false);
        }
        else
        {
            string curLevelFile = UserData.getCurMainLevelFile(UserData.g_CurSectionIndex, UserData.SwitchNextLevel);
            string curLevelBG = UserData.getCurMainLevelBG(UserData.g_CurSectionIndex, UserData.SwitchNextLevel);
            UserData.setCurLevelFile(curLevelFile);
            UserData.setCurLevelBG(curLevelBG);
            UserData.SaveUserData();

            UserData.g_isDiaryLevel = false;
            LevelLoadingManager.LoadInPlayLevel();
        }
	}

    void OnSelectBack()
    {
        if (LevelLoadingManager.isLoading) return;

        LevelLoadingManager.FadeAndLoadLevel(UserData.MainScene, Color.black, 1.0f, false);
    }
	
	void OnSectionNext()
	{
		// Bounded by the section data count rather than the page limits, and it moves neither the
		// scroll list nor the button container.
		if (tempSectionIndex >= UserData.g_LevelSections.Count - 1) 
			return;
		tempSectionIndex++;
		LoadLevels(tempSectionIndex);
	}
	void OnSectionLast()
	{
		if (tempSectionIndex == 0) 
			return;
		tempSectionIndex--;
		LoadLevels(tempSectionIndex);
	}

	/// <summary>
	/// Each of these handlers forwards a fixed button index from 0 to 7.
	/// </summary>
	void ToggleButton0Select()
	{
		LevelToggleButtonSelect(0);
	}

	void ToggleButton1Select()
	{
		LevelToggleButtonSelect(1);
	}

	void ToggleButton2Select()
	{
		LevelToggleButtonSelect(2);
	}

	void ToggleButton3Select()
	{
		LevelToggleButtonSelect(3);
	}

	void ToggleButton4Select()
	{
		LevelToggleButtonSelect(4);
	}

	void ToggleButton5Select()
	{
		LevelToggleButtonSelect(5);
	}

	void ToggleButton6Select()
	{
		LevelToggleButtonSelect(6);
	}
	
	void ToggleButton7Select()
	{
		LevelToggleButtonSelect(7);
	}

    string MakeDecText(LevelInfo info)
    {
        // The score is always shown as a number, while a zero or negative value for bonuses, time
        // or power shows as dashes; for example, a bounsCount of 0 gives "Bonuses  --".
        string score = "0";
        string bonus = "--";
        string time = "--:--";
        string power = "--";

        score = info.bestScore.ToString();
        bonus = info.bounsCount > 0 ? info.bounsCount.ToString() : "--";
        time = info.fastestTime > 0 ? Util.FormatSecondToText(info.fastestTime) : "--:--";
        power = info.leastSteps > 0 ? info.leastSteps.ToString() : "--";

        String temp = "BestScore  " + score + "\nBonuses  " + bonus + "\nTime  " + time + "\nPower  " + power ;
        return temp;
    }

    //set the state of all the previous buttons to 0
    void LevelToggleButtonSelect(int buttonindex)
    {
        int levelcount = 0;

        // levelcount is the highest selectable index. In the unlock section it is the unlock level
        // index, and in earlier sections it is 7. Sections past the unlock section are ignored.
        // For example, with unlock level 2, pressing 3 does nothing, while pressing 1 sets buttons
        // 0 and 2 to state 0 and button 1 to state 1.
        if(tempSectionIndex > UserData.g_UnlockSectionIndex)
        {
            return;
        }
        if (tempSectionIndex == UserData.g_UnlockSectionIndex)
        {
            levelcount = UserData.g_UnlockLevelIndex;
        }
        else
        {
            levelcount = 7;
        }
        if (buttonindex > levelcount)
        {
            return;
        }
        for (int i = 0; i <= levelcount; i++)
        {
            var LevelBtnSprite = levelStateBtns[i];
            if (buttonindex != i)
            {
                LevelBtnSprite.SetState(0);
            }
            else
            {
                LevelBtnSprite.SetState(1);
                // These continues leave the button highlighted but skip updating UserData when the
                // section or level has no data.
                if (tempSectionIndex >= UserData.g_LevelSections.Count)
                {
                    continue;
                }
                UserData.g_CurSectionIndex = tempSectionIndex;
                var lvList = ((ArrayList)UserData.g_LevelSections[tempSectionIndex]);
                if (buttonindex >= lvList.Count)
                {
                    continue;
                }
                UserData.SwitchNextLevel = buttonindex;
                LevelInfo info = (LevelInfo)lvList[buttonindex];
                levelDesText.Text = MakeDecText(info);
                string title = string.Format("Level:{0}-{1}", tempSectionIndex + 1, buttonindex + 1);
                levelTitleText.Text = title;

                // The three big stars show the first starNum of them; for example, 2 stars shows
                // indices 0 and 1.
                for (int j = 0; j < 3; j++)
                {
                    if (j < info.starNum)
                    {
                        levelBigStars[j].Hide(false);
                    }
                    else
                    {
                        levelBigStars[j].Hide(true);
                    }
                }
            }
        }
    }
}
