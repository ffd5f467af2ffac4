// SmoothFollow.cs v.0.1

using UnityEngine;

/// <summary>
/// Each LateUpdate, moves the camera toward a point snapped to whole units near the target, offset
/// by relativeDefault scaled by distance, and eases its look-at point toward the target. A
/// two-finger pinch changes distance within minDistance and maxDistance. While pinching, the camera
/// jumps straight to the wanted position, and start and end scale events are raised through the
/// shared InGameData flag. Following runs only while EndbleFollow is true. OnPlayerBroned either
/// places the camera at once or starts an iTween fly-in whose completion turns following back on,
/// and CameraAction also toggles the flag.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	
	public float distance = 4.0f;
	public float height = 4.5f;
	public float lookAtOffsetX = 0.0f;
	public float lookAtHeight = 2.0f;
	
	public float heightDamping = 2.0f;
	public float rotationDamping = 1.0f;
	public float moveXZDamping = 1.0f;
	public float lookAtDamping = 1.0f;

	public float minDistance = 2.0f;
	public float maxDistance = 6.0f;
	public float lookAtXScale = 0.3f;
	
	public float offsetX = 0.0f;
	
	public Vector3 relativeDefault = new Vector3(0.2f, 0.0f, -1.2f);
	
	private float lastDoubleTouchDistance = 0.0f;
	
	private Transform mThisTransform = null;
	private Vector3 lastLookAtPos = Vector3.zero;
	private bool mCanScale = true;

	public bool CanScale
	{
		get
		{
			return mCanScale;
		}
		
		set
		{
			mCanScale = value;
		}
	}
	
	public bool EndbleFollow
	{
		get;
		set;
	}
	
	void Awake()
	{
		mThisTransform = transform;
	}
	
	// Use this for initialization
	void Start() {}
	
	// Update is called once per frame
	void LateUpdate()
	{
		// Early out if we don't have a target
		if (!target || !EndbleFollow)
			return;

		// Flooring keeps small vertical moves from changing the base height: a target y of 3.5
		// gives floor(2.7) = 2, and with distance 4 the wanted height is 6.
		float wantedHeight = Mathf.FloorToInt(target.position.y - 0.8f) + distance;

		//Multitouch
		int touchCount = Input.touchCount;
		if (touchCount == 2 && CanScale)
		{
			Touch touch1 = Input.GetTouch (0);
			Touch touch2 = Input.GetTouch (1);
			float dis = Vector2.Distance (touch1.position, touch2.position);	
			// The zoom only changes once a previous spacing is stored, so the first frame of a
			// pinch just records the finger spacing.
			if (touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Moved
				&& lastDoubleTouchDistance != 0.0f)
			{
				if (!InGameData.instance.isScalingCamera)
				{
					EventManager.instance.TriggerEvent (EEvents.OnStartScaleCamera, gameObject, null);
					InGameData.instance.isScalingCamera = true;
				}
				// Spreading the fingers shrinks the distance: going from 200 to 300 pixels apart
				// adds (200 - 300) * 0.005 = -0.5.
				distance += (lastDoubleTouchDistance - dis) * 0.005f;
				
				if (distance > maxDistance)
					distance = maxDistance;
				
				if (distance < minDistance)
					distance = minDistance;
			}
			if (touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended)
			{
				// Storing zero makes the next pinch start fresh instead of jumping from the old
				// spacing.
				dis = 0.0f;
				if (InGameData.instance.isScalingCamera)
				{
					EventManager.instance.TriggerEvent(EEvents.OnEndScaleCamera, gameObject, null);
					InGameData.instance.isScalingCamera = false;
				}
			}
			lastDoubleTouchDistance = dis;
		}
		else
		{
			// Any frame without two touches, or with scaling disabled, ends an active scale, so
			// the end event is still sent if a finger lifts early.
			if (InGameData.instance.isScalingCamera)
			{
				EventManager.instance.TriggerEvent (EEvents.OnEndScaleCamera, gameObject, null);
				InGameData.instance.isScalingCamera = false;
			}
		}

		// Set the position of the camera on x-z plane to:
		// distance meters behind the target
		Vector3 wantedPos = new Vector3 (Mathf.FloorToInt (target.position.x - 0.1f) + offsetX, wantedHeight, Mathf.FloorToInt (target.position.z - 0.1f));

		// With the default (0.2, 0, -1.2) and distance 4, this adds (0.8, 0, -4.8), which puts the
		// camera behind the snapped point and slightly to one side.
		wantedPos += relativeDefault * distance;
		
		Vector3 currentPos = mThisTransform.position;
		
		// Damp the position
		if (!InGameData.instance.isScalingCamera)
		{
		// Each frame closes damping * deltaTime of the gap. Mathf.Lerp clamps that factor at 1, so
		// a very long frame snaps straight to the wanted position.
		currentPos.x = Mathf.Lerp (currentPos.x, wantedPos.x, moveXZDamping * Time.deltaTime);
		currentPos.y = Mathf.Lerp (currentPos.y, wantedPos.y, heightDamping * Time.deltaTime);
		currentPos.z = Mathf.Lerp (currentPos.z, wantedPos.z, moveXZDamping * Time.deltaTime);
		}
		else
		{
			// While pinching, the camera snaps so the zoom tracks the fingers without easing lag.
			currentPos = wantedPos;
		}
		// Set the position of the camera
		mThisTransform.position = currentPos;
				
		// Always look at the target
		Vector3 lookAtPos = new Vector3 (target.position.x * lookAtXScale + lookAtOffsetX, Mathf.FloorToInt (target.position.y - 0.8f) + lookAtHeight, target.position.z);
		// lastLookAtPos carries the smoothed aim between frames; it starts at zero unless
		// OnPlayerBroned or OnOpenShowEnd has set it.
		Vector3 temp = this.lastLookAtPos;
		temp.x = Mathf.Lerp(temp.x, lookAtPos.x , lookAtDamping * Time.deltaTime);
		temp.y = Mathf.Lerp(temp.y, lookAtPos.y , lookAtDamping * Time.deltaTime);
		temp.z = Mathf.Lerp(temp.z, lookAtPos.z , lookAtDamping * Time.deltaTime);
		mThisTransform.LookAt(temp, new Vector3(0, 0, 0));
		
		this.lastLookAtPos = temp;
	}

	public void OnPlayerBroned( bool openShow , Vector3 cameraPos , Quaternion quaternion , float time , float dealy)
	{
		if(openShow)
		{
			EndbleFollow = false;
			
			// The fly-in ends two units above the target but keeps the starting z, so the camera
			// slides only in x and y.
			StartOpenShow(cameraPos , new Vector3(target.position.x , target.position.y + 2 , cameraPos.z) , Quaternion.identity , time , dealy);
		}
		else
		{
			lastLookAtPos = target.position;

			
			Vector2 pos = new Vector2(target.position.x , target.position.z);
			// The camera is placed 5 units behind in z and 1 unit up: a target at (3, 0, 10) puts
			// the camera at (3, 1, 5).
			pos = pos + new Vector2(0 , -1) * 5;
			transform.position = new Vector3(pos.x , target.position.y + 1 ,pos.y);
			EndbleFollow = true;
		}
	}

	private void StartOpenShow( Vector3 startPos , Vector3 targetPos , Quaternion rotation , float time , float dealy)
	{
		EventManager.instance.TriggerEvent (EEvents.OnOpenShowBegin, gameObject, null);
		
		transform.position = startPos;
		transform.rotation = rotation;
		
		// iTween waits one second plus the given delay before moving, then calls OnOpenShowEnd on
		// this object.
		iTween.MoveTo(gameObject,iTween.Hash("position", targetPos, "easetype", "linear", "delay", 1 + dealy, "time", time, "oncomplete","OnOpenShowEnd", "oncompletetarget", gameObject));
	}
	
	void OnOpenShowEnd()
	{
		EventManager.instance.TriggerEvent (EEvents.OnOpenShowEnd, gameObject, null);
		EndbleFollow = true;
		// Aiming two units above the target and storing that as lastLookAtPos keeps the first
		// LateUpdate after the fly-in from swinging the view.
		Vector3 lookAtPos = target.position + new Vector3(0.0f , 2.0f , 0.0f);
		transform.LookAt(lookAtPos, new Vector3(0, 0, 0));
		this.lastLookAtPos =lookAtPos;
	}
}
