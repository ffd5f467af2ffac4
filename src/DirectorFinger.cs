using UnityEngine;

/// <summary>
/// A tutorial finger: shown on a crate, riding along with it, until hidden.
/// </summary>
public class DirectorFinger : MonoBehaviour
{
	public Vector3 offset = new Vector3(0f, 1f, 0f);

	public void ShowOn(Transform crate)
	{
		transform.parent = crate;
		transform.localPosition = offset;
		gameObject.active = true;
	}

	public void Hide()
	{
		transform.parent = null;
		gameObject.active = false;
	}
}
