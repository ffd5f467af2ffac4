/*
 * Runs a paged diary-selection screen: a scroll list of diary panels, each shown as locked, part
 * one only, or both parts, based on which texts DiaryManager returns for the "EN" language. Start
 * finds the arrow objects and sound objects, fills every panel once, and opens the page stored in
 * UserData.g_CurDiaryLevelIndex. After that, scroll callbacks, the left and right arrows and a
 * purchase refresh in Update all call UpdateDiaryContent for one page, which updates the shared
 * title, subtitle, stars, start button and page dots. Choosing a page stores that diary's level in
 * UserData and loads it.
 */
using UnityEngine;

public class DiarySelController : MonoBehaviour
{
	public UIScrollList DiaryScrollList;
	
	public GameObject[] DiaryPanels;
	
	public GameObject DiaryTitle;
	public GameObject DiarySubtitle;
	
	public PackedSprite[] PageDots;
	public PackedSprite[] LevelStars;
	
	public UIButton StartButton;
	
	public float DiaryFadeTime = 0.5f;
	
	public int InitDiaryIndex;
	
	public PackedSprite NewDiarySprite;
	
	public SpriteText DiaryCountText;
	
	private PackedSprite DiaryLock;
	private PackedSprite DiaryTextBG01;
	private PackedSprite DiaryTextBG02;

	private SpriteText DiaryText01;
	private SpriteText DiaryText02;
	private PackedSprite iconlock;
	private PackedSprite iconUnlock;
	
	/// <summary>
	/// True from the moment scrolling stops until the first drag event; DiaryScrollDelegate clears
	/// it so its fade-out runs once per drag, and ScrollStopedDelegate sets it again.
	/// </summary>
	private bool scrollstoped = true;
	private GameObject pageeffect;
	private GameObject diaryEffect;
	
	/// <summary>
	/// Page used by the arrow buttons. ScrollStopedDelegate sets it, and OnSelectLeftD and
	/// OnSelectRightD step it within 0..7.
	/// </summary>
	private int tempDiaryIndex;
	
	/// <summary>
	/// Arrow objects found by name in Start. UpdateDiaryContent switches them on and off for the
	/// first, middle and last pages.
	/// </summary>
	public static GameObject leftD = null;
	public static GameObject rightD;
	
	public GameObject[] unlockTxt;
	public GameObject[] lockTxt;
	
	/// <summary>
	/// Checked on each frame in Update. While the "isPurchased" pref is 1, setting it makes Update
	/// refresh all panels once and then clear it.
	/// </summary>
	public static bool isLoadAfterPurchase = false;
	
	private void EnableButtons(bool enable)
	{
		StartButton.controlIsEnabled = enable;	

	}
	
	// Called when the DiaryScrollList stops scrolling
	private void ScrollStopedDelegate(IUIObject obj)
	{
		
		// UpdateDiaryContent runs first because it reloads the cached sprites (DiaryTextBG02 among
		// them) for this page. PlayPart2AniOnce below relies on that cache.
		UIScrollList cur_scrollList = (UIScrollList)obj;
		UpdateDiaryContent(cur_scrollList.Page);
		
		// Fades in only the dot for the current page. PlayPart2AniOnce is called on every pass,
		// but it acts only while UserData.HasDiary is false for that page.
		for (int i = 0; i < PageDots.Length; i++) {
			if (i != cur_scrollList.Page) {
				PageDots[i].gameObject.FadeTo(0, DiaryFadeTime,0);
				PlayPart2AniOnce(cur_scrollList.Page);
			} else {
				PageDots[i].gameObject.FadeTo(1, DiaryFadeTime,0);
				PlayPart2AniOnce(cur_scrollList.Page);
			}
		}
		
		scrollstoped = true;
		tempDiaryIndex = cur_scrollList.Page;
	}
	
	// Called when user drags the DiaryScrollList
	private void DiaryScrollDelegate(ref POINTER_INFO ptr)
	{
		// Only a DRAG event that comes while scrolling is stopped hides the title, subtitle, stars
		// and start button. Later drags in the same gesture see scrollstoped false and do nothing.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && scrollstoped) {
			DiaryTitle.FadeTo(0,DiaryFadeTime,0);
			DiarySubtitle.FadeTo(0,DiaryFadeTime,0);
			
			foreach (PackedSprite packSprite in LevelStars) {
				packSprite.gameObject.FadeTo(0,DiaryFadeTime,0);
			}
			StartButton.controlIsEnabled = false;
			
			StartButton.Hide(true);
			
			// The dot of the page being left is hidden almost at once (0.01 s) instead of over
			// DiaryFadeTime.
			PageDots[DiaryScrollList.Page].gameObject.FadeTo(0,0.01f,0);
			
			if (pageeffect != null && pageeffect.audio != null) {
				pageeffect.audio.Play();
			}
			
			scrollstoped = false;
			
		}
		
	}
	
	private void SetCurrentPackedSprite(int index)
	{
		if (index < 0 || index > DiaryPanels.Length) {
			return;
		}
		
		GameObject diaryPanel = DiaryPanels[index];
		
		// Children are matched by GameObject name. A name found more than once leaves the last
		// match cached, and a missing name keeps the reference from the panel loaded before.
		PackedSprite[] packSprites = diaryPanel.GetComponentsInChildren<PackedSprite>();

		foreach (PackedSprite packSprite in packSprites) {
			if (packSprite.gameObject.name == "DiaryLock") {
				DiaryLock = packSprite;
			} else if (packSprite.gameObject.name == "DiaryTextBG01") {
				DiaryTextBG01 = packSprite;
				DiaryText01 = packSprite.gameObject.GetComponentInChildren<SpriteText>();
			} else if (packSprite.gameObject.name == "DiaryTextBG02") {
				DiaryTextBG02 = packSprite;

				DiaryText02 = packSprite.gameObject.GetComponentInChildren<SpriteText>();
			} else if (packSprite.gameObject.name == "iconlock") {
				iconlock = packSprite;
			}else if (packSprite.gameObject.name == "iconUnlock") {
				iconUnlock = packSprite;
			}
		}
	}	
	
	// Use this for initialization
	void Start ()
	{
		// Must run before any UpdateDiaryContent call, because that method writes leftD.active and
		// rightD.active.
		leftD = GameObject.Find("LeftD");
		rightD = GameObject.Find("RightD");
		leftD.active = false;
		
		DiaryScrollList.SetInputDelegate(DiaryScrollDelegate);
		DiaryScrollList.SetScrollStopedDelegate(ScrollStopedDelegate);
		
		pageeffect = GameObject.Find("/Sound/PageEffect");
		diaryEffect = GameObject.Find("/Sound/DiaryEffect");
		
		// For diaries whose part two exists and is already recorded by HasDiary, DiaryTextBG02 is
		// moved up 500 units at once. PlayPart2AniOnce never plays the reveal for those.
		for (int i = 0; i < DiaryPanels.Length; i++) {				
					
			SetCurrentPackedSprite(i);
			string diary2 = DiaryManager.GetInstance().GetDiaryPart2("EN", i);
			if (diary2 != null && UserData.HasDiary(i) == true) {
				DiaryTextBG02.gameObject.MoveBy(new Vector3(0f,500f,0f),0.01f,0);
			}
		}		
		
		bool newPanel = false;
		// newPanel ends up true if any single panel has an unplayed part one. Each call also
		// overwrites the shared title and stars, so the call for InitDiaryIndex below leaves the
		// starting page's content showing.
		for (int i = 0; i < DiaryPanels.Length; ++i) {
			newPanel |= UpdateDiaryContent(i);
		}
		
		InitDiaryIndex = UserData.g_CurDiaryLevelIndex;
		UpdateDiaryContent(InitDiaryIndex);
		
		DiaryScrollList.ScrollToPage(InitDiaryIndex);
		
		for (int i = 0; i < PageDots.Length; i++) {
			if (i != InitDiaryIndex) {
				PageDots[i].gameObject.FadeTo(0, 0.01f,0);
			} else {
				PageDots[i].gameObject.FadeTo(1, 0.01f,0);
			}
		}
		
		if (newPanel) {
			NewDiarySprite.Hide(false);
		} else {
			NewDiarySprite.Hide(true);
		}
		
		if (DiaryCountText) {
			DiaryCountText.Text = UserData.GetAllStarCount().ToString();
		}
	}
	
	void Update(){
		
		// The purchase refresh runs only when both the stored flag and the static request are set.
		// Clearing isLoadAfterPurchase first limits it to a single frame.
		if(PlayerPrefs.GetInt("isPurchased") == 1 && isLoadAfterPurchase){
			isLoadAfterPurchase = false;
			for (int i = 0; i < DiaryPanels.Length; i++) {				
				UpdateDiaryContent(i);
			}
			
			InitDiaryIndex = UserData.g_CurDiaryLevelIndex;
			UpdateDiaryContent(InitDiaryIndex);
			
			DiaryScrollList.ScrollToPage(InitDiaryIndex);
			
			for (int i = 0; i < PageDots.Length; i++) {
				if (i != InitDiaryIndex) {
					PageDots[i].gameObject.FadeTo(0, 0.01f,0);
				} else {
					PageDots[i].gameObject.FadeTo(1, 0.01f,0);
				}
			}
			
			
		}
		// Scroll input is set on every frame, so the list stays locked for as long as
		// MainMenuController.isReadyQuit holds.
		if(MainMenuController.isReadyQuit){
			DiaryScrollList.controlIsEnabled = false;
		}else{
			DiaryScrollList.controlIsEnabled = true;
		}
		
	}
	
	/// <summary>
	/// Returns true when the diary has a part one that UserData.HasPlayedDiary reports as not
	/// played. Any index outside DiaryPanels returns false and changes nothing.
	/// </summary>
	private bool UpdateDiaryContent(int index)
	{
		if (index < 0 || index >= DiaryPanels.Length) {
			return false;
		}
		
		SetCurrentPackedSprite(index);
		
		string diary1 = DiaryManager.GetInstance().GetDiaryPart1("EN", index);
		
		bool newPanel = false;

		if (diary1 != null) {
			newPanel = !UserData.HasPlayedDiary(index);
		}
	
		string diary2 = DiaryManager.GetInstance().GetDiaryPart2("EN", index);
		string title = DiaryManager.GetInstance().GetTitle("EN", index);
		string subTitle = DiaryManager.GetInstance().GetSubtitle("EN", index);
		
		//set title
		SpriteText titleSt = DiaryTitle.GetComponent<SpriteText>();
		if (titleSt != null) {
			titleSt.Text = title;
		}
		
		//set subtitle
		SpriteText subTitleSt = DiarySubtitle.GetComponent<SpriteText>();
		if (subTitleSt != null) {
			subTitleSt.Text = subTitle;
		}
		
		iTween.FadeTo(DiaryTitle, 1, DiaryFadeTime);
		iTween.FadeTo(DiarySubtitle,1 , DiaryFadeTime);

		// There are three states. No part one means locked. Part one without part two shows a
		// single text. Both parts show both texts and the earned stars.
		if (diary1 == null) {
			DiaryLock.gameObject.FadeTo(1, 0.01f,0);
			DiaryText01.gameObject.FadeTo(0, 0.01f,0);
			DiaryText02.gameObject.FadeTo(0, 0.01f,0);
			iconlock.gameObject.FadeTo(1,0.01f,0);
			iconUnlock.gameObject.FadeTo(0,0.01f,0);
			
			StartButton.controlIsEnabled = false;
			StartButton.Hide(true);
			foreach (PackedSprite packSprite in LevelStars) {
				packSprite.Hide(true);
			}
			
			// On a locked page, the "isPurchased" pref picks the text: unlockTxt when it is
			// nonzero, lockTxt when it is 0. Null entries in either array are skipped.
			if(PlayerPrefs.GetInt("isPurchased") == 0){
				if(unlockTxt[index]){
					unlockTxt[index].active = false;
				}
				if(lockTxt[index]){
					lockTxt[index].active = true;
				}
			}else{
				
				if(unlockTxt[index]){
					unlockTxt[index].active = true;
				}
				if(lockTxt[index]){
					lockTxt[index].active = false;
				}
				
			}
			
		} else if (diary1 != null && diary2 == null) {
			// In the part-one-only state all LevelStars stay hidden and both lock and unlock texts
			// are switched off.
			DiaryLock.gameObject.FadeTo(0,0.01f,0);			
			
			SpriteText subDiary = DiaryTextBG01.gameObject.GetComponentInChildren<SpriteText>();
			if(subDiary){
				subDiary.Text = diary1;	
			}
			
			DiaryText01.gameObject.FadeTo(1, 0.01f,0);
			DiaryText02.gameObject.FadeTo(0, 0.01f,0);
			iconlock.gameObject.FadeTo(0,0.01f,0);
			iconUnlock.gameObject.FadeTo(1,0.01f,0);
			StartButton.controlIsEnabled = true;
			
			StartButton.Hide(false);
			
			foreach (PackedSprite packSprite in LevelStars) {
				packSprite.Hide(true);
			}
			
			if(unlockTxt[index]){
				unlockTxt[index].active = false;
			}
			if(lockTxt[index]){
				lockTxt[index].active = false;
			}
		} else if (diary1 != null && diary2 != null) {
			DiaryLock.Hide(true);
			DiaryLock.gameObject.FadeTo(0,0.01f,0);
			
			SpriteText subDiary = DiaryTextBG01.gameObject.GetComponentInChildren<SpriteText>();
			if(subDiary){
				subDiary.Text = diary1;	
			}
				SpriteText subDiary2 = DiaryTextBG02.gameObject.GetComponentInChildren<SpriteText>();
			if(subDiary2){
				subDiary2.Text = diary2;
			}
			
			DiaryText01.gameObject.FadeTo(1, 0.01f,0);
			DiaryText02.gameObject.FadeTo(1, 0.01f,0);
			iconlock.gameObject.FadeTo(0,0.01f,0);
			iconUnlock.gameObject.FadeTo(1,0.01f,0);
			StartButton.controlIsEnabled = true;
			
			StartButton.Hide(false);
			
			// Shows the first GetDiaryStarCount(index) stars; a count of 2, for example, shows
			// LevelStars[0] and LevelStars[1] and fades them in.
			for (int i = UserData.GetDiaryStarCount(index), j = 0; j < i; ++j) {
				PackedSprite packSprite = LevelStars[j];
				packSprite.Hide(false);
				packSprite.gameObject.FadeTo(1,DiaryFadeTime,0);
			}
			
			if(unlockTxt[index]){
				unlockTxt[index].active = false;
			}
			if(lockTxt[index]){
				lockTxt[index].active = false;
			}
		}
		// Page 0 shows only the right arrow and page 7 only the left one. Pages 1 to 6 show both.
		if(index == 0){
			leftD.active = false;
			rightD.active = true;
		}else if(index > 0 && index < 7){
			leftD.active = true;
			rightD.active = true;	
		}else if(index == 7){
			leftD.active = true;
			rightD.active = false;	
		}
		
		return newPanel;
	}
	
	void OnPlayDiaryLevel(int index)
	{
		// StartButton is disabled before the level file and background are stored. The diary flag
		// and index are saved so the menu can reopen this page.
		EnableButtons(false);
		
		string levelFile = UserData.getCurDiaryLevelFile(index);
		string levelBG = UserData.getCurDiaryBG(index);
		
		UserData.setCurLevelFile(levelFile);
		UserData.setCurLevelBG(levelBG);
		
		UserData.g_isDiaryLevel = true;
		UserData.g_CurDiaryLevelIndex = index;
		UserData.SaveUserData();
			
		LevelLoadingManager.LoadInPlayLevel();
	}
	
	private void DiaryClicked()
	{
		// The level started is the page the scroll list currently shows.
		OnPlayDiaryLevel(DiaryScrollList.Page);
	}
	
	public void PlayPart2AniOnce(int index){

		string Diary2 = DiaryManager.GetInstance().GetDiaryPart2("EN", index);
		
		// Plays the part-two reveal on the cached DiaryTextBG02 and the diary sound, then records
		// the index with AddDiary and saves. Callers must load the page with
		// SetCurrentPackedSprite or UpdateDiaryContent first.
		if(Diary2 != null && UserData.HasDiary(index) == false){
			iTweenEvent.PlayAllEvents(DiaryTextBG02.gameObject, true);
			if(diaryEffect != null){
				AudioSource aud = diaryEffect.GetComponent<AudioSource>();
				if(aud != null){
					aud.Play();	
				}
			}
			
			UserData.AddDiary(index);
			UserData.SaveUserData();
		}
	}
	
	void OnSelectLeftD()
	{
		// Stops at page 0. Pressing left on the first page still refreshes and scrolls to page 0.
		if(tempDiaryIndex > 0){
			tempDiaryIndex--;
		}
		
		UpdateDiaryContent(tempDiaryIndex);
		DiaryScrollList.ScrollToPage(tempDiaryIndex);
		
		for (int i = 0; i < PageDots.Length; i++) {
			if (i != tempDiaryIndex) {
				PageDots[i].gameObject.FadeTo(0, DiaryFadeTime,0);
				PlayPart2AniOnce(tempDiaryIndex);
			} else {
				PageDots[i].gameObject.FadeTo(1, DiaryFadeTime,0);
				PlayPart2AniOnce(tempDiaryIndex);
			}
		}
	}
	
	void OnSelectRightD()
	{
		// Stops at page 7, which this class treats as the last page.
		if(tempDiaryIndex < 7){
			tempDiaryIndex++;
		}
		
		UpdateDiaryContent(tempDiaryIndex);
		DiaryScrollList.ScrollToPage(tempDiaryIndex);
		
		for (int i = 0; i < PageDots.Length; i++) {
			if (i != tempDiaryIndex) {
				PageDots[i].gameObject.FadeTo(0, DiaryFadeTime,0);
				PlayPart2AniOnce(tempDiaryIndex);
			} else {
				PageDots[i].gameObject.FadeTo(1, DiaryFadeTime,0);
				PlayPart2AniOnce(tempDiaryIndex);
			}
		}
	}
}
