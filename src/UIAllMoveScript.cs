/*
 * Slides a grid of menu screens around a center screen by playing named iTween events on this
 * object, with the visible screen tracked in the static _BlockX/_BlockY pair. Start restores the
 * saved screen from UserData.UI_All_Pos, and Update maps Escape to the move that steps back to
 * (0,0), or toggles the quit mask at the center. Each move hides the buttons and clears
 * isMovingComplete; enableButtonOnComplete re-shows them and is the one method here that sets it
 * true again, so Escape is ignored until it runs.
 */
using UnityEngine;

public class UIAllMoveScript : MonoBehaviour 
{
    /// <summary>
    /// Static, so all instances share them and they keep their values across loads until Start
    /// zeroes them; (0,0) is the center screen.
    /// </summary>
    public static int _BlockX, _BlockY;
	 

    private GameObject _object;
    private GameObject _windoweffectobj;

    private GameObject _diarycontroller;
    private GameObject _logo;
    private GameObject _mainbutton;
    private bool _MainButtonDropped;
	
	/// <summary>
	/// Gates Escape handling so a second move cannot start while a slide is still playing.
	/// </summary>
	private bool	isMovingComplete	=	true;
	
    public	GameObject[]	buttons;
	
	public Font font;
	public Font font_small;
	public Font font_large;  

	public GameObject mUIMask;
	private	GameObject _backC; //for c button
	private GameObject _backS; //for s button

    private void Start() 
	{
		
        _object = GameObject.Find("/Main Camera/UI-all/Credits/StaffList/StaffScrollList");
        _windoweffectobj = GameObject.Find("/Sound/WindowEffect");

        _logo = GameObject.Find("/Main Camera/UI-all/Logo");
        _mainbutton = GameObject.Find("/Main Camera/UI-all/MainBottom");
        _diarycontroller = GameObject.Find("Main Camera/UI-all/Diary/DiaryController");
		_backC = GameObject.Find ("BackC");
		_backS = GameObject.Find ("BackS");
	
        _BlockX = 0;
        _BlockY = 0;
        _MainButtonDropped = false;		

		// Value 1 shifts the object 1024 left and starts at _BlockX 1; value 2 shifts it 768 up
		// and starts at _BlockY -1; any other value stays at the center.
		if (UserData.UI_All_Pos==1)
		{
		 	transform.position -= new Vector3(1024,0,0); 
            _BlockX++;		      
		}
        else if (UserData.UI_All_Pos == 2)
        {
            transform.position += new Vector3(0,768,0);
			_BlockY--;
        }
		
		// These run after the position is restored, so the logo drop plays only when starting at
		// the center and the diary animation only when starting at (0,-1).
		CheckMenuCenter();		
        CheckDiaryListScroll();

        SocialNetworkManager.Init();

        SocialNetworkManager.PostTwitterMessage("EN", "testpost");
		
		showBackCS();		
    }

    private void UpdateAdLocation() 
	{
	}

    private void Update() 
	{
	     	if( Input.GetKeyUp(KeyCode.Escape) && isMovingComplete )
	        {
	            if (_BlockX == 0 && _BlockY == 0) //this is the special when back to the center menu
	            {
					// At the center Escape toggles the quit prompt unless a purchase state is set:
					// the first press passes isReadyQuit false, hiding the buttons and showing the
					// mask, and the next press reverses both.
					if (!MainMenuController.isPurchased && !MainMenuController.isReadyPurchase && !GoogleIABEventListener.isFailed && !GoogleIABEventListener.isRestored) {
						enableButtons(MainMenuController.isReadyQuit);
						MainMenuController.isReadyQuit = !MainMenuController.isReadyQuit;
						ShowScreenMask(MainMenuController.isReadyQuit);
					}
					StartCoroutine (LightsOutMode.wait());
	            }
	            // MoveRight to Center
	            else if (_BlockX == 1 && _BlockY == 0)
	            {
	                // Each off-center position calls the move that steps it back, e.g. _BlockX 1
	                // goes through MoveRight, which decrements it to 0.
	                MoveRight();
	            }
	            // MoveUp to Center
	            else if (_BlockX == 0 && _BlockY == 1)
	            {
	                MoveUp();
	            }
	            // MoveDown to Center
	            else if (_BlockX == 0 && _BlockY == -1)
	            {
	                MoveDown();
	            }
	            // Move Left to Center
	            else if (_BlockX == -1 && _BlockY == 0)
	            {
	                MoveLeft();
	            }
				
				StartCoroutine(LightsOutMode.wait());
	        }
    }

    private void OnGUI() 
	{		
		float screenHeight = Screen.height;
		
		// Height 600 or less uses font_small, up to 1000 uses font, above that font_large, so a
		// 768-pixel screen gets font; with font unassigned every GUI call logs and the skin font
		// is left as it was.
		if(!font){
			Debug.Log("No font found, assign one in the inspector.");			
		}else if( screenHeight <= 600 ){
			
			GUI.skin.font = font_small;
			
		}else if( screenHeight > 600 && screenHeight <= 1000 ){
			
			GUI.skin.font = font;
			
		}else{
			
			GUI.skin.font = font_large;
			
		}
		
        // Drawn at 87% of the width and 90% of the height, so only the center screen shows the
        // label.
        if (_BlockX == 0 && _BlockY == 0)
        {
			float width = Screen.width * 0.3f;
			float height = Screen.height * 0.3f;

            GUI.Label(new Rect(Screen.width*0.87f, Screen.height*0.9f, width, height), "GP.1.0.5.(1)"); //version show only on center					
        }
    }

    private void PlayWindowEffect()
    {
        if (_windoweffectobj != null)
            if (_windoweffectobj.audio != null)
                _windoweffectobj.audio.Play();
    }
	

    private void CheckMenuCenter()
    {
        if (_BlockX == 0 && _BlockY == 0)
        {
            // _MainButtonDropped is never reset, so the logo and main-button drop play once per
            // component lifetime, the first time the center is reached.
            if (!_MainButtonDropped)
            {
                if (_logo != null)
                    iTweenEvent.PlayAllEvents(_logo, false);

                if (_mainbutton != null)
                    iTweenEvent.PlayAllEvents(_mainbutton, false);

                _MainButtonDropped = true;
            }
        }
    }

    private void CheckStaffListScroll()
    {
        if (_object == null)
            return;

        UIScrollList  _scrolllist = _object.GetComponent<UIScrollList>();
        if (_scrolllist == null)
            return;

        // Auto-scroll is on only at (-1,0), and reaching it rewinds the list to the top first; any
        // other screen turns it off.
        if (_BlockX == -1 && _BlockY == 0)
        {
            _scrolllist.ScrollListTo(0);
            _scrolllist._AutoScrollEnable = true;
        }
        else
        {
            _scrolllist._AutoScrollEnable = false;
        }
    }

    private void CheckDiaryListScroll()
    {
        if (_diarycontroller == null)
            return;


        if (_BlockX == 0 && _BlockY == -1)
        {
            DiarySelController selscript = _diarycontroller.GetComponent<DiarySelController>();
            if(selscript != null)
                selscript.PlayPart2AniOnce(UserData.g_CurDiaryLevelIndex);
        }
    }

    private void MoveRight()
    {		
		isMovingComplete	=	false;
        // Without a MoveRight event only isMovingComplete changes, so Escape stays ignored until
        // enableButtonOnComplete runs.
        iTweenEvent ev = iTweenEvent.GetEvent(gameObject, "MoveRight");
        if (ev)
        {
			enableButtons( false );
            ev.Play();
            // The coordinates change as soon as the tween starts, so the checks below already see
            // the destination screen.
            _BlockX--;
            PlayWindowEffect();
            CheckStaffListScroll();
            CheckMenuCenter();
            UpdateAdLocation();
        }	
    }
	
    private void MoveLeft()
    {
        if (_BlockX == 0 && _BlockY == 0) //Move Center to Left
        {
            // GetInt returns 0 for a missing key, so on a first run the level selector starts
            // directly and no slide happens.
            if (PlayerPrefs.GetInt("firstPlay") == 0)
            {
                //first play logic
                GameObject sscontroller = GameObject.Find("LevelSelController");
                LevelSelController lsscript = sscontroller.GetComponent<LevelSelController>();
                lsscript.OnSelectStart();
            }
            else
            {
				isMovingComplete	=	false;
                iTweenEvent ev = iTweenEvent.GetEvent(gameObject, "MoveLeft");
                if (ev)
                {
					enableButtons( false );
                    ev.Play();
                    _BlockX++;
                    PlayWindowEffect();
                    CheckStaffListScroll();
                    CheckMenuCenter();
                    UpdateAdLocation();
                }
            }
        }
        else if (_BlockX == -1 && _BlockY == 0) //Move Left to Center
        {
			isMovingComplete	=	false;
            iTweenEvent ev = iTweenEvent.GetEvent(gameObject, "MoveLeft");
            if (ev)
            {
				enableButtons( false );
                ev.Play();
                _BlockX++;
                PlayWindowEffect();
                CheckStaffListScroll();
                CheckMenuCenter();
                UpdateAdLocation();
            }
        }
    }

    private void MoveUp()
    {
		isMovingComplete	=	false;
        iTweenEvent ev = iTweenEvent.GetEvent(gameObject, "MoveUp");	
        if (ev)
        {
			enableButtons( false );
            ev.Play();			
            PlayWindowEffect();
            _BlockY--;			
            CheckMenuCenter();
            CheckDiaryListScroll();
            UpdateAdLocation();
        }			
    }

    private void MoveDown()
    {
		isMovingComplete	=	false;
        iTweenEvent ev = iTweenEvent.GetEvent(gameObject, "MoveDown");
        if (ev)
        {
			enableButtons( false );
            ev.Play();
            PlayWindowEffect();
            _BlockY++;
            CheckMenuCenter();
            CheckDiaryListScroll();
            UpdateAdLocation();
        }
    }
	
	/// <summary>
	/// Disabling leaves the C/S back buttons as they are; only enabling refreshes them for the
	/// current screen.
	/// </summary>
	private void enableButtons( bool enable ){
		
		foreach(GameObject button in buttons){
			if(button)
				button.active 	=	enable;		
		}
		if (enable)
			showBackCS();
	}
	
	/// <summary>
	/// Re-shows every assigned button and unblocks Escape once a slide has finished.
	/// </summary>
	private void enableButtonOnComplete()
	{
		foreach(GameObject button in buttons){
			if(button)
				button.active 	=	true;
			
		}
		showBackCS();
		isMovingComplete	=	true;
	}
	
	private void showPrivacyPolicy()
	{
		Application.OpenURL("http://www.studio.example/privacy.html");
		
	}
	
	public void ShowScreenMask(bool show)
{
	if (show) {

		iTweenEvent ev_mask = iTweenEvent.GetEvent (mUIMask, "inGameMaskShow");
		if (ev_mask != null) {
			ev_mask.Play ();
		} // if(ev_mask != null)
	}//if(show){
	else {
		// Stops running tweens on the mask and its children first, so an unfinished show animation
		// cannot override the hide.
		iTween.Stop (mUIMask, true);
		iTweenEvent ev_mask = iTweenEvent.GetEvent (mUIMask, "inGameMaskHide");
		if (ev_mask != null) {
			ev_mask.Play ();
		}
	} // else {
}

	
	/// <summary>
	/// The center hides both back buttons and the section arrows; (-1,0) shows only C; (1,0) shows
	/// only S plus the arrows; any other screen shows both back buttons.
	/// </summary>
	private void showBackCS() // for C,S Button
	{
		if (_BlockX == 0 && _BlockY == 0) 
		{
			//section 3 clear bug fix 20130925,show the click menu info instead of section info while the user is in the center menu
			if (_backC) { _backC.active = false; }
			if (_backS) { _backS.active = false; }
			LevelSelController.leftS.active = false;
			LevelSelController.rightS.active = false;
		}
		else if (_BlockX == -1 && _BlockY == 0) 
		{			
			if (_backC) { _backC.active = true; }
			if (_backS) { _backS.active = false; }		
		}else if (_BlockX == 1 && _BlockY == 0) 
		{ 
			if (_backC) { _backC.active = false; }
			if (_backS) { _backS.active = true; }
			//section 3 clear bug fix 20130925,the section control method while in section menu
			if(UserData.g_CurSectionIndex == 0) {
				LevelSelController.leftS.active = false;
				LevelSelController.rightS.active = true;
			}else if(UserData.g_CurSectionIndex > 0 && UserData.g_CurSectionIndex < 4){
				LevelSelController.leftS.active = true;
				LevelSelController.rightS.active = true;
			}else if(UserData.g_CurSectionIndex == 4) {
				LevelSelController.leftS.active = true;
				LevelSelController.rightS.active = false;
			}			
		}
		else {
			if (_backC) { _backC.active = true; }
			if (_backS) { _backS.active = true; }
		}
	}
	
}
