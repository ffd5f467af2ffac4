/*
 * Plain data carriers for crate-holding and tip-display events.
 */
using UnityEngine;

public class PlayerHoldCrateEventArg
{
	public GameObject crateObj;
	public Vector3 playerHoldPos;
	public Vector3 playerForward;
	public bool isClimb;	
}

public class ShowTipsEventArg
{
	public string title;
	public string tipsText;
}
