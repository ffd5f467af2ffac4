using UnityEngine;

public class GarbageCollectManager : MonoBehaviour {
	
	/// <summary>
	/// Frame interval setting; nothing in this class reads it.
	/// </summary>
	public int frameFreq = 30;
	// Use this for initialization
	void Start () {
	}
}
