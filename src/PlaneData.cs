/*
 * Attaches one float to a GameObject; nothing here reads or changes it.
 */
using UnityEngine;

/// <summary>
/// No bounds are enforced, so speed may be zero or negative.
/// </summary>
public class PlaneData : MonoBehaviour
{

	//==================================================
	// data
	//==================================================
	public float speed;

}
