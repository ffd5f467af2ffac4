/*
 * Keeps an in-game tips log and its show and hide buttons in step with game events. Each tip that
 * begins adds an entry to the scroll list. The show button comes back at alpha 0.68 only if the
 * game is not paused, won or lost. Opening and closing the log play iTweenEvents on the frame and
 * raise the director-help start and end events, and isShowTips follows the end of those
 * animations.
 */
using UnityEngine;

public class GameTipsController : MonoBehaviour {
	public static bool isShowTips = false;
	
	public UIScrollList TipsScrolList;
	public GameObject TipsFrameObj;
	public UIButton ShowButton;
	public UIButton HideButton;
	
	public GameObject TipsItemPrefab;
	
	public PlayDirector PlayDirectorController;
	
	/// <summary>
	/// Whether the log was opened, so HideTipsLog plays the hide animation only when needed.
	/// </summary>
	private bool mIsShow = false;
	
	// Use this for initialization
	void Start ()
	{
		// Subscriptions are set up here and never removed in this class.
		EventManager.instance.OnShowTipsBegin += OnShowTipsBegin;
		EventManager.instance.OnShowTipsEnd += OnShowTipsEnd;
		EventManager.instance.OnPlayerVictory += OnPlayerVictory;
		EventManager.instance.OnPlayerDefeat += OnPlayerDefeat;
		EventManager.instance.OnUserPaused += OnUserPaused;
		EventManager.instance.OnUserResumed += OnUserResumed;
		EventManager.instance.OnPlayerBackToCheckPoint += OnPlayerBackToCheckPoint;
		
		// Both buttons start disabled; OnShowTipsEnd or a checkpoint return enables the show
		// button.
		ShowButton.controlIsEnabled = false;
		HideButton.controlIsEnabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void HideTipsLog()
	{
		// Stopping the button tweens first also cancels any delayed fade-in started by
		// OnUserResumed or OnCloseTipsAniEnd, so its OnShowButtonFadeInEnd callback cannot
		// re-enable the buttons.
		iTween.Stop(ShowButton.gameObject);
		iTween.Stop(HideButton.gameObject);
		
		ShowButton.controlIsEnabled = false;
		HideButton.controlIsEnabled = false;
		
		iTween.FadeTo(HideButton.gameObject, 0, 0.2f);
		iTween.FadeTo(ShowButton.gameObject, 0, 0.2f);
		
		if (mIsShow)
		{
			iTweenEvent evt = iTweenEvent.GetEvent(TipsFrameObj, "TipsLogHide");
			evt.Play();
			mIsShow = false;
		}
	}
	void OnShowTipsBegin(GameObject sender, object arg)
	{
		// Each tip adds a new list entry holding the tip text, with the title in the item's
		// "TitleText" element. The show button is hidden while the tip plays.
		ShowTipsEventArg etArg = arg as ShowTipsEventArg;
		UIListItemContainer item = (UIListItemContainer)TipsScrolList.CreateItem(TipsItemPrefab);
		item.Text = etArg.tipsText;
		SpriteText titleText = item.GetTextElement("TitleText");
		titleText.Text = etArg.title;
		
		ShowButton.controlIsEnabled = false;
		iTween.FadeTo(ShowButton.gameObject, 0, 0.2f);
	}
	
	void OnShowTipsEnd(GameObject sender, object arg)
	{
		// The button returns only when the game is not paused, won or lost. The same three checks
		// guard every place where the show button is re-enabled after a delay.
		if (!GoalController.instance.IsPaused() &&
			!InGameData.instance.isVictory &&
			!InGameData.instance.isDead)
		{
			iTween.FadeTo(ShowButton.gameObject, 0.68f, 0.2f);
			ShowButton.controlIsEnabled = true;
		}
	}
	
	void OnPlayerVictory(GameObject sender, object arg)
	{
		HideTipsLog();
	}
	void OnUserPaused(GameObject sender, object arg)
	{
		HideTipsLog();
	}
	void OnUserResumed(GameObject sender, object arg)
	{
		iTween.FadeTo(HideButton.gameObject, 0, 0.2f);
		// The fade-in waits 1.5 s. OnShowButtonFadeInEnd checks the game state again at that
		// point, because the game may have changed during the delay.
		iTween.FadeTo(ShowButton.gameObject, iTween.Hash(	"time", 0.2f,
															"alpha", 0.68f,
															"delay", 1.5f,
															"oncomplete", "OnShowButtonFadeInEnd",
															"oncompletetarget", gameObject));
	}
	void OnShowButtonFadeInEnd()
	{
		if (!GoalController.instance.IsPaused() &&
			!InGameData.instance.isVictory &&
			!InGameData.instance.isDead)
		{
			ShowButton.controlIsEnabled = true;
			HideButton.controlIsEnabled = false;
		}
	}
	void OnPlayerDefeat(GameObject sender, object arg)
	{
		HideTipsLog();
	}
	void OnPlayerBackToCheckPoint(GameObject sender, object arg)
	{
		ShowButton.controlIsEnabled = true;
		HideButton.controlIsEnabled = true;
		
		iTween.FadeTo(HideButton.gameObject, 0, 0.2f);
		iTween.FadeTo(ShowButton.gameObject, 0.68f, 0.2f);
	}
	
	public void OpenTipsLog()
	{
		// Opening is ignored unless PlayMenuController.isShowPauseBtn is set. mIsShow is only set
		// when the log really opens.
		if (PlayMenuController.isShowPauseBtn)
		{
			iTweenEvent evt = iTweenEvent.GetEvent(TipsFrameObj, "TipsLogShow");
			evt.Play();
			
			PlayDirectorController.HideTopTips();
			
			iTween.FadeTo(HideButton.gameObject, 1, 0.2f);
			iTween.FadeTo(ShowButton.gameObject, 0, 0.2f);
			
			ShowButton.controlIsEnabled = false;
			HideButton.controlIsEnabled = true;
			EventManager.instance.TriggerEvent(EEvents.OnDirectorHelpStart, gameObject, null);
			
			mIsShow = true;
		}
	}
	
	public void CloseTipsLog()
	{
		iTweenEvent evt = iTweenEvent.GetEvent(TipsFrameObj, "TipsLogHide");
		evt.Play();
		
		EventManager.instance.TriggerEvent(EEvents.OnDirectorHelpEnd, gameObject, null);
		
		mIsShow = false;
	}
	
	/// <summary>
	/// Resets the buttons after the close animation. isShowTips becomes false here and true only in
	/// OnOpenTipsAniEnd.
	/// </summary>
	void OnCloseTipsAniEnd()
	{
		iTween.FadeTo(HideButton.gameObject, 0, 0.2f);
		HideButton.controlIsEnabled = false;
		
		if (!GoalController.instance.IsPaused() &&
			!InGameData.instance.isVictory &&
			!InGameData.instance.isDead)
		{
			iTween.FadeTo(ShowButton.gameObject, iTween.Hash(	"time", 0.2f,
																"alpha", 0.68f,
																"delay", 1.5f,
																"oncomplete", "OnShowButtonFadeInEnd",
																"oncompletetarget", gameObject));
		}
		
		isShowTips = false;
	}
	
	void OnOpenTipsAniEnd()
	{
		isShowTips = true;
	}
}
