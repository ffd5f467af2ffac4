/*
 * Awards score, counters or power once when the player steps on, teleports onto or climbs the
 * crate this bonus is parented to. It then hides the bonus off-screen instead of disabling it. It
 * subscribes to the parent crate's player events in Start and moves those subscriptions in
 * SetOwner. While enabled it is registered with the undo manager, which snapshots its position and
 * collected state through DoRecord and restores them in reverse order through DoUndo.
 */
using System.Collections;
using UnityEngine;

public class BonusController : MonoBehaviour, UndoInterface
{
	public BonusType type;
	public int score;
	public int PowerGet;

	public float gameTimeStillTime = 1.0f;
	public float changePlayerSpeedTime = 1.0f;
	public float changePlayerSpeed = 1.0f;
	
	private bool mIsDead;
	public bool IsDead { get { return mIsDead; } }
	
	#region Undo
	struct UndoData
	{
		public bool isDead;
		public Vector3 pos;
	}
	/// <summary>
	/// Holds UndoData snapshots, one per DoRecord, popped last-in first-out.
	/// </summary>
	private Stack mUndoStack = new Stack();
	#endregion

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
		// Needs a parent, because the bonus only reacts to the crate it sits on.
		CrateAnimation crateAnim = transform.parent.GetComponent<CrateAnimation>();
		if(crateAnim)
		{
			crateAnim.OnPlayerFootOnEvent += OnPlayerCollided;
			crateAnim.OnPlayerTeleportOnEvent += OnPlayerCollided;
			crateAnim.OnPlayerClimbUpEvent += OnPlayerCollided;
			crateAnim.OnPlayerClimbDownEvent += OnPlayerCollided;
		}
		
		animation.wrapMode = WrapMode.Loop;
		animation.Play();
	}
	
	void OnEnable()
	{
		UndoManager.instance.AddObj(this);
	}
	
	void OnDisable()
	{
		// The manager may already be destroyed during teardown, so its presence is checked first.
		if(UndoManager.instance)
			UndoManager.instance.RemoveObj(this);
	}
	
	public void SetOwner(GameObject crate)
	{
		if(transform.parent == crate)
		{
			return;
		}
		
		// Unsubscribes from the old crate first; otherwise that crate could still award this
		// bonus.
		if(transform.parent)
		{
			CrateAnimation crateAnim = transform.parent.GetComponent<CrateAnimation>();
			crateAnim.OnPlayerFootOnEvent -= OnPlayerCollided;
			crateAnim.OnPlayerTeleportOnEvent -= OnPlayerCollided;
			crateAnim.OnPlayerClimbUpEvent -= OnPlayerCollided;
			crateAnim.OnPlayerClimbDownEvent -= OnPlayerCollided;
		}
		transform.parent = crate.transform;
		
		CrateAnimation crateAnim1 = crate.GetComponent<CrateAnimation>();
		crateAnim1.OnPlayerFootOnEvent += OnPlayerCollided;
		crateAnim1.OnPlayerTeleportOnEvent += OnPlayerCollided;
		crateAnim1.OnPlayerClimbUpEvent += OnPlayerCollided;
		crateAnim1.OnPlayerClimbDownEvent += OnPlayerCollided;
	}
	
	public void OnPlayerCollided(GameObject player, object arg)
	{
		// Stops a second event from the same crate from awarding the bonus twice.
		if (mIsDead)
			return;

		InGameData.instance.bonusScore	+= score;
		InGameData.instance.score		+= score;
		if (type == BonusType.B1 || type == BonusType.B2 || type == BonusType.B6) {
			InGameData.instance.bonusCount++;
		}
		if (type == BonusType.B4) {
			InGameData.instance.overPower += PowerGet;
		}
		EventManager.instance.TriggerEvent(EEvents.OnPlayerCollideBonus, gameObject, type);
		gameObject.SendMessage("OnPlayerGetMe", SendMessageOptions.DontRequireReceiver);
		player.SendMessage("OnGetBonus", this, SendMessageOptions.DontRequireReceiver);


		//hide the bonus when player eats it instead of disable it and unregister from the CrateAnimation
		//which becomes hard to recover and can not be done by the Undo system
		mIsDead = true;
		transform.position = new Vector3(-1000, -1000, -1000);

	}

	public void DoRecord()
	{
		UndoData data = new UndoData();
		data.pos = transform.position;
		data.isDead = mIsDead;
		mUndoStack.Push(data);
	}

	public void DoUndo()
	{
		if(mUndoStack.Count > 0)
		{
			UndoData data = (UndoData)mUndoStack.Pop();
			mIsDead = data.isDead;
			// A collected snapshot puts the bonus back at the hidden spot, not at the recorded
			// position.
			if(mIsDead)
				transform.position = new Vector3(-1000, -1000, -1000);
			else
				transform.position = data.pos;
		}
	}

	void OnPlayerFootLeaved()
	{
		Debug.Log("BonusController OnPlayerFootLeaved");
	}
}
