using UnityEngine;

/// <summary>
/// A timed effect runs for holdSeconds. OnHold returns false once that time has passed, and OnStart
/// resets the timer so the same instance can be reused.
/// </summary>
public class PlayerBufferBase : PlayerBuffer {

    public GameObject callBackObj;
    public float holdSeconds = 0.0f;
    private float time = 0.0f;

    public virtual BufferType GetBufferType()
    {
        return BufferType.None;
    }

    public virtual void OnStart()
    {
        time = 0.0f;
        if (callBackObj)
        {
            callBackObj.SendMessage("PlayerBufferStart", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void OnEnd()
    {
        if (callBackObj)
        {
            callBackObj.SendMessage("PlayerBufferEnd", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// With holdSeconds of zero or less, the first OnHold call already returns false, so the effect
    /// lasts one frame.
    /// </summary>
    public virtual bool OnHold()
    {
        time += Time.deltaTime;
        if (time >= holdSeconds)
        {
            return false;
        }
        return true;
    }
}
