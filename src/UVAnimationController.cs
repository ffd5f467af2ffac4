using UnityEngine;

/// <summary>
/// Plays a flip-book animation by stepping the texture offset of this object's material through
/// frameCount frames at fps, once or looping. When a one-shot run ends it tells the object and
/// message given to Play, then callBackObj with callBackMsg and callBackArg.
/// </summary>
public class UVAnimationController : MonoBehaviour
{
	public int frameCount = 8;
	public float fps = 16f;
	public bool loop = false;
	public bool playOnStart = false;

	public GameObject callBackObj;
	public string callBackMsg = string.Empty;
	public object callBackArg;

	private bool mIsPlaying = false;
	private float mTime = 0f;
	private GameObject mTarget;
	private string mMessage;

	public bool isPlaying
	{
		get { return mIsPlaying; }
	}

	void Start()
	{
		if (playOnStart)
		{
			Play();
		}
	}

	public void Play()
	{
		Play(null, null);
	}

	public void Play(GameObject target, string message)
	{
		mTarget = target;
		mMessage = message;
		mTime = 0f;
		mIsPlaying = true;
		ShowFrame(0);
	}

	public void Stop()
	{
		mIsPlaying = false;
		mTarget = null;
		mMessage = null;
	}

	private void ShowFrame(int frame)
	{
		if (renderer)
		{
			renderer.material.mainTextureOffset = new Vector2((float)frame / frameCount, 0f);
		}
	}

	void Update()
	{
		if (!mIsPlaying)
		{
			return;
		}
		mTime += Time.deltaTime;
		int frame = Mathf.FloorToInt(mTime * fps);
		if (frame < frameCount)
		{
			ShowFrame(frame);
			return;
		}
		if (loop)
		{
			mTime -= frameCount / fps;
			return;
		}
		mIsPlaying = false;
		GameObject target = mTarget;
		string message = mMessage;
		mTarget = null;
		mMessage = null;
		if (target && !string.IsNullOrEmpty(message))
		{
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
		if (callBackObj && callBackMsg.Length > 0)
		{
			callBackObj.SendMessage(callBackMsg, callBackArg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
