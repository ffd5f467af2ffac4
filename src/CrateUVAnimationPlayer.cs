/*
 * Starts or stops a single UV animation, chosen by its position in the anis array.
 */
using UnityEngine;

public class CrateUVAnimationPlayer : MonoBehaviour 
{

    public UVAnimationController[] anis;

	// Use this for initialization
	void Start () 
    {
	}

    public void Play(int index)
    {
        anis[index].Play();
    }

    public void Stop(int index)
    {
        anis[index].Stop();
    }
}
