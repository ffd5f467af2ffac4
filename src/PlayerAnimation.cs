/*
 * Sets up the player's legacy Animation clips and turns their progress into game messages. Start
 * adds animation events to each movement clip, at its end or at 70% or 80% of its length, and
 * Unity calls the private methods below by those names. Those methods raise EventManager events
 * for turning, moving and jumping. They also send foot-on, foot-leaved and climb messages to
 * crates found by RayHitChecker or raycasts. Speed sets the play speed of every clip at once.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour {

    /// <summary>
    /// Holds the last value given to Speed; reading Speed returns it without checking the clips.
    /// </summary>
    private float curSpeed = 0.0f;
    public float originalSpeed = 1.0f;

    /// <summary>
    /// Setting Speed changes every AnimationState on the component. Event times are in clip time,
    /// so at speed 2 each event fires after half the real time.
    /// </summary>
    public float Speed { get { return curSpeed; } 
        set 
        {
        foreach(AnimationState state in animation)
        {
            state.speed = value;
        }
            curSpeed = value;
        } 
    }

    /// <summary>
    /// Awake runs before Start, so the clips already have originalSpeed when Start plays Idle.
    /// </summary>
    void Awake()
    {
        Speed = originalSpeed;
    }

	void Start () {
        // Every clip loops by default except Idle and ClimbIdle, which play once.
        animation.Stop();
        animation.wrapMode = WrapMode.Loop;
        animation["Idle"].wrapMode = WrapMode.Once;
        animation["ClimbIdle"].wrapMode = WrapMode.Once;
        animation.Play("Idle");
        UserData.g_aniInited = true;

        //Events
        AnimationState state = animation["ClimbTurnLeftOut"];
        // One AnimationEvent object is reused. messageOptions is set once and applies to every
        // AddEvent below, while time and functionName are reassigned before each call.
        // DontRequireReceiver means no error when no script on this object defines the named
        // function.
        AnimationEvent evt = new AnimationEvent();
        evt.messageOptions = SendMessageOptions.DontRequireReceiver;
        // state.length is the clip's full length, so this event fires as the clip finishes.
        evt.time = state.length;
        evt.functionName = "ClimbTurnLeftOutEnd";
        state.clip.AddEvent(evt);

        AnimationState state1 = animation["ClimbTurnRightOut"];
        evt.time = state1.length;
        evt.functionName = "ClimbTurnRightOutEnd";
        state1.clip.AddEvent(evt);

        AnimationState state2 = animation["ClimbTurnLeftIn"];
        evt.time = state2.length;
        evt.functionName = "ClimbTurnLeftInEnd";
        state2.clip.AddEvent(evt);

        AnimationState state3 = animation["ClimbTurnRightIn"];
        evt.time = state3.length;
        evt.functionName = "ClimbTurnRightInEnd";
        state3.clip.AddEvent(evt);

        AnimationState state4 = animation["StandToClimb"];
        evt.time = state4.length;
        evt.functionName = "StandToClimbEnd";
        state4.clip.AddEvent(evt);

        AnimationState state5 = animation["ClimbUp"];
        evt.time = state5.length;
        evt.functionName = "ClimbUpEnd";
        state5.clip.AddEvent(evt);

        AnimationState state6 = animation["ClimbDown"];
        evt.time = state6.length;
        evt.functionName = "ClimbDownEnd";
        state6.clip.AddEvent(evt);

        AnimationState state7 = animation["ClimbLeft"];
        evt.time = state7.length;
        evt.functionName = "ClimbLeftEnd";
        state7.clip.AddEvent(evt);

        AnimationState state8 = animation["ClimbRight"];
        evt.time = state8.length;
        evt.functionName = "ClimbRightEnd";
        state8.clip.AddEvent(evt);

        AnimationState state9 = animation["FastJumpLeft"];
        // The fast jumps report at 80% of their length. Example: a 1.0 s clip at speed 1 calls
        // FastJumpLeftEnd at 0.8 s.
        evt.time = state9.length * 0.8f;
        evt.functionName = "FastJumpLeftEnd";
        state9.clip.AddEvent(evt);

        AnimationState state10 = animation["FastJumpRight"];
        evt.time = state10.length * 0.8f;
        evt.functionName = "FastJumpRightEnd";
        state10.clip.AddEvent(evt);

        AnimationState state11 = animation["ReadyCrate"];
        evt.time = state11.length;
        evt.functionName = "ReadyCrateEnd";
        state11.clip.AddEvent(evt);

        AnimationState state12 = animation["PushCrate"];
        evt.time = state12.length;
        evt.functionName = "PushCrateEnd";
        state12.clip.AddEvent(evt);

        AnimationState state13 = animation["PullCrate"];
        evt.time = state13.length;
        evt.functionName = "PullCrateEnd";
        state13.clip.AddEvent(evt);

        AnimationState walkState = animation["Walk"];
        // Walk gets two events: PlayerWalkStart at 70% and PlayerWalkEnd at the end.
        evt.time = walkState.length * 0.7f;
        evt.functionName = "PlayerWalkStart";
        walkState.clip.AddEvent(evt);
        evt.time = walkState.length;
        evt.functionName = "PlayerWalkEnd";
        walkState.clip.AddEvent(evt);

        AnimationState jumpdownState = animation["JumpDown"];
        evt.time = jumpdownState.length * 0.7f;
        evt.functionName = "PlayerJumpDown";
        jumpdownState.clip.AddEvent(evt);

        AnimationState jumpupState = animation["JumpUp"];
        evt.time = jumpupState.length * 0.7f;
        evt.functionName = "PlayerJumpUp";
        jumpupState.clip.AddEvent(evt);

        // The jump end events are added after both 70% events, reusing the states fetched above.
        evt.time = jumpdownState.length;
        evt.functionName = "PlayerJumpDownEnd";
        jumpdownState.clip.AddEvent(evt);

        evt.time = jumpupState.length;
        evt.functionName = "PlayerJumpUpEnd";
        jumpupState.clip.AddEvent(evt);
    }
	
    private void PlayerTurnLeft()
    {
        EventManager.instance.TriggerEvent(EEvents.OnPlayerTurnLeft, this.gameObject, null);
    }

    private void PlayerTurnRight()
    {
        EventManager.instance.TriggerEvent(EEvents.OnPlayerTurnRight, this.gameObject, null);
    }

    /// <summary>
    /// The end of ClimbTurnLeftOut raises OnPlayerTurnRight, and the end of ClimbTurnRightOut
    /// raises OnPlayerTurnLeft.
    /// </summary>
    private void ClimbTurnLeftOutEnd()
    {
        PlayerTurnRight();
    }
    private void ClimbTurnRightOutEnd()
    {
        PlayerTurnLeft();
    }

    /// <summary>
    /// The turn event is raised first, then the crate found ahead along transform.forward gets
    /// OnPlayerClimbExit; ClimbTurnRightInEnd does the same with a right turn.
    /// </summary>
    private void ClimbTurnLeftInEnd()
    {
        PlayerTurnLeft();
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, this.transform.forward);
        if(crate)
        {
            crate.gameObject.SendMessage("OnPlayerClimbExit", SendMessageOptions.DontRequireReceiver);
        }
    }
    private void ClimbTurnRightInEnd()
    {
        PlayerTurnRight();
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, this.transform.forward);
        if(crate)
        {
            crate.gameObject.SendMessage("OnPlayerClimbExit", SendMessageOptions.DontRequireReceiver);
        }
    }


    /// <summary>
    /// The ray starts one unit ahead of the player and looks 0.5 units down on the crate layer
    /// mask. A hit tagged "Crate" gets OnPlayerFootOn before OnPlayerStartMoveing is raised.
    /// Example: at (0, 1, 0) facing +z, the ray runs from (0, 1, 1) down to y 0.5.
    /// </summary>
    private void PlayerWalkStart()
    {
        Vector3 dir = this.gameObject.transform.forward;
        dir.Normalize();
        RaycastHit hit;
        if (Physics.Raycast(this.gameObject.transform.position + dir, Vector3.down, out hit, 0.5f, RayHitChecker.mCrateLayerMask) && hit.collider.gameObject.tag == "Crate")
        {
            hit.collider.gameObject.SendMessage("OnPlayerFootOn", SendMessageOptions.DontRequireReceiver);
        }
        EventManager.instance.TriggerEvent(EEvents.OnPlayerStartMoveing, this.gameObject, null);
    }
    /// <summary>
    /// OnPlayerStopMoveing comes first, then the crate below the player gets OnPlayerFootLeaved.
    /// </summary>
    private void PlayerWalkEnd()
    {
        EventManager.instance.TriggerEvent(EEvents.OnPlayerStopMoveing, this.gameObject, null);

        Transform crate = RayHitChecker.GetAroundCrate(this.transform, Vector3.down);
        if(crate)
        {
            crate.gameObject.SendMessage("OnPlayerFootLeaved", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Same probe as PlayerWalkStart started one unit lower, to find the crate one level down; from
    /// (0, 1, 0) facing +z it starts at (0, 0, 1).
    /// </summary>
    private void PlayerJumpDown()
    {
        Vector3 dir = this.gameObject.transform.forward;
        dir.Normalize();
        Vector3 pos = this.gameObject.transform.position + dir;
        pos.y -= 1.0f;
        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit, 0.5f, RayHitChecker.mCrateLayerMask) && hit.collider.gameObject.tag == "Crate")
        {
            hit.collider.gameObject.SendMessage("OnPlayerFootOn", SendMessageOptions.DontRequireReceiver);
        }
        EventManager.instance.TriggerEvent(EEvents.OnPlayerJumpDown, this.gameObject, null);
    }
    /// <summary>
    /// The end of a jump sends OnPlayerFootLeaved to the crate below the player; PlayerJumpUpEnd
    /// does the same.
    /// </summary>
    private void PlayerJumpDownEnd()
    {
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, Vector3.down);
        if (crate)
        {
            crate.gameObject.SendMessage("OnPlayerFootLeaved", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Started one unit higher than PlayerWalkStart's probe, to find the crate one level up ahead.
    /// </summary>
    private void PlayerJumpUp()
    {
        Vector3 dir = this.gameObject.transform.forward;
        dir.Normalize();
        Vector3 pos = this.gameObject.transform.position + dir;
        pos.y+= 1.0f;
        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit, 0.5f, RayHitChecker.mCrateLayerMask) && hit.collider.gameObject.tag == "Crate")
        {
            hit.collider.gameObject.SendMessage("OnPlayerFootOn", SendMessageOptions.DontRequireReceiver);
        }

        EventManager.instance.TriggerEvent(EEvents.OnPlayerJumpUp, this.gameObject, null);
    }
    private void PlayerJumpUpEnd()
    {
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, Vector3.down);
        if (crate)
        {
            crate.gameObject.SendMessage("OnPlayerFootLeaved", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// OnPlayerClimbExit goes to the crate in front, then OnPlayerClimbDown to the crate below;
    /// each is skipped when not found.
    /// </summary>
    private void ClimbDownEnd()
    {
        Transform crate1 = RayHitChecker.GetAroundCrate(this.transform, this.transform.forward);
        if (crate1)
        {
            crate1.gameObject.SendMessage("OnPlayerClimbExit", SendMessageOptions.DontRequireReceiver);
        }

        Transform crate = RayHitChecker.GetAroundCrate(this.transform, Vector3.down);
        if (crate)
        {
            crate.gameObject.SendMessage("OnPlayerClimbDown", SendMessageOptions.DontRequireReceiver);
        }
    }
    private void ClimbUpEnd()
    {
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, this.transform.forward);
        if (crate)
        {
            crate.gameObject.SendMessage("OnPlayerClimbUp", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// OnPlayerClimbExit goes to the crate in front, and OnPlayerClimbEnter goes to the crate in
    /// front of the spot one unit to the player's left; ClimbRightEnd uses one unit to the right.
    /// </summary>
    private void ClimbLeftEnd()
    {
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, this.transform.forward);
        if (crate)
        {
            crate.gameObject.SendMessage("OnPlayerClimbExit", SendMessageOptions.DontRequireReceiver);
        }
        Transform crateNew = RayHitChecker.GetAroundCrate(this.transform.position + this.transform.right * -1, this.transform.forward);
        if (crateNew)
        {
            crateNew.gameObject.SendMessage("OnPlayerClimbEnter", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void ClimbRightEnd()
    {
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, this.transform.forward);
        if(crate)
        {
            crate.gameObject.SendMessage("OnPlayerClimbExit", SendMessageOptions.DontRequireReceiver);
        }
        Transform crateNew = RayHitChecker.GetAroundCrate(this.transform.position + this.transform.right , this.transform.forward);
        if(crateNew)
        {
            crateNew.gameObject.SendMessage("OnPlayerClimbEnter", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// OnPlayerStopMoveing is always raised. Messages go only when there is a crate under the
    /// player and another under the spot one unit behind: the first gets OnPlayerFootLeaved and the
    /// second OnPlayerFootOn.
    /// </summary>
    private void PullCrateEnd()
    {
        EventManager.instance.TriggerEvent(EEvents.OnPlayerStopMoveing, this.gameObject, null);
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, Vector3.down);
        if (crate)
        {
            Transform crateNew = RayHitChecker.GetAroundCrate(this.transform.position + this.transform.forward * -1, Vector3.down);
            if (crateNew)
            {
                crate.gameObject.SendMessage("OnPlayerFootLeaved", SendMessageOptions.DontRequireReceiver);
                crateNew.gameObject.SendMessage("OnPlayerFootOn", SendMessageOptions.DontRequireReceiver);
            }
        }  
    }

    /// <summary>
    /// The crate in front gets OnPlayerClimbExit, and the crate along down plus forward plus left
    /// gets OnPlayerFootOn. Example: facing +z with right +x, that direction is (−1, −1, 1).
    /// </summary>
    private void FastJumpLeftEnd()
    {
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, this.transform.forward);
        if (crate)
        {
            crate.gameObject.SendMessage("OnPlayerClimbExit", SendMessageOptions.DontRequireReceiver);
        }

        Transform crateNew = RayHitChecker.GetAroundCrate(this.transform , Vector3.down +this.transform.forward + this.transform.right * -1);
        if (crateNew)
        {
            crateNew.gameObject.SendMessage("OnPlayerFootOn", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Mirrors FastJumpLeftEnd with right added, giving (1, −1, 1) for the same facing.
    /// </summary>
    private void FastJumpRightEnd()
    {
        Transform crate = RayHitChecker.GetAroundCrate(this.transform, this.transform.forward);
        if (crate)
        {
            crate.gameObject.SendMessage("OnPlayerClimbExit", SendMessageOptions.DontRequireReceiver);
        }

        Transform crateNew = RayHitChecker.GetAroundCrate(this.transform, Vector3.down + this.transform.forward + this.transform.right);
        if(crateNew)
        {
            crateNew.gameObject.SendMessage("OnPlayerFootOn", SendMessageOptions.DontRequireReceiver);
        }
    }
}
