/*
 * Parks a pooled effect far from the level and adds an animation event at the clip's end, so each
 * time the clip finishes, the effect goes back off-screen.
 */
using UnityEngine;

public class CrateEffectController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		transform.position = new Vector3(-1000,-1000,-1000);
		AnimationEvent aniEvent = new AnimationEvent();
		aniEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
		aniEvent.time = animation.clip.length;
		aniEvent.functionName = "OnEffectPlayEnd";
		animation.clip.AddEvent(aniEvent);
	}
	
	void OnEffectPlayEnd(){
		transform.position = new Vector3(-1000,-1000,-1000);
	}
}
