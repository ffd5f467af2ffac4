using UnityEngine;

/// <summary>
/// A timed effect runs for holdSeconds. OnHold returns false once that time has passed. OnStart keeps
/// the time already run, so an effect that undo starts again runs only what is left of it.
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
