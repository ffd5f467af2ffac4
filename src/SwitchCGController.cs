/*
 * Switches between the on and off cutscene sets. Each switch handler disables both buttons, plays
 * every iTween event on its group of objects, and starts a named fade on BlackSceen. Two more
 * handlers set the playback flag and load an ending scene with a one-second black fade. Two
 * callbacks play the number and boom sounds.
 */
using UnityEngine;

public class SwitchCGController : MonoBehaviour 
{
	public GameObject[] OnObjs;
	public GameObject[] OffObjs;
	public UIButton ButtonOn;
	public UIButton ButtonOff;
	public GameObject BlackSceen;
	
	public AudioSource NumberSource;
	public AudioSource BoomSource;

	void Start () 
	{
	}

	void Update ()
	{
	
	}

	void SwitchBTOn()
	{
		// Both buttons are locked before the tweens start, so a second press cannot restart the
		// sequence; nothing in this class turns them back on.
		ButtonOn.controlIsEnabled = false;
		ButtonOff.controlIsEnabled = false;
	
		for (int i = 0; i < OnObjs.Length; i++)
		{
			iTweenEvent.PlayAllEvents(OnObjs[i],true);
		}
		
		iTweenEvent TE = iTweenEvent.GetEvent(BlackSceen,"CountDownFade");
	
		// If BlackSceen has no event with this name, the fade is skipped instead of throwing.
		if (TE != null)
			TE.Play();
	}
	
	void SwitchBTOff()
	{
		ButtonOn.controlIsEnabled = false;
		ButtonOff.controlIsEnabled = false;
	
		for (int i = 0; i < OffObjs.Length; i++)
		{
			iTweenEvent.PlayAllEvents(OffObjs[i],true);
		}
		
		iTweenEvent TE = iTweenEvent.GetEvent(BlackSceen,"SysCloseFade");
	
		if (TE != null)
			TE.Play();
	}

	void CGSwitchEnding1()
	{
		UserData.g_isPlayingBackCG = true;
		LevelLoadingManager.FadeAndLoadLevel ("Ending1", Color.black, 1.0f, false);
	}
	
	void CGSwitchEnding2()
	{
		UserData.g_isPlayingBackCG = true;
		LevelLoadingManager.FadeAndLoadLevel ("Ending2", Color.black, 1.0f, false);
	}
	
	void OnNumberEventCallBack()
	{
		NumberSource.Play ();
	}
	
	void BoomCallBack()
	{
		BoomSource.Play ();
	}
}
