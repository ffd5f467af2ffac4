using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tutorial point of a level, made by LevelManager.CreateTriggers. The first time the player
/// enters its cell it has PlayDirector show the tip, the finger, the crate flare, the new or the
/// deleted crate and the pause it holds, and runs its camera actions.
/// </summary>
public class DirectorTrigger : MonoBehaviour
{
	public string Text = string.Empty;
	public string Title = string.Empty;
	public float ShowTime;
	public int ImageIndex;
	public Vector3 FingerPos;
	public int FingerType;
	public Vector3 FlarePos;
	public float FlareTime = -1;
	public Vector3 NewCratePos;
	public string NewCrateName = string.Empty;
	public Vector3 DeleteCratePos;
	public float PauseTime;
	public List<CameraActionInfo> CameraActions = new List<CameraActionInfo>();

	private bool mTriggered = false;

	void OnTriggerEnter(Collider other)
	{
		LevelManager levelManager = LevelManager.GetInstance();
		if (mTriggered || !levelManager || other.gameObject != levelManager.player)
		{
			return;
		}
		mTriggered = true;

		PlayDirector director = (PlayDirector)FindObjectOfType(typeof(PlayDirector));
		if (director)
		{
			// Pause and image first: the pause hides any top tip, so the tip comes after it.
			if (ImageIndex > 0)
			{
				director.ShowImage(ImageIndex);
			}
			if (PauseTime > 0)
			{
				director.PauseGame(PauseTime);
			}
			if (Text.Length > 0)
			{
				director.ShowTopTips(Title, Text, ShowTime);
			}
			// A zero position means the trigger has no finger, flare or deleted crate.
			if (FingerPos != Vector3.zero)
			{
				director.ShowFinger(FingerPos, FingerType);
			}
			if (FlareTime > 0)
			{
				director.ShowCrateFlare(FlarePos, FlareTime);
			}
			if (NewCrateName.Length > 0)
			{
				director.CreateCrateTo(NewCrateName, NewCratePos);
			}
			if (DeleteCratePos != Vector3.zero)
			{
				director.DeleteCrateAt(DeleteCratePos);
			}
		}

		GameObject cam = levelManager.mainCamera.gameObject;
		foreach (CameraActionInfo action in CameraActions)
		{
			float time = (float)action.args["time"];
			float delay = (float)action.args["delay"];
			if (action.type == "share")
			{
				CameraAction.Shake(cam, (Vector3)action.args["amount"], time, delay);
			}
			else if (action.type == "closerto")
			{
				CameraAction.CloserTo(cam, (float)action.args["distance"], time, delay);
			}
		}
	}
}
