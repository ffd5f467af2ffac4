/*
 * Forwards share-dialog button presses to SocialNetworkManager and toggles the victory menu's
 * button through the VictoryMenuController on the assigned victorymenu object. Posting to Facebook
 * or Twitter disables that button, back and skip re-enable it, and switch-user and accept leave it
 * alone.
 */
using UnityEngine;

public class ShareDialogController : MonoBehaviour {
    public GameObject victorymenu;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Yields null when victorymenu is unassigned or has no VictoryMenuController, which is why
    /// every caller checks the result first.
    /// </summary>
    private VictoryMenuController GetVictoryMenuScript() {
		
        if(victorymenu)
        {
            VictoryMenuController vc = victorymenu.GetComponent<VictoryMenuController>();
            return vc;
        }
        return null;
    }

    /// <summary>
    /// A non-null error goes to the Unity error log; otherwise the result is handed to
    /// ResultLogger.
    /// </summary>
    private void completionHandler(string error, object result) {
        if(error != null) {
            Debug.LogError(error);
        } else {
                ResultLogger.logObject(result);
        }
    }

    public void ShareDialogBackClicked()
    {
        SocialNetworkManager.BackButtonClicked();
        
        VictoryMenuController vc = GetVictoryMenuScript();
        if (vc != null)
            vc.VictoryButtonEnable(true);
    }

    public void ShareDialogSwitchUserClicked()
    {
        SocialNetworkManager.SwitchButtonClicked();
    }
	
    public void ShareDialogAcceptClicked()
    {
        SocialNetworkManager.AcceptButtonClicked();     
    }
	
	public void ShareDialogSkipClicked()
    {
		SocialNetworkManager.SkipButtonClicked();       
		
        VictoryMenuController vc = GetVictoryMenuScript();
        if (vc != null)
            vc.VictoryButtonEnable(true);		
    }

    public void FacebookButtonClicked() {

        VictoryMenuController vc = GetVictoryMenuScript();
        if (vc != null)
            vc.VictoryButtonEnable(false);

        // Only SwitchNextLevel picks the text: 7 posts "Fantastic!", any other value "Well Done",
        // both with "EN" as the first argument.
        if (UserData.SwitchNextLevel == 7)
            SocialNetworkManager.PostFacebookMessage("EN", "Fantastic!");
        else
            SocialNetworkManager.PostFacebookMessage("EN", "Well Done");
    }

    public void TwitterButtonClicked()
    {
        VictoryMenuController vc = GetVictoryMenuScript();
        if (vc != null)
            vc.VictoryButtonEnable(false);
        if (UserData.SwitchNextLevel == 7)
            SocialNetworkManager.PostTwitterMessage("EN", "Fantastic!");
        else
            SocialNetworkManager.PostTwitterMessage("EN", "Well Done");
    }

}
