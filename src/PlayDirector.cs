/*
 * Drives scripted help during play: a timed tip banner, pointing fingers over crates for a tap or
 * a slide in one of four directions, crate flares, and creating or removing crates. Awake
 * subscribes the handlers to EventManager. The player's click and slide events hide the matching
 * finger, and pause, defeat or victory close the banner. Update counts the banner timer down.
 * Finger objects are made on first use and then reused, and curSelCrate records the crate the last
 * finger was placed on.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PlayDirector : MonoBehaviour {

    public GameObject TopTipsBGNew;
    public SpriteText TopTipsText;
    public SpriteText TopTipsTitle;
    public Font GUIFont;

    public GameObject clickHelpFinger;
    public GameObject clickLeftHelpFinger;
    public GameObject clickRightHelpFinger;
    public GameObject clickUpHelpFinger;
    public GameObject clickDownHelpFinger;

    /// <summary>
    /// Instances made from the finger prefabs above by ShowFinger on first use and kept for later
    /// calls; null until then.
    /// </summary>
    private DirectorFinger clickHelpFingerObj = null;
    private DirectorFinger clickLeftHelpFingerObj = null;
    private DirectorFinger clickRightHelpFingerObj = null;
    private DirectorFinger clickUpHelpFingerObj = null;
    private DirectorFinger clickDownHelpFingerObj = null;
    /// <summary>
    /// Each flag is set when its finger is shown and cleared when a matching player event hides it;
    /// ClearHelpFinger hides only fingers whose flag is set.
    /// </summary>
    private bool isHelpFingerShow = false;
    private bool isLeftHelpFingerShow = false;
    private bool isRightHelpFingerShow = false;
    private bool isUpHelpFingerShow = false;
    private bool isDownHelpFingerShow = false;

    /// <summary>
    /// Seconds left before the banner slides away; 0 means no timed tip, which tells ShowTopTips to
    /// play the slide-in.
    /// </summary>
    private float mTopTipsShowTime = 0.0f;

    /// <summary>
    /// Crate under the most recent finger; player events hide a finger only when they name this
    /// crate.
    /// </summary>
    private Transform curSelCrate = null;

    void Awake()
    {
        EventManager.instance.OnPlayerClickCrate += this.OnPlayerClickCrate;
        EventManager.instance.OnPlayerClickAndSlideLeftCrate += this.OnPlayerClickAndSlideLeftCrate;
        EventManager.instance.OnPlayerClickAndSlideRightCrate += this.OnPlayerClickAndSlideRightCrate;
        EventManager.instance.OnPlayerClickAndSlideUpCrate += this.OnPlayerClickAndSlideUpCrate;
        EventManager.instance.OnPlayerClickAndSlideDownCrate += this.OnPlayerClickAndSlideDownCrate;

        EventManager.instance.OnGamePaused += this.OnGamePaused;
        EventManager.instance.OnPlayerDefeat += this.OnPlayerDefeat;
        EventManager.instance.OnPlayerVictory += this.OnPlayerVictory;
    }

	void Start () {
	}

    #region TipsShow
    /// <summary>
    /// isIn true plays the iTween event named "TopHelpOut" on TopTipsBGNew and false plays
    /// "TopHelpIn"; a missing event is skipped.
    /// </summary>
    private void StartTopTipsAni(bool isIn)
    {
        if (isIn)
        {
            iTweenEvent tweenEvent = iTweenEvent.GetEvent(TopTipsBGNew, "TopHelpOut");
            if (tweenEvent != null)
                tweenEvent.Play(); 
        }
        else
        {
            iTweenEvent tweenEvent = iTweenEvent.GetEvent(TopTipsBGNew, "TopHelpIn");
            if (tweenEvent != null)
                tweenEvent.Play(); 
        }
    }

    /// <summary>
    /// The slide-in plays only when no tip is counting down; otherwise the text is swapped and the
    /// timer restarts. Example: with 2 s left, a call with showTime 5 leaves the banner in place
    /// and sets the timer to 5. A showTime of 0 or less shows the banner with no countdown, so it
    /// stays until HideTopTips or a pause, defeat or victory.
    /// </summary>
    public void ShowTopTips(string title, string text, float showTime)
    {
        if (this.mTopTipsShowTime <= 0.0f)
        {
            StartTopTipsAni(true);
        }

        this.TopTipsText.Text = text;
        this.TopTipsTitle.Text = title;

        this.mTopTipsShowTime = showTime;

        ShowTipsEventArg arg = new ShowTipsEventArg();
        arg.title = title;
        arg.tipsText = text;
        EventManager.instance.TriggerEvent(EEvents.OnShowTipsBegin, this.gameObject, arg);
    }

    public void HideTopTips()
    {
        //按钮提示
        StartTopTipsAni(false);
        // Zeroing the timer keeps Update from playing the slide-out again and lets the next
        // ShowTopTips play the slide-in.
        this.mTopTipsShowTime = 0.0f;
    }


    private void OnHideTopTipsAniEnd()
    {
        EventManager.instance.TriggerEvent(EEvents.OnShowTipsEnd, this.gameObject, null);
    }
    #endregion

    #region FingersShow
    /// <summary>
    /// type picks the gesture: 0 tap, 1 left, 2 right, 3 up, 4 down. Shown fingers are hidden
    /// first. If no crate is at pos, a message is logged and curSelCrate is kept. A type outside 0
    /// to 4 still moves curSelCrate but shows nothing.
    /// </summary>
    public void ShowFinger(Vector3 pos, int type)
    {
        ClearHelpFinger();

        Transform crate = RayHitChecker.FindCrateByPos(pos);
        if (crate == null)
        {
            Debug.Log("ShowFinger But NotFind Crate On " + pos);
        }
        if (crate)
        {
            curSelCrate = crate;
            switch (type)
            {
                case 0:
                    // Each case instantiates its prefab once and reuses the DirectorFinger on
                    // later calls, then sets its flag and places it on the crate.
                    if (this.clickHelpFingerObj == null)
                        this.clickHelpFingerObj = ((GameObject)Instantiate(this.clickHelpFinger)).GetComponent<DirectorFinger>();
                    isHelpFingerShow = true;
                    this.clickHelpFingerObj.ShowOn(crate);
                    break;
                case 1:
                    if (this.clickLeftHelpFingerObj == null)
                        this.clickLeftHelpFingerObj = ((GameObject)Instantiate(this.clickLeftHelpFinger)).GetComponent<DirectorFinger>();
                    isLeftHelpFingerShow = true;
                    this.clickLeftHelpFingerObj.ShowOn(crate);
                    break;
                case 2:
                    if (this.clickRightHelpFingerObj == null)
                        this.clickRightHelpFingerObj = ((GameObject)Instantiate(this.clickRightHelpFinger)).GetComponent<DirectorFinger>();
                    isRightHelpFingerShow = true;
                    this.clickRightHelpFingerObj.ShowOn(crate);
                    break;
                case 3:
                    if (this.clickUpHelpFingerObj == null)
                        this.clickUpHelpFingerObj = ((GameObject)Instantiate(this.clickUpHelpFinger)).GetComponent<DirectorFinger>();
                    isUpHelpFingerShow = true;
                    this.clickUpHelpFingerObj.ShowOn(crate);
                    break;
                case 4:
                    if (this.clickDownHelpFingerObj == null)
                        this.clickDownHelpFingerObj = ((GameObject)Instantiate(this.clickDownHelpFinger)).GetComponent<DirectorFinger>();
                    isDownHelpFingerShow = true;
                    this.clickDownHelpFingerObj.ShowOn(crate);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Plays the flare for showTime seconds on the crate found at cratePos; no crate there means
    /// nothing happens.
    /// </summary>
    public void ShowCrateFlare(Vector3 cratePos, float showTime)
    {
        Transform crate = RayHitChecker.FindCrateByPos(cratePos);
        if(crate)
        {  
           CrateAnimation ani= crate.GetComponent<CrateAnimation>();
           ani.PlayFlare(showTime);
        }
    }
    #endregion

    #region DecImageAni
    private void StartDecImageAni(bool isIn)
    {
        if (isIn)
        {
            EventManager.instance.TriggerEvent(EEvents.OnDirectorHelpStart, this.gameObject, null);
        }
        else
        {
            EventManager.instance.TriggerEvent(EEvents.OnDirectorHelpEnd, this.gameObject, null);
        }
    }

    private void EnterDecImageAniEnd()
    {
    }

    private void ExitDecImageAniEnd()
    {
    }

    /// <summary>
    /// Raises OnDirectorHelpStart now and OnDirectorHelpEnd after time seconds of scaled time; if
    /// this object is disabled or destroyed first, the coroutine stops and the end event never
    /// fires.
    /// </summary>
    public void PauseGame(float time)
    {
        StartCoroutine(_PauseGame(time));
    }

    IEnumerator _PauseGame(float time)
    {
        EventManager.instance.TriggerEvent(EEvents.OnDirectorHelpStart, this.gameObject, null);
        yield return new WaitForSeconds(time);
        EventManager.instance.TriggerEvent(EEvents.OnDirectorHelpEnd, this.gameObject, null);
    }

    /// <summary>
    /// Raises OnDirectorHelpStart; OnSelectImage raises the matching end event.
    /// </summary>
    public void ShowImage(int index)
    {
        StartDecImageAni(true);
    }
    #endregion

    /// <summary>
    /// When the timer crosses zero, the slide-out plays once and the timer is clamped. Example:
    /// with 0.01 s left, a 0.02 s frame gives −0.01, which is reset to 0.
    /// </summary>
    public void Update()
    {
        if (mTopTipsShowTime > 0.0f)
        {
            this.mTopTipsShowTime -= Time.deltaTime;
            if (mTopTipsShowTime <= 0.0f)
            {
                StartTopTipsAni(false);

                this.mTopTipsShowTime = 0.0f;
            }
        }
    }

    private void OnSelectImage()
    {
        StartDecImageAni(false);
    }

    /// <summary>
    /// Loads a prefab from Resources under "Prefab/" plus crateName and places a copy at pos with
    /// no rotation; an unknown name logs a warning and creates nothing.
    /// </summary>
    public void CreateCrateTo(string crateName, Vector3 pos)
    {
        GameObject prefab = (GameObject)Resources.Load("Prefab/" + crateName, typeof(GameObject));
        if(prefab == null)
        {
            Debug.LogWarning("Not Find Frefab:" + crateName);
            return;
        }
        Instantiate(prefab, pos, Quaternion.identity);
    }

    /// <summary>
    /// Removal is left to the crate's CrateAnimation.OnDead; no crate at pos, or no such component,
    /// does nothing.
    /// </summary>
    public void DeleteCrateAt(Vector3 pos)
    {
        Transform crate = RayHitChecker.FindCrateByPos(pos);
        if(crate)
        {
            CrateAnimation ani = crate.GetComponent<CrateAnimation>();
            if(ani)
            {
                ani.OnDead();
            }
        }
    }

    /// <summary>
    /// arg is cast to GameObject, so the event must carry the crate. The finger is hidden only when
    /// that crate is curSelCrate and the finger exists; the four slide handlers below do the same
    /// for their direction.
    /// </summary>
    void OnPlayerClickCrate(GameObject sender, System.Object arg)
    {
        if (curSelCrate == ((GameObject)arg).transform && this.clickHelpFingerObj)
        {
            clickHelpFingerObj.Hide();
            isHelpFingerShow = false;
        }
    }
    void OnPlayerClickAndSlideLeftCrate(GameObject sender, System.Object arg)
    {
        if (curSelCrate == ((GameObject)arg).transform && this.clickLeftHelpFingerObj)
        {
            clickLeftHelpFingerObj.Hide();
            isLeftHelpFingerShow = false;
        }
    }
    void OnPlayerClickAndSlideRightCrate(GameObject sender, System.Object arg)
    {
        if (curSelCrate == ((GameObject)arg).transform && this.clickRightHelpFingerObj)
        {
            clickRightHelpFingerObj.Hide();
            isRightHelpFingerShow = false;
        }
    }
    void OnPlayerClickAndSlideUpCrate(GameObject sender, System.Object arg)
    {
        if (curSelCrate == ((GameObject)arg).transform && this.clickUpHelpFingerObj)
        {
            clickUpHelpFingerObj.Hide();
            isUpHelpFingerShow = false;
        }
    }
    void OnPlayerClickAndSlideDownCrate(GameObject sender, System.Object arg)
    {
        if (curSelCrate == ((GameObject)arg).transform && this.clickDownHelpFingerObj)
        {
            clickDownHelpFingerObj.Hide();
            isDownHelpFingerShow = false;
        }
    }

    void ClearHelpFinger()
    {
        if (isHelpFingerShow)
            this.clickHelpFingerObj.Hide();
        if (isLeftHelpFingerShow)
            this.clickLeftHelpFingerObj.Hide();
        if (isRightHelpFingerShow)
            this.clickRightHelpFingerObj.Hide();
        if (isUpHelpFingerShow)
            this.clickUpHelpFingerObj.Hide();
        if (isDownHelpFingerShow)
            this.clickDownHelpFingerObj.Hide();

    }

    /// <summary>
    /// Pause, defeat and victory each close the banner at once and zero its timer, so Update does
    /// not play the slide-out a second time.
    /// </summary>
    void OnGamePaused(GameObject sender, System.Object arg)
    {
        //按钮提示
        StartTopTipsAni(false);
        this.mTopTipsShowTime = 0.0f;
    }

    void OnPlayerDefeat(GameObject sender, System.Object arg)
    {
        //按钮提示
        StartTopTipsAni(false);
        this.mTopTipsShowTime = 0.0f;
    }

    void OnPlayerVictory(GameObject sender, System.Object arg)
    {
        //按钮提示
        StartTopTipsAni(false);
        this.mTopTipsShowTime = 0.0f;
    }
}
