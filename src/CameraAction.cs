/*
 * Runs one-off camera effects with iTween: a rotation shake, or a linear move along the camera's
 * forward axis. Each static entry point adds a new CameraAction to the camera as the target for
 * the tween's callbacks. The start callback turns SmoothFollow off and the complete callback turns
 * it back on, then removes a CameraAction from the camera. The shake also starts and stops the
 * shared camera-shake sound.
 */
using UnityEngine;

public class CameraAction : MonoBehaviour {

	public static void  Shake( GameObject cam ,Vector3 amount,float time,float delay )
	{
		// c.gameObject is cam itself, so both callbacks are sent to the camera object.
		CameraAction c = cam.AddComponent<CameraAction> ();

		iTween.ShakeRotation (cam,
		                      iTween.Hash("amount", amount, "time", time, "delay", delay,
		            "onstart", "OnStartCameraShake", "onstarttarget", c.gameObject,"onstartparams", cam,
		            "oncomplete", "OnCompleteCameraShake", "oncompletetarget", c.gameObject,"oncompleteparams",cam));
	}
	
	public static void  CloserTo( GameObject cam ,float distance,float time,float delay )
	{
		CameraAction c = cam.AddComponent<CameraAction> ();

		// The end point is fixed from the pose at call time: distance 2 moves the camera two units
		// along the direction it faces then, and a negative distance pulls it back.
		Vector3 v = cam.transform.position +  (cam.transform.forward) * distance;
	
		iTween.MoveTo(cam,
		              iTween.Hash("position", v, "time", time, "delay", delay, "easetype", "linear",
		           "onstart", "OnStartCameraAction", "onstarttarget", c.gameObject, "onstartparams", cam,
		           "oncomplete", "OnCompleteCameraAction", "oncompletetarget", c.gameObject, "oncompleteparams", cam));
	}

	
	void OnStartCameraShake( GameObject cam)
	{
		SoundManager.instance.CameraShake.Play();
		cam.GetComponent<SmoothFollow>().EndbleFollow = false;
	}

	void OnCompleteCameraShake( GameObject cam)
	{
		SoundManager.instance.CameraShake.Stop();
		cam.GetComponent<SmoothFollow>().EndbleFollow = true;

		CameraAction c = gameObject.GetComponent<CameraAction>();
		Destroy(c);
	}
	
	void OnStartCameraAction(GameObject cam)
	{
		cam.GetComponent<SmoothFollow>().EndbleFollow = false;
	}
	
	void OnCompleteCameraAction(GameObject cam)
	{
		cam.GetComponent<SmoothFollow>().EndbleFollow = true;

		CameraAction c = gameObject.GetComponent<CameraAction>();
		Destroy(c);
	}
}
