/*
 * Each frame aims the object at the point directly above or below it at the camera's height.
 */
using UnityEngine;

public class LookAtCameraXZonly : MonoBehaviour
{
	public Camera cameraToLookAt;
	// Update is called once per frame
	void Update ()
	{
		if(cameraToLookAt == null)
			cameraToLookAt = Camera.main;	

		Vector3 v = cameraToLookAt.transform.position - transform.position;
		v.y = 0.0f;
		transform.LookAt (cameraToLookAt.transform.position - v);
	}
}
