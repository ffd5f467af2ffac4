/*
 * Each frame aims the object at a point with its own x and the camera's y and z.
 */
using UnityEngine;

public class LookAtCameraXonly : MonoBehaviour
{
	public Camera cameraToLookAt;
	// Update is called once per frame
	void Update ()
	{
		if(cameraToLookAt == null)
			cameraToLookAt = Camera.main;	

		Vector3 v = cameraToLookAt.transform.position - transform.position;
		v.z = v.y = 0.0f;		
		transform.LookAt (cameraToLookAt.transform.position - v);
	}
}
