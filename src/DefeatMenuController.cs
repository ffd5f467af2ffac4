/*
 * Reacts to the player's defeat with a death animation and then the lose menu. Start subscribes
 * OnPlayerDefeat to the event manager. The handler marks the player dead, updates the death
 * counters for that kind of defeat, reports them to the achievement manager and starts one
 * animation coroutine. Each coroutine ends with ShowMenu(true), which plays the window sounds,
 * swaps the in-play UI for the screen mask, plays the LoseOut tween and enables the three buttons.
 */
using UnityEngine;
using System.Collections;

public class DefeatMenuController : MonoBehaviour
{
    public GameObject DefeatGUIObj;

    public GameObject LoseMenu;
    public AudioClip dropDown;
    public GameObject PlayMenuScriptObject;
    public GameObject WindowEffect;

    public UIButton B2CButton;
    public UIButton RestartButton;
    public UIButton QuitButton;

    void Start()
    {
        EventManager.instance.OnPlayerDefeat += OnPlayerDefeat;
    }


    void EnableDefeatMenuButtons(bool enable)
    {


        B2CButton.controlIsEnabled = enable;
        RestartButton.controlIsEnabled = enable;
        QuitButton.controlIsEnabled = enable;
    }

    void OnPlayerDefeat(GameObject sender, object arg)
    {
        InGameData.instance.isDead = true;

        // arg is unboxed as an int and then read as the defeat kind.
        EDefeatType type = (EDefeatType)(int)arg;
        switch (type)
        {
            // Break, Bolt and Boom each raise their own counter plus the total, and Fall raises
            // only the total. Every counted case reports all four totals.
            case EDefeatType.Break:
                UserData.g_BreakDeadCount++;
                UserData.g_DeadCount++;
                AchievementManager.OnPlayerDead(UserData.g_DeadCount, UserData.g_BreakDeadCount, UserData.g_BoltDeadCount, UserData.g_BoomDeadCount);
                StartCoroutine(StartBreakAni());
                break;
            case EDefeatType.Bolt:
                UserData.g_BoltDeadCount++;
                UserData.g_DeadCount++;
                AchievementManager.OnPlayerDead(UserData.g_DeadCount, UserData.g_BreakDeadCount, UserData.g_BoltDeadCount, UserData.g_BoomDeadCount);
                StartCoroutine(StartBoltAni());
                break;
            case EDefeatType.Boom:
                UserData.g_BoomDeadCount++;
                UserData.g_DeadCount++;
                AchievementManager.OnPlayerDead(UserData.g_DeadCount, UserData.g_BreakDeadCount, UserData.g_BoltDeadCount, UserData.g_BoomDeadCount);

                StartCoroutine(StartBoomAni(sender));
                break;
            case EDefeatType.Fall:
                UserData.g_DeadCount++;
                AchievementManager.OnPlayerDead(UserData.g_DeadCount, UserData.g_BreakDeadCount, UserData.g_BoltDeadCount, UserData.g_BoomDeadCount);
                StartCoroutine(StartFallAni());
                break;
            // TimeOut reuses the break death but changes no counters and reports nothing.
            case EDefeatType.TimeOut:
                StartCoroutine(StartBreakAni());
                break;
        }
    }

    /// <summary>
    /// True shows the lose menu: it stops the dead reminder, hides the in-play UI, shows the screen
    /// mask and enables the buttons. False plays the hide tween and brings the in-play UI back
    /// without the mask. The window sound plays in both cases.
    /// </summary>
    public void ShowMenu(bool b)
    {
        if (b)
        {
            if (WindowEffect != null && WindowEffect.audio)
            {
                WindowEffect.audio.Play();
            }

            if (dropDown)
            {
                UISoundPlayer.instance.PlayOneShot(dropDown);
            }

            if (PlayMenuScriptObject)
            {
                PlayMenuController playMenuScript = PlayMenuScriptObject.GetComponent<PlayMenuController>();
                
                if (playMenuScript)
                {
                    playMenuScript.StopDeadReminder();
                    playMenuScript.ShowInPlayUIAni(false);
                    playMenuScript.ShowScreenMask(true);
                }
            }
            
            // Tweens are looked up by name on LoseMenu, LoseOut to show and LoseIn to hide, and
            // they are skipped if missing.
            iTweenEvent tweenEvent = iTweenEvent.GetEvent(LoseMenu, "LoseOut");
            if (tweenEvent != null) tweenEvent.Play();
            EnableDefeatMenuButtons(true);
        }
        else
        {
            if (WindowEffect != null && WindowEffect.audio != null)
            {
                WindowEffect.audio.Play();
            }
            
            iTweenEvent tweenEvent = iTweenEvent.GetEvent(LoseMenu, "LoseIn");
            if (tweenEvent != null) tweenEvent.Play();

            if (PlayMenuScriptObject)
            {
                PlayMenuController playMenuScript = PlayMenuScriptObject.GetComponent<PlayMenuController>();
                if (playMenuScript)
                {
                    playMenuScript.ShowInPlayUIAni(true);
                    playMenuScript.ShowScreenMask(false);
                }
            }
        }
    }

    /// <summary>
    /// Plays the death clip, tells the player object, and shows the menu one second later.
    /// </summary>
    IEnumerator StartBreakAni()
    {
        GameObject player = LevelManager.GetInstance().player;
        Animation ani = player.GetComponent<Animation>();
        ani.Play("DeathBreak");
        player.SendMessage("OnBreakDead", SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(1f);

        ShowMenu(true);
    }

    /// <summary>
    /// Works like StartBreakAni, with the electric clip and the OnSufferBolt message.
    /// </summary>
    IEnumerator StartBoltAni()
    {
        GameObject player = LevelManager.GetInstance().player;
        Animation ani = player.GetComponent<Animation>();
        ani.Play("DeathElectro");
        player.SendMessage("OnSufferBolt", SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(1f);

        ShowMenu(true);
    }

    IEnumerator StartBoomAni(GameObject crate)
    {
        Animation ani = LevelManager.GetInstance().player.GetComponent<Animation>();
        ani.Play("DeathBreak");
        GameObject player = LevelManager.GetInstance().player;
        player.SendMessage("PlayBoomDead", SendMessageOptions.DontRequireReceiver);
        // The push runs from the crate through the player. With the player at (0,1,0) and the
        // crate at (0,0,0), the direction is up and the target is (0,51,0).
        Vector3 boomDir = (player.transform.position - crate.transform.position).normalized;
        player.MoveTo(player.transform.position + boomDir * 50f, 1.5f, 0f, EaseType.linear);
        // Camera follow is turned off so the view stays put while the player flies away. The menu
        // waits the same 1.5 s as the move.
        LevelManager.GetInstance().mainCamera.GetComponent<SmoothFollow>().EndbleFollow = false;
        yield return new WaitForSeconds(1.5f);
        ShowMenu(true);
    }

    IEnumerator StartFallAni()
    {
        // Waits one frame, then freezes the camera and shows the menu with no further delay.
        yield return 0;
        LevelManager.GetInstance().mainCamera.GetComponent<SmoothFollow>().EndbleFollow = false;
        Animation ani = LevelManager.GetInstance().player.GetComponent<Animation>();
        ani.Play("DeathBreak");
        ShowMenu(true);
    }

}
