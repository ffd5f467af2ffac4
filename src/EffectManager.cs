/*
 * Spawns effect prefabs by array index at a world position and destroys each instance when its UV
 * animation finishes. CreateEffectAt points the instance's UVAnimationController back at this
 * object with message "OnEffectPlayEnd" and the instance as argument, and that callback destroys
 * it.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour
{
	public GameObject[] effectPrefabs;

    private static EffectManager _instance;
    public static EffectManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = (EffectManager)FindObjectOfType(typeof(EffectManager));
                if (!_instance)
                {
                    Debug.LogError("There needs to be one active LevelManager script on a GameObject in your scene.");
                }
            }

            return _instance;
        }
    }

	// Use this for initialization
	void Start () {
	
	}

    public GameObject CreateEffectAt(int effectIndex, Vector3 pos)
	{
		// An index at or past the array length returns null without spawning anything.
		if(effectIndex >= effectPrefabs.Length)
		{
			return null;
		}
		GameObject effect = (GameObject)Instantiate(effectPrefabs[effectIndex], pos, Quaternion.identity);
		// The prefab must carry a UVAnimationController on itself or a child, since its callback
		// is what later removes the instance.
		UVAnimationController controller = effect.GetComponentInChildren<UVAnimationController>();
		controller.callBackObj = this.gameObject;
		controller.callBackMsg = "OnEffectPlayEnd";
		controller.callBackArg = effect;
		return effect;
	}

	/// <summary>
	/// Found by its name through callBackMsg, so renaming this method breaks cleanup.
	/// </summary>
	void OnEffectPlayEnd(GameObject effect)
	{
		DestroyObject(effect);
	}
}
