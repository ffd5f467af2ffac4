/*
 * Runs the in-play HUD of a level. It shows time, power, score, bonus count and height progress,
 * and it handles the crate direction arrows, the pause menu and the defeat-menu choices. Awake
 * subscribes handlers to EventManager events. Update then polls InGameData each unpaused frame,
 * redraws changed values and starts or stops warning tweens. Menu choices set m_selection and then
 * call ChangeControls, which does the actual pause, resume, undo or scene load. Jump animations
 * use "finished" flags: the flag is cleared before a tween plays and set back by the matching end
 * method (ScoreJumpEnd and similar), so a jump cannot restart while it runs. The static flags
 * isShowPauseBtn and isShowPauseMenuFinish decide what the Escape key does.
 */
using UnityEngine;
using System.Collections;

public class PlayMenuController : MonoBehaviour 
{
    /// <summary>
    /// Listener handed to the banner-ad load in Awake. It only writes banner outcomes to the log,
    /// and a failed load goes to the error log with its message appended.
    /// </summary>
    private class DemoAdsDelegate : AdListener
    {

        public void OnBannerClosed()
        {
            Debug.Log("Banner has been closed");
        }

        public void OnBannerFailed(string error)
        {
            Debug.LogError("Banner load has failed: " + error);
        }

        public void OnBannerLoaded()
        {
            Debug.Log("Banner loaded");
        }
    }

    /// <summary>
    /// The action ChangeControls carries out. Each OnSelect handler stores one of these in
    /// m_selection right before it calls ChangeControls. None is the starting value and matches no
    /// case, so ChangeControls does nothing with it.
    /// </summary>
    enum ESelection
    {
		None,

		ShowMenu,
		Undo,
		Continue,
		SwitchToLevelSel,
		SwitchToMain,
		Restart,
    }

    public Camera GUICamera;

    public Font GUIFont;

    /// <summary>
    /// Update re-evaluates Inplay_Undo on every unpaused, living frame from the UndoManager state.
    /// A value set elsewhere therefore lasts only until the next such frame.
    /// </summary>
    public UIButton Inplay_Undo;
    public UIButton Inplay_Pause;

    /// <summary>
    /// Push, pull and climb arrows. OnPlayerHoldCrate places them beside the held crate, and
    /// ShowDirectTips(false) fades and shrinks all four together.
    /// </summary>
    public GameObject DirectTipLeft;
    public GameObject DirectTipRight;
    public GameObject DirectTipUp;
    public GameObject DirectTipDown;

    /// <summary>
    /// Arrows OnPlayerAutoMoveCrate shows for an automatic crate move. They bob back and forth
    /// until ShowAutoMoveTips(false) hides all four.
    /// </summary>
    public GameObject AutoMoveTipLeft;
    public GameObject AutoMoveTipRight;
    public GameObject AutoMoveTipUp;
    public GameObject AutoMoveTipDown;

    public GameObject PauseObj;
    public SpriteText[] LevelTips;

    public GameObject WinMenu;
    public GameObject LoseMenu;
    public GameObject PauseMenu;

    public AudioClip dropDown;

    public bool display = true;

    /// <summary>
    /// Set by each OnSelect handler just before ChangeControls reads it; holds the last choice
    /// after that.
    /// </summary>
    private ESelection m_selection = ESelection.None;
    /// <summary>
    /// Only ChangeControls flips this, for ShowMenu or Continue. OnSelectPause, the Escape handling
    /// and OnApplicationPause read it so that the pause menu is not opened twice.
    /// </summary>
    private bool m_isPaused = false;
    /// <summary>
    /// Last visibility requested through ShowInPlayUIAni. Because of it, repeated requests for the
    /// same state return early instead of replaying the hide or show tweens. ShowInGameGUIEnd also
    /// sets it back to true.
    /// </summary>
    private bool m_isVisable = true;

    /// <summary>
    /// Next whole second to pass to PlayCountDownTextAni in the countdown branch of Update. It
    /// starts at 10, only counts down and is not reset in this class.
    /// </summary>
    private int m_CountDownTime = 10;

    //calculate for movement.
    float startProcessHeight = 0;
    /// <summary>
    /// Last clamped progress, from 0 to 1, applied to mProgressBar. SetProcessBar moves the bar
    /// only by the difference from this value.
    /// </summary>
    private float m_PreProcessPercent = 0f;

    public DefeatMenuController DefeatMenu;

    // InGame GUI
    public SpriteText mTimerText;
    public SpriteText mPowerText;
    public SpriteText mScoreText;
    public SpriteText mBonusText;

    public GameObject mProgressBar;

    public GameObject[] InGameGUIObject;
    public GameObject[] TwinkleObjects;

    /// <summary>
    /// Values from the previous frame, compared in Update so that texts and jump tweens update only
    /// on change. bonusCount_Old starts at -1 (see Start) so the first unpaused frame always writes
    /// the bonus text, even for a count of 0.
    /// </summary>
    private int bonusCount_Old, power_Old, score_Old;
    /// <summary>
    /// Each flag is false while its tween runs and is set back by ScoreJumpEnd, StepJumpEnd,
    /// BonusJumpEnd, PauseMenuShowEnd or ProcessJumpEnd. While isProcessBarJumpFinished is false,
    /// SetProcessBar and ShowInPlayUIAni ignore every call. While isPauseMenuShowFinished is false,
    /// no deadline warning starts.
    /// </summary>
    public bool isScoreJumpFinished = true, isStepJumpFinished = true, isBonusJumpFinished = true, isPauseMenuShowFinished = true, isProcessBarJumpFinished = true;

    /// <summary>
    /// Thresholds for the red text and the deadline warning tweens: seconds left for ReminderTime,
    /// power left for ReminderStep. A value of 0 or less turns off the warning tweens. With
    /// ReminderStep at 0, the power text still turns red once power reaches 0.
    /// </summary>
    public int ReminderTime, ReminderStep;
    public GameObject TimerObj, PowerObj, ProgressObj;
    /// <summary>
    /// isRemindingTime and isRemindingStep are true while a warning tween runs, so Update starts
    /// each warning once and not on every frame. isOpenShow makes sure the help panel opens only
    /// once.
    /// </summary>
    private bool isRemindingTime, isRemindingStep, isOpenShow;

    public GameObject WindowEffect;

    public GameObject BonusScoreSprite;

    /// <summary>
    /// Seconds each flying bonus sprite spends on its path to mBonusText. The same value is used
    /// for its fade-out, spin and shrink.
    /// </summary>
    public float BonusScoreMoveTime = 1.5f;
    /// <summary>
    /// True from the moment bonus sprites are spawned until the last one finishes
    /// (OnLastScoreSpriteMoveEnd). While it is true, Update skips the bonus block, so the new count
    /// appears only when the sprites have arrived.
    /// </summary>
    private bool isPlayingBonusAni;

    public UIButton mResumeButton;
    public UIButton mRestartButton;
    public UIButton mQuitButton;

    public UIButton mDB2CButton;
    public UIButton mDRestartButton;
    public UIButton mDQuitButton;

    public HelpController HelpCrl;

    public GameObject mSpeedEffect01;
    public GameObject mSpeedEffect02;
    public GameObject mTimeEffect;

    public GameObject mUIMask;

    public GameObject mNoPowerTips;

    /// <summary>
    /// Shared across instances. ShowPauseButton, HidePauseButton and Start set isShowPauseBtn. It
    /// decides whether Escape opens the pause menu or closes it, and whether OnApplicationPause
    /// auto-pauses. PauseMenuShowEnd sets isShowPauseMenuFinish to true; this class never sets it
    /// to false.
    /// </summary>
    public static bool isShowPauseBtn = true;
    public static bool isShowPauseMenuFinish = false;

    /// <summary>
    /// Plays the named show or hide tween on both speed-effect objects and switches their
    /// PackedSprite visibility to match. The tween events are not null-checked here, so both
    /// objects need events with exactly these names, or Play throws.
    /// </summary>
    public void ShowSpeedEffect(bool play)
    {
        if (play)
        {
            iTweenEvent evt = null;
            evt = iTweenEvent.GetEvent(mSpeedEffect01, "Golden01Show");
            evt.Play();
            evt = iTweenEvent.GetEvent(mSpeedEffect02, "Golden02Show");
            evt.Play();

            PackedSprite spriteRoot = mSpeedEffect01.GetComponent<PackedSprite> ();
            if (spriteRoot != null)
            {
                spriteRoot.Hide(false);
            }

            PackedSprite spriteRoot2 = mSpeedEffect02.GetComponent<PackedSprite> ();
            if (spriteRoot2 != null)
            {
                spriteRoot2.Hide(false);
            }
        }
        else
        {
            iTweenEvent evt = null;
            evt = iTweenEvent.GetEvent(mSpeedEffect01, "Golden01Hide");
            evt.Play();
            evt = iTweenEvent.GetEvent(mSpeedEffect02, "Golden02Hide");
            evt.Play();

            PackedSprite spriteRoot = mSpeedEffect01.GetComponent<PackedSprite> ();
            if (spriteRoot != null)
            {
                spriteRoot.Hide(true);
            }

            PackedSprite spriteRoot2 = mSpeedEffect02.GetComponent<PackedSprite> ();
            if ( spriteRoot2 != null)
            {
                spriteRoot2.Hide(true);
            }
        }    
    }

    /// <summary>
    /// Shows or hides mTimeEffect with its named tween and sprite visibility.
    /// </summary>
    public void ShowTimeEffect(bool play)
    {

        if (play)
        {
            iTweenEvent evt = null;
            evt = iTweenEvent.GetEvent(mTimeEffect, "UIEff_TimeShow");
            evt.Play();

            PackedSprite spriteRoot = mTimeEffect.GetComponent<PackedSprite> ();
            if (spriteRoot != null)
            {
                spriteRoot.Hide(false);
            }
        }
        else
        {

            // Running tweens on mTimeEffect and its children are stopped first, so a still-playing
            // show tween does not fight the hide tween.
            iTween.Stop(mTimeEffect, true);
            iTweenEvent evt = null;
            evt = iTweenEvent.GetEvent(mTimeEffect, "UIEff_TimeHide");
            evt.Play();

            PackedSprite spriteRoot = mTimeEffect.GetComponent<PackedSprite> ();
            if (spriteRoot != null)
            {
                spriteRoot.Hide(true);
            }
        }
              
    }

    /// <summary>
    /// Fades the in-game screen mask in or out. A missing event is skipped quietly. Hiding first
    /// stops every tween on the mask and its children.
    /// </summary>
    public void ShowScreenMask(bool show)
    {
        if (show)       
        {
            iTweenEvent evt = iTweenEvent.GetEvent(mUIMask, "inGameMaskShow");
            
            if (evt != null)
            {
                evt.Play();          
            }
        }
        else
        {
            iTween.Stop(mUIMask, true);
            iTweenEvent evt = iTweenEvent.GetEvent(mUIMask, "inGameMaskHide");
            
            if (evt != null)
            {
                evt.Play();         

            }
        }
    }

    /// <summary>
    /// Inplay_Undo is overwritten again by Update on the next unpaused frame, so this mainly holds
    /// while the game is paused or the player is dead.
    /// </summary>
    void EnableInGameButtons(bool enable)
    {
        Inplay_Undo.controlIsEnabled = enable;
        Inplay_Pause.controlIsEnabled = enable;
    }

    void EnablePauseMenuButtons(bool enable)
    {
        mResumeButton.controlIsEnabled = enable;
        mRestartButton.controlIsEnabled = enable;
        mQuitButton.controlIsEnabled = enable;
    }

    void EnableDefeatMenuButtons(bool enable)
    {
        mDB2CButton.controlIsEnabled = enable;
        mDRestartButton.controlIsEnabled = enable;
        mDQuitButton.controlIsEnabled = enable;
    }

    /// <summary>
    /// All handlers are attached here. Unity runs Awake for scene objects before any Start, so the
    /// handlers are in place before Start-time code raises events.
    /// </summary>
    void Awake()
    {
        //swipe
        Input.multiTouchEnabled = true;

        EventManager.instance.OnPlayerVictory += OnPlayerVictory;
        EventManager.instance.OnPlayerDefeat += OnPlayerDefeat;
        EventManager.instance.OnGamePaused += OnGamePaused;
        EventManager.instance.OnGameResumed += OnGameResumed;

        EventManager.instance.OnPlayPushCrate += OnPlayerPushCrate;
        EventManager.instance.OnPlayerHoldCrate += OnPlayerHoldCrate;
        EventManager.instance.OnPlayPullCrate += OnPlayerPullCrate;
        EventManager.instance.OnPlayerHoldCrateEnd += OnPlayerHoldCrateEnd;

        EventManager.instance.OnDirectorHelpStart += OnDirectorHelpStart;
        EventManager.instance.OnDirectorHelpEnd += OnDirectorHelpEnd;

        EventManager.instance.OnPlayerCollideBonus += OnPlayerCollideBonus;

        EventManager.instance.OnPlayerAutoMoveCrate += OnPlayerAutoMoveCrate;
        EventManager.instance.OnPlayerAutoMoveCrateEnd += OnPlayerAutoMoveCrateEnd;

        EventManager.instance.OnOpenShowBegin += OnOpenShowBegin;
        EventManager.instance.OnOpenShowEnd += OnOpenShowEnd;

        EventManager.instance.OnPlayNoPowerMoveCrate += OnPlayNoPowerMoveCrate;

        // PlayerPrefs.GetInt returns 0 for a missing key, so the banner also loads when the
        // purchase flag has never been stored.
        if (PlayerPrefs.GetInt("isPurchased") == 0)
        {

			Muneris.LoadAds("Banners", new DemoAdsDelegate(), AdAlignment.BottomCenter);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Time.timeScale is global and survives scene loads, so it is reset here in case a
        // previous screen left the game slowed or stopped.
        Time.timeScale = 1f;
        isShowPauseBtn = true;

        mTimerText.Text = "0s";
        mPowerText.Text = "0";

        power_Old = 0;

        mScoreText.Text = "0";
        score_Old = 0;

        // -1 never equals a real bonus count, which forces the bonus text to be written on the
        // first unpaused frame.
        bonusCount_Old = -1;

        // Holds the bar's starting y. SetProcessBar overwrites it with the current y before every
        // move.
        startProcessHeight = mProgressBar.transform.position.y;

        // Every label gets the same text. For example, diary index 2 gives "D-3", and section 0
        // with SwitchNextLevel 4 gives "1-5".
        for (int i = 0; i < this.LevelTips.Length; i++)
        {
            if (UserData.g_isDiaryLevel)
            {
                LevelTips[i].Text = "D-" + (UserData.g_CurDiaryLevelIndex + 1);
            }
            else
            {
                LevelTips[i].Text = (UserData.g_CurSectionIndex + 1) + "-" + (UserData.SwitchNextLevel + 1);
            }
        }

        LightsOutMode.Dim();
    }

    /// <summary>
    /// The clock, undo button, counters, warnings and progress bar update only while the game is
    /// neither paused nor dead. The help opening and the Escape handling run on every frame.
    /// </summary>
    void Update()
    {
        //Add pauseUseTime to stop TimerController and tweenEvent controlling Timer to work
        if (!InGameData.instance.paused && !InGameData.instance.isDead)
        {
            // pauseUseTime lets other code freeze the clock without pausing the game.
            if (!InGameData.instance.pauseUseTime)
                InGameData.instance.useTime += Time.deltaTime;

            // The undo button is usable only while undo is enabled and at least one step is
            // recorded. The checks avoid writing the same value on every frame.
            if (UndoManager.instance.Enable && UndoManager.instance.RecordCount > 0)
            {
                if (!this.Inplay_Undo.controlIsEnabled)
                {
                    Inplay_Undo.controlIsEnabled = true;
                }
            }
            else
            {
                if (this.Inplay_Undo.controlIsEnabled)
                {
                    Inplay_Undo.controlIsEnabled = false;
                }
            }

            float time = 0;
            int power = 0;
            time = InGameData.instance.useTime;
            power = InGameData.instance.power;

            // In power-countdown mode the display shows the remaining overPower instead of the
            // power counter, clamped so it never shows below 0. For example, overPower -1 shows 0
            // in red.
            if ((InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0)
            {
                power = InGameData.instance.overPower;
                if (power < 0)
                {
                    power = 0;
                }

                if (power <= ReminderStep && power >= 0)
                {
                    mPowerText.color = Color.red;
                }
                else
                {
                    mPowerText.color = Color.white;
                }
            }

            // The block runs on a count change, but not while bonus sprites are still flying in.
            // The jump tween starts only if no earlier bonus jump is still running.
            if (bonusCount_Old != InGameData.instance.bonusCount && !isPlayingBonusAni)
            {
                GameObject itemObj = GameObject.Find("/Ingame/inGame/Item");
                if (itemObj)
                {
                    iTweenEvent scoreEvt = iTweenEvent.GetEvent(itemObj, "ItemJump");

                    if (scoreEvt && isBonusJumpFinished)
                    {
                        // The flag is set before Play so later frames don't restart the jump while
                        // it runs. BonusJumpEnd sets it back when the jump ends.
                        isBonusJumpFinished = false;
                        scoreEvt.Play();
                    }
                }

                mBonusText.Text = InGameData.instance.bonusCount + "/" + InGameData.instance.bonusMax;
                bonusCount_Old = InGameData.instance.bonusCount;
            }

            // In countdown mode the displayed time is the time remaining. For example, a
            // gameOverTime of 60 with a useTime of 55.3 shows 4.7. Once it drops below 0, the
            // defeat event is raised with TimeOut and 0 is shown.
            if ((InGameData.instance.playMode & EPlayMode.CountDown) != 0)
            {
                time = InGameData.instance.gameOverTime - InGameData.instance.useTime;

                if (time < 0f)
                {
                    EventManager.instance.TriggerEvent(EEvents.OnPlayerDefeat, this.gameObject, EDefeatType.TimeOut);
                    time = 0f;
                }
                if (time <= ReminderTime && time > 0)
                {
                    mTimerText.color = Color.red;
                    // Fires once per whole second from 10 down. With time at 9.7, floor 9 <= 10
                    // passes "10" and the counter becomes 9. On the next frame at 9.6, floor 9 <=
                    // 9 passes "9" and the counter becomes 8. A countdown that enters the warning
                    // range below 10 therefore catches up one step per frame.
                    if (Mathf.FloorToInt(time) <= m_CountDownTime)
                    {
                        PlayCountDownTextAni(m_CountDownTime.ToString());
                        m_CountDownTime--;
                    }
                }
                else
                {
                    mTimerText.color = Color.white;
                }
            }

            // Either the elapsed time or the remaining time, depending on the branch above.
            mTimerText.Text = Util.FormatSecondToText(time);

            // Starts the timer and progress deadline tweens once when the remaining time enters
            // the warning range. They are not started while paused or while the pause menu is
            // still opening, because SetPauseMenuVisable has just stopped them.
            if (ReminderTime > 0 && time <= ReminderTime && time != 0 && (InGameData.instance.playMode & EPlayMode.CountDown) != 0 && !isRemindingTime && !m_isPaused && isPauseMenuShowFinished)
            {
                //Play Tween Animation

                iTweenEvent deadLineTimerEvt = iTweenEvent.GetEvent(TimerObj, "TimerDeadLine");
                if (deadLineTimerEvt)
                {
                    deadLineTimerEvt.Play();
                }

                iTweenEvent deadLineEvt = iTweenEvent.GetEvent(ProgressObj, "ProcessDeadLine");
                if (deadLineEvt)
                {
                    deadLineEvt.Play();
                }

                isRemindingTime = true;
            }

            else if (ReminderTime > 0)
            {
                // The warning ends when time rises back above the threshold or reaches 0. The
                // tweens are stopped, including children, and both objects fade back to white over
                // 0.1 s.
                if (time > ReminderTime || time == 0)
                {
                    if ((InGameData.instance.playMode & EPlayMode.CountDown) != 0 && isRemindingTime)
                    {
                        iTween.Stop(TimerObj, true);
                        iTween.Stop(ProgressObj, true);

                        iTween.ColorTo(TimerObj, Color.white, 0.1f);

                        iTween.ColorTo(ProgressObj, Color.white, 0.1f);

                        isRemindingTime = false;
                    }
                }
            }

            // The same pattern for power. It starts once when power is 1 to ReminderStep in
            // power-countdown mode.
            if (ReminderStep > 0 && power <= ReminderStep && power != 0 && (InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0 && !isRemindingStep && !m_isPaused && isPauseMenuShowFinished)
            {
                //Play Tween Animation

                iTweenEvent deadLinePowerEvt = iTweenEvent.GetEvent(PowerObj, "PowerDeadLine");
                if (deadLinePowerEvt)
                {
                    deadLinePowerEvt.Play();
                }

                iTweenEvent deadLineEvt = iTweenEvent.GetEvent(ProgressObj, "ProcessDeadLine");
                if (deadLineEvt)
                {
                    deadLineEvt.Play();
                }

                isRemindingStep = true;
            }

            else if (ReminderStep > 0 && power > ReminderStep && (InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0 && isRemindingStep)
            {

                iTween.Stop(PowerObj, true);
                iTween.Stop(ProgressObj, true);

                iTween.ColorTo(PowerObj, Color.white, 0.1f);

                iTween.ColorTo(ProgressObj, Color.white, 0.1f);


                isRemindingStep = false;
            }

            // Redraws power, which is overPower in power-countdown mode, and plays the jump only
            // if the previous jump has finished.
            if (power_Old != power)
            {
                GameObject itemObj = GameObject.Find("/Ingame/inGame/Power");
                if (itemObj)
                {
                    iTweenEvent scoreEvt = iTweenEvent.GetEvent(itemObj, "PowerJump");

                    if (scoreEvt && isStepJumpFinished)
                    {
                        isStepJumpFinished = false;
                        scoreEvt.Play();
                    }
                }

                string str = power + string.Empty;
                mPowerText.Text = str;
                power_Old = power;
            }

            // SetProcessBar is called on every frame but returns early when the clamped value is
            // unchanged.
            float percent = LevelManager.GetInstance().GetPlayerHeightProcess();
            SetProcessBar(percent);


            // Redraws the score on change and plays the jump tween if the previous jump has
            // finished.
            if (score_Old != InGameData.instance.score)
            {
                GameObject scoreObj = GameObject.Find("/Ingame/inGame/Score");
                if (scoreObj)
                {
                    iTweenEvent scoreEvt = iTweenEvent.GetEvent(scoreObj, "ScoreJump");

                    if (scoreEvt && isScoreJumpFinished)
                    {
                        isScoreJumpFinished = false;
                        scoreEvt.Play();
                    }
                }

                mScoreText.Text = InGameData.instance.score + "";
                score_Old = InGameData.instance.score;
            }

        }

        // Opens the help panel once, after loading finishes. OnOpenShowBegin also sets isOpenShow,
        // so during an opening show this path is skipped and OnOpenShowEnd opens the help itself.
        if (!isOpenShow && !LevelLoadingManager.isLoading && HelpCrl && !HelpCrl.isShowing)
        {
            HelpCrl.Show();
            isOpenShow = true;
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // While the pause button is visible, Escape opens the pause menu. While it is hidden,
            // Escape closes the pause menu once that menu has finished opening, or otherwise
            // closes an open tips log.
            if (!LevelLoadingManager.isLoading && !VictoryMenuController.isShowWinMenu && isShowPauseBtn)
            {
                if (!m_isPaused)
                {
                    this.OnSelectPause();
                }
            }
            else if (!LevelLoadingManager.isLoading && !VictoryMenuController.isShowWinMenu && !isShowPauseBtn)
            {
                if (m_isPaused && isShowPauseMenuFinish)
                {
                    this.OnSelectResume();
                }
                else if (GameTipsController.isShowTips)
                {
                    GameObject.Find("TipsLogController").GetComponent<GameTipsController>().CloseTipsLog();
                }
            }

            // Runs on every Escape release, whichever branch above applied.
            StartCoroutine(LightsOutMode.wait());
        }

    }

    /// <summary>
    /// Dims again whenever the app regains focus.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            LightsOutMode.Dim();
        }
    }

    /// <summary>
    /// When the app is sent to the background, it pauses under the same conditions that let Escape
    /// open the pause menu.
    /// </summary>
    void OnApplicationPause(bool pause)
    {

        if (pause && !LevelLoadingManager.isLoading && !VictoryMenuController.isShowWinMenu && isShowPauseBtn && !m_isPaused)
        {
            this.OnSelectPause();

        }

    }

    /// <summary>
    /// Stops the timer and power warning tweens with their children, and the progress tween without
    /// its children. Clearing both flags lets Update start the warnings again later.
    /// </summary>
    public void StopDeadReminder()
    {
        iTween.Stop(TimerObj, true);
        iTween.Stop(PowerObj, true);
        iTween.Stop(ProgressObj, false);

        isRemindingTime = false;
        isRemindingStep = false;
    }

    /// <summary>
    /// Moves the bar by the change in progress, with 246 units standing for the full 0 to 1 range.
    /// For example, going from 0.25 to 0.5 moves it up by 246 × 0.25 = 61.5 from its current y.
    /// While a progress jump plays, the call is ignored and m_PreProcessPercent is left unchanged,
    /// so the whole difference is applied in one step afterwards.
    /// </summary>
    void SetProcessBar(float process)
    {
        if (!isProcessBarJumpFinished)
        {
            return;
        }

        if (process < 0f)
        {
            process = 0f;
        }
        else if (process > 1f)
        {
            process = 1f;
        }

        if (process == m_PreProcessPercent)
        {
            return;
        }
        else
        {
            float height = (246 * (process - m_PreProcessPercent));

            if (mProgressBar)
            {
                Vector3 now = mProgressBar.transform.position;
                startProcessHeight = mProgressBar.transform.position.y;
                mProgressBar.transform.position = new Vector3(now.x, startProcessHeight + height, now.z);
                // Stored only when the bar exists, so without a bar every later call computes its
                // difference from the same old value.
                m_PreProcessPercent = process;
            }
        }
    }

    /// <summary>
    /// Opens or closes the pause menu with its window sound and the screen mask.
    /// </summary>
    void SetPauseMenuVisable(bool b)
    {
        if (b)
        {
            // Opening the pause menu first stops any running deadline warnings.
            // isPauseMenuShowFinished stays false until the menu has opened (PauseMenuShowEnd), and
            // the warnings can't restart until then.
            StopDeadReminder();
            this.ShowScreenMask(true);

            if (WindowEffect != null && WindowEffect.audio != null)
            {
                WindowEffect.audio.Play();
            }

            // Cleared before PauseOut plays. PauseMenuShowEnd sets it back; until then neither
            // deadline warning can start.
            isPauseMenuShowFinished = false;
            iTweenEvent evt = iTweenEvent.GetEvent(PauseMenu, "PauseOut");

            if (evt != null)
            {
                evt.Play();
            }
        }
        else
        {
            if (WindowEffect != null && WindowEffect.audio != null)
            {
                WindowEffect.audio.Play();
            }

            this.ShowScreenMask(false);

            iTweenEvent evt = iTweenEvent.GetEvent(PauseMenu, "PauseIn");

            if (evt != null)
            {
                evt.Play();
            }
        }
    }

    /// <summary>
    /// Hides or shows the in-game HUD. Calls made while a progress-bar jump runs are dropped, not
    /// queued. A request matching the current state returns early, so calling false twice hides
    /// only once.
    /// </summary>
    public void ShowInPlayUIAni(bool b)
    {
        if (!isProcessBarJumpFinished)
        {
            return;
        }

        if (m_isVisable == b)
        {
            return;
        }

        m_isVisable = b;

        if (b)
        {
            HideInGameGUI(false);
        }
        else
        {
            HideInGameGUI(true);
        }
    }

    /// <summary>
    /// Fades and scales all four direction arrows in or out over 0.5 s, with no delay.
    /// </summary>
    private void ShowDirectTips(bool b)
    {
        if (b)
        {
            iTweenExtensions.FadeTo(DirectTipLeft, 1f, 0.5f, 0f);
            iTweenExtensions.FadeTo(DirectTipRight, 1f, 0.5f, 0f);
            iTweenExtensions.FadeTo(DirectTipUp, 1f, 0.5f, 0f);
            iTweenExtensions.FadeTo(DirectTipDown, 1f, 0.5f, 0f);

            iTweenExtensions.ScaleTo(DirectTipLeft, Vector3.one, 0.5f, 0f);
            iTweenExtensions.ScaleTo(DirectTipRight, Vector3.one, 0.5f, 0f);
            iTweenExtensions.ScaleTo(DirectTipUp, Vector3.one, 0.5f, 0f);
            iTweenExtensions.ScaleTo(DirectTipDown, Vector3.one, 0.5f, 0f);
        }
        else
        {
            iTweenExtensions.FadeTo(DirectTipLeft, 0f, 0.5f, 0f);
            iTweenExtensions.FadeTo(DirectTipRight, 0f, 0.5f, 0f);
            iTweenExtensions.FadeTo(DirectTipUp, 0f, 0.5f, 0f);
            iTweenExtensions.FadeTo(DirectTipDown, 0f, 0.5f, 0f);

            iTweenExtensions.ScaleTo(DirectTipLeft, Vector3.zero, 0.5f, 0f);
            iTweenExtensions.ScaleTo(DirectTipRight, Vector3.zero, 0.5f, 0f);
            iTweenExtensions.ScaleTo(DirectTipUp, Vector3.zero, 0.5f, 0f);
            iTweenExtensions.ScaleTo(DirectTipDown, Vector3.zero, 0.5f, 0f);
        }
    }

    private void ShowAutoMoveTips(bool b)
    {
        if (b)
        {
            iTweenExtensions.FadeTo(AutoMoveTipLeft, 1f, 0.5f, 0f);
            iTweenExtensions.FadeTo(AutoMoveTipRight, 1f, 0.5f, 0f);
            iTweenExtensions.FadeTo(AutoMoveTipUp, 1f, 0.5f, 0f);
            iTweenExtensions.FadeTo(AutoMoveTipDown, 1f, 0.5f, 0f);

            iTweenExtensions.ScaleTo(AutoMoveTipLeft, Vector3.one, 0.5f, 0f);
            iTweenExtensions.ScaleTo(AutoMoveTipRight, Vector3.one, 0.5f, 0f);
            iTweenExtensions.ScaleTo(AutoMoveTipUp, Vector3.one, 0.5f, 0f);
            iTweenExtensions.ScaleTo(AutoMoveTipDown, Vector3.one, 0.5f, 0f);
        }
        else
        {
            iTweenExtensions.FadeTo(AutoMoveTipLeft, 0f, 0.5f, 0f);
            iTweenExtensions.FadeTo(AutoMoveTipRight, 0f, 0.5f, 0f);
            iTweenExtensions.FadeTo(AutoMoveTipUp, 0f, 0.5f, 0f);
            iTweenExtensions.FadeTo(AutoMoveTipDown, 0f, 0.5f, 0f);

            iTweenExtensions.ScaleTo(AutoMoveTipLeft, Vector3.zero, 0.5f, 0f);
            iTweenExtensions.ScaleTo(AutoMoveTipRight, Vector3.zero, 0.5f, 0f);
            iTweenExtensions.ScaleTo(AutoMoveTipUp, Vector3.zero, 0.5f, 0f);
            iTweenExtensions.ScaleTo(AutoMoveTipDown, Vector3.zero, 0.5f, 0f);
        }
    }

    /// <summary>
    /// Deactivates PauseObj together with all of its children.
    /// </summary>
    private void UpAniSpriteEnd()
    {
        PauseObj.SetActiveRecursively(false);
    }

    private void PlayCountDownTextAni(string text)
    {
    }

    /// <summary>
    /// Carries out m_selection. ShowMenu and Continue both toggle m_isPaused, so the result depends
    /// on the current pause state, not on which of the two was chosen. Pausing also pauses
    /// GoalController, and resuming resumes it. The scene changes fade to black over 1 s.
    /// </summary>
    private void ChangeControls()
    {
        switch (m_selection)
        {
            case ESelection.ShowMenu:
            case ESelection.Continue:
                {
                    m_isPaused = !m_isPaused;
                    if (m_isPaused)
                    {
                        SetPauseMenuVisable(true);
                        GoalController.instance.Pause();
                    }
                    else
                    {
                        SetPauseMenuVisable(false);
                        GoalController.instance.Resume();
                    }
                }
                break;
            case ESelection.Undo:
                {
                    UndoManager.instance.DoUndo();
                }
                break;
            case ESelection.SwitchToLevelSel:
                {
                    LevelLoadingManager.FadeAndLoadLevel(UserData.LevelSelScene, Color.black, 1f, false);
                }
                break;
            case ESelection.SwitchToMain:
                {
                    // Cleared before the main scene loads.
                    UserData.g_aniInited = false;

                    LevelLoadingManager.FadeAndLoadLevel(UserData.MainScene, Color.black, 1f, false);
                }
                break;
            case ESelection.Restart:
                {
                    LevelLoadingManager.LoadInPlayLevel();
                }
                break;
        }
    }

    /// <summary>
    /// Clears the arrows, locks the in-game buttons and unlocks the next level right away. The HUD
    /// is hidden later by StartVictoryAni.
    /// </summary>
    void OnPlayerVictory(GameObject sender, object arg)
    {
        this.ShowDirectTips(false);
        this.EnableInGameButtons(false);

        StartCoroutine(StartVictoryAni());


        UserData.UnLockLevel();
    }

    /// <summary>
    /// Waits 1.8 s, stops the progress bar tweens, hides the HUD and deactivates this object, which
    /// also stops Update.
    /// </summary>
    IEnumerator StartVictoryAni()
    {
        yield return new WaitForSeconds(1.8f);
        iTween.Stop (mProgressBar, true);

        this.ShowInPlayUIAni(false);
        this.gameObject.active = false;
    }

    /// <summary>
    /// Locks the in-game and defeat-menu buttons and hides both kinds of arrows.
    /// </summary>
    void OnPlayerDefeat(GameObject sender, object arg)
    {
        EnableInGameButtons(false);
        EnableDefeatMenuButtons(false);

        this.ShowDirectTips(false);
        this.ShowAutoMoveTips(false);
    }

    /// <summary>
    /// Sets InGameData.paused so that Update stops the clock and the HUD refresh.
    /// </summary>
    void OnGamePaused(GameObject sender, object arg)
    {
        EnableInGameButtons(false);
        Debug.Log("OnGamePaused");
        InGameData.instance.paused = true;

        this.ShowDirectTips(false);
    }

    /// <summary>
    /// Reactivates this object, which StartVictoryAni deactivates, and clears the paused flag so
    /// Update resumes.
    /// </summary>
    void OnGameResumed(GameObject sender, object arg)
    {
        Debug.Log("OnGameResumed");
        this.ShowInPlayUIAni(true);

        this.gameObject.active = true;

        InGameData.instance.paused = false;
        EnableInGameButtons(true);
    }

    /// <summary>
    /// Each push counts up power. In power-countdown mode it also spends one overPower; for
    /// example, 3 becomes 2, and 2 is what the HUD shows.
    /// </summary>
    void OnPlayerPushCrate(GameObject sender, object arg)
    {
        if ((InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0)
        {
            InGameData.instance.overPower--;
        }

        InGameData.instance.power++;

        UserData.g_MovedCrateCount++;
        if (UserData.g_MovedCrateCount == int.MaxValue)
        {
            UserData.g_MovedCrateCount = int.MaxValue;
        }

        this.ShowDirectTips(false);
    }

    /// <summary>
    /// Handled the same way as a push: one power gained, and one overPower spent in power-countdown
    /// mode.
    /// </summary>
    void OnPlayerPullCrate(GameObject sender, object arg)
    {
        if ((InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0)
        {
            InGameData.instance.overPower--;
        }

        InGameData.instance.power++;
        UserData.g_MovedCrateCount++;

        if (UserData.g_MovedCrateCount == int.MaxValue)
        {
            UserData.g_MovedCrateCount = int.MaxValue;
        }

        this.ShowDirectTips(false);
    }

    /// <summary>
    /// Places arrows beside the held crate. arg must be a PlayerHoldCrateEventArg, or the cast
    /// throws. The crate's world position goes through the main camera's viewport into the GUI
    /// camera's world space, so the arrows appear over the crate on screen.
    /// </summary>
    private void OnPlayerHoldCrate(GameObject sender, object arg)
    {
        PlayerHoldCrateEventArg e = (PlayerHoldCrateEventArg)arg;
        GameObject obj = e.crateObj;
        Vector3 wordPos = obj.transform.position;
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(wordPos);
        wordPos = GUICamera.ViewportToWorldPoint(screenPoint);

        if (!e.isClimb)
        {
            GameObject tipsForwardObj = null;
            GameObject tipsBackwardObj = null;

            Vector3 tipsForwardOffset = Vector3.zero;
            Vector3 tipsBackwardOffset = Vector3.zero;

            // When the player faces along x, the horizontal arrows are used. The push arrow goes
            // on the far side of the crate from the player; for example, if the player holds at a
            // smaller x, push points right and pull points left. Each arrow sits 50 units from the
            // crate.
            if (e.playerForward == Vector3.left || e.playerForward == Vector3.right)
            {
                if (e.playerHoldPos.x < obj.transform.position.x)
                {
                    tipsForwardObj = DirectTipRight;
                    tipsBackwardObj = DirectTipLeft;
                    tipsForwardOffset = Vector3.right * 50;
                    tipsBackwardOffset = Vector3.left * 50;
                }
                else
                {
                    tipsForwardObj = DirectTipLeft;
                    tipsBackwardObj = DirectTipRight;
                    tipsBackwardOffset = Vector3.right * 50;
                    tipsForwardOffset = Vector3.left * 50;
                }

                ArrayList moveableCrateList;
                // Each arrow is shown only if the move is possible. The list of movable crates is
                // not used here.
                if (RayHitChecker.PlayerCanPushCrate(e.playerForward, obj.transform, out moveableCrateList))
                {
                    tipsForwardObj.transform.position = wordPos + tipsForwardOffset;
                    iTweenExtensions.FadeTo(tipsForwardObj, 1f, 0.5f, 0f);
                    iTweenExtensions.ScaleTo(tipsForwardObj, Vector3.one, 0.5f, 0f);
                }
                if (RayHitChecker.PlayerCanPullCrate(e.playerHoldPos, e.playerForward, obj.transform))
                {
                    tipsBackwardObj.transform.position = wordPos + tipsBackwardOffset;
                    iTweenExtensions.FadeTo(tipsBackwardObj, 1f, 0.5f, 0f);
                    iTweenExtensions.ScaleTo(tipsBackwardObj, Vector3.one, 0.5f, 0f);
                }
            }
            else
            {
                // When the player faces along z, the world z comparison picks the screen Up and
                // Down arrows in the same way.
                if (e.playerHoldPos.z < obj.transform.position.z)
                {
                    tipsForwardObj = DirectTipUp;
                    tipsBackwardObj = DirectTipDown;
                    tipsForwardOffset = Vector3.up * 50;
                    tipsBackwardOffset = Vector3.down * 50;
                }
                else
                {
                    tipsForwardObj = DirectTipDown;
                    tipsBackwardObj = DirectTipUp;
                    tipsBackwardOffset = Vector3.up * 50;
                    tipsForwardOffset = Vector3.down * 50;
                }

                ArrayList moveableCrateList;
                if (RayHitChecker.PlayerCanPushCrate(e.playerForward, obj.transform, out moveableCrateList))
                {
                    tipsForwardObj.transform.position = wordPos + tipsForwardOffset;
                    iTweenExtensions.FadeTo(tipsForwardObj, 1f, 0.5f, 0f);
                    iTweenExtensions.ScaleTo(tipsForwardObj, Vector3.one, 0.5f, 0f);
                }
                if (RayHitChecker.PlayerCanPullCrate(e.playerHoldPos, e.playerForward, obj.transform))
                {
                    tipsBackwardObj.transform.position = wordPos + tipsBackwardOffset;
                    iTweenExtensions.FadeTo(tipsBackwardObj, 1f, 0.5f, 0f);
                    iTweenExtensions.ScaleTo(tipsBackwardObj, Vector3.one, 0.5f, 0f);
                }
            }
        }
        else
        {
            // When climbing, only left and right arrows are shown, one for each side the player
            // can climb out toward.
            bool leftCan = RayHitChecker.PlayerCanClimbOut(sender.transform, Vector3.left);
            bool rightCan = RayHitChecker.PlayerCanClimbOut(sender.transform, Vector3.right);

            if (leftCan)
            {
                Vector3 offset = Vector3.left * 50;
                DirectTipLeft.transform.position = wordPos + offset;
                iTweenExtensions.FadeTo(DirectTipLeft, 1f, 0.5f, 0f);
                iTweenExtensions.ScaleTo(DirectTipLeft, Vector3.one, 0.5f, 0f);
            }
            if (rightCan)
            {
                Vector3 offset = Vector3.right * 50;
                DirectTipRight.transform.position = wordPos + offset;
                iTweenExtensions.FadeTo(DirectTipRight, 1f, 0.5f, 0f);
                iTweenExtensions.ScaleTo(DirectTipRight, Vector3.one, 0.5f, 0f);
            }
        }
    }

    void OnPlayerHoldCrateEnd(GameObject sender, object arg)
    {
        this.ShowDirectTips(false);
    }

    /// <summary>
    /// Shows one bobbing arrow for an automatic crate move. arg must be a boxed Vector3. World
    /// forward maps to the screen Up arrow and back to Down; any other direction shows nothing.
    /// </summary>
    void OnPlayerAutoMoveCrate(GameObject sender, object arg)
    {
        Vector3 dir = (Vector3)arg;

        GameObject tipsObj = null;
        Vector3 offset = Vector3.zero;

        if (dir == Vector3.left)
        {
            tipsObj = AutoMoveTipLeft;
            offset = Vector3.left;
        }
        else if (dir == Vector3.right)
        {
            tipsObj = AutoMoveTipRight;
            offset = Vector3.right;
        }
        else if (dir == Vector3.forward)
        {
            tipsObj = AutoMoveTipUp;
            offset = Vector3.up;
        }
        else if (dir == Vector3.back)
        {
            tipsObj = AutoMoveTipDown;
            offset = Vector3.down;
        }
        else
        {
            tipsObj = null;
        }

        if (tipsObj != null)
        {
            Vector3 wordPos = sender.transform.position;
            Vector3 screenPoint = Camera.main.WorldToViewportPoint(wordPos);
            wordPos = GUICamera.ViewportToWorldPoint(screenPoint);

            // Earlier tweens are stopped first so a repeated event restarts the bob from the new
            // position. The arrow then ping-pongs 20 units along the direction, taking 0.25 s each
            // way.
            iTween.Stop(tipsObj);
            tipsObj.transform.position = wordPos;

            iTweenExtensions.FadeTo(tipsObj, 1f, 0.5f, 0f);
            iTweenExtensions.ScaleTo(tipsObj, Vector3.one, 0.5f, 0f);
            iTweenExtensions.MoveTo(tipsObj, tipsObj.transform.position + (offset * 20), 0.25f, 0f, EaseType.linear, LoopType.pingPong);
        }
    }

    void OnPlayerAutoMoveCrateEnd(GameObject sender, object arg)
    {
        this.ShowAutoMoveTips(false);
    }

    void OnSelectUndo()
    {
        m_selection = ESelection.Undo;
        ChangeControls();
    }

    /// <summary>
    /// The early return stops a second pause from toggling the menu closed. Order: ChangeControls
    /// opens the menu and pauses GoalController, then the HUD hides, the menu buttons unlock and
    /// OnUserPaused is raised.
    /// </summary>
    void OnSelectPause()
    {
        if (m_isPaused)
        {
            return;
        }

        m_selection = ESelection.ShowMenu;
        ChangeControls();
        this.ShowInPlayUIAni(false);
        this.EnablePauseMenuButtons(true);


        EventManager.instance.TriggerEvent(EEvents.OnUserPaused, this.gameObject, null);
    }

    void OnSelectRestart()
    {
        m_selection = ESelection.Restart;
        ChangeControls();
        this.EnablePauseMenuButtons(false);
    }

    /// <summary>
    /// Continue toggles m_isPaused without checking it first, so it closes the menu only when the
    /// game is paused. It then shows the HUD, locks the menu buttons and raises OnUserResumed.
    /// </summary>
    void OnSelectResume()
    {
        m_selection = ESelection.Continue;
        ChangeControls();
        this.ShowInPlayUIAni(true);


        EnablePauseMenuButtons(false);
        EventManager.instance.TriggerEvent(EEvents.OnUserResumed, this.gameObject, null);
    }

    void OnSelectBackToMenu()
    {
        m_selection = ESelection.SwitchToLevelSel;
        ChangeControls();
    }

    /// <summary>
    /// GoalController's paused state is the guard: help does nothing if the goal is already paused,
    /// and its end does nothing unless it is paused.
    /// </summary>
    void OnDirectorHelpStart(GameObject sender, object arg)
    {
        if (GoalController.instance.IsPaused())
        {
            return;
        }

        ShowInPlayUIAni(false);
        GoalController.instance.Pause();
    }

    void OnDirectorHelpEnd(GameObject sender, object arg)
    {
        if (!GoalController.instance.IsPaused())
        {
            return;
        }

        ShowInPlayUIAni(true);
        GoalController.instance.Resume();
    }

    /// <summary>
    /// Handles the defeat menu's checkpoint choice. The buttons are locked first so the choice runs
    /// once. Running out of time or power restarts the level. Otherwise, if undo history exists,
    /// one undo step brings the player back alive. With no history, the level restarts.
    /// </summary>
    void OnSelectCheckPoint()
    {
        this.EnableDefeatMenuButtons(false);

        //if player game is over, don't load back to check point function
        if ((InGameData.instance.playMode & EPlayMode.CountDown) != 0 && InGameData.instance.IsOutOfTime())
        {
            m_selection = ESelection.Restart;
            ChangeControls();
            return;
        }

        if ((InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0 && InGameData.instance.IsOutOfPower())
        {
            m_selection = ESelection.Restart;
            ChangeControls();
            return;
        }

        if (LevelManager.GetInstance().UndoSize() > 0)
        {
            // Before the undo, the state of a finished run is reverted: camera follow on, player
            // detached from any parent, player input on and the defeat menu hidden.
            Camera cam = LevelManager.GetInstance().mainCamera;

            SmoothFollow follow = null;

            if (cam)
            {
                follow = cam.GetComponent<SmoothFollow>();
            }

            if (follow)
            {
                follow.EndbleFollow = true;
            }

            GameObject obj = LevelManager.GetInstance().player;

            if (obj.transform.parent != null)
            {
                obj.transform.parent = null;
            }
            PlayerController pc = obj.GetComponent<PlayerController>();
            pc.EnableInput = true;

            DefeatMenu.ShowMenu(false);

            UndoManager.instance.Enable = true;
            UndoManager.instance.DoUndo();

            InGameData.instance.isDead = false;

            EnableInGameButtons(true);

            EventManager.instance.TriggerEvent(EEvents.OnPlayerBackToCheckPoint, this.gameObject, null);
        }
        else
        {
            m_selection = ESelection.Restart;
            ChangeControls();
        }
    }

    /// <summary>
    /// Sets UI_All_Pos to 2 for diary levels and 1 otherwise, then fades to level select. It passes
    /// true as the last argument, where ChangeControls passes false.
    /// </summary>
    void OnSelectQuit()
    {
        if (UserData.g_isDiaryLevel)
        {
            UserData.UI_All_Pos = 2;
        }
        else
        {
            UserData.UI_All_Pos = 1;
        }

        LevelLoadingManager.FadeAndLoadLevel(UserData.LevelSelScene, Color.black, 1f, true);
        this.EnablePauseMenuButtons(false);
        this.EnableDefeatMenuButtons(false);
    }

    /// <summary>
    /// Plays the hide or show event on each HUD object. Null entries and objects without the named
    /// event are skipped.
    /// </summary>
    void HideInGameGUI(bool hide)
    {
        if (hide)
        {
            foreach (GameObject obj in InGameGUIObject)
            {
                if (obj)
                {
                    iTweenEvent evt = iTweenEvent.GetEvent(obj, "InGameGUIHide");
                    if (evt)
                    {
                        evt.Play();
                    }
                }
            }
        }
        else
        {
            foreach (GameObject obj in InGameGUIObject)
            {
                if (obj)
                {
                    iTweenEvent evt = iTweenEvent.GetEvent(obj, "InGameGUIShow");
                    if (evt)
                    {
                        evt.Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the HUD as visible once the show has finished.
    /// </summary>
    void ShowInGameGUIEnd()
    {
        m_isVisable = true;
    }

    /// <summary>
    /// Plays each object's Twinkle event. Stopping halts the tweens, including children, and snaps
    /// the colour back to white in 0.01 s.
    /// </summary>
    public void StartTwinkle(bool twinkle)
    {
        if (twinkle)
        {
            foreach (GameObject obj in TwinkleObjects)
            {
                iTweenEvent evt = iTweenEvent.GetEvent(obj, "Twinkle");
                if (evt)
                {
                    evt.Play();
                }
            }
        }
        else
        {
            foreach (GameObject obj in TwinkleObjects)
            {
                iTween.Stop(obj, true);
                iTween.ColorTo(obj, Color.white, 0.01f);
            }
        }
    }

    //FEVER Time on Timer
    public void StartFreeze(bool freeze)
    {
        // Looked up by scene path on every call. Unfreezing stops all tweens on the timer and its
        // children.
        GameObject obj = GameObject.Find("/Ingame/inGame/Timer");

        if (freeze)
        {
            if (obj != null)
            {
                iTweenEvent evt = iTweenEvent.GetEvent(obj, "TimerJump");
                if (evt != null)
                {
                    evt.Play();
                }
            }
        }
        else
        {
            iTween.Stop(obj, true);
        }
    }


    /// <summary>
    /// Sends bonus sprites from the collected bonus to the bonus counter. arg must be a boxed int.
    /// B1 sends 1 sprite, B2 sends 2 and B6 sends 4; any other type does nothing here.
    /// </summary>
    void OnPlayerCollideBonus(GameObject sender, object arg)
    {
        BonusType type = (BonusType)(int)arg;
        if (type == BonusType.B1 || type == BonusType.B2 || type == BonusType.B6)
        {
            GameObject obj = sender;

            int count = 1;
            float dirX = -0.2f, dirY = 0.2f;

            switch (type)
            {
                case BonusType.B1:
                    count = 1;
                    break;
                case BonusType.B2:
                    count = 2;
                    break;
                case BonusType.B6:
                    count = 4;
                    break;
            }

            // Each sprite starts 0.2 s after the previous one: delays are 0.01, 0.21, 0.41 and
            // 0.61 for four sprites.
            float delay = 0.01f;

            for (int i = 0; i < count; i++)
            {

                GameObject bsObj = (GameObject)Instantiate(BonusScoreSprite);
                PackedSprite bs = bsObj.GetComponent<PackedSprite>();

                // Starts fully transparent, then fades in over 0.1 s once its delay has passed.
                Color c = bs.color;
                c.a = 0f;
                bs.color = c;

                Vector3[] path = new Vector3[3];

                Vector3 bonusPos = obj.transform.position;
                Vector3 p = Camera.main.WorldToViewportPoint(bonusPos);

                // The viewport point is clamped to 0 to 1 so a bonus off screen launches from the
                // nearest screen edge.
                if (p.x > 1f)
                {
                    p.x = 1f;
                }
                else if (p.x < 0f)
                {
                    p.x = 0f;
                }

                if (p.y > 1f)
                {
                    p.y = 1f;
                }
                else if (p.y < 0f)
                {
                    p.y = 0f;
                }

                bonusPos = GUICamera.ViewportToWorldPoint(p);



                Vector3 bonusBarPos = mBonusText.transform.position;
                // Measured before z is zeroed, so any depth difference also enlarges the arc.
                float dx = Vector3.Distance(bonusPos, bonusBarPos);

                bonusPos.z = 0f;
                bonusBarPos.z = 0f;

                bsObj.transform.position = bonusPos;
                path[0] = bonusPos;
                // The middle point lifts the curve by 0.2 × distance and bends it sideways. dirX
                // alternates between -0.2 and 0.2 from one sprite to the next, so the paths fan
                // out left and right.
                path[1] = bonusPos + new Vector3(dx * dirX, dx * dirY, 0f);
                path[2] = bonusBarPos;

                iTweenExtensions.FadeTo(bsObj, 1f, 0.1f, delay);
                iTween.MoveTo(bsObj, iTween.Hash("path", path, "time", BonusScoreMoveTime, "delay", delay));
                iTweenExtensions.FadeTo(bsObj, 0f, BonusScoreMoveTime, 0f);

                // Only the last sprite's completion clears isPlayingBonusAni. The others only
                // destroy themselves.
                if (i == count - 1)
                {
                    iTween.ShakeRotation(bsObj, iTween.Hash("amount", new Vector3(0f, 0f, 360f),
                                                           "time", BonusScoreMoveTime, "delay", delay,
                                                           "oncomplete", "OnLastScoreSpriteMoveEnd",
                                                           "oncompletetarget", this.gameObject,
                                                           "oncompleteparams", bsObj));
                }
                else
                {
                    iTween.ShakeRotation(bsObj, iTween.Hash("amount", new Vector3(0f, 0f, 360f),
                                                           "time", BonusScoreMoveTime, "delay", delay,
                                                           "oncomplete", "OnScoreSpriteMoveEnd",
                                                           "oncompletetarget", this.gameObject,
                                                           "oncompleteparams", bsObj));
                }

                // Shrinks to half size over the move time, starting 0.5 s in.
                iTweenExtensions.ScaleTo(bsObj, new Vector3(0.5f, 0.5f, 0.5f), BonusScoreMoveTime, 0.5f);

                if (i % 2 == 0)
                {
                    dirX = 0.2f;
                }
                else
                {
                    dirX = -0.2f;
                }

                delay += 0.2f;
            }

            // Compared after the collision, so the sound plays when this bonus brings the count to
            // its maximum.
            if (InGameData.instance.bonusCount == InGameData.instance.bonusMax)
            {
                SoundManager.instance.PlayBonusMax();
            }

            isPlayingBonusAni = true;
        }
    }

    /// <summary>
    /// Destroys a finished bonus sprite passed back by its tween.
    /// </summary>
    void OnScoreSpriteMoveEnd(Object arg)
    {
        GameObject go = (GameObject)arg;
        DestroyObject(go);
    }

    /// <summary>
    /// The last sprite's end also reopens the bonus block in Update, which redraws the count.
    /// </summary>
    void OnLastScoreSpriteMoveEnd(Object arg)
    {
        isPlayingBonusAni = false;

        GameObject go = (GameObject)arg;
        DestroyObject(go);
    }

    /// <summary>
    /// Marks the opening show as handled so Update does not open the help, and hides the HUD during
    /// the show.
    /// </summary>
    void OnOpenShowBegin(GameObject sender, object arg)
    {
        isOpenShow = true;
        ShowInPlayUIAni(false);
    }

    /// <summary>
    /// Opens the help and brings the HUD back when the opening show ends.
    /// </summary>
    void OnOpenShowEnd(GameObject sender, object arg)
    {
        HelpCrl.Show();
        ShowInPlayUIAni(true);
    }

    /// <summary>
    /// Player input is turned off while the help GUI shows and back on when it hides.
    /// </summary>
    void OnHelpGUIShow()
    {
        LevelManager.GetInstance().PlayerCrl.EnableInput = false;
    }

    void OnHelpGUIHide()
    {
        LevelManager.GetInstance().PlayerCrl.EnableInput = true;
    }

    /// <summary>
    /// Plays every tween event on the no-power tip object when a move is tried without power.
    /// </summary>
    void OnPlayNoPowerMoveCrate(GameObject sender, object arg)
    {
        iTweenEvent.PlayAllEvents(mNoPowerTips, true);
    }

    /// <summary>
    /// While a progress jump runs, SetProcessBar and ShowInPlayUIAni ignore calls.
    /// </summary>
    void ProcessJumpStart()
    {
        isProcessBarJumpFinished = false;
    }

    void ProcessJumpEnd()
    {
        isProcessBarJumpFinished = true;
    }

    void ScoreJumpEnd()
    {
        isScoreJumpFinished = true;
    }

    void StepJumpEnd()
    {
        isStepJumpFinished = true;
    }

    void BonusJumpEnd()
    {
        isBonusJumpFinished = true;
    }

    /// <summary>
    /// Allows deadline warnings again and lets Escape close the now fully open pause menu.
    /// </summary>
    void PauseMenuShowEnd()
    {
        isPauseMenuShowFinished = true;
        isShowPauseMenuFinish = true;
    }

    /// <summary>
    /// Decides whether Escape and app backgrounding open the pause menu.
    /// </summary>
    void ShowPauseButton()
    {
        isShowPauseBtn = true;
    }

    void HidePauseButton()
    {
        isShowPauseBtn = false;
    }

}
