/*
 * Turns a crate into a timed bomb. Any player foot-on or climb starts a countdown that steps the
 * CrateUV frame once a second with a tick sound. At boomDelayTime the crate hides and plays its
 * blast effect, and the player is defeated within 1.5 units. The player is also checked every
 * frame until the effect reports OnBoomEnd. The countdown state is recorded and restored for undo
 * through UndoManager.
 */
using UnityEngine;
using System.Collections;

public class CrateBoomController : MonoBehaviour,UndoInterface {
	private	CrateUV crateUV;
	private float boomTime = 0;
	
	public UVAnimationController boomEffectObj;
	public float boomDelayTime = 5.0f;
	
	private bool isReadyBoom = false;
	private CrateAnimation crateAni;
	
	private bool isBooming = false;
	
	private Stack mUndoDatas = new Stack();
	
	struct UndoData{
		public bool isReadyBoom;
		public float boomTime;
	};
	
	void Awake(){
		crateAni = gameObject.GetComponent<CrateAnimation>();
	}
	
	void Start(){
		crateUV = gameObject.GetComponent<CrateUV>();
	}
	
	void OnEnable(){
		UndoManager.instance.AddObj(this);
	}
	
	void OnDisable(){
		if(UndoManager.instance){
			UndoManager.instance.RemoveObj(this);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(InGameData.instance.paused){
			return;
		}
		if(!isBooming && isReadyBoom){
			boomTime += Time.deltaTime;
			// The current frame index serves as a seconds threshold. Example: startBoom moves
			// frame 0 to 1, so the frame steps to 2 once boomTime passes 1 s and to 3 after 2 s.
			float changeUVTime = crateUV.CurIndex;
			if(boomTime > changeUVTime){
				SoundManager.instance.PlayCrateBoomDida(transform.position);
				crateUV.NextUV();
			}
		}
		
		// The crate stops being pickable 0.7 s before the blast.
		if(isReadyBoom && boomTime >= boomDelayTime - 0.7f){
			crateAni.CanPick = false;
		}
		
		if(!isBooming && isReadyBoom && boomTime >= boomDelayTime){
			//Boom
			gameObject.renderer.enabled = false;
			// boomEffectObj is given OnBoomEnd as its callback name. Both this class and
			// CrateAnimation define a method of that name.
			boomEffectObj.Play(gameObject,"OnBoomEnd");
			SoundManager.instance.PlayCrateBoom(transform.position);
			crateAni.CanPick = false;
			
			if(!InGameData.instance.isDead){
				//1.look for :player
				PlayerController playerController = LevelManager.GetInstance().player.GetComponent<PlayerController>();
				float distance = Vector3.Distance(playerController.transform.position,transform.position);
				Debug.Log("Boom Distance:"+distance);
				if(distance <= 1.5f){
					EventManager.instance.TriggerEvent(EEvents.OnPlayerDefeat,gameObject,EDefeatType.Boom);
					
				}
			}
			
			boomTime = 0;
			isReadyBoom = false;
			isBooming = true;
		}
		
		// The range check repeats on every frame while the effect plays, so a player who walks in
		// during the blast is defeated too.
		if(isBooming && !InGameData.instance.isDead){
			PlayerController playerController = LevelManager.GetInstance().player.GetComponent<PlayerController>();
			float distance = Vector3.Distance(playerController.transform.position,transform.position);
			Debug.Log("Boom Distance:"+distance);
			if(distance <= 1.5f){
				EventManager.instance.TriggerEvent(EEvents.OnPlayerDefeat,gameObject,EDefeatType.Boom);
				
			}
		}
	}
	
	private void OnBoomEnd(){
		isBooming = false;
	}
	
	public void startBoom(){
		// Ignored once a countdown is running, so later contacts do not restart the timer.
		if(!isReadyBoom){
			boomTime = 0;
			isReadyBoom = true;
		
			crateUV.NextUV();
		}
	}
	
	void OnPlayerFootOn(){
		//Tick! boom start..
		startBoom();
	}
	
	void OnPlayerClimbUp(){
		//Tick! boom start..
		startBoom();
	}
	
	void OnPlayerClimbDown(){
		//Tick! boom start..
		startBoom();
	}
	
	public void DoRecord(){
		UndoData undoData = new UndoData();
		undoData.isReadyBoom = isReadyBoom;
		undoData.boomTime = boomTime;
		mUndoDatas.Push(undoData);
	}
	public void DoUndo(){
		if(mUndoDatas.Count > 0){
			if(boomEffectObj.isPlaying){
				boomEffectObj.Stop();
			}
			UndoData undoData = (UndoData)mUndoDatas.Pop();
			isReadyBoom = undoData.isReadyBoom;
			boomTime = undoData.boomTime;
			if(isReadyBoom){
				// Rebuilds the frame from the elapsed time, in step with the threshold rule in
				// Update. Example: 2.4 s elapsed gives frame 3.
				crateUV.ChangeUV((int)boomTime + 1);
			}else{
				crateUV.ChangeUV(0);
			}
			gameObject.renderer.enabled = true;
			isBooming = false;
		}
	}
}
