/*
 * Each frame aligns the object against the camera's view direction with the camera's up, using the
 * main camera if unset.
 */
using UnityEngine;
     
public class CameraFacingBillboard : MonoBehaviour 
{
    public Camera mCamera;

    void Update()
    {
    	if (mCamera == null)
		{
		    mCamera = Camera.main;
		}
		
        transform.LookAt(transform.position + mCamera.transform.rotation * Vector3.back,
            mCamera.transform.rotation * Vector3.up);
    }
}
