using UnityEngine;
using P31Soil;

public class OptionMenuController : MonoBehaviour {
	
	public int toolbarInt = 0;  
	public string[] toolbarStrings = { "TouchTab", "JoyStick" }; 

	// Use this for initialization
	void Start () 
	{
		// The toolbar opens on the saved mode, so Back keeps it unless the player changes it.
		toolbarInt = (int)UserData.g_PlayerControlMode;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnGUI()
	{
		// The toolbar sets the control mode again each GUI pass; index 0 is touch and 1 is
		// joystick.
		toolbarInt = GUI.Toolbar (new Rect(25, 25, 250, 30), toolbarInt, toolbarStrings);
		
		switch(toolbarInt)
		{
		case 0:
			UserData.g_PlayerControlMode = EPlayerControlMode.TouchControl;
			break;
		case 1:
			UserData.g_PlayerControlMode = EPlayerControlMode.JoystickControl;
			break;
		default:
			break;
		}
		
		if (GUI.Button (new Rect (Screen.width * 0.02f, Screen.height * 0.9f, Screen.width * 0.13f, Screen.height * 0.1f), "Back")) 
		{
			// Data is saved after the fade and load is started, so the chosen control mode is
			// kept.
			LevelLoadingManager.FadeAndLoadLevel(UserData.MainScene, Color.black, 1f, false);
			UserData.SaveUserData();
		}
	}
}
