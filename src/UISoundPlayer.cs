/*
 * Lazily creates one shared AudioSource on a new UISoundPlayer object, with playOnAwake off.
 */
using UnityEngine;

public class UISoundPlayer : MonoBehaviour 
{
    static AudioSource s_Instance = null;
    public static AudioSource instance 
    {
        get
        {
            // Unity's null check makes a destroyed source count as null, so it gets recreated.
            if (s_Instance == null)
            {
                GameObject _go = new GameObject("UISoundPlayer");
                s_Instance = _go.AddComponent(typeof(AudioSource)) as AudioSource;
                s_Instance.playOnAwake = false;
            }
            return s_Instance;
        }
    }
}
