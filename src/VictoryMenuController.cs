/*
 * Runs the end-of-level sequence. When the player-victory event fires, a celebration coroutine
 * plays: a per-section ending for the eighth main level, or a generic one otherwise. It ends in
 * OnVictory, which scores the level, logs analytics, posts leaderboard scores, saves and slides
 * the win menu in. DownAniEnd starts StartScoreAni, which counts the bonus, time and power lines
 * into the score label before showing stars and a new-record badge; ForceStopScoreAni jumps
 * straight to the final figures. The next, replay and quit handlers lock the menu buttons and load
 * the next scene. Three IMGUI popups drawn in OnGUI hide the menu buttons while their flag is set.
 */
using System;
using System.Xml;

using System.Collections;
using UnityEngine;
public class VictoryMenuController : MonoBehaviour
{
    public Font GUIFont22;
    public Font GUIFont25;
	public GameObject VictoryGUIObj;
    public GameObject WinMenu;
    public AudioClip dropDown;
    public SmoothFollow cameraController;
    public GameObject[] gamestars;
    public GameObject newRecord;
    public GameObject WindowEffect;

    //Bonus
    public SpriteText mScoreTextNew;
    /// <summary>
    /// Result labels; Awake gives each of them, and the score label, its own NumberAnimation so
    /// they can count up independently.
    /// </summary>
    public SpriteText mTimeTextNew;
    public SpriteText mStepTextNew;
    public SpriteText mBonusTextNew;

    public GameObject PlayMenuScriptObject;
    /// <summary>
    /// Counters added in Awake; StartScoreAni drives them, and ForceStopScoreAni ends them all at
    /// once.
    /// </summary>
    private NumberAnimation mScoreNumAniNew;
    private NumberAnimation mTimeNumAniNew;
    private NumberAnimation mStepNumAniNew;
    private NumberAnimation mBonusNumAniNew;
    /// <summary>
    /// Holds the return value of UserData.CompleteLevel from CalculateScore; it decides whether
    /// StartScoreAni shows the new-record badge.
    /// </summary>
    private bool mIsNewRecord;
    /// <summary>
    /// Only ever set to true in this class, so after a forced stop the counting phases of
    /// StartScoreAni are skipped for the rest of this menu's life.
    /// </summary>
    private bool mForceStopScoreAni;
    /// <summary>Set by OnVictory once this level's score is recorded and the menu comes in.</summary>
    private bool mIsResultShown;

    public bool display = true;
    /// <summary>
    /// DownAniEnd clears it. OnSelectNextYield and OnSelectQuitYield force-stop the score animation
    /// and wait 2 seconds while it is false.
    /// </summary>
    public bool mIsVictoryMenuComplete;

    //Bonus
    public UIButton mNextButton;
    /// <summary>
    /// Button components whose controlIsEnabled is switched off together before any scene change.
    /// This is separate from enableButtons, which changes GameObject active state.
    /// </summary>
    public UIButton mRestartButton;
    public UIButton mFacebookButton;
    public UIButton mTwitterButton;


    /// <summary>
    /// Destroyed in Awake, so it never appears on the win menu.
    /// </summary>
    public GameObject FacebookAndTwitterObj;
    /// <summary>
    /// Passed to every NumberAnimation.StartAni call as the sound for the counting effect.
    /// </summary>
    public AudioSource NumEffectAudio;
    /// <summary>
    /// NumberBadColor marks a result that missed its limit and NumberGoodColor one that met it.
    /// Both are placed into the label prefix strings.
    /// </summary>
    public Color NumberBadColor;
    public Color NumberGoodColor;
    /// <summary>
    /// While true, OnGUI draws the "full version unlocked" popup. The OK button or Escape clears
    /// it.
    /// </summary>
    public static bool isPurchased = false;

    /// <summary>
    /// Sets the starting label texts and adds the counters. It also looks up the three navigation
    /// buttons by scene name, because enableButtons reads those cached objects later; a button that
    /// is not found stays null and is skipped.
    /// </summary>
    void Awake()
    {
        mScoreTextNew.Text = "Score:0";
		mScoreNumAniNew = mScoreTextNew.gameObject.AddComponent<NumberAnimation>();

        mTimeTextNew.Text = "Time:";
        mTimeNumAniNew = mTimeTextNew.gameObject.AddComponent<NumberAnimation>();

        mStepTextNew.Text = "Power:" + InGameData.instance.power;
        mStepNumAniNew = mStepTextNew.gameObject.AddComponent<NumberAnimation>();

        mBonusTextNew.Text = "Bonus:" + InGameData.instance.bonusCount;
        mBonusNumAniNew = mBonusTextNew.gameObject.AddComponent<NumberAnimation>();
		
        Destroy(FacebookAndTwitterObj);

        nextBtn = GameObject.Find("NextB");
        nextTutBtn = GameObject.Find("NextTutB");
        dLevelSelBtn = GameObject.Find("dLevelSelB");
    }
	// Use this for initialization
	void Start ()
    {
        // Subscribes to the victory event. This is the only entry point into the whole victory
        // sequence.
        EventManager.instance.OnPlayerVictory += new EventManager.EventHandler(OnPlayerVictory);
    }
    /// <summary>
    /// Set when the player reaches the last free level without a purchase. OnGUI shows the upgrade
    /// popup while it is true.
    /// </summary>
    private bool endOfFree;

    /// <summary>
    /// Set to true only by the buy button, just before the purchase request starts.
    /// </summary>
    public static bool isVictoryMenu=false;
    /// <summary>
    /// True from the victory event until next, replay or quit is chosen. Update needs it to allow
    /// Escape to quit.
    /// </summary>
    public static bool isShowWinMenu;

    //BONUS
    private bool isReadyRate;
	// Update is called once per frame
	void Update ()
    {
        // Escape closes whichever popup is open and restores the buttons. It only quits to level
        // select when the results are shown and no popup is open, so one press never does both.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Each popup flag is cleared after this check, so a press that closes a popup can't
            // also trigger the quit.
            if (!LevelLoadingManager.isLoading && isShowWinMenu && mIsResultShown && !isReadyRate && !endOfFree && !isPurchased)
            {
                OnSelectQuit();
            }
            if (isReadyRate)
            {
                enableButtons(true);
                isReadyRate=false;
            }
            if (endOfFree)
            {
                enableButtons(true);
                endOfFree = false;
            }
            if (isPurchased)
            {
                enableButtons(true);
                isPurchased = false;
            }
            // Starts on every Escape press, whether or not anything else happened.
            StartCoroutine(LightsOutMode.wait());
        }
	}

//Bonus
    private void ShowMenu(bool b)
    {
        // Showing the menu turns on the play menu's screen mask if that controller exists. It also
        // resets the bonus, power and time labels to "0/limit" so counting starts from zero.
        if (b)
        {
            if (PlayMenuScriptObject)
            {
                PlayMenuController controller = PlayMenuScriptObject.GetComponent<PlayMenuController>();
                if(controller){
                    controller.ShowScreenMask(true);
                }
            }

            mBonusTextNew.Text = "Bonus:0/" + InGameData.instance.bonusMax;
            mStepTextNew.Text = "Power:0/" + LevelManager.GetInstance().LevelLimitPower;
            mTimeTextNew.Text = "Time:0/" + LevelManager.GetInstance().LevelLimitTime;
            if (dropDown)
            {
                UISoundPlayer.instance.PlayOneShot(dropDown);
            }
        }
        else
        {

            if (PlayMenuScriptObject)
            {
                PlayMenuController controller = PlayMenuScriptObject.GetComponent<PlayMenuController>();
                if (controller)
                {
                    controller.ShowScreenMask(false);
                }
            }
            if (WindowEffect != null && WindowEffect.audio != null)
            {
                WindowEffect.audio.Play();
            }
        }
    }
	/// <summary>
	/// Deactivates the whole victory GUI hierarchy.
	/// </summary>
	void UpAniSpriteEnd()
	{
		VictoryGUIObj.SetActiveRecursively (false);
	}

    /// <summary>
    /// Clears the completion flag before restarting the score count, so a leave request made during
    /// the count force-stops it first.
    /// </summary>
    public void DownAniEnd()
    {
        mIsVictoryMenuComplete = false;
        StartCoroutine(StartScoreAni());
    }
    /// <summary>
    /// Freezes player input, sets the player's animation speed back to 1 and hides the menu buttons
    /// before any celebration starts.
    /// </summary>
    void OnPlayerVictory(GameObject sender, object arg)
    {
        isShowWinMenu = true;
        LevelManager.GetInstance().PlayerCrl.EnableInput = false;
        LevelManager.GetInstance().player.GetComponent<PlayerAnimation>().Speed = 1f;

        enableButtons(false);

        // SwitchNextLevel is zero-based here (OnVictory logs it plus one), so 7 is the eighth
        // level of a main section. Sections 0 to 4 get their own ending; any other section, diary
        // levels and all other levels use the generic one.
        if (UserData.SwitchNextLevel == 7 && !UserData.g_isDiaryLevel)
        {
            switch (UserData.g_CurSectionIndex)
            {
                case 0:
                    StartCoroutine(StartVictoryAniSection1());
                    break;
                case 1:
                    StartCoroutine(StartVictoryAniSection2());
                    break;
                case 2:
                    StartCoroutine(StartVictoryAniSection3());
                    break;
                case 3:
                    StartCoroutine(StartVictoryAniSection4());
                    break;
                case 4:
                    StartCoroutine(StartVictoryAniSection5());
                    break;
                default:
                    StartCoroutine(StartVictoryAni());
                    break;
            }
        }
        else
        {
            StartCoroutine(StartVictoryAni());
        }
    }

    /// <summary>
    /// The one gated case is section index 1 with level index 3, the same level at which OnVictory
    /// raises the upgrade popup. Without a saved purchase it shows the popup again instead of
    /// advancing. All other cases lock the four buttons and start the loading coroutine.
    /// </summary>
    private void OnSelectNext()
    {
        if (!UserData.g_isDiaryLevel)
        {
            if (UserData.g_CurSectionIndex == 1 && UserData.SwitchNextLevel == 3)
            {
                if (PlayerPrefs.GetInt("isPurchased") == 0)
                {
                    endOfFree = true;
                }
                else
                {
                    isShowWinMenu = false;
                    mNextButton.controlIsEnabled = false;
                    mNextTutButton.controlIsEnabled = false;
                    mRestartButton.controlIsEnabled = false;
                    mDLevelSelButton.controlIsEnabled = false;
                    StartCoroutine(OnSelectNextYield());
                }
            }
            else
            {
                isShowWinMenu = false;
                mNextButton.controlIsEnabled = false;
                mNextTutButton.controlIsEnabled = false;
                mRestartButton.controlIsEnabled = false;
                mDLevelSelButton.controlIsEnabled = false;
                StartCoroutine(OnSelectNextYield());
            }
        }
        else
        {
            isShowWinMenu = false;
            mNextButton.controlIsEnabled = false;
            mNextTutButton.controlIsEnabled = false;
            mRestartButton.controlIsEnabled = false;
            mDLevelSelButton.controlIsEnabled = false;
            StartCoroutine(OnSelectNextYield());
        }
    }

    /// <summary>
    /// Loads whatever follows this level. A back cutscene of the current level comes first;
    /// otherwise it moves to the next main level (via its front cutscene if it has one) or to the
    /// next diary level.
    /// </summary>
    private IEnumerator OnSelectNextYield()
    {
        // If the score count is still running, its final values are written at once and the 2
        // seconds give the player time to see them before the fade.
        if (!mIsVictoryMenuComplete)
        {
            ForceStopScoreAni();
            yield return new WaitForSeconds(2f);
        }
        LevelInfo levelInfo = UserData.getCurLevelInfo();
        // A null or empty backCGScene means the level has no closing cutscene. returnLvSel false
        // tells the cutscene flow to continue play rather than return to level select.
        if (levelInfo.backCGScene != null && !levelInfo.backCGScene.Equals(string.Empty))
        {
            Debug.Log("backCGScene: " + levelInfo.backCGScene);
            UserData.returnLvSel = false;
            UserData.g_isPlayingBackCG = true;

            LevelLoadingManager.FadeAndLoadLevel(levelInfo.backCGScene, Color.black, 1f, false);
        }
        else
        {
            Muneris.CloseAds();
            // The else branch is taken both for diary levels and when isEndLevel reports true. In
            // either case the next diary level loads.
            if (!UserData.isEndLevel() && !UserData.g_isDiaryLevel)
            {
                // Advances the level index, saves, then re-reads the level info so the
                // front-cutscene check looks at the new level, not the one just finished.
                UserData.SwitchNextLevel_func();
                UserData.SaveUserData();
                levelInfo = UserData.getCurLevelInfo();

                if (levelInfo.frontCGScene != null && !levelInfo.frontCGScene.Equals(string.Empty))
                {
                    Debug.Log("fronCGScene: " + levelInfo.frontCGScene);
                    UserData.g_isPlayingBackCG = false;

                    LevelLoadingManager.FadeAndLoadLevel(levelInfo.frontCGScene, Color.black, 1f, false);
                }
                else
                {
                    // The file names come from the new section and level index, and both are saved
                    // before the play scene reloads.
                    string levelFile = UserData.getCurMainLevelFile(UserData.g_CurSectionIndex, UserData.SwitchNextLevel);
                    string levelBGFile = UserData.getCurMainLevelBG(UserData.g_CurSectionIndex, UserData.SwitchNextLevel);
                    UserData.setCurLevelFile(levelFile);
                    UserData.setCurLevelBG(levelBGFile);
                    UserData.SaveUserData();
                    UserData.g_isDiaryLevel = false;
                    LevelLoadingManager.LoadInPlayLevel();

                }
            }
            else
            {
                // Saved once before the diary index changes and again after, with the new index
                // and files stored.
                UserData.SaveUserData();    //BONUS - Required for ALREADY_TOP_LEVEL
                // Example: finishing diary index 2 loads the file and background for diary index 3
                // and stores 3 as the current index.
                int index = UserData.g_CurDiaryLevelIndex + 1;
                string levelFile = UserData.getCurDiaryLevelFile(index);
                string levelBG = UserData.getCurDiaryBG(index);
                UserData.setCurLevelFile(levelFile);
                UserData.setCurLevelBG(levelBG);
                UserData.g_isDiaryLevel = true;
                UserData.g_CurDiaryLevelIndex = index;
                UserData.SaveUserData();
                LevelLoadingManager.LoadInPlayLevel();
                   
            }
        }
    }
    /// <summary>
    /// Reloads the current play level at once. Unlike next and quit, it does not stop the score
    /// count or wait.
    /// </summary>
    private void OnSelectReplay()
    {
        isShowWinMenu = false;
        mNextButton.controlIsEnabled = false;
        mNextTutButton.controlIsEnabled = false;
        mRestartButton.controlIsEnabled = false;
        mDLevelSelButton.controlIsEnabled = false;
        LevelLoadingManager.LoadInPlayLevel();
    }
    /// <summary>
    /// Locks the four menu buttons so they can't be pressed again, then hands off to the coroutine
    /// that leaves for level select.
    /// </summary>
    private void OnSelectQuit()
    {
        isShowWinMenu = false;
        mNextButton.controlIsEnabled = false;
        mNextTutButton.controlIsEnabled = false;
        mRestartButton.controlIsEnabled = false;
        mDLevelSelButton.controlIsEnabled = false;
        StartCoroutine(OnSelectQuitYield());
    }

    /// <summary>
    /// Mirrors OnSelectNextYield, but sets returnLvSel to true, so a closing cutscene leads back to
    /// level select afterwards.
    /// </summary>
    private IEnumerator OnSelectQuitYield()
    {
        if (!mIsVictoryMenuComplete)
        {
            ForceStopScoreAni();
            yield return new WaitForSeconds(2f);
        }
        // Checked first because a closing cutscene replaces the direct trip to level select.
        LevelInfo levelInfo = UserData.getCurLevelInfo();
        if (levelInfo.backCGScene != null && !levelInfo.backCGScene.Equals(string.Empty))
        {
            
            UserData.returnLvSel = true;
            UserData.g_isPlayingBackCG = true;
            LevelLoadingManager.FadeAndLoadLevel(levelInfo.backCGScene, Color.black, 1f, false);
        }
        else
        {
            // Main levels still advance the saved level index before leaving, so progress is
            // stored even though the next level is not played now.
            if (!UserData.g_isDiaryLevel)
            {
                UserData.SwitchNextLevel_func();
            }
            UserData.SaveUserData();
            // UI_All_Pos picks the level-select view: 2 for diary mode, 1 for single mode.
            if (UserData.g_isDiaryLevel)
            {
                UserData.UI_All_Pos = 2; //Diary Mode
            }
            else
            {
                UserData.UI_All_Pos = 1; //Single Mode
            }
            LevelLoadingManager.FadeAndLoadLevel(UserData.LevelSelScene, Color.black, 1f, true);
        }
    }

    //Bonus
	bool CalculateScore()
	{
		// Each flag earns one star, so starCount ends between 0 and 3.
		bool isTimeMore = false;
		bool isPowerMore = false;
		bool isBonus = false;

		// Time is floored before comparing. Example: limit 60 and useTime 45.7 give 45, so
		// timeScore is (60 - 45) * 100 = 1500. Exactly 60 gives no time points and no star.
		int useTime = Mathf.FloorToInt(InGameData.instance.useTime);
		if(useTime < LevelManager.GetInstance().LevelLimitTime)
		{
			InGameData.instance.timeScore = (LevelManager.GetInstance().LevelLimitTime - useTime) * 100;
			isTimeMore = true;
		}
		else
		{
			InGameData.instance.timeScore = 0;
		}
		// Unlike time, the power test includes equality. Power 3 with limit 5 gives (5 - 3) * 200
		// = 400, and power 5 gives 0 points but still a star.
		if(InGameData.instance.power <= LevelManager.GetInstance().LevelLimitPower)
		{
			InGameData.instance.powerScore = (LevelManager.GetInstance().LevelLimitPower - InGameData.instance.power) * 200;
			isPowerMore = true;
		}
		else
		{
			InGameData.instance.powerScore = 0;
		}
		// Collecting every bonus multiplies the existing bonusScore by 10 in place. A level with
		// bonusMax 0 and no bonuses also counts as equal.
		if(InGameData.instance.bonusCount == InGameData.instance.bonusMax)
		{
			InGameData.instance.bonusScore *= 10;
			isBonus = true;
		}
		// Example: height 1000, bonus 500, time 1500 and power 400 give 3400.
		InGameData.instance.score = InGameData.instance.heightScore + InGameData.instance.timeScore 
			+ InGameData.instance.powerScore + InGameData.instance.bonusScore;
		InGameData.instance.starCount  = 0;
		if(isTimeMore == true) InGameData.instance.starCount++;
		if(isPowerMore == true) InGameData.instance.starCount++;
		if(isBonus == true) InGameData.instance.starCount++;

		// Records time, power, score, stars and bonus count for the level. The boolean it returns
		// is kept as the new-record flag.
		return UserData.CompleteLevel(useTime, InGameData.instance.power, 
		                              InGameData.instance.score, InGameData.instance.starCount, InGameData.instance.bonusCount);
    }

    //BONUS - Disable menu buttons when showing popups
    private void enableButtons(bool enable)
    {
        // Hides or shows every entry of the buttons array. Null entries are skipped.
        foreach (GameObject button in buttons)
        {
            if (button)
            {
                button.active = enable;
            }
        }

        // When showing, the navigation buttons are then chosen by mode; when hiding, only the
        // buttons array is touched.
        if (enable)
        {
            if (!UserData.g_isDiaryLevel)
            {
                if (dLevelSelBtn)
                {
                    dLevelSelBtn.active = false;
                }
                // In the first section, level indexes 0 to 5 show the tutorial next button instead
                // of the normal one. In other main levels the normal next button is shown, and the
                // level select button is always hidden.
                if (UserData.g_CurSectionIndex == 0 && UserData.SwitchNextLevel < 6)    //BONUS - Tutorial button bug
                {
                    if (nextTutBtn)
                    {
                        nextTutBtn.active = true;
                    }
                    if (nextBtn)
                    {
                        nextBtn.active = false;
                    }
                }
                else
                {
                    if (nextTutBtn)
                    {
                        nextTutBtn.active = false;
                    }
                    if (nextBtn)
                    {
                        nextBtn.active=true;
                    }
                }
            }
            else
            {
                if (nextTutBtn)
                {
                    nextTutBtn.active = false;
                }

                // Diary levels offer next only for indexes 0 to 6, and only when the star total
                // meets the next diary's unlock requirement. Otherwise the level select button
                // appears in its place.
                if (UserData.g_CurDiaryLevelIndex < 7)
                {
                    if (UserData.CalculateCurrentLevelStars() >= getNeededUnlockStars())
                    {
                        if (nextBtn)
                        {
                            nextBtn.active = true;
                        }
                        if (dLevelSelBtn)
                        {
                            dLevelSelBtn.active = false;
                        }
                    }
                    else
                    {
                        if(nextBtn){
                            nextBtn.active=false;
                        }
                        if (dLevelSelBtn)
                        {
                            dLevelSelBtn.active = true;
                        }
                    }
                }
                else
                {
                    if (nextBtn)
                    {
                        nextBtn.active = false;
                    }
                    if (dLevelSelBtn)
                    {
                        dLevelSelBtn.active = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Reads the star requirement of the diary after the current one. The resource number is the
    /// current index plus 2, so index 0 reads "DiaryFile/Diary2".
    /// </summary>
    public int getNeededUnlockStars(){
		XmlDocument xmldoc = new XmlDocument();
        TextAsset xmlfile = (TextAsset)Resources.Load("DiaryFile/Diary" +(UserData.g_CurDiaryLevelIndex+2) );
				xmldoc.LoadXml(xmlfile.text);
				string xpath = "root/unlock";
				XmlNodeList xnl = xmldoc.SelectNodes(xpath);
				int neededStar = 0;
				// The result is 0 unless exactly one root/unlock node exists. The star attribute
				// falls back to 0 through Util.getXmlIntNode's default.
				if (xnl != null && xnl.Count == 1)
				{
					neededStar = Util.getXmlIntNode(xnl[0].Attributes["star"],0);
				}
        return neededStar;
        
    }


    //Rate
    public Font font;
    public Font font_small;
    public Font font_large;
    public GUIStyle textBoxStyle;
    public GUIStyle buttonStyle;
    /// <summary>
    /// Menu button objects that enableButtons hides while a popup is open and shows again
    /// afterwards.
    /// </summary>
    public GameObject[] buttons;
    public Texture2D guiIcon;
    /// <summary>
    /// Found by name in Awake. enableButtons shows one of these according to the level mode.
    /// </summary>
    private GameObject nextBtn;
    private GameObject nextTutBtn;
    public UIButton mNextTutButton;
    private GameObject dLevelSelBtn;
    public UIButton mDLevelSelButton;
    /// <summary>
    /// Picks the GUI font by screen height, then draws any popup whose flag is set. All three
    /// popups use window ID 0.
    /// </summary>
    private void OnGUI()
    {
        float h = Screen.height;
        // If any of the three fonts is unassigned, this logs every GUI pass and leaves the skin
        // font unchanged.
        if (!font || !font_small || !font_large)
        {
            Debug.Log("No font found, assign one in the inspector.");
        }
        else if (h <= 600)
        {
            GUI.skin.font = font_small;
        }
        else if (h > 600 && h <= 1000)
        {
            GUI.skin.font = font;
        }
        else
        {
            GUI.skin.font = font_large;
        }

        // Runs on every GUI pass while the flag is set, so the menu buttons stay hidden even if
        // something else shows them. The window's own buttons clear the flag and restore them.
        if (endOfFree)
        {
            enableButtons(false);
            // Each window is centred. Example: on 1280x720 this window is 768x324 at (256, 198).
            float width = Screen.width * 0.6f;
            float height = Screen.height * 0.45f;
            Rect windowRect = new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height);
            // This call is kept in the same order as the other two; with a shared window ID, more
            // than one raised flag in the same pass competes for one window.
            GUI.Window(0, windowRect, DoFreeWindow, string.Empty, textBoxStyle);
        }
        // Shows the "unlocked" confirmation. It uses a smaller window, half the screen wide and
        // 30% high.
        if (isPurchased)
        {
            enableButtons(false);
            float width = Screen.width * 0.5f;
            float height = Screen.height * 0.3f;
            Rect windowRect = new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height);
            GUI.Window(0, windowRect, DoFullWindow, string.Empty, textBoxStyle);
        }
        // Shows the rate request, which is taller than it is wide at 40% by 60% of the screen.
        if (isReadyRate)
        {
            enableButtons(false);
            float width = Screen.width*0.4f;
            float height = Screen.height*0.6f;
            Rect windowRect = new Rect(Screen.width/2-width/2, Screen.height/2-height/2, width, height);
            GUI.Window(0, windowRect, DoRateWindow, string.Empty,textBoxStyle);
        }
    }
    /// <summary>
    /// Draws the upgrade offer. Sizes are recomputed from the screen so the layout matches the rect
    /// OnGUI passed in.
    /// </summary>
    void DoFreeWindow(int windowID)
    {
        float width = Screen.width * 0.6f;
        float height = Screen.height * 0.45f;
        GUIStyle textStyling = new GUIStyle("label");
        textStyling.alignment = TextAnchor.MiddleLeft;

        // The 10000-pixel-wide drag strip covers the top 20 pixels of the window, whatever its
        // width.
        GUI.BringWindowToFront(0);
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUI.Label(new Rect(width * 0.05f, height * 0.2f, width * 0.087f, width * 0.087f), guiIcon);
        GUI.Label(new Rect(width * 0.15f, height * 0.2f, width * 0.75f, height * 0.7f), "You've finished all the free levels! Upgrade to full version now to complete the fantastic journey of Robo5! You will get immediate access to a total of 40 levels, 8 diaries and 2 endings!");

        if (GUI.Button(new Rect(width * 0.05f, height * 0.67f, width * 0.4f, height * 0.23f), "Maybe Later", buttonStyle))
        {
            enableButtons(true);
            endOfFree = false;
        }
        // Both choices close the popup and restore the buttons. Only this one starts the in-app
        // purchase.
        if (GUI.Button(new Rect(width * 0.55f, height * 0.67f, width * 0.4f, height * 0.23f), "Buy it NOW!", buttonStyle))
        {
            // The static flag is raised before the purchase request starts.
            isVictoryMenu = true;
            GoogleIAB.purchaseProduct("google_robo5_fullversion");
            enableButtons(true);
            endOfFree = false;
        }
    }

    /// <summary>
    /// Draws the purchase-confirmed message with a single OK button.
    /// </summary>
    void DoFullWindow(int windowID)
    {
        float width = Screen.width * 0.5f;
        float height = Screen.height * 0.3f;
        GUIStyle textStyling = new GUIStyle("label");
        textStyling.alignment = TextAnchor.MiddleLeft;

        GUI.BringWindowToFront(0);
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUI.Label(new Rect(width * 0.05f, height * 0.2f, width * 0.1f, width * 0.1f), guiIcon);
        GUI.Label(new Rect(width * 0.2f, height * 0.2f, width * 0.7f, height * 0.7f), "Full version is now unlocked. \nThank you for supporting us, enjoy!");

        // OK clears the purchase flag both here and on MainMenuController, so neither screen shows
        // the message again.
        if (GUI.Button(new Rect(width * 0.3f, height * 0.6f, width * 0.4f, height * 0.3f), "OK", buttonStyle))
        {
            enableButtons(true);
            isPurchased = false;
            MainMenuController.isPurchased = false;
        }

    }
    /// <summary>
    /// Draws the rate request with three stacked buttons.
    /// </summary>
    void DoRateWindow(int windowID)
    {
        float width = Screen.width*0.4f;
        float height = Screen.height*0.6f;
        GUIStyle textStyling = new GUIStyle("label");
        textStyling.alignment = TextAnchor.MiddleLeft;

        GUI.BringWindowToFront(0);
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUI.Label(new Rect(width*0.1f, height*0.15f, width*0.13f, width*0.13f), guiIcon);
        GUI.Label(new Rect(width*0.25f, height*0.18f, width*0.8f, height*0.7f), "Enjoying Robo5?");

        // Sets isRate to 1, so OnVictory will not ask again, then opens the store page.
        if (GUI.Button(new Rect(width*0.1f, height*0.35f, width*0.8f, height*0.15f), "Rate it!", buttonStyle))
        {
            PlayerPrefs.SetInt("isRate",1);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.pelmevel.google.robo5");
            enableButtons(true);
            isReadyRate = false;
        }

        // Sets isRate to 0, so the prompt comes back the next time an eighth main level is
        // finished.
        if (GUI.Button(new Rect(width*0.1f, height*0.55f, width * 0.8f, height*0.15f), "Remind me later", buttonStyle))
        {
            PlayerPrefs.SetInt("isRate", 0);
            enableButtons(true);
            isReadyRate = false;
        }
        // Sets isRate to 1 like rating does, but opens nothing.
        if (GUI.Button(new Rect(width*0.1f, height*0.75f, width * 0.8f, height * 0.15f), "Don't ask me again", buttonStyle))
        {
            PlayerPrefs.SetInt("isRate", 1);
            enableButtons(true);
            isReadyRate = false;
        }
    }

    /// <summary>
    /// Called at the end of every celebration coroutine. It pauses the goal, makes this menu
    /// active, scores the level, reports achievements, analytics and leaderboards, saves, and
    /// slides the win menu in.
    /// </summary>
    void OnVictory()
    {
        // The section 1 ending has already paused the goal once before calling this.
        GoalController.instance.Pause();
        this.gameObject.SetActive(true);
        // Must run before the leaderboard lookups and the save below, because
        // UserData.CompleteLevel records this level's result.
        mIsNewRecord = CalculateScore();
        AchievementManager.OnLevelComplete(UserData.g_CurSectionIndex, UserData.SwitchNextLevel, UserData.GetAllStarCount(), UserData.g_MovedCrateCount);
		
		// The section board name is "L0" plus the one-based section, e.g. section index 2 gives
		// "L03" and index 9 gives "L010".
		string secString = "L0" + ((UserData.g_CurSectionIndex)+1);

        if (!UserData.g_isDiaryLevel)
        {
            // Event names use one-based numbers. Section index 0 and level index 3 log
            // "FINISHED_LEVEL_1_4" and also complete the "FinishLevel14" action.
            string s1 = "" + (UserData.g_CurSectionIndex + 1);
            string s2 = "" + (UserData.SwitchNextLevel + 1);
            print("Log event: FINISHED_LEVEL_" + s1 + "_" + s2);
            Muneris.LogEvent("FINISHED_LEVEL_" + s1 + "_" + s2);
            int section = UserData.g_CurSectionIndex + 1;
            int level = UserData.SwitchNextLevel + 1;
            if (section == 1)
            {
                if (level == 2)
                {
                    print("PPA: Finish Level 1-2");
                    Muneris.CompleteAction("FinishLevel12");
                }
                else if (level == 4)
                {
                    print("PPA: Finish Level 1-4");
                    Muneris.CompleteAction("FinishLevel14");
                }
                else if (level == 8)
                {
                    print("PPA: Finish Level 1-8");
                    Muneris.CompleteAction("FinishLevel18");
                }
            }

            // Setting the flag here makes OnGUI show the upgrade popup as soon as the menu
            // appears. OnSelectNext checks the same level again.
            if (section == 2 && level == 4 && PlayerPrefs.GetInt("isPurchased") == 0)
            {
                endOfFree = true;
            }

            // Every eighth main level asks for a rating while the isRate preference is 0.
            if (level == 8 && PlayerPrefs.GetInt("isRate") == 0)
            {
                print("Asking user to rate...");
                isReadyRate = true;

            }
        }
        else
        {
            // Diary events are also one-based, and finishing the first diary without a purchase
            // raises the upgrade popup.
            string s3 = "" + (UserData.g_CurDiaryLevelIndex + 1);
            print("Log event: FINISHED_DIARY_" + s3);
            Muneris.LogEvent("FINISHED_DIARY_" + s3);
            if (UserData.g_CurDiaryLevelIndex+1 == 1 && PlayerPrefs.GetInt("isPurchased") == 0)
            {
                endOfFree = true;
            }
        }

        //BONUS - LeaderBoard
        long sectionScore = UserData.GetSectionScore(UserData.g_CurSectionIndex);
        // Posts both the current section's total and the overall total; "T01" is the overall board
        // name.
        long score = UserData.GetAllScore();
        LeaderBoardManager.SetHighScore(secString, sectionScore);
        LeaderBoardManager.SetHighScore("T01", score);

        //Instant Save upon complete level
        UserData.SaveUserData();
        mIsResultShown = true;
        
        // Labels are reset to zero before the menu slides in.
        ShowMenu(true);
        // The buttons are shown again only if the "WinOut" event exists on WinMenu; otherwise they
        // stay hidden from OnPlayerVictory.
        iTweenEvent Victoryevent = iTweenEvent.GetEvent(WinMenu, "WinOut");
        if (Victoryevent != null)
        {
            Victoryevent.Play();
            enableButtons(true);
        }
    }

    /// <summary>
    /// Generic celebration timeline: 0.5 s, then the victory pose; 1 s later the camera turns to
    /// the player; 0.5 s later it starts a push-in; 0.5 s after that OnVictory runs, about 2.5 s in
    /// all. When a pipe ending plays, 2 s more are added.
    /// </summary>
    IEnumerator StartVictoryAni()
    {
        yield return new WaitForSeconds(0.5f);
        if (WindowEffect != null && WindowEffect.audio != null)
        {
            WindowEffect.audio.Play();
        }
        // Turning the player to Vector3.back just before the "Victory" clip makes the pose face
        // that way.
        GameObject player = LevelManager.GetInstance().player;
        player.transform.forward = Vector3.back;
        Animation ani = player.GetComponent<Animation>();
        ani.Play("Victory");
        yield return new WaitForSeconds(1f);
        // Camera following must be off first, or the follow script would fight the LookTo and
        // MoveTo tweens.
        cameraController.EndbleFollow = false;
        GameObject camera = LevelManager.GetInstance().mainCamera.gameObject;
        iTween.LookTo(camera, iTween.Hash("looktarget", player.transform.position, "time", 0.5f, "easetype", "linear"));
        yield return new WaitForSeconds(0.5f);
        // Computed after the 0.5 s wait so that forward already points at the player. The move
        // then starts 0.5 s later and lasts 1 s, so it finishes after OnVictory has already run.
        Vector3 moveToPos = camera.transform.position + camera.transform.forward * 2f;
        iTween.MoveTo(camera, iTween.Hash("position", moveToPos, "time", 1f, "delay", 0.5, "easetype", "linear"));

		// reset player animation
		ani.Play("Idle");

        yield return new WaitForSeconds(0.5f);
        // Only for this level ending the player also plays "PipeIndraft", and the extra 2 s let it
        // show before the menu.
        if (LevelManager.GetInstance().IsCELevelEnding())
        {
            ani.Play("PipeIndraft");
            yield return new WaitForSeconds(2f);
        }
        // Every celebration path ends here, so scoring happens only after the animation.
        OnVictory();
    }

    /// <summary>
    /// Section 0 ending: camera push-in and pose, then the ending crate and camera shake for 2 s.
    /// After that the player rides the crate as it sinks 50 units over 10 s, and OnVictory follows
    /// 2 s later, about 7 s after the start.
    /// </summary>
    IEnumerator StartVictoryAniSection1()
    {
        // Loaded at the start so the clip is ready when the shake begins. The sound is skipped if
        // the load fails.
        AudioClip shakeAudio = (AudioClip)Resources.Load("BGMusic/EventEff/earthquake");

        yield return new WaitForSeconds(0.5f);
        if (WindowEffect != null && WindowEffect.audio != null)
        {
            WindowEffect.audio.Play();
        }

        GameObject player = LevelManager.GetInstance().player;
        // Unlike the generic ending, the camera turns before the victory pose rather than after
        // it.
        player.transform.forward = Vector3.back;

        GameObject camera = LevelManager.GetInstance().mainCamera.gameObject;
        cameraController.EndbleFollow = false;
        iTween.LookTo(camera, iTween.Hash("looktarget", player.transform.position, "time", 0.5f, "easetype", "linear"));
        yield return new WaitForSeconds(0.5f);
        // The push-in target is taken after the LookTo finishes, so it moves 2 units toward the
        // player.
        Vector3 moveToPos = camera.transform.position + camera.transform.forward * 2f;
        iTween.MoveTo(camera, iTween.Hash("position", moveToPos, "time", 1f, "delay", 0.5, "easetype", "linear"));

        Animation ani = player.GetComponent<Animation>();
        ani.Play("Victory");
        yield return new WaitForSeconds(1.5f);

        ani.Play("Idle");
        cameraController.EndbleFollow = false;
        GameObject endingCrate = LevelManager.GetInstance().GetEndingCrate();
        // Both shakes last 2 s. The 2.5 s wait below lets them settle before the fall starts.
        iTween.ShakeRotation(endingCrate, Vector3.one, 2f);
        iTween.ShakeRotation(camera, new Vector3(1f, 1f, 0f), 2f);
        if (shakeAudio)
        {
            AudioSource.PlayClipAtPoint(shakeAudio, camera.transform.position);
        }
        yield return new WaitForSeconds(2.5f);

        // DontRequireReceiver keeps the message from raising an error when nothing on the player
        // handles "OnFallStart".
        player.SendMessage("OnFallStart", SendMessageOptions.DontRequireReceiver); // hack 
        // Parenting the player to the crate makes it sink with the crate instead of staying in the
        // air.
        player.transform.parent = endingCrate.transform;
        Vector3 endingCratePos = endingCrate.transform.position;
        iTween.MoveTo(endingCrate, iTween.Hash("position", endingCratePos + new Vector3(0f, -50f, 0f), "easetype", "linear", "delay", 0f, "time", 10f));

        // Paused here so the goal is stopped while the crate sinks; OnVictory pauses it again.
        GoalController.instance.Pause();
        yield return new WaitForSeconds(2f);
        OnVictory();
    }

    /// <summary>
    /// Section 1 ending: background music fades, then the pose and camera push-in. A background
    /// object grows while a spaceship sound plays, and OnVictory runs 4 s later.
    /// </summary>
    IEnumerator StartVictoryAniSection2()
    {
        AudioClip spaceshipAudio = (AudioClip)Resources.Load("BGMusic/EventEff/spaceship");

        // The fade starts before the first wait, so music is already falling as the sequence
        // starts.
        SoundManager.instance.FadeOutBackGroundSound();
        yield return new WaitForSeconds(0.5f);
        if (WindowEffect != null && WindowEffect.audio != null)
        {
            WindowEffect.audio.Play();
        }

        GameObject player = LevelManager.GetInstance().player;
        player.transform.forward = Vector3.back;

        GameObject camera = LevelManager.GetInstance().mainCamera.gameObject;
        cameraController.EndbleFollow = false;
        iTween.LookTo(camera, iTween.Hash("looktarget", player.transform.position, "time", 0.5f, "easetype", "linear"));
        yield return new WaitForSeconds(0.5f);
        Vector3 moveToPos = camera.transform.position + camera.transform.forward * 2f;
        iTween.MoveTo(camera, iTween.Hash("position", moveToPos, "time", 1f, "delay", 0.5, "easetype", "linear"));

        Animation ani = player.GetComponent<Animation>();
        ani.Play("Victory");

        yield return new WaitForSeconds(1.5f);
        ani.Play("Idle");

        // Looked up by full hierarchy path. If it is missing, the scale effect is skipped and the
        // rest of the ending still runs.
        GameObject bgEffect = GameObject.Find("Level408/BGMObjs/b-001");
        if (bgEffect)
        {
            iTween.Stop(bgEffect);
            // Stops any tween already on the object first, so the 5 s scale to (3, 3, 0) is not
            // overridden.
            iTween.ScaleTo(bgEffect, iTween.Hash("scale", new Vector3(3f, 3f, 0f), "time", 5f, "easetype", "linear"));
        }
        if (spaceshipAudio)
        {
            AudioSource.PlayClipAtPoint(spaceshipAudio, camera.transform.position);
        }
        // The 4 s wait cuts the 5 s scale short when OnVictory brings the menu in.
        yield return new WaitForSeconds(4f);

        OnVictory();
    }

    /// <summary>
    /// Section 2 ending: pose and camera push-in, a 2 s camera shake with an earthquake sound, then
    /// three named scene events and a bubble sound, and OnVictory 3 s later.
    /// </summary>
    IEnumerator StartVictoryAniSection3()
    {
        AudioClip shakeAudio = (AudioClip)Resources.Load("BGMusic/EventEff/earthquake");
        AudioClip bubbleAudio = (AudioClip)Resources.Load("BGMusic/EventEff/bubble");

        yield return new WaitForSeconds(0.5f);
        if (WindowEffect != null && WindowEffect.audio != null)
        {
            WindowEffect.audio.Play();
        }

        GameObject player = LevelManager.GetInstance().player;
        player.transform.forward = Vector3.back;

        GameObject camera = LevelManager.GetInstance().mainCamera.gameObject;
        cameraController.EndbleFollow = false;
        iTween.LookTo(camera, iTween.Hash("looktarget", player.transform.position, "time", 0.5f, "easetype", "linear"));
        yield return new WaitForSeconds(0.5f);
        Vector3 moveToPos = camera.transform.position + camera.transform.forward * 2f;
        iTween.MoveTo(camera, iTween.Hash("position", moveToPos, "time", 1f, "delay", 0.5, "easetype", "linear"));

        Animation ani = player.GetComponent<Animation>();
        ani.Play("Victory");
        yield return new WaitForSeconds(1.5f);
        ani.Play("Idle");
        // The shake starts together with its sound, and the scene events follow 1 s into it.
        iTween.ShakeRotation(camera, new Vector3(1f, 1f, 0f), 2f);
        if (shakeAudio)
        {
            AudioSource.PlayClipAtPoint(shakeAudio, camera.transform.position);
        }
        yield return new WaitForSeconds(1f);
        // Each event object and each named event is looked up on its own, so any missing one is
        // skipped without stopping the others.
        GameObject effectObj1 = GameObject.Find("Level308/BGNObjs/Event1");
        GameObject effectObj2 = GameObject.Find("Level308/BGNObjs/Event2");
        GameObject effectObj3 = GameObject.Find("Level308/BGNObjs/Event3");
        if (effectObj1)
        {
            iTweenEvent tevent1 = iTweenEvent.GetEvent(effectObj1, "03Event01");
            if (tevent1)
            {
                tevent1.Play();
            }
        }
        if (effectObj2)
        {
            iTweenEvent tevent2 = iTweenEvent.GetEvent(effectObj2, "03Event02");
            if (tevent2)
            {
                tevent2.Play();
            }
        }
        if (effectObj3)
        {
            iTweenEvent tevent3 = iTweenEvent.GetEvent(effectObj3, "03Event03");
            if (tevent3)
            {
                tevent3.Play();
            }
        }
        if (bubbleAudio)
        {
            AudioSource.PlayClipAtPoint(bubbleAudio, camera.transform.position);
        }
        yield return new WaitForSeconds(3f);

        OnVictory();
    }

    /// <summary>
    /// Section 3 ending: two scene events start right away. Half a second later a spaceship sound
    /// plays from the event object, followed by the pose, the camera push-in, and the player
    /// turning to Vector3.forward before OnVictory.
    /// </summary>
    IEnumerator StartVictoryAniSection4()
    {
        AudioClip spaceshipAudio = (AudioClip)Resources.Load("BGMusic/EventEff/spaceship");

        // Both events are played on the same object, before the first wait.
        GameObject effectObj = GameObject.Find("Level208/BGMObjs/EventObj");
        if (effectObj)
        {
            iTweenEvent tevent1 = iTweenEvent.GetEvent(effectObj, "04Event01");
            if (tevent1)
            {
                tevent1.Play();
            }
            iTweenEvent tevent2 = iTweenEvent.GetEvent(effectObj, "04Event02");
            if (tevent2)
            {
                tevent2.Play();
            }
        }
        // A new AudioSource is added to the event object so the sound plays from there. The clip
        // is assigned after the 0.5 s wait.
        AudioSource source = effectObj.AddComponent<AudioSource>();
        yield return new WaitForSeconds(0.5f);
        source.clip = spaceshipAudio;
        source.Play();
        if (WindowEffect != null && WindowEffect.audio != null)
        {
            WindowEffect.audio.Play();
        }

        GameObject player = LevelManager.GetInstance().player;
        player.transform.forward = Vector3.back;

        cameraController.EndbleFollow = false;
        GameObject camera = LevelManager.GetInstance().mainCamera.gameObject;
        iTween.LookTo(camera, iTween.Hash("looktarget", player.transform.position, "time", 0.5f, "easetype", "linear"));
        yield return new WaitForSeconds(0.5f);
        Vector3 moveToPos = camera.transform.position + camera.transform.forward * 2f;
        iTween.MoveTo(camera, iTween.Hash("position", moveToPos, "time", 1f, "delay", 0.5, "easetype", "linear"));

        Animation ani = player.GetComponent<Animation>();
        ani.Play("Victory");
        yield return new WaitForSeconds(1.5f);

        ani.Play("Idle");
        yield return new WaitForSeconds(1f);
        // The player turns to Vector3.forward 1 s after going idle, then 2.5 s pass before the
        // menu.
        player.transform.forward = Vector3.forward;

        yield return new WaitForSeconds(2.5f);

        OnVictory();
    }

    /// <summary>
    /// Section 4 ending: five crates drop into a staircase beside the ending crate. The player
    /// jumps up them one by one, each crate behind fades out, and the camera turns to the top crate
    /// before OnVictory.
    /// </summary>
    IEnumerator StartVictoryAniSection5()
    {
        yield return new WaitForSeconds(0.5f);
        if (WindowEffect != null && WindowEffect.audio != null)
        {
            WindowEffect.audio.Play();
        }

        GameObject player = LevelManager.GetInstance().player;
        // Facing left matches the staircase, which climbs toward negative x.
        player.transform.forward = Vector3.left;

        GameObject endingCrate = LevelManager.GetInstance().GetEndingCrate();
        Vector3 endingCratePos = endingCrate.transform.position;

        // Crate k (1 to 5) is spawned at (-k, 9 + k) relative to the ending crate and dropped 9
        // units to (-k, k). The top crate uses prefab "C7" and the others "C1".
        GameObject[] crates = new GameObject[] {LevelManager.GetInstance().CreateCrateWithPrefab("C1", endingCratePos + new Vector3(-1f, 10f, 0f)),
                                                LevelManager.GetInstance().CreateCrateWithPrefab("C1", endingCratePos + new Vector3(-2f, 11f, 0f)),
                                                LevelManager.GetInstance().CreateCrateWithPrefab("C1", endingCratePos + new Vector3(-3f, 12f, 0f)),
                                                LevelManager.GetInstance().CreateCrateWithPrefab("C1", endingCratePos + new Vector3(-4f, 13f, 0f)),
                                                LevelManager.GetInstance().CreateCrateWithPrefab("C7", endingCratePos + new Vector3(-5f, 14f, 0f)) };
        // Drops start 0.5 s apart and last 1 s each, so the last crate lands 3 s after the first
        // starts. Each landing calls OnCrateMoveEnd with its crate.
        iTween.MoveTo(crates[0], iTween.Hash("position", endingCratePos + new Vector3(-1f, 1f, 0f), "time", 1f, "delay", 0f, "easetype", "linear",
                            "oncomplete", "OnCrateMoveEnd", "oncompletetarget", this.gameObject, "oncompleteparams", crates[0]));
        iTween.MoveTo(crates[1], iTween.Hash("position", endingCratePos + new Vector3(-2f, 2f, 0f), "time", 1f, "delay", 0.5f, "easetype", "linear",
                            "oncomplete", "OnCrateMoveEnd", "oncompletetarget", this.gameObject, "oncompleteparams", crates[1]));
        iTween.MoveTo(crates[2], iTween.Hash("position", endingCratePos + new Vector3(-3f, 3f, 0f), "time", 1f, "delay", 1f, "easetype", "linear",
                            "oncomplete", "OnCrateMoveEnd", "oncompletetarget", this.gameObject, "oncompleteparams", crates[2]));
        iTween.MoveTo(crates[3], iTween.Hash("position", endingCratePos + new Vector3(-4f, 4f, 0f), "time", 1f, "delay", 1.5f, "easetype", "linear",
                            "oncomplete", "OnCrateMoveEnd", "oncompletetarget", this.gameObject, "oncompleteparams", crates[3]));
        iTween.MoveTo(crates[4], iTween.Hash("position", endingCratePos + new Vector3(-5f, 5f, 0f), "time", 1f, "delay", 2f, "easetype", "linear",
                            "oncomplete", "OnCrateMoveEnd", "oncompletetarget", this.gameObject, "oncompleteparams", crates[4]));

        // The climb starts 2.5 s after the drops begin, while the top crate is still falling.
        yield return new WaitForSeconds(2.5f);

        Animation ani = player.GetComponent<Animation>();
        // Five jumps, one per crate. Each one moves the player by (-1, 1), the same spacing as the
        // stairs.
        for (int i = 0; i < 5; ++i)
        {
            ani.Play("JumpUp");
            // Waits frame by frame until the jump clip stops, so the position change below does
            // not cut the jump off.
            while (ani.isPlaying)
            {
                yield return 0;
            }
            // The move happens after the jump clip instead of through it: the player snaps up one
            // step and then idles for a frame.
            player.transform.position += new Vector3(-1f, 1f, 0f);
            ani.Play("Idle");
            yield return 0;
            // After jump i the crate just left behind (i - 1) fades to alpha 0 over 1 s. The last
            // fade is crate 3, so the top crate stays visible.
            if (i > 0)
            {
                iTween.ColorTo(crates[i - 1], new Color(255f, 255f, 255f, 0f), 1f);
            }
            // After the second jump the camera turns over 1 s toward the top crate, which lies at
            // (-5, 5) from the ending crate.
            if (i == 1)
            {
                GameObject camera = LevelManager.GetInstance().mainCamera.gameObject;
                Vector3 teleportCratePos = endingCratePos + new Vector3(-5f, 5f, 0f);
                iTween.LookTo(camera, iTween.Hash("looktarget", teleportCratePos, "time", 1f, "easetype", "linear"));
                cameraController.EndbleFollow = false;
            }
        }
        yield return new WaitForSeconds(0.5f);
        cameraController.EndbleFollow = false;
        OnVictory();
    }

    /// <summary>
    /// Called by each Section 4 crate tween when it lands, with that crate as the parameter. It
    /// plays the crate break sound at the crate's position.
    /// </summary>
    void OnCrateMoveEnd(GameObject crate)
    {
        SoundManager.instance.PlayCrateBreak(crate.transform.position);
    }

    //BONUS - Bonus HUD Modifications
    IEnumerator StartScoreAni()
    {
        // Starts from heightScore because bonus, time and power are added on top of it one line at
        // a time.
        yield return new WaitForSeconds(0.2f);
        // Example: height 1000, bonus 500, time 1500 and power 400 make the score label count 1000
        // to 1500, 3000, then 3400, which matches CalculateScore's total.
        int score = InGameData.instance.heightScore;

        // After a forced stop, ForceStopScoreAni has already written every label, so only the
        // stars and the badge remain to show.
        if (!mForceStopScoreAni)
        {
            bool stopped = false;
            // A positive bonus score counts the bonus label up to bonusCount and the score up by
            // bonusScore, both over 1 s.
            if (InGameData.instance.bonusScore > 0)
            {
                Color bonusColor = NumberGoodColor;
                // The bonus colour turns bad when fewer than all bonuses were collected, even
                // though points were earned.
                if (InGameData.instance.bonusCount < InGameData.instance.bonusMax)
                {
                    bonusColor = NumberBadColor;
                }
                mBonusNumAniNew.StartAni(0, InGameData.instance.bonusCount, 1f, "Bonus:" + bonusColor, mBonusTextNew.color + "/" + InGameData.instance.bonusMax,NumEffectAudio);
                mScoreNumAniNew.StartAni(score, score+InGameData.instance.bonusScore, 1f, "Score:", "",NumEffectAudio);
                score += InGameData.instance.bonusScore;

                yield return new WaitForSeconds(1f);
                // Read after each 1 s phase so a stop requested during that phase skips the phases
                // after it.
                stopped = mForceStopScoreAni;
            }
            else if (InGameData.instance.bonusMax > 0)
            {
                // Levels with bonuses but no bonus score get the final label in the bad colour,
                // with no counting.
                mBonusTextNew.Text = "Bonus:" + NumberBadColor + InGameData.instance.bonusCount + mBonusTextNew.color + "/" + InGameData.instance.bonusMax;
                yield return new WaitForSeconds(0.2f);
            }

            // The time phase follows the same pattern, using useTime truncated to an int against
            // LevelLimitTime.
            if (!stopped)
            {
                // The colour rule uses raw useTime while the score used its floor. Example:
                // useTime 60.0 with limit 60 shows the good colour but earns no time points.
                if (InGameData.instance.timeScore >= 0)
                {
                    Color timeColor = NumberGoodColor;
                    if (InGameData.instance.useTime > LevelManager.GetInstance().LevelLimitTime)
                    {
                        timeColor = NumberBadColor;
                    }
                    mTimeNumAniNew.StartAni(0, (int)InGameData.instance.useTime, 1f, "Time:" + timeColor, mTimeTextNew.color + "/" + LevelManager.GetInstance().LevelLimitTime, NumEffectAudio);
                    mScoreNumAniNew.StartAni(score, score + InGameData.instance.timeScore, 1f, "Score:", "", NumEffectAudio);
                    score += InGameData.instance.timeScore;

                    yield return new WaitForSeconds(1f);
                    stopped = mForceStopScoreAni;
                }
                else if (LevelManager.GetInstance().LevelLimitTime > 0)
                {
                    mTimeTextNew.Text = "Time:" + NumberBadColor + (int)InGameData.instance.useTime + mTimeTextNew.color + "/" + LevelManager.GetInstance().LevelLimitTime;
                    yield return new WaitForSeconds(0.2f);
                }
            }

            // The power phase waits only 0.2 s, shorter than the others.
            if (!stopped)
            {
                // When the power score is zero, the label is written directly in NumberBadColor
                // without counting.
                if (InGameData.instance.powerScore > 0)
                {
                    Color powerColor = NumberGoodColor;
                    if (InGameData.instance.power > LevelManager.GetInstance().LevelLimitPower)
                    {
                        powerColor = NumberBadColor;
                    }
                    mStepNumAniNew.StartAni(0, InGameData.instance.power, 1f, "Power:" + powerColor, mStepTextNew.color + "/" + LevelManager.GetInstance().LevelLimitPower, NumEffectAudio);
                    mScoreNumAniNew.StartAni(score, score + InGameData.instance.powerScore, 1f, "Score:", "", NumEffectAudio);
                    score += InGameData.instance.powerScore;

                    yield return new WaitForSeconds(0.2f);
                }
                else if (LevelManager.GetInstance().LevelLimitPower > 0)
                {
                    mStepTextNew.Text = "Power:" + NumberBadColor + InGameData.instance.power + mStepTextNew.color + "/" + LevelManager.GetInstance().LevelLimitPower;
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
        // Stars appear 0.2 s apart whether or not the count was stopped. gamestars needs at least
        // starCount entries, at most 3.
        int i = 0;
        while (i < InGameData.instance.starCount)
        {
            PackedSprite starsprite = gamestars[i].GetComponent<PackedSprite>();
            starsprite.Hide(false);
            iTweenEvent starevent = iTweenEvent.GetEvent(gamestars[i], "WinStar_out");
            if (starevent != null)
            {
                starevent.Play();
            }

            yield return new WaitForSeconds(0.2f);
            ++i;

        }
        // The new-record badge fades and scales in, and its sound plays 0.5 s later.
        if(mIsNewRecord)
        {
            PackedSprite packsprite = newRecord.GetComponent<PackedSprite>();
            packsprite.Hide(false);
            iTweenEvent recevent1 = iTweenEvent.GetEvent(newRecord, "NewRecFadein");
            if (recevent1 != null)
            {
                recevent1.Play();
            }
            iTweenEvent recevent2 = iTweenEvent.GetEvent(newRecord, "NewRecScale");
            if (recevent2 != null)
            {
                recevent2.Play();
            }
            yield return new WaitForSeconds(0.5f);
            SoundManager.instance.PlayNewRecord();
        }
    }

    /// <summary>
    /// Ends all four counters at once and writes the final bonus, time, power and score labels with
    /// the same colour rules StartScoreAni uses.
    /// </summary>
    void ForceStopScoreAni()
    {
        // The guard makes repeated calls harmless; only the first one ends the counters and writes
        // the labels.
        if (!mForceStopScoreAni)
        {
            mForceStopScoreAni = true;

            mBonusNumAniNew.ForceEndAni();
            mTimeNumAniNew.ForceEndAni();
            mStepNumAniNew.ForceEndAni();
            mScoreNumAniNew.ForceEndAni();

            Color bonusColor = NumberGoodColor;
            if (InGameData.instance.bonusCount < InGameData.instance.bonusMax)
            {
                bonusColor = NumberBadColor;
            }
            mBonusTextNew.Text = "Bonus:" + bonusColor + InGameData.instance.bonusCount + mBonusTextNew.color + "/" + InGameData.instance.bonusMax;

            Color timeColor = NumberGoodColor;
            // Time is bad only when useTime is strictly over the limit. Power below is bad only
            // when it is strictly over its limit.
            if (InGameData.instance.useTime > LevelManager.GetInstance().LevelLimitTime)
            {
                timeColor = NumberBadColor;
            }
            mTimeTextNew.Text = "Time:" + timeColor + (int)InGameData.instance.useTime + mTimeTextNew.color + "/" + LevelManager.GetInstance().LevelLimitTime;

            Color powerColor = NumberGoodColor;
            if (InGameData.instance.power > LevelManager.GetInstance().LevelLimitPower)
            {
                powerColor = NumberBadColor;
            }
            mStepTextNew.Text = "Power:" + powerColor + InGameData.instance.power + mStepTextNew.color + "/" + LevelManager.GetInstance().LevelLimitPower;

            int score = InGameData.instance.heightScore;
            score += InGameData.instance.bonusScore;
            score += InGameData.instance.timeScore;
            score += InGameData.instance.powerScore;
            mScoreTextNew.Text = "Score:" + score;
        }
    }

	/// <summary>
	/// Switches input on all four menu buttons together. It leaves their visibility to
	/// enableButtons.
	/// </summary>
	public void VictoryButtonEnable(bool enable)
	{
		mNextButton.controlIsEnabled = enable;
        mNextTutButton.controlIsEnabled = enable;
		mRestartButton.controlIsEnabled = enable;
        mDLevelSelButton.controlIsEnabled = enable;
	}
}
