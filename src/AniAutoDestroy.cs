/*
 * Destroys its object when the named animation clip ends, by adding an event at the clip's full
 * length that calls OnPlayerDefaultAniEnd.
 */
using UnityEngine;

public class AniAutoDestroy : MonoBehaviour {
    public string OnDestroyAniName;
    AnimationEvent OnDeathEvent = new AnimationEvent();
    void Awake()
    {
        AnimationState state = animation[OnDestroyAniName];
        OnDeathEvent.time = state.clip.length;
        OnDeathEvent.functionName = "OnPlayerDefaultAniEnd";
        state.clip.AddEvent(OnDeathEvent);
    }

	void OnPlayerDefaultAniEnd () 
	{
        DestroyObject(gameObject);
	}
}
