using UnityEngine;

public class LoadingSprite : MonoBehaviour
{

    public Texture[] textures;

    private int count;
    private float intervalTime;

    void Awake()
    {
        // Layer 22 separates this object from other rendering layers.
        gameObject.layer = 22;
    }

	// Use this for initialization
	void Start () 
    {
        
	}

    /// <summary>
    /// Runs once or more per frame; time is counted in the repaint pass only. Adds a dot each
    /// second, cycling 0,1,2,3 dots, then starting again at none.
    /// </summary>
    void OnGUI()
    {
        // textures needs at least two entries: [0] is the panel, [1] the dot.
        GUI.DrawTexture(new Rect(Screen.width * 0.4f, Screen.height * 0.7f, 405, 174), textures[0], ScaleMode.ScaleToFit, true);
        if (Event.current.type == EventType.Repaint)
            intervalTime += Time.deltaTime;
        if (intervalTime >= 1.0f)
        {
            ++count;
            if (count > 3)
            {
                count = 0;
            }
            intervalTime = 0f;
        }
        for (int i = 0; i < count; i++ )
        {
            GUI.DrawTexture(new Rect(Screen.width * (0.82f + i*0.05f), Screen.height * 0.85f, 34, 34), textures[1], ScaleMode.ScaleToFit, true);
        }
        
    }

}
