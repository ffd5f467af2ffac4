/*
 * Waits delay seconds, plays the AudioSource (found on this object if unassigned), and destroys
 * the object once it has played for playTime seconds.
 */
using UnityEngine;

public class AudioPlayerEvent : MonoBehaviour {

	public AudioSource audioSource;
	public float delay;
	public float playTime;
	
	private float timeCount;
	private float playCount;
	
	void Awake()
	{
		if(audioSource == null)
		    audioSource = this.gameObject.GetComponent<AudioSource>();
	}
	
	void Start () {
		timeCount = 0;
		audioSource.Stop();
	}
	
	// Update is called once per frame
	void Update () {
		timeCount += Time.deltaTime;
		// If the clip ends before playTime, it restarts after another delay.
		if(!audioSource.isPlaying)
		{
			if(timeCount>=delay)
			{
				audioSource.Play();
				timeCount = 0;
			}
		}
		else
		{
			// Play time adds up over the replays.
			playCount += Time.deltaTime;
			if(playCount>=playTime)
			{
				audioSource.Stop();
				timeCount = 0;
				DestroyObject(this.gameObject);
			}
		}	
	}
}
