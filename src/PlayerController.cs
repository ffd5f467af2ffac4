using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public Transform modelTransform;
	public bool EnableInput = true;
	private bool mIsClimb = false;
	private Camera mCamera;

	public bool IsClimb
	{
		get { return mIsClimb; }
	}

	public void BindCamera(Camera cam)
	{
		mCamera = cam;
	}
}
