using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the player on the crate grid. A move plays one clip while the transform stays on the cell
/// it started from; when the clip's end event arrives (after PlayerAnimation has heard it) the
/// player is put on the move's end cell and facing. Input picks crates through the bound camera:
/// a click holds a crate next to the player or walks towards a farther one, a slide pushes, pulls
/// or climbs; in joystick mode the arrow keys move the player too. Every action is recorded for
/// undo first, and the player's own cell, facing and hanging state are part of that record.
/// </summary>
public class PlayerController : MonoBehaviour, UndoInterface
{
	public Transform modelTransform;
	public bool EnableInput = true;
	public float fallSpeed = 4.0f;
	/// <summary>Pointer travel, in pixels, that turns a press into a slide.</summary>
	public float slideDistance = 20.0f;

	private Camera mCamera;
	private bool mIsClimb = false;
	private bool mIsMoving = false;
	private bool mIsFalling = false;
	private bool mIsRiding = false;
	private bool mDefeatRaised = false;
	private Vector3 mEndPos;
	private Vector3 mEndForward;
	private bool mEndClimb;
	private Transform mHoldCrate = null;
	private Transform mPressCrate = null;
	private Vector3 mPressPos;
	private Transform mAutoMoveTarget = null;
	private Stack mUndoStack = new Stack();

	struct UndoData
	{
		public Vector3 pos;
		public Vector3 forward;
		public bool isClimb;
	}

	public bool IsClimb
	{
		get { return mIsClimb; }
	}

	public void BindCamera(Camera cam)
	{
		mCamera = cam;
		SmoothFollow follow = cam.GetComponent<SmoothFollow>();
		if (follow)
		{
			follow.target = transform;
		}
	}

	void Awake()
	{
		if (modelTransform == null)
		{
			modelTransform = transform.Find("Model") != null ? transform.Find("Model") : transform;
		}
	}

	void OnEnable()
	{
		if (UndoManager.instance)
		{
			UndoManager.instance.AddObj(this);
		}
	}

	void OnDisable()
	{
		if (UndoManager.instance)
		{
			UndoManager.instance.RemoveObj(this);
		}
	}

	#region Grid
	private static bool HasCrate(Vector3 pos)
	{
		return RayHitChecker.FindCrateByPos(pos) != null;
	}

	private Vector3 Facing()
	{
		return RayHitChecker.Cell(transform.forward);
	}

	private Vector3 Right()
	{
		return RayHitChecker.Cell(transform.right);
	}
	#endregion

	#region Moves
	private bool CanAct()
	{
		InGameData data = InGameData.instance;
		return EnableInput && UserData.g_aniInited && !mIsMoving && !mIsFalling && !mIsRiding
			&& !data.paused && !data.isVictory && !data.isDead && !data.isTraveling;
	}

	private void Record()
	{
		if (UndoManager.instance.Enable)
		{
			UndoManager.instance.DoRecord();
		}
	}

	private void StartMove(string clip, Vector3 endPos, Vector3 endForward, bool endClimb)
	{
		mIsMoving = true;
		mEndPos = endPos;
		mEndForward = endForward;
		mEndClimb = endClimb;
		animation.Play(clip);
	}

	/// <summary>
	/// Ends the running move on its end cell; every clip's end event lands here. A clip played by
	/// another script (a section ending's jumps) just goes back to idle.
	/// </summary>
	private void FinishMove()
	{
		if (!mIsMoving)
		{
			animation.Play(mIsClimb ? "ClimbIdle" : "Idle");
			return;
		}
		mIsMoving = false;
		transform.position = mEndPos;
		transform.forward = mEndForward;
		mIsClimb = mEndClimb;
		animation.Play(mIsClimb ? "ClimbIdle" : "Idle");
		if (mAutoMoveTarget != null && RayHitChecker.Cell(transform.position) == RayHitChecker.Cell(mAutoMoveTarget.position) + Vector3.up)
		{
			StopAutoMove();
		}
	}

	void PlayerWalkEnd() { FinishMove(); }
	void PlayerJumpUpEnd() { FinishMove(); }
	void PlayerJumpDownEnd() { FinishMove(); }
	void ClimbUpEnd() { FinishMove(); }
	void ClimbDownEnd() { FinishMove(); }
	void ClimbLeftEnd() { FinishMove(); }
	void ClimbRightEnd() { FinishMove(); }
	void ClimbTurnLeftInEnd() { FinishMove(); }
	void ClimbTurnRightInEnd() { FinishMove(); }
	void ClimbTurnLeftOutEnd() { FinishMove(); }
	void ClimbTurnRightOutEnd() { FinishMove(); }
	void FastJumpLeftEnd() { FinishMove(); }
	void FastJumpRightEnd() { FinishMove(); }
	void ReadyCrateEnd() { FinishMove(); }
	void PullCrateEnd() { FinishMove(); }

	void StandToClimbEnd()
	{
		FinishMove();
		Transform crate = RayHitChecker.GetAroundCrate(transform, transform.forward);
		if (crate)
		{
			crate.SendMessage("OnPlayerClimbEnter", SendMessageOptions.DontRequireReceiver);
		}
	}

	void PushCrateEnd()
	{
		FinishMove();
		EndHold();
	}

	/// <summary>
	/// What a standing player does when asked to go in d: jump up, hold, walk, jump down or hang,
	/// as the cells around it allow. Returns the kind of move so auto-move can stop at a hold or a
	/// hang.
	/// </summary>
	private string StandMove(Vector3 d, bool allowHoldAndHang)
	{
		Vector3 p = RayHitChecker.Cell(transform.position);
		Vector3 front = p + d;
		string kind;
		if (HasCrate(front))
		{
			kind = !HasCrate(front + Vector3.up) && !HasCrate(p + Vector3.up) ? "JumpUp" : "Hold";
		}
		else if (HasCrate(front + Vector3.down))
		{
			kind = "Walk";
		}
		else if (HasCrate(front + Vector3.down * 2))
		{
			kind = "JumpDown";
		}
		else
		{
			kind = "StandToClimb";
		}
		if (!allowHoldAndHang && (kind == "Hold" || kind == "StandToClimb"))
		{
			return kind;
		}

		EndHold();
		if (kind == "Hold")
		{
			Hold(RayHitChecker.GetAroundCrate(p, d), d);
			return kind;
		}
		Record();
		transform.forward = d;
		switch (kind)
		{
			case "JumpUp": StartMove("JumpUp", front + Vector3.up, d, false); break;
			case "Walk": StartMove("Walk", front, d, false); break;
			case "JumpDown": StartMove("JumpDown", front + Vector3.down, d, false); break;
			default: StartMove("StandToClimb", front + Vector3.down, -d, true); break;
		}
		return kind;
	}

	/// <summary>Hanging at H facing f on crate C = H + f: up, down or sideways s.</summary>
	private void ClimbMove(Vector3 dir)
	{
		Vector3 h = RayHitChecker.Cell(transform.position);
		Vector3 f = Facing();
		Vector3 c = h + f;
		EndHold();
		if (dir == Vector3.up)
		{
			if (!HasCrate(c + Vector3.up))
			{
				Record();
				StartMove("ClimbUp", c + Vector3.up, f, false);
			}
			return;
		}
		if (dir == Vector3.down)
		{
			if (HasCrate(h + Vector3.down))
			{
				Record();
				StartMove("ClimbDown", h, f, false);
			}
			return;
		}
		bool left = dir == -Right();
		Vector3 s = dir;
		string side = left ? "Left" : "Right";
		if (HasCrate(c + s) && !HasCrate(h + s))
		{
			Record();
			StartMove("Climb" + side, h + s, f, true);
		}
		else if (HasCrate(h + s))
		{
			Record();
			StartMove("ClimbTurn" + side + "In", h, s, true);
		}
		else if (!HasCrate(c + s) && HasCrate(c + s + Vector3.down))
		{
			Record();
			StartMove("FastJump" + side, c + s, f, false);
		}
		else
		{
			Record();
			StartMove("ClimbTurn" + side + "Out", c + s, -s, true);
		}
	}

	private void Hold(Transform crate, Vector3 f)
	{
		mHoldCrate = crate;
		if (!mIsClimb)
		{
			transform.forward = f;
			StartMove("ReadyCrate", RayHitChecker.Cell(transform.position), f, false);
		}
		PlayerHoldCrateEventArg arg = new PlayerHoldCrateEventArg();
		arg.crateObj = crate.gameObject;
		arg.playerHoldPos = RayHitChecker.Cell(transform.position);
		arg.playerForward = f;
		arg.isClimb = mIsClimb;
		EventManager.instance.TriggerEvent(EEvents.OnPlayerHoldCrate, gameObject, arg);
	}

	private void EndHold()
	{
		if (mHoldCrate != null)
		{
			mHoldCrate = null;
			EventManager.instance.TriggerEvent(EEvents.OnPlayerHoldCrateEnd, gameObject, null);
		}
	}

	private bool HasPower()
	{
		if ((InGameData.instance.playMode & EPlayMode.PowerCountDown) != 0 && InGameData.instance.overPower <= 0)
		{
			EventManager.instance.TriggerEvent(EEvents.OnPlayNoPowerMoveCrate, gameObject, null);
			return false;
		}
		return true;
	}

	/// <summary>Towards the facing pushes the held crate's row, against it pulls the crate.</summary>
	private void MoveHeldCrate(Vector3 dir)
	{
		Vector3 f = Facing();
		Vector3 p = RayHitChecker.Cell(transform.position);
		if (dir == f)
		{
			ArrayList crates;
			if (!RayHitChecker.PlayerCanPushCrate(f, mHoldCrate, out crates) || !HasPower())
			{
				return;
			}
			Record();
			foreach (Transform crate in crates)
			{
				crate.GetComponent<CrateAnimation>().OnMoveStart(f);
			}
			StartMove("PushCrate", p, f, false);
			EventManager.instance.TriggerEvent(EEvents.OnPlayPushCrate, gameObject, mHoldCrate.gameObject);
		}
		else if (dir == -f)
		{
			if (!RayHitChecker.PlayerCanPullCrate(p, f, mHoldCrate) || !HasPower())
			{
				return;
			}
			Record();
			mHoldCrate.GetComponent<CrateAnimation>().OnMoveStart(-f);
			StartMove("PullCrate", p - f, f, false);
			EventManager.instance.TriggerEvent(EEvents.OnPlayPullCrate, gameObject, mHoldCrate.gameObject);
		}
	}

	/// <summary>A move in a world direction, from a slide on the held crate or an arrow key.</summary>
	private void Go(Vector3 dir)
	{
		if (mIsClimb)
		{
			// Hanging, up and down climb, left and right go to the player's own sides.
			ClimbMove(dir == Vector3.forward ? Vector3.up : dir == Vector3.back ? Vector3.down : dir == Vector3.left ? -Right() : Right());
		}
		else if (mHoldCrate != null && (dir == Facing() || dir == -Facing()))
		{
			MoveHeldCrate(dir);
		}
		else
		{
			StandMove(dir, true);
		}
	}
	#endregion

	#region Auto move
	/// <summary>One step towards standing on the clicked crate; stops where a walk or jump cannot go.</summary>
	private void AutoMoveStep()
	{
		Vector3 delta = RayHitChecker.Cell(mAutoMoveTarget.position) + Vector3.up - RayHitChecker.Cell(transform.position);
		Vector3 dir = Vector3.zero;
		if (delta.x != 0 || delta.z != 0)
		{
			dir = Mathf.Abs(delta.x) >= Mathf.Abs(delta.z) ? new Vector3(Mathf.Sign(delta.x), 0, 0) : new Vector3(0, 0, Mathf.Sign(delta.z));
		}
		string kind = dir == Vector3.zero || mIsClimb ? "Stop" : StandMove(dir, false);
		if (kind == "Stop" || kind == "Hold" || kind == "StandToClimb")
		{
			StopAutoMove();
			return;
		}
		EventManager.instance.TriggerEvent(EEvents.OnPlayerAutoMoveCrate, gameObject, dir);
	}

	private void StopAutoMove()
	{
		mAutoMoveTarget = null;
		EventManager.instance.TriggerEvent(EEvents.OnPlayerAutoMoveCrateEnd, gameObject, null);
	}
	#endregion

	#region Input
	private void OnClickCrate(Transform crate)
	{
		EventManager.instance.TriggerEvent(EEvents.OnPlayerClickCrate, gameObject, crate.gameObject);
		Vector3 p = RayHitChecker.Cell(transform.position);
		Vector3 c = RayHitChecker.Cell(crate.position);
		if (mIsClimb)
		{
			if (c == p + Facing())
			{
				Hold(crate, Facing());
			}
			return;
		}
		Vector3 d = c - p;
		if (d.y == 0 && Mathf.Abs(d.x) + Mathf.Abs(d.z) == 1)
		{
			EndHold();
			Hold(crate, d);
			return;
		}
		EndHold();
		mAutoMoveTarget = crate;
		AutoMoveStep();
	}

	private void OnSlideCrate(Transform crate, Vector3 dir)
	{
		EEvents evt = dir == Vector3.left ? EEvents.OnPlayerClickAndSlideLeftCrate
			: dir == Vector3.right ? EEvents.OnPlayerClickAndSlideRightCrate
			: dir == Vector3.forward ? EEvents.OnPlayerClickAndSlideUpCrate
			: EEvents.OnPlayerClickAndSlideDownCrate;
		EventManager.instance.TriggerEvent(evt, gameObject, crate.gameObject);
		Vector3 under = RayHitChecker.Cell(transform.position) + Vector3.down;
		if (!mIsClimb && RayHitChecker.Cell(crate.position) == under)
		{
			// A slide on the crate under the player walks, jumps or hangs that way.
			StandMove(dir, true);
			return;
		}
		if (crate != mHoldCrate)
		{
			Vector3 d = RayHitChecker.Cell(crate.position) - RayHitChecker.Cell(transform.position);
			bool next = mIsClimb ? d == Facing() : d.y == 0 && Mathf.Abs(d.x) + Mathf.Abs(d.z) == 1;
			if (!next)
			{
				return;
			}
			mHoldCrate = crate;
			if (!mIsClimb)
			{
				transform.forward = d;
			}
		}
		Go(dir);
	}

	private void ReadPointer()
	{
		if (Input.GetMouseButtonDown(0))
		{
			mPressCrate = null;
			mPressPos = Input.mousePosition;
			RaycastHit hit;
			if (mCamera && Physics.Raycast(mCamera.ScreenPointToRay(Input.mousePosition), out hit, 1000f, RayHitChecker.mCrateLayerMask))
			{
				mPressCrate = hit.collider.transform;
			}
			else
			{
				EndHold();
			}
		}
		if (Input.GetMouseButtonUp(0) && mPressCrate != null)
		{
			Transform crate = mPressCrate;
			mPressCrate = null;
			Vector3 move = Input.mousePosition - mPressPos;
			if (move.magnitude < slideDistance)
			{
				OnClickCrate(crate);
			}
			else if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
			{
				OnSlideCrate(crate, move.x < 0 ? Vector3.left : Vector3.right);
			}
			else
			{
				OnSlideCrate(crate, move.y > 0 ? Vector3.forward : Vector3.back);
			}
		}
	}

	private void ReadKeys()
	{
		if (Input.GetKeyDown(KeyCode.LeftArrow)) Go(Vector3.left);
		else if (Input.GetKeyDown(KeyCode.RightArrow)) Go(Vector3.right);
		else if (Input.GetKeyDown(KeyCode.UpArrow)) Go(Vector3.forward);
		else if (Input.GetKeyDown(KeyCode.DownArrow)) Go(Vector3.back);
	}
	#endregion

	#region Falls
	void OnFallStart()
	{
		mIsRiding = true;
		EndHold();
	}

	void OnFallUpdate()
	{
		CheckDeathZone();
	}

	void OnFallEnd()
	{
		mIsRiding = false;
		transform.position = RayHitChecker.Cell(transform.position);
	}

	private void CheckDeathZone()
	{
		if (!mDefeatRaised && !InGameData.instance.isDead && transform.position.y < LevelManager.GetInstance().DeathZoneHeight)
		{
			mDefeatRaised = true;
			EventManager.instance.TriggerEvent(EEvents.OnPlayerDefeat, gameObject, EDefeatType.Fall);
		}
	}

	/// <summary>Standing on nothing, the player drops one cell at a time until a crate is below.</summary>
	private void UpdateFall()
	{
		if (mIsMoving || mIsClimb || mIsRiding || InGameData.instance.isTraveling || InGameData.instance.isVictory)
		{
			return;
		}
		if (!mIsFalling)
		{
			if (HasCrate(RayHitChecker.Cell(transform.position) + Vector3.down))
			{
				return;
			}
			mIsFalling = true;
			mEndPos = RayHitChecker.Cell(transform.position) + Vector3.down;
			EndHold();
		}
		Vector3 pos = transform.position + Vector3.down * fallSpeed * Time.deltaTime;
		if (pos.y > mEndPos.y)
		{
			transform.position = pos;
			return;
		}
		transform.position = mEndPos;
		mIsFalling = false;
		Transform landing = RayHitChecker.GetAroundCrate(transform, Vector3.down);
		if (landing)
		{
			landing.SendMessage("OnPlayerFootOn", SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion

	void Update()
	{
		InGameData data = InGameData.instance;
		if (data.paused || data.isDead)
		{
			return;
		}
		CheckDeathZone();
		UpdateFall();
		if (mAutoMoveTarget != null && (!EnableInput || data.isTraveling || data.isVictory))
		{
			StopAutoMove();
		}
		if (!CanAct())
		{
			return;
		}
		if (mAutoMoveTarget != null)
		{
			AutoMoveStep();
			return;
		}
		ReadPointer();
		if (CanAct() && UserData.g_PlayerControlMode == EPlayerControlMode.JoystickControl)
		{
			ReadKeys();
		}
	}

	public void DoRecord()
	{
		UndoData data = new UndoData();
		data.pos = RayHitChecker.Cell(transform.position);
		data.forward = Facing();
		data.isClimb = mIsClimb;
		mUndoStack.Push(data);
	}

	public void DoUndo()
	{
		if (mUndoStack.Count > 0)
		{
			UndoData data = (UndoData)mUndoStack.Pop();
			transform.parent = null;
			transform.position = data.pos;
			transform.forward = data.forward;
			mIsClimb = data.isClimb;
			mIsMoving = false;
			mIsFalling = false;
			mIsRiding = false;
			mDefeatRaised = false;
			mAutoMoveTarget = null;
			EndHold();
			animation.Play(mIsClimb ? "ClimbIdle" : "Idle");
		}
	}
}
