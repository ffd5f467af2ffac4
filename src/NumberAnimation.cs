/*
 * Counts a SpriteText on the same object from one integer to another over a set time, between a
 * prefix and a suffix. StartAni stores the run and Update advances it each frame, rewriting the
 * text and playing the optional sound only when the shown number changes. The last frame, or
 * ForceEndAni, writes the exact target.
 */
using UnityEngine;

public class NumberAnimation : MonoBehaviour 
{
    private string m_numTitle = string.Empty;
    private string m_numSuffix = string.Empty;
	
	private SpriteText thisspriteobj = null;
	
    private int m_fromNumber = 0;
    private int m_toNumber = 0;
    private float m_duration = 0f;
    private bool m_isPlaying = false;
    private float m_timeCount = 0f;

    private AudioSource NumberEffect = null;

    void Awake()
    {
        thisspriteobj = gameObject.GetComponent<SpriteText>();
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Without a SpriteText found in Awake, nothing is drawn or advanced.
        if (thisspriteobj == null) return;

        if (m_isPlaying)
        {
            m_timeCount += Time.deltaTime;
            // Once elapsed time reaches the duration the exact target is written, so flooring
            // never leaves it short. A duration of 0 ends on the first frame.
            if (m_timeCount >= m_duration)
            {
                thisspriteobj.Text = m_numTitle + m_toNumber + m_numSuffix;
                m_isPlaying = false;
            }
            else
            {
                int distance = Mathf.Abs(m_toNumber - m_fromNumber);
                float speed = distance / m_duration;  // number per second
                // The step is the elapsed time times the rate, floored. Counting 10 to 110 over 2
                // seconds runs at 50 per second, so at 0.5 seconds it shows 35, or 85 when
                // counting 110 down to 10.
                int toNumber = Mathf.FloorToInt(speed * m_timeCount);
                string newText = string.Empty;
                if (m_fromNumber < m_toNumber)
                {
                    newText = m_numTitle + (m_fromNumber + toNumber) + m_numSuffix;
                }
                else
                {
                    newText = m_numTitle + (m_fromNumber - toNumber) + m_numSuffix;
                }
                if (!thisspriteobj.Text.Equals(newText))
                {
                    thisspriteobj.Text = newText;
                    if (NumberEffect != null)
                    {
                        NumberEffect.Play();
                    }
                }
            }
        }
	}

    /// <summary>
    /// The sound is stored even when equal numbers make this return false, and any earlier run is
    /// left as it was.
    /// </summary>
    public bool StartAni(int fromNum, int toNum, float duration, string numTitle, string numSuffix, AudioSource effectAudio)
    {
        NumberEffect = effectAudio;

        if (fromNum == toNum)
        {
            Debug.Log("fromNum == toNum");
            return false;
        }
        m_fromNumber = fromNum;
        m_toNumber = toNum;
        m_duration = duration;
        m_isPlaying = true;
        m_numTitle = numTitle;
        m_numSuffix = numSuffix;
        m_timeCount = 0f;
        return true;
    }

    public void ForceEndAni()
    {
        if (thisspriteobj == null) return;

        if (m_isPlaying)
        {
            thisspriteobj.Text = m_numTitle + m_toNumber + m_numSuffix;
            m_isPlaying = false;
        }
    }
}
