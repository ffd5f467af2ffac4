/*
 * Shows a one-off help overlay for timed play modes. Show loads and creates a mask prefab chosen
 * from InGameData.playMode, with PowerCountDown taking priority over CountDown. It then plays that
 * mode's show event, and Update hides the overlay on a held left mouse button. The end of the show
 * and hide animations is reported to playMenuController, and after hiding, this helper's own
 * GameObject is destroyed.
 */
using UnityEngine;
 
public class HelpController : MonoBehaviour 
{
	public GameObject playMenuController;
	
	private GameObject helpObj;
	public bool isShowing;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	public bool Show()
	{
		// The prefab is created only once. Later calls reuse helpObj.
		if (!helpObj)
		{
			if ((InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0)
			{
				GameObject prefab = (GameObject)Resources.Load("Prefab/LevelMask_PowerKLimit");
				helpObj = (GameObject)Instantiate(prefab);
			}
			else if ((InGameData.instance.playMode & EPlayMode.CountDown) != 0)
			{
				GameObject prefab = (GameObject)Resources.Load("Prefab/LevelMask_TimeLimit");
				helpObj = (GameObject)Instantiate(prefab);
			}
		}

		if (!helpObj)
		{
			// If neither timed mode is set, no overlay exists. This object is deactivated and the
			// caller gets false.
			gameObject.active = false;
			return false;
		}
		
		string eventName = string.Empty;
		if ((InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0)
		{
			eventName = "PowerLimitShow";
		}
		else if ((InGameData.instance.playMode & EPlayMode.CountDown) != 0)
		{
			eventName = "TimeLimitShow";
		}
		
		iTweenEvent evt = iTweenEvent.GetEvent(helpObj, eventName);
		if (evt)
		{
			// These callbacks route the end of the animation back to this object, which then
			// informs playMenuController.
			evt.Values.Add("oncomplete", "OnShowEventComplete");
			evt.Values.Add("oncompletetarget", gameObject);
			evt.Play();
		}
		
		isShowing = true;
		return true;
	}
	
	public void Hide()
	{
		if (helpObj)
		{
			string eventName = string.Empty;
			if ((InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0)
			{
				eventName = "PowerLimitHide";
			}
			else if ((InGameData.instance.playMode & EPlayMode.CountDown) != 0)
			{
				eventName = "TimeLimitHide";
			}
			
			iTweenEvent evt = iTweenEvent.GetEvent(helpObj, eventName);
			if (evt)
			{
				evt.Values.Add("oncomplete", "OnHideEventComplete");
				evt.Values.Add("oncompletetarget", gameObject);
				evt.Play();
			}
		}
		
		isShowing = false;
	}
	
	void OnShowEventComplete()
	{
		playMenuController.SendMessage("OnHelpGUIShow", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnHideEventComplete()
	{
		playMenuController.SendMessage("OnHelpGUIHide", SendMessageOptions.DontRequireReceiver);
		// Destroys this helper's GameObject, not the created helpObj.
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!helpObj)
		{
			return;
		}
		
		// Holding the left mouse button on any frame while showing starts the hide. isShowing is
		// cleared in Hide, so the hide is triggered once.
		if (isShowing && Input.GetMouseButton(0))
		{
			Hide();
		}
	}
}
