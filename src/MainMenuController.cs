/*
 * Drives the main menu scene: on load it starts the billing and ad services, compares the current
 * time with the time saved at the last quit to report a return-visit action, and sets which menu
 * objects are visible. Static flags such as isReadyQuit, isReadyPurchase and isPurchased choose
 * which modal window OnGUI draws each frame. Each window's buttons clear its flag, restore the
 * menu buttons through enableButtons and hide the mask through ShowScreenMask. OnApplicationQuit
 * stores the quit time that the next Awake reads.
 */
using System;
using UnityEngine;
using P31Soil;

public class MainMenuController : MonoBehaviour {
	
	public GameObject LeaderBoradObj;
	public GameObject AchievementObj;
	
	/// <summary>
	/// These flags are static, so any class can set them. OnGUI checks them on every GUI pass, so
	/// setting one opens its dialog and clearing it closes it.
	/// </summary>
	public static bool isReadyQuit = false;
	public static bool isReadyPurchase = false;
    public static bool isPurchased = false;
	public static bool isWait = false;
	public static int TJpoints = 0;
	/// <summary>
	/// Both are set in Awake: the launch time and the saved quit time, whose gap decides the
	/// return-visit action.
	/// </summary>
	System.DateTime currentDate;
	System.DateTime oldDate;
	public static bool reset=false;
	
	public Font font;
	public Font font_small;
	public Font font_large;	
    public GameObject[] buttons;
	bool isGet;

	public GUIStyle textBoxStyle;
    public GUIStyle buttonStyle;
	public Texture2D guiIcon;
	
	public static GameObject AppStoreObj = null;
	public GameObject mUIMask = null;
	public static GameObject _backC = null;
	public static GameObject _backS = null;
	
	public GameObject featureDW;
	public GameObject featureAC;
	
	void Awake() {
		LanguageManager.LanguageType = ELanguageTypes.EN;
		Debug.Log("ANDROID");
		
		AppStoreObj = GameObject.Find("AppStore");
		
		// The flag is cleared after init, so later loads of this scene skip billing setup while it
		// stays false.
		if(UserData.firstLaunchIAP){
			GoogleIAB.enableLogging(false);
			GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");			
			UserData.firstLaunchIAP = false;
		}
		
		currentDate = System.DateTime.Now;

        // Reads the quit time saved as DateTime binary in OnApplicationQuit; until the first quit
        // there is none, and the check below waits for it.
        long temp;
        bool hasQuitTime = long.TryParse(PlayerPrefs.GetString("sysString"), out temp);
        // When parsing fails, temp is left at 0 and oldDate has no meaning, but hasQuitTime keeps
        // the check below from using it.
        oldDate = System.DateTime.FromBinary(temp);

        TimeSpan difference = currentDate.Subtract(oldDate);

		// This runs only while isChecked is 0 and then sets it to 1, which this class never
		// clears. Days counts whole days since the last quit: 30 hours gives 1 (next-day action),
		// 50 hours gives 2 (3rd day) and 80 hours gives 3 (4th day). Under a day, or 4 days and
		// over, reports nothing but still sets the flag.
		if(hasQuitTime && PlayerPrefs.GetInt("isChecked")==0){ //check first
				print("Checking for the first time...");
			    if(difference.Days>=1 && difference.Days<2 ){
					print("play again next day!");
					Muneris.CompleteAction("Playagainonthenextday");
				}else if(difference.Days>=2 && difference.Days<3){
					print("play again 3rd day!");
					Muneris.CompleteAction("Playagainonthe3rdday");
				}else if(difference.Days>=3 && difference.Days<4 ){
					print("play again 4th day!");
					Muneris.CompleteAction("Playagainonthe4thday");
				}	
				PlayerPrefs.SetInt("isChecked",1);
        }
		else if(PlayerPrefs.GetInt("isChecked") == 1){
				print("Checked already!!");
		}	
		
		// Chartboost is started and an interstitial cached on the first show. The interstitial is
		// shown only when the isPurchased pref is 0 and the Muneris cargo value equals 1.
		if(UserData.firstShow){
			ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
			ChartBoostAndroid.onStart();
			ChartBoostAndroid.cacheInterstitial(null);
			
			if(PlayerPrefs.GetInt("isPurchased") == 0 && Muneris.getCargoChartboost()==1){ //full?
	        	ChartBoostAndroid.showInterstitial(null);
			}
		}
	}
	
	/// <summary>
	/// This stores readiness in UserData.checkGameCircle, which Start reads to show or hide the
	/// leaderboard and achievement buttons on later loads, and it shows them now.
	/// </summary>
	void serviceReadyEvent() {
        UserData.checkGameCircle = true;
        LeaderBoradObj.active = true;
        AchievementObj.active = true;
    }

    /// <summary>
    /// This hides both buttons but leaves UserData.checkGameCircle unchanged.
    /// </summary>
    void serviceNotReadyEvent(string param) {
        Debug.Log("serviceNotReadyEvent: " + param);
		
		LeaderBoradObj.active = false;
        AchievementObj.active = false;
    }


	// Use this for initialization
	void Start () 
	{
		LeaderBoradObj.active = UserData.checkGameCircle;
        AchievementObj.active = UserData.checkGameCircle;
		
		// firstPlay is 0 only while nothing is unlocked, that is, while both the section and level
		// unlock indices are 0.
		if(UserData.g_UnlockSectionIndex == 0 && UserData.g_UnlockLevelIndex == 0){
			PlayerPrefs.SetInt("firstPlay", 0);
		}else {
			PlayerPrefs.SetInt("firstPlay", 1);
		}
		
		
		// The store button is shown only while the isPurchased pref is 0. AppStoreObj may be
		// missing from the scene, so it is checked for null first.
		if(AppStoreObj) {
			if(PlayerPrefs.GetInt("isPurchased") == 0)
				AppStoreObj.active = true;
			else
				AppStoreObj.active = false;
		}
		
		LightsOutMode.Dim();
		
		// These are cached in static fields so the static showBackCS can toggle them, and it
		// checks each one for null.
		_backC = GameObject.Find("BackC");
		_backS = GameObject.Find("BackS");
		
		checkFeaturedGames();
	}
	
	void OnApplicationFocus(bool focus) 
	{
        if (focus) {
			LightsOutMode.Dim();
		}
    }
	
	void OnApplicationQuit(){
        // The time is saved as DateTime binary text, which Awake turns back into a date with
        // long.TryParse and DateTime.FromBinary.
        PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());
        print("Saving this date to prefs: "+System.DateTime.Now);
		
		GoogleIAB.unbindService();
    }
	
	void Update() {
	    // Escape restores the menu buttons and hides the mask for the purchase and unlocked
	    // dialogs. The quit dialog is left to its own buttons.
	    if(Input.GetKeyUp(KeyCode.Escape)) {
			if(isReadyPurchase){
				enableButtons(true);
				ShowScreenMask(false);
			}
			
			if(isPurchased){
				enableButtons(true);
				ShowScreenMask(false);
			}	
			
			StartCoroutine(LightsOutMode.wait());
		}
	}
	
	/// <summary>
	/// Null slots in buttons are skipped. showBackCS runs afterwards, so the back buttons follow
	/// the current block position rather than enable.
	/// </summary>
	void enableButtons(bool enable){
        foreach(GameObject obj in buttons) {
            if (obj) {
                obj.active = enable;
            }
        }

		showBackCS();
    }
	
	void OnGUI()
	{
		// The font is chosen only when font is assigned: a height up to 600 uses font_small, above
		// 600 up to 1000 uses font, and above 1000 uses font_large.
		float height = Screen.height;
					
		if (!font) {
			Debug.Log("No font found, assign one in the inspector.");
		} else if(height <= 600){
			GUI.skin.font = font_small;
		} else if(height > 600 && height <= 1000){
			GUI.skin.font = font;
		} else {
			GUI.skin.font = font_large;
		}
		
		// Each dialog is centred by subtracting half its size from the screen centre. At 1280x720
		// the quit window is 512x216 at (384, 252). All dialogs use window ID 0.
		if(isReadyQuit){
			ShowScreenMask(true);
			enableButtons(false);
			
			float width = Screen.width*0.4f;
			float w_height = Screen.height*0.3f;
			Rect rect = new Rect(Screen.width/2-width/2,Screen.height/2-w_height/2, width, w_height);
			GUI.Window (0, rect, DoSelectWindow, string.Empty, textBoxStyle);
		}
		
		// Unlike the other dialogs, this branch does not raise the mask. OnSelectLiteNotice does
		// that before it sets isReadyPurchase.
		if(isReadyPurchase){
			enableButtons(false);
			
			float width = Screen.width*0.5f;
			float w_height = Screen.height*0.4f;
			Rect rect = new Rect(Screen.width/2-width/2,Screen.height/2-w_height/2, width, w_height);
			GUI.Window (0, rect, DoPurchaseWindow, string.Empty, textBoxStyle);
		}
		
		if(isPurchased){
			enableButtons(false);
			ShowScreenMask(true);
			
			float width = Screen.width*0.5f;
			float w_height = Screen.height*0.3f;
			Rect rect = new Rect(Screen.width/2-width/2,Screen.height/2-w_height/2, width, w_height);
			GUI.Window (0, rect, DoFullWindow, string.Empty, textBoxStyle);
			
		}
		
		// isWait draws a plain label, not a window, at the same centred size as the quit dialog.
		if(isWait){
			float width = Screen.width*0.4f;
			float w_height = Screen.height*0.3f;
			GUI.Label(new Rect(Screen.width/2-width/2,Screen.height/2-w_height/2, width, w_height), "Loading. Please wait.");
		}
	}
	
	void DoSelectWindow(int windowID) {
        // These sizes match the rect that OnGUI builds for this window, so the controls are placed
        // as fractions of the window.
        float w = Screen.width * 0.4f;
        float h = Screen.height * 0.3f;

        GUIStyle alignment = new GUIStyle("label");
        alignment.alignment = TextAnchor.UpperLeft;
		
        GUI.BringWindowToFront(0);
        // A 20-pixel strip across the top is the drag handle, and the 10000 width covers the whole
        // window.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

		GUI.Label(new Rect(w*0.05f, h*0.2f, w*0.13f, w*0.13f), guiIcon);
        GUI.Label(new Rect(w*0.2f, h*0.265f, w*0.5f, h*0.7f), "Do you want to quit?");
        
		if (GUI.Button(new Rect(w*0.05f, h*0.6f, w*0.4f, h*0.3f), "Yes", buttonStyle)) {
			// Application.Quit does nothing in the editor, so clearing the flag still closes the
			// dialog there.
			Application.Quit();
			isReadyQuit = false;
		}
		
		if(GUI.Button(new Rect(w*0.55f, h*0.6f, w*0.4f, h*0.3f), "No", buttonStyle)){
			ShowScreenMask(false);
			enableButtons(true);
			isReadyQuit = false;
		}
    }
	
	void DoPurchaseWindow(int windowID) {
        float w = Screen.width * 0.5f;
        float h = Screen.height * 0.4f;

        GUIStyle alignment = new GUIStyle("label");
        alignment.alignment = TextAnchor.UpperLeft;
		
        GUI.BringWindowToFront(0);
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

		GUI.Label(new Rect(w*0.05f, h*0.2f, w*0.1f, w*0.1f), guiIcon);
        GUI.Label(new Rect(w*0.2f, h*0.2f, w*0.7f, h*0.7f), "Do you want to buy full version now? You will get immediate access to a total of 40 levels, 8 diaries and 2 endings!");
        
		if(GUI.Button(new Rect(w*0.05f, h*0.6f, w*0.4f, h*0.3f), "Cancel", buttonStyle)){
			ShowScreenMask(false);
			isGet = false;
			
			enableButtons(true);
			isReadyPurchase = false;
		}
		
		// The purchase is requested and the dialog is closed at once. This window does not wait
		// for the billing result.
		if (GUI.Button(new Rect(w*0.55f, h*0.6f, w*0.4f, h*0.3f), "Buy it NOW!", buttonStyle)) {
			isGet = false;
			
			ShowScreenMask(false);
			GoogleIAB.purchaseProduct("google_robo5_fullversion");
			
			enableButtons(true);
			isReadyPurchase = false;
		}
    }
	
	void DoWaitWindow(int windowID) {
        float w = Screen.width * 0.5f;
        float h = Screen.height * 0.3f;

		GUI.Label(new Rect(w*0.2f, h*0.2f, w*0.7f, h*0.7f), "Loading. Please wait.");
    }
	
	void DoFullWindow(int windowID) {
        float w = Screen.width * 0.5f;
        float h = Screen.height * 0.3f;

        GUIStyle alignment = new GUIStyle("label");
        alignment.alignment = TextAnchor.UpperLeft;
		
        GUI.BringWindowToFront(0);
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

		GUI.Label(new Rect(w*0.05f, h*0.2f, w*0.1f, w*0.1f), guiIcon);
        GUI.Label(new Rect(w*0.2f, h*0.2f, w*0.7f, h*0.7f), "Full version is now unlocked. \nThank you for supporting us, enjoy!");
        
		if(GUI.Button(new Rect(w*0.3f, h*0.6f, w*0.4f, h*0.3f), "OK", buttonStyle)){
			ShowScreenMask(false);
			enableButtons(true);
			isPurchased = false;
			
			// This also clears the matching static flag on VictoryMenuController.
			VictoryMenuController.isPurchased = false;
		}
		
    }
	
	void OnSelectMore(){
		Muneris.ShowMoreApps();
	}
	
	void OnSelsectGCLeaderBoard () {
        string id = "T01";
        LeaderBoardManager.OpenView(id);
    }

    void OnSelectGCAchievement () {
        AchievementManager.OpenView();
    }
	
	void OnSelectLiteNotice(){
		
		ShowScreenMask(true);
		
		// OnGUI draws the purchase window on each GUI pass while this flag is true.
		isReadyPurchase = true;
	}
	
	
    public void ShowScreenMask(bool show)
    {
        if (show)
        {
            iTweenEvent inGameMaskShow = iTweenEvent.GetEvent(mUIMask, "inGameMaskShow");
            if (inGameMaskShow != null)
            {
                inGameMaskShow.Play();
            }
        }
        else
        {
            // Any running tween on the mask and its children is stopped first, so a show still in
            // progress does not override the hide.
            iTween.Stop(mUIMask, true);

            iTweenEvent inGameMaskHide = iTweenEvent.GetEvent(mUIMask, "inGameMaskHide");
            if (inGameMaskHide != null)
            {
                inGameMaskHide.Play();
            }
        }
    }
	
	/// <summary>
	/// The back buttons follow the block position in UIAllMoveScript: (0,0) hides both, (-1,0)
	/// shows only BackC, (1,0) shows only BackS, and any other position, including any nonzero Y,
	/// shows both.
	/// </summary>
	public static void showBackCS(){
		if(UIAllMoveScript._BlockX == 0 && UIAllMoveScript._BlockY == 0) {
			if(_backC) _backC.active = false;
			if(_backS) _backS.active = false;
		} else if(UIAllMoveScript._BlockX == -1 && UIAllMoveScript._BlockY == 0) {
			if(_backC) _backC.active = true;
			if(_backS) _backS.active = false;
		} else if(UIAllMoveScript._BlockX == 1 && UIAllMoveScript._BlockY == 0) {
			if(_backC) _backC.active = false;
			if(_backS) _backS.active = true;
		} else {
			if(_backC) _backC.active = true;
			if(_backS) _backS.active = true;
		}
	}
	
	/// <summary>
	/// The Muneris cargo values act as weights. When both are nonzero, one feature is picked at
	/// random in proportion to them.
	/// </summary>
	private void checkFeaturedGames(){
		int dw = Muneris.getCargoDW();
		int ac = Muneris.getCargoAC();
		
		if(dw == 0 && ac == 0) {
			featureDW.active = false;
			featureAC.active = false;
		} else if(dw != 0 && ac == 0) {
			featureDW.active = true;
			featureAC.active = false;
		} else if(dw == 0 && ac != 0) {
			featureDW.active = false;
			featureAC.active = true;
		} else {
			int sum = dw + ac;
			// Random.Range with int arguments excludes the upper bound. With dw 3 and ac 1, num
			// runs from 0 to 3, so DW shows for 0, 1 and 2 (3 in 4) and AC shows for 3.
			int num = UnityEngine.Random.Range(0, sum);
			Debug.Log("show: "+num);
			if(num < dw) {
				featureDW.active = true;
				featureAC.active = false;
			} else {
				featureDW.active = false;
				featureAC.active = true;
			}
		}
	}
	
	private void OnSelectFeaturedDW(){
		Application.OpenURL("market://details?id=com.example.featured.dw");
	}
	
	private void OnSelectFeaturedAC(){
		Application.OpenURL("market://details?id=com.example.featured.ac");
	}
}
