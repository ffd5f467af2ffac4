/*
 * Runs a timed effect that changes the player's animation speed. OnStart sets playerAni.Speed to
 * speed, turns on the twinkle and speed effect of the PlayMenuController on "GUIControler", and
 * plays golden music. OnEnd reverses these and resumes background music.
 */
using UnityEngine;

public class PlayerSpeedBuffer : PlayerBufferBase {

    public float speed = 0.0f;
    public PlayerAnimation playerAni;

    public override BufferType GetBufferType()
    {
        return BufferType.ChangeSpeed;
    }

    public override void OnStart()
    {
        base.OnStart();
        playerAni.Speed = speed;
        
        GameObject guiControlerObj = GameObject.Find("GUIControler");
        if (guiControlerObj != null)
        {
            PlayMenuController controller = guiControlerObj.GetComponent<PlayMenuController>();
            if (controller != null)
            {
                controller.StartTwinkle(true);
                controller.ShowSpeedEffect(true);
            }
        }
        
        SoundManager.instance.PlayGoldenMusic();
    }

    public override void OnEnd()
    {
        base.OnEnd();
        // This restores originalSpeed, not the speed in place before the effect. Example: with
        // originalSpeed 1 and speed 2, every clip doubles and the end sets 1.
        playerAni.Speed = playerAni.originalSpeed;
        
        GameObject guiControlerObj = GameObject.Find("GUIControler");
        if (guiControlerObj != null)
        {
            PlayMenuController controller = guiControlerObj.GetComponent<PlayMenuController>();
            if (controller != null)
            {
                controller.StartTwinkle(false);
                controller.ShowSpeedEffect(false);
            }
        }
        
        SoundManager.instance.StopGoldenMusic();
        
        SoundManager.instance.ResumeBackGroundMusic();
    }
}
