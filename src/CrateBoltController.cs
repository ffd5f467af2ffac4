/*
 * Makes a crate throw a bolt every boltIntervalTime seconds, stepping its CrateUV frame once a
 * second in between. A bolt defeats the player when the player's model stands one unit above the
 * crate. Bolts pause while the crate falls, through the OnFallBegin and OnFallEnd messages that
 * CrateAnimation sends.
 */
using UnityEngine;

public class CrateBoltController : MonoBehaviour {
	public UVAnimationController boltEffectObj;
	
	private float boltTime = 0;
	private float boltChangeUVTime = 0;
	private CrateAnimation crateBase;
	private CrateUV crateUV;
	private bool enable = false;
	private Transform thisTransform;
	public float boltIntervalTime = 5;
	/// <summary>
	/// Resets to frame 0. Both timers start at the delay, which offsets the first bolt. Example: a
	/// delay of 2 with an interval of 5 fires the first bolt 3 s after enabling.
	/// </summary>
	public void Enable(bool b,float dealy){
		crateUV.ChangeUV(0);
		boltEffectObj.Stop();
		boltTime = dealy;
		boltChangeUVTime = dealy;
		enable = b;
	}
	// Use this for initialization
	void Awake () {
		crateBase = gameObject.GetComponent<CrateAnimation>();
		crateUV = gameObject.GetComponent<CrateUV>();
		thisTransform = transform;
	}
	
	void Start(){
	}
	
	// Update is called once per frame
	void Update () {
		if(InGameData.instance.paused){
			return;
		}
		if(!enable){
			return;
		}
		
		boltChangeUVTime += Time.deltaTime;
		// No frame step happens during the first second after each bolt, because boltTime is reset
		// then. With the default interval of 5, steps come at about 1, 2, 3 and 4 s.
		if(boltTime >= 1 && boltChangeUVTime >= 1){
			crateUV.NextUV();
			boltChangeUVTime = 0;
		}
		
		boltTime += Time.deltaTime;
		if(boltTime >= boltIntervalTime){
			StartBolt();
			boltTime = 0;
		}
	}
	
	private void StartBolt(){
		Vector3 pos = thisTransform.position;
		SoundManager.instance.PlayCrateThunder(pos);
		boltEffectObj.Play(gameObject,"OnBoltAniEnd");
		
		PlayerController playerController = LevelManager.GetInstance().player.GetComponent<PlayerController>();
		// Uses CrateAnimation's rounded one-cell-above test on the player's model position.
		if(crateBase.isObjectOnUp(playerController.modelTransform.position) && !InGameData.instance.isDead){
			Debug.Log("playerController.modelTransform.position:" + playerController.modelTransform.position);
			EventManager.instance.TriggerEvent(EEvents.OnPlayerDefeat,gameObject,EDefeatType.Bolt);
			
		}
	}
	
	private void OnBoltAniEnd(){
		crateUV.ChangeUV(0);
		boltChangeUVTime = 0;
	}
	
	private void OnFallBegin()
	{
		Enable(false,0);
	}
	
	private void OnFallEnd()
	{
		Enable(true,0);
	}
	
	private bool isObjectOnUp(Vector3 targetPos){
		Vector3 off = targetPos - transform.position;
		if(off.y >= 0.9f && off.y <= 1.1f){
			off.y = 0f;
			if(off.sqrMagnitude <= 0.5f){
				return true;
			}
		}
		return false;
	}
}
