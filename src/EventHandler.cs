/*
 * Handles the outcome of an in-app purchase and shows a popup when it fails. Success moves the
 * unlock progress on in one case, sets the purchased flags on both menus, hides the store object,
 * closes ads and marks the level select to reload. Every outcome stores the isPurchased
 * preference. OnGUI picks a font size from the screen height and draws the failure window while
 * isFailed is set, and its OK button clears the flag.
 */
using UnityEngine;

public class EventHandler : MonoBehaviour
{
    public GameObject[] buttons;

    public Font font;
    public Font font_small;
    public GUIStyle textBoxStyle;
    public GUIStyle buttonStyle;
    public Texture2D guiIcon;

    private bool isFailed;

    private void onPurchaseSucceeded(string itemName)
    {
        print("Purchase Succeeded for Item: " + itemName);

        // Only when the unlock sits at section 1, level 3 does the level index move up by one;
        // SwitchNextLevel also moves, unless the victory menu is showing.
        if (UserData.g_UnlockSectionIndex == 1 && UserData.g_UnlockLevelIndex == 3)
        {
            UserData.g_UnlockLevelIndex += 1;
            if (!VictoryMenuController.isVictoryMenu)
            {
                UserData.SwitchNextLevel += 1;
            }
            
        }

        MainMenuController.isPurchased = true;
        VictoryMenuController.isPurchased = true;
        MainMenuController.AppStoreObj.active = false;

        Muneris.CloseAds();

        LevelSelController.isLoadAfterPurchase = true;
        // This stores 1 and failure or cancel store 0, so the last outcome decides the saved
        // value.
        PlayerPrefs.SetInt("isPurchased", 1);
    }

    private void onPurchaseFailed(string itemName)
    {
        print("Purchase Failed for Item: " + itemName);

        isFailed = true;
        PlayerPrefs.SetInt("isPurchased", 0);
    }

    private void onPurchaseCancelled(string itemName)
    {
        print("Purchase Cancelled for Item: " + itemName);
        PlayerPrefs.SetInt("isPurchased", 0);
    }

    void OnGUI()
    {
        // Below 165 px, meaning a screen under 550 px tall, the small font is used: 480 px gives
        // 144, so small. With no font assigned, the skin font stays as it is and the message is
        // logged every frame.
        float guiHeight = Screen.height * 0.3f;
        if (!font)
        {
            Debug.Log("No font found, assign one in the inspector.");
        }
        else if (guiHeight < 165)
        {
            GUI.skin.font = font_small;
        }
        else
        {
            GUI.skin.font = font;
        }

        if (isFailed)
        {
            float popWidth = Screen.width * 0.4f;
            float popHeight = Screen.height * 0.3f;
            Rect popRect = new Rect(Screen.width / 2 - popWidth / 2, Screen.height / 2 - popHeight / 2, popWidth, popHeight);
            // The centred popup is 40% by 30% of the screen, and window id 0 matches the
            // BringWindowToFront call in DoFailWindow.
            GUI.Window(0, popRect, DoFailWindow, string.Empty, textBoxStyle);
        }
    }

    private void DoFailWindow(int windowID)
    {
        // Same size as popRect, so the contents are laid out relative to the window.
        float failWidth = Screen.width * 0.4f;
        float failHeight = Screen.height * 0.3f;

        GUI.BringWindowToFront(0);
        // The top 20 px across the whole width act as the drag handle.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUI.Label(new Rect(failWidth * 0.05f, failHeight * 0.2f, 57, 57), guiIcon);
        GUI.Label(new Rect(failWidth * 0.2f, failHeight * 0.3f, failWidth * 0.7f, failHeight * 0.7f), "Sorry, please try again.");
        if (GUI.Button(new Rect(failWidth * 0.3f, failHeight * 0.6f, failWidth * 0.4f, failHeight * 0.3f), "OK", buttonStyle))
        {
            // Clearing the flag makes the next OnGUI pass stop drawing the window.
            isFailed = false;
        }
    }

    /// <summary>
    /// Turns every object in buttons on or off.
    /// </summary>
    private void enableButtons(bool enable)
    {
        foreach (GameObject buttonObject in buttons)
            buttonObject.active = enable;
    }
}
