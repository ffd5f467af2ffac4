/*
 * Plays the crate-break sounds and spawns effect 0 at the crate when it is hit; these methods are
 * reached by the messages CrateAnimation sends.
 */
using UnityEngine;

public class CrateBreakController : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
	}
	
	void OnCrateBreakStart(){
		SoundManager.instance.PlayCrateBreakAll(transform.position);
	}
	
	void OnCrateBreakEnd(){
	}
	void OnCrateBreak(){
		SoundManager.instance.PlayCrateBreak(transform.position);
		//should create effect
		EffectManager.instance.CreateEffectAt(0,transform.position);
		
	}
}
