/*
 * Runs one grid crate: LevelManager's CrateTickEvent drives Tick, which moves the crate one unit
 * at a time, plays its dip and flare effects, and ticks its CrateUV. Each finished step makes the
 * crates that were above it recheck their support, then checks its own. An unsupported crate falls
 * another step, or first shakes when the player is within one unit of height. Player contact
 * arrives as Unity messages by method name (OnPlayerFootOn, OnPlayerClimbUp and so on), which
 * count down breakable crates and raise victory on a finish crate. DoRecord and DoUndo keep a
 * stack of state snapshots for UndoManager.
 */
using UnityEngine;
using System.Collections;

public class CrateAnimation : MonoBehaviour,UndoInterface {
	[HideInInspector]
	public delegate void EventHandler(GameObject sender, object arg);
	[HideInInspector]
	public event EventHandler OnPlayerFootOnEvent = null;
	[HideInInspector]
	public event EventHandler OnPlayerTeleportOnEvent = null;
	[HideInInspector]
	public event EventHandler OnPlayerClimbUpEvent = null;
	[HideInInspector]
	public event EventHandler OnPlayerClimbDownEvent = null;
	[HideInInspector]
	public event EventHandler OnCrateMoveEnd = null;
	
	public bool canBreak = false;
	public bool canBlock = false;
	public bool canFall = true;
	public bool isFin = false;
	public float spineIntervalTime = 2.0f;
	public int maxLife = 2;
	public float m_DropDownDelayTime = 2.0f;
	
	public GameObject linkEffectPrefab = null;
	public UVAnimationController breakEffectConroller = null;
	/// <summary>
	/// Set only by OnMoveStart and cleared when the step reaches targetLocation. While it is true,
	/// OnMoveStart and the dip effect are ignored.
	/// </summary>
	private bool isMoving = false;
	private Vector3 targetLocation;
	/// <summary>
	/// The unit direction of the current step; OnMoveEnd compares it with Vector3.down to tell
	/// whether the step was part of a fall.
	/// </summary>
	private Vector3 targetDistance;
	private Vector3 curDistance;
	private int life;
	
	private float moveSpeed = 4.0f;
	/// <summary>
	/// Slot 0 is straight up; slots 1 to 4 are the diagonals up towards -x, +x, -z and +z.
	/// downCrates uses the same order downwards.
	/// </summary>
	private Transform[] upCrates = new Transform[5];
	private Transform[] downCrates = new Transform[5];
	private bool m_isDead = false;
	private bool m_isStartElasticityAction = false;
	private float m_TotalSecondsElapsed = 0f;
	private Vector3 m_oldPos = Vector3.zero;
	/// <summary>
	/// True from the first unsupported step until support is found again, so a crate that keeps
	/// falling shakes at most once, at the start.
	/// </summary>
	private bool m_isFalling = false;
	/// <summary>
	/// Set as soon as a shake is scheduled, before its delay ends, so a snapshot taken during the
	/// delay restarts the shake on undo.
	/// </summary>
	private bool m_isShakeing = false;
	
	private Stack m_undoStack = new Stack();
	private CrateUV mCrateUV = null;
	private float m_flareTime = 0f;
	private Transform mThisTransform = null;
	
	/// <summary>
	/// One snapshot per DoRecord call, holding everything DoUndo puts back.
	/// </summary>
	struct UndoData{
		public bool isMoving;
		public Vector3 targetLocation;
		public Vector3 targetDistance;
		public Vector3 curDistance;
		public Vector3 pos;
		public int life;
		public bool isDead;
		public bool m_isStartElasticityAction;
		public float m_TotalSecondsElapsed;
		public Vector3 m_oldPos;
		public bool canPick;
		public bool renderEnable;
		public bool isFalling;
		public bool isShaking;
	};
	
	public bool Dead{
		get{
			return m_isDead;
		}
		
		set{
			m_isDead = value;
		}
	}
	
	public bool IsMoving{
		get{
			return isMoving;
		}
	}

    public bool CanPick { get; set; }
    void Awake()
    {
        CanPick = true;
    }
	// Use this for initialization
	void Start () {
		life = maxLife;
		mCrateUV = this.GetComponent<CrateUV>();
		mThisTransform = transform;
	}
	
	void OnEnable(){
		
		mThisTransform = transform;
		// Without this subscription Tick never runs and the crate neither moves nor animates.
		LevelManager.GetInstance().CrateTickEvent += new LevelManager.CrateTickHandler(Tick);
        UndoManager.instance.AddObj(this);
		
	}
	
	void OnDisable(){
		
		LevelManager levelManager = LevelManager.GetInstance();
		
		// Unsubscribes only when the manager instances still exist.
		if(levelManager){
			levelManager.CrateTickEvent -= new LevelManager.CrateTickHandler(Tick);
		}
        if (UndoManager.instance)
        {
            UndoManager.instance.RemoveObj(this);
        }
		
	}
	
	public bool isPlayerStandOn(PlayerController playerCrl){
		// A climbing player counts as climbing the crate, not standing on it, even when one unit
		// above it.
		if(!playerCrl.IsClimb && isObjectOnUp(playerCrl.gameObject.transform.position)){
			return true;
		}
		return false;
	}
	
	public bool isObjectOnUp(GameObject o){
		return isObjectOnUp(o.transform.position);
	}
	
	/// <summary>
	/// Rounds each offset to whole units, so the target must be in this crate's column and one cell
	/// higher. Example: an offset of (0.4, 1.3, -0.2) rounds to (0, 1, 0) and gives true.
	/// </summary>
	public bool isObjectOnUp(Vector3 targetPos){
		float playerOffsetX = Mathf.RoundToInt(targetPos.x - mThisTransform.position.x);
		float playerOffsetZ = Mathf.RoundToInt(targetPos.z - mThisTransform.position.z);
		if(playerOffsetX == 0 && playerOffsetZ == 0){
			float playerOffsetY = Mathf.RoundToInt(targetPos.y - mThisTransform.position.y);
			if(playerOffsetY == 1){
				return true;
			}
		}
		return false;
	}
	
	public bool isPlayerClimbOn(PlayerController playerCrl){
		
		if(playerCrl && playerCrl.IsClimb){
			
			// True only when RayHitChecker.GetAroundCrate, given the climbing player's forward
			// direction, returns this crate.
			Transform crate = RayHitChecker.GetAroundCrate(playerCrl.transform,playerCrl.transform.forward);
			
			if(crate && crate == transform){
				return true;
			}
		}
		
		return false;
	}
	
	public void Tick(){
		updateFlare();
		if(isMoving){
			// Progress is the distance covered, with one unit counted as a full step. With
			// moveSpeed 4 and a 0.02 s frame, each tick moves 0.08. After 12 ticks the total is
			// 0.96, and the 13th would reach 1.04, so that tick snaps to targetLocation instead of
			// overshooting.
			Vector3 curMove = targetDistance * moveSpeed * Time.deltaTime;
			curDistance += curMove;
			float process = curDistance.magnitude / 1;
			if(process >= 1){
				isMoving = false;
				mThisTransform.position = targetLocation;
				OnMoveEnd();
			}else{
				mThisTransform.position += curMove;
			}
		}
		
		if(m_isStartElasticityAction){
			updateElasticityAction();
		}
		if(mCrateUV){
			mCrateUV.Tick();
		}
	}
	
	private void update_UpCrates(){
		RaycastHit hit;
		// Rays start at the top face and are one unit long, reaching the cell above and the four
		// diagonal cells above.
		Vector3 startPos = mThisTransform.position + new Vector3(0,0.5f,0);
		if(Physics.Raycast(startPos,Vector3.up,out hit, 1,RayHitChecker.mCrateLayerMask))
		{
			upCrates[0] = hit.collider.transform;
		}else{
			upCrates[0] = null;
		}
		
		if(Physics.Raycast(startPos,new Vector3(-1,1,0),out hit, 1,RayHitChecker.mCrateLayerMask))
		{
			upCrates[1] = hit.collider.transform;
		}else{
			upCrates[1] = null;
		}
		
		if(Physics.Raycast(startPos,new Vector3(1,1,0),out hit, 1,RayHitChecker.mCrateLayerMask))
		{
			upCrates[2] = hit.collider.transform;
		}else{
			upCrates[2] = null;
		}
		
		if(Physics.Raycast(startPos,new Vector3(0,1,-1),out hit, 1,RayHitChecker.mCrateLayerMask))
		{
			upCrates[3] = hit.collider.transform;
		}else{
			upCrates[3] = null;
		}
		
		if(Physics.Raycast(startPos,new Vector3(0,1,1),out hit, 1,RayHitChecker.mCrateLayerMask))
		{
			upCrates[4] = hit.collider.transform;
		}else{
			upCrates[4] = null;
		}
	}
	
	private void checkFallDown(){
		
		if(!canFall){
			return;
		}
		
		RaycastHit hit;
		// Rays start at the crate's centre; length 1 reaches the cell below and the four diagonal
		// cells below.
		Vector3 startPos = mThisTransform.position;
		
		downCrates[0] = null;
		downCrates[1] = null;
		downCrates[2] = null;
		downCrates[3] = null;
		downCrates[4] = null;
		
		// Hits on inactive objects do not count as support.
		if(Physics.Raycast(startPos,Vector3.down,out hit, 1,RayHitChecker.mCrateLayerMask) && hit.collider.gameObject.active)
		{
			downCrates[0] = hit.collider.transform;
		}
		
		if(Physics.Raycast(startPos,new Vector3(-1,-1,0),out hit, 1,RayHitChecker.mCrateLayerMask) && hit.collider.gameObject.active)
		{
			downCrates[1] = hit.collider.transform;
		}
		
		if(Physics.Raycast(startPos,new Vector3(1,-1,0),out hit, 1,RayHitChecker.mCrateLayerMask) && hit.collider.gameObject.active)
		{
			downCrates[2] = hit.collider.transform;
		}
		
		if(Physics.Raycast(startPos,new Vector3(0,-1,-1),out hit, 1,RayHitChecker.mCrateLayerMask) && hit.collider.gameObject.active)
		{
			downCrates[3] = hit.collider.transform;
		}
		
		if(Physics.Raycast(startPos,new Vector3(0,-1,1),out hit, 1,RayHitChecker.mCrateLayerMask) && hit.collider.gameObject.active)
		{
			downCrates[4] = hit.collider.transform;
		}
		
		bool hasCrate = false;
		
		// A link effect appears only when there is nothing straight below but a diagonal neighbour
		// below holds the crate up; the sound plays once however many links appear.
		if(downCrates[0] == null){
			if(downCrates[1])
			{
				createLinkEffectOn(Vector3.left + Vector3.down);
				hasCrate = true;
			}
			
			if(downCrates[2])
			{
				createLinkEffectOn(Vector3.right+Vector3.down);
				hasCrate = true;
			}
			
			if(downCrates[3])
			{
				createLinkEffectOn(Vector3.back + Vector3.down);
				hasCrate = true;
			}
			
			if(downCrates[4])
			{
				createLinkEffectOn(Vector3.forward + Vector3.down);
				hasCrate = true;
			}
		}
		
		if(hasCrate){
			SoundManager.instance.PlayCrateLink(mThisTransform.position);
		}
		
		// The death zone check comes before the support check, so a crate at or below the level's
		// DeathZoneHeight dies even if something is under it.
		if(mThisTransform.position.y <= LevelManager.GetInstance().DeathZoneHeight){
			OnDead();
			return;
		}
		
		for(int i = 0 ; i < downCrates.Length ; i++){
			if(downCrates[i]){
				m_isFalling = false;
				OnFallDownStop();
				return;
			}
		}
		
		// Height gap to the player, rounded. Example: crate at y 3, player at y 3.6 gives 1, so a
		// crate that starts falling shakes for 0.5 s after a 1 s delay. A gap of 2 or more, or a
		// crate already falling, drops at once.
		int judgement = Mathf.RoundToInt(Mathf.Abs(mThisTransform.position.y - LevelManager.GetInstance().player.transform.position.y));
		
		if(!m_isFalling && judgement <= 1){
			ReadyForFall(1f,0.5f);
		}else{
			OnMoveStart(Vector3.down);
		}
		
		m_isFalling = true;
	}
	
	private void OnCrateShakeBegin(){
        // This runs when iTween starts the shake after its delay, so the crate stays pickable
        // during the delay.
        CanPick = false;
		m_isShakeing = true;
	}
	
	private void OnCrateShakeEnd(){
		if(!InGameData.instance.isDead){
			GameObject player = LevelManager.GetInstance().player;
			PlayerController playerController = player.GetComponent<PlayerController>();
			// A player standing on or climbing the crate is parented to it and so rides it down.
			// OnFallBegin goes to every component on this crate, for example CrateBoltController,
			// which stops its bolts.
			if(isPlayerStandOn(playerController) || isPlayerClimbOn(playerController)){
				//parent player
				
				player.transform.parent = mThisTransform;
				player.SendMessage("OnFallStart",SendMessageOptions.DontRequireReceiver);
				
				//tell son crates to start fall
				gameObject.SendMessage("OnFallBegin",SendMessageOptions.DontRequireReceiver);
			}
			
			Vector3 playerPos = player.transform.position;
			
			// Here x and z must match exactly, unlike the rounded test in isObjectOnUp. Example:
			// crate at y 4, player at y 3 in the same column gives an offset of 1, and the player
			// is defeated by a falling crate.
			int offset = Mathf.RoundToInt(mThisTransform.position.y - playerPos.y);
			
			if(playerPos.x == transform.position.x){
				if(playerPos.z == transform.position.z){
					if(offset > 0 && offset <= 1){
						
						EventManager.instance.TriggerEvent(EEvents.OnPlayerDefeat,gameObject,EDefeatType.Break);
					}
				}
			}
		}
		
		OnMoveStart(Vector3.down);
		m_isShakeing = false;
	}
	
	private void ReadyForFall(float readyTime, float shakeTime){
		
		//shake
		iTween.ShakeRotation(gameObject,iTween.Hash(
				"amount",Vector3.one * 2,
				"time",shakeTime,
				"delay",readyTime,
				"onstart","OnCrateShakeBegin",
				"onstarttarget",gameObject,
				"oncomplete","OnCrateShakeEnd",
				"oncompletetarget",gameObject));
		m_isShakeing = true;
	}
	
	private void OnFallDownStop(){
		if(!InGameData.instance.isDead){
			GameObject player = LevelManager.GetInstance().player;
			
			// Only a player riding this crate is released. OnFallEnd goes to the player and to
			// this crate's own components, for example to turn bolts back on.
			if(mThisTransform == player.transform.parent){
				player.transform.parent = null;
				player.SendMessage("OnFallEnd",SendMessageOptions.DontRequireReceiver);
				gameObject.SendMessage("OnFallEnd",SendMessageOptions.DontRequireReceiver);
			}
		}
		CanPick = true;
	}
	
	private void check_UpCrates(){
		
		foreach(Transform crateTransform in upCrates){
			if(crateTransform != null){
				CrateAnimation crateAni = crateTransform.gameObject.GetComponent<CrateAnimation>();
				// Each crate above rechecks its own support and may start falling, so a column of
				// crates comes down as a chain.
				crateAni.checkFallDown();
			}
		}
	}
	
	public void OnMoveStart(Vector3 dir)
	{
		if(isMoving){
			return;
		}
        // The crates above are gathered at the starting position, before moving. OnMoveEnd later
        // tells exactly these crates to recheck, since they may have lost their support.
        update_UpCrates();
		isMoving = true;
		targetDistance = dir;
		// The target is fixed now, so Tick can snap to it exactly at the end of the step.
		targetLocation = mThisTransform.position + dir;
		curDistance = Vector3.zero;
        CanPick = false;
	}
	
	private void OnMoveEnd()
	{
        CanPick = true;
		// Crates above recheck first; then this crate checks its own support, which may start its
		// next step down.
		check_UpCrates();
		checkFallDown();
		
		gameObject.SendMessage("OnCrateMoveEnd",SendMessageOptions.DontRequireReceiver);
		if(OnCrateMoveEnd != null){
			OnCrateMoveEnd(gameObject,null);
		}
		
		if(!InGameData.instance.isDead){
			if(targetDistance == Vector3.down){
				GameObject player = LevelManager.GetInstance().player ;
				
				if(mThisTransform == player.transform.parent){
					// Each finished step of a fall tells a riding player to update.
					player.SendMessage("OnFallUpdate",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	public void StartWobble(float time)
	{
		iTween.ShakeRotation(gameObject,Vector3.one,time);
	}
	
	public void OnDead()
	{
		// DoUndo returns a live crate to layer 0.
		gameObject.layer = 1;
		m_isDead = true;
	}
	
	private void BreakCrate(){
        // Only breakable crates lose life. Example: with maxLife 2, the first foot-on leaves 1 and
        // the second leaves 0, and leaving after that plays the break animation. OnCrateBreak is
        // sent with the default options, so a component with that method, such as
        // CrateBreakController, is expected.
        if (life > 0 && canBreak)
        {
            life--;
            gameObject.SendMessage("OnCrateBreak");
            mCrateUV.NextUV();
        }
    }
	
	private void OnPlayerFootOn(){
        
		startElasticityAction();
		if(OnPlayerFootOnEvent != null){
			OnPlayerFootOnEvent(LevelManager.GetInstance().player,null);
		}
		
		BreakCrate();
		
		// InGameData.isVictory makes sure victory is raised only once, even if several paths reach
		// a finish crate.
		if(isFin && !InGameData.instance.isVictory){
			EventManager.instance.TriggerEvent(EEvents.OnPlayerVictory,gameObject,null);
			InGameData.instance.isVictory = true;
		}
		
	}
	
	void OnPlayerTeleportOn(){
		if(OnPlayerTeleportOnEvent != null){
			OnPlayerTeleportOnEvent(LevelManager.GetInstance().player,null);
		}
	}
	
	private void OnPlayerFootLeaved(){
        
		// The crate breaks when the player steps or climbs off it once life is used up, not while
		// the player is on it.
		if(canBreak && life<=0){
			PlayCrateBreakAni();
		}
		
		GameObject player = LevelManager.GetInstance().player;
		
		// Releases a player that was parented to a crate for a fall.
		if(player.transform.parent != null){
			player.transform.parent = null;
		}
	}
	
	private void PlayCrateBreakAni(){
        CanPick = false;
		// The crate is hidden at once. breakEffectConroller is given OnCrateBreakEnd as its
		// callback name, and that method kills the crate and makes the crates above recheck.
		breakEffectConroller.Play(gameObject,"OnCrateBreakEnd");
		gameObject.SendMessage("OnCrateBreakStart",SendMessageOptions.DontRequireReceiver);
		
		renderer.enabled = false;
	}
	
	private void OnPlayerClimbEnter(){
	
	}
	
	private void OnPlayerClimbExit(){
		if(canBreak && life<=0){
			PlayCrateBreakAni();
		}
	}
	
	private void OnPlayerClimbUp(){
		BreakCrate();
		if(OnPlayerClimbUpEvent != null){
			OnPlayerClimbUpEvent(LevelManager.GetInstance().player, null);
		}
		
		if(isFin && !InGameData.instance.isVictory){
			EventManager.instance.TriggerEvent(EEvents.OnPlayerVictory,gameObject,null);
			InGameData.instance.isVictory = true;
			
		}
	}
	
	private void OnPlayerClimbDown(){
		if(OnPlayerClimbDownEvent != null){
			OnPlayerClimbDownEvent(LevelManager.GetInstance().player, null);
		}
		if(isFin && !InGameData.instance.isVictory){
			EventManager.instance.TriggerEvent(EEvents.OnPlayerVictory,gameObject,null);
			InGameData.instance.isVictory = true;
		}
	}
	
	private void OnCrateBreakEnd(){
		OnDead();
		// The crates above are gathered again at this crate's current position, because the crate
		// is gone and they may now be unsupported.
		update_UpCrates();
		check_UpCrates();
	}
	
	private void OnBoomEnd(){
		OnDead();
		update_UpCrates();
		check_UpCrates();
	}
	
	public void startElasticityAction(){
		if(isMoving){
			return;
		}
		
		m_isStartElasticityAction = true;
		m_TotalSecondsElapsed = 0f;
		// Keeps the rest height, so the dip returns to exactly this y and does not drift.
		m_oldPos = mThisTransform.position;
	}
	
	private void updateElasticityAction(){
		if(isMoving){
			return;
		}
		float duration = 0.15f;
		if(m_TotalSecondsElapsed >= duration){
			m_isStartElasticityAction = false;
			m_TotalSecondsElapsed = 0f;
			// Once 0.15 s has passed the crate snaps back to the rest height, and only y is
			// touched.
			mThisTransform.position = new Vector3(mThisTransform.position.x,m_oldPos.y,mThisTransform.position.z);
		}else{
			// Example with duration 0.15 and a 0.1 dip: at t 0.06 the y is rest - 0.04; at t 0.075
			// the second branch gives rest - 0.05; at t 0.12 it gives rest - 0.02. So the crate
			// sinks to half the dip at mid-time and then rises back.
			float result = getPercentageDone(m_TotalSecondsElapsed,duration,m_oldPos.y,m_oldPos.y - 0.1f);
			mThisTransform.position = new Vector3(mThisTransform.position.x,result,mThisTransform.position.z);
			m_TotalSecondsElapsed += Time.deltaTime;
		}
	}
	public void PlayFlare(){
		animation.Play("CrateFlare");
	}
	/// <summary>
	/// A positive time makes updateFlare stop the flare on its own once the time has counted down
	/// below zero. PlayFlare() without a time runs until StopFlare is called.
	/// </summary>
	public void PlayFlare(float time){
		if(time > 0){
			animation.Play("CrateFlare");
			m_flareTime = time;
		}
	}
	public void StopFlare(){
		animation.Stop();
		m_flareTime = 0;
		// Puts back the colour the flare animation may have left on the material.
		renderer.material.color = Color.white;
	}
	
	private void updateFlare(){
		if(m_flareTime > 0){
			m_flareTime -= Time.deltaTime;
			if(m_flareTime < 0){
				StopFlare();
			}
		}
	}
	private void createLinkEffectOn(Vector3 dir){
		// The effect is parented to the crate, so it moves with the crate. The direction picks the
		// side offset and the rotation towards the supporting diagonal crate. Any other direction
		// falls back to the left offset with the right-side rotation.
		Transform linkEffect = ((GameObject)Instantiate(linkEffectPrefab,Vector3.zero,Quaternion.identity)).transform;
		linkEffect.parent = mThisTransform;
		if(dir.Equals((Vector3.left+Vector3.down))){
			linkEffect.transform.localPosition = new Vector3(-1,0,0);
			linkEffect.transform.Rotate(90,90,0);
		}else if(dir.Equals(Vector3.right+Vector3.down)){
			linkEffect.transform.localPosition = new Vector3(1,0,0);
			linkEffect.transform.Rotate(90,-90,0);
		}else if(dir.Equals(Vector3.forward+Vector3.down)){
			linkEffect.transform.localPosition = new Vector3(0,0,1);
			linkEffect.transform.Rotate(90,180,0);
		}else if(dir.Equals(Vector3.back+Vector3.down)){
			linkEffect.transform.localPosition = new Vector3(0,0,-1);
			linkEffect.transform.Rotate(90,0,0);
		}else{
			linkEffect.transform.localPosition = new Vector3(-1,0,0);
			linkEffect.transform.Rotate(90,-90,0);
		}
        linkEffect.animation.Play();
	}
	
	private float getPercentageDone(float pSecondsElapsed, float pDuration, float from,float to){
		if(pSecondsElapsed < pDuration * 0.5){
			return from + (to - from) * pSecondsElapsed/pDuration;
		}else{
			return to + (from - to) * pSecondsElapsed/pDuration;
		}
	}
	/// <summary>
	/// Called once per UndoManager record; each call pushes one snapshot.
	/// </summary>
	public void DoRecord(){
		UndoData undoData = new UndoData();
		undoData.isMoving = isMoving;
		undoData.pos = mThisTransform.position;
		undoData.life = life;
		undoData.isDead = m_isDead;
		undoData.targetLocation = targetLocation;
		undoData.targetDistance = targetDistance;
		undoData.curDistance = curDistance;
		undoData.m_isStartElasticityAction = m_isStartElasticityAction;
		undoData.m_TotalSecondsElapsed = m_TotalSecondsElapsed;
		undoData.m_oldPos = m_oldPos;
        undoData.canPick = CanPick;
		undoData.renderEnable = this.renderer.enabled;
		undoData.isFalling = m_isFalling;
		undoData.isShaking = m_isShakeing;
		
		m_undoStack.Push(undoData);
	}
	public void DoUndo(){
		if(m_undoStack.Count > 0){
			// The running break effect and iTween shake are stopped first, so their callbacks,
			// such as OnCrateShakeEnd, cannot fire on the restored state.
			if(breakEffectConroller != null && breakEffectConroller.isPlaying){
				breakEffectConroller.Stop();
			}
			iTween.Stop(gameObject);
			UndoData undoData = (UndoData)m_undoStack.Pop();
			// A crate recorded as dead is only marked dead again; its position and other fields
			// are left as they are.
			if(undoData.isDead){
				OnDead();
			}else{
				gameObject.layer = 0;
				m_isDead = false;
				mThisTransform.position = undoData.pos;
				// Clears any tilt left by an interrupted shake.
				mThisTransform.rotation = Quaternion.identity;
				isMoving = undoData.isMoving;
				targetLocation = undoData.targetLocation;
				targetDistance = undoData.targetDistance;
				curDistance = undoData.curDistance;
				m_isStartElasticityAction = undoData.m_isStartElasticityAction;
				m_TotalSecondsElapsed = undoData.m_TotalSecondsElapsed;
				m_oldPos = undoData.m_oldPos;
				CanPick = undoData.canPick;
				if (canBreak)
				{
					life = undoData.life;
					// The frame index is the number of hits taken. Example: maxLife 2, life 1
					// gives frame 1.
					mCrateUV.ChangeUV(maxLife - life);
				}
				renderer.enabled = undoData.renderEnable;
				m_isFalling = undoData.isFalling;
				m_isShakeing = undoData.isShaking;
				if(m_isShakeing){
					// A shake cut off by undo restarts from the beginning, with the full 1 s
					// delay.
					ReadyForFall(1,0.5f);
				}
			}
		}
	}
}
