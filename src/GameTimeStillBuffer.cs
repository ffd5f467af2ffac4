/*
 * Runs a timed effect that stops the game's use of time. OnStart sets
 * InGameData.instance.pauseUseTime, asks the PlayMenuController on the object named "GUIControler"
 * to start its freeze and time effect, and plays clock music. OnEnd undoes each step and resumes
 * background music. Both call the base first, so callBackObj is told before the GUI changes.
 */
using UnityEngine;

public class GameTimeStillBuffer : PlayerBufferBase {

    public override BufferType GetBufferType()
    {
        return BufferType.GameTimeStill;
    }

    public override void OnStart()
    {
        base.OnStart();
        InGameData.instance.pauseUseTime = true;

        GameObject guiControlerObj = GameObject.Find("GUIControler");
        if (guiControlerObj != null)
        {
            PlayMenuController controller = guiControlerObj.GetComponent<PlayMenuController>();
            if (controller != null)
            {
                controller.StartFreeze(true);
                controller.ShowTimeEffect(true);
            }
        }
        
        SoundManager.instance.PlayClocknMusic();
    }

    public override void OnEnd()
    {
        base.OnEnd();
        InGameData.instance.pauseUseTime = false;
        
        GameObject guiControlerObj = GameObject.Find("GUIControler");
        if (guiControlerObj != null)
        {
            PlayMenuController controller = guiControlerObj.GetComponent<PlayMenuController>();
            if (controller != null)
            {
                controller.StartFreeze(false);
                controller.ShowTimeEffect(false);
            }
        }
        
        SoundManager.instance.StopClocknMusic();
        
        
        SoundManager.instance.ResumeBackGroundMusic();
    }
}
