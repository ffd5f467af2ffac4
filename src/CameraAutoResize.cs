/*
 * Sets the attached camera to orthographic size 340 and a 3:2 aspect on Awake.
 */
using UnityEngine;

public class CameraAutoResize : MonoBehaviour {

	void Awake () 
	{

		Camera m_camera = gameObject.GetComponent<Camera> () as Camera;
		m_camera.orthographicSize = 340;
		m_camera.aspect = 1.5f;
	}

	void Start () 
	{
	
	}

}
