/*
 * Each frame turns the object toward the camera as seen at the object's own height, ignoring
 * height difference.
 */
using UnityEngine;

public class LookAtCameraYonly : MonoBehaviour
{
	public Camera cameraToLookAt;
	// Update is called once per frame
	void Update ()
	{
		if(cameraToLookAt == null)
			cameraToLookAt = Camera.main;	

		Vector3 v = cameraToLookAt.transform.position - transform.position;
		v.x = v.z = 0.0f;		
		transform.LookAt (cameraToLookAt.transform.position - v);
	}
}
