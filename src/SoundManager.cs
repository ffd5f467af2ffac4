/*
 * Effect clips play as one-shot sounds at a world position, while the background track has its own
 * source that the clock and golden tracks pause. ResumeBackGroundMusic restarts it, and
 * FadeOutBackGroundSound makes Update ramp its volume down over fadeOutTime and then stop it.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds. It sits on the main camera of the play scene, which also receives the
/// level's background music through SetBackGroundSound. Effect clips play at the crate's position;
/// the background, clock and golden tracks play on their own sources.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager _instance;
	public static SoundManager instance
	{
		get
		{
			// Looked up once and cached; a destroyed instance compares false, so the lookup runs
			// again, and the result is null when the scene has no SoundManager.
			if (!_instance)
			{
				_instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
			}
			return _instance;
		}
	}

	public AudioSource BackGround;
	public AudioSource CameraShake;
	public AudioSource ClockMusic;
	public AudioSource GoldenMusic;

	public AudioClip CrateBoom;
	public AudioClip CrateBoomDida;
	public AudioClip CrateBreak;
	public AudioClip CrateBreakAll;
	public AudioClip CrateLink;
	public AudioClip CrateThunder;
	public AudioClip CrateUnveilMask;
	public AudioClip Portal;
	public AudioClip PortalIn;
	public AudioClip PortalOut;
	public AudioClip BonusMax;
	public AudioClip NewRecord;

	public float fadeOutTime = 1.0f;
	private float mFadeOutLeft = 0f;

	void SetBackGroundSound(AudioClip clip)
	{
		BackGround.clip = clip;
		BackGround.loop = true;
		// Full volume again, since an earlier fade-out leaves the source at zero.
		BackGround.volume = 1f;
		BackGround.Play();
	}

	void Update()
	{
		if (mFadeOutLeft > 0f)
		{
			mFadeOutLeft -= Time.deltaTime;
			// Linear ramp: with fadeOutTime 1 and 0.25 seconds left, the volume is 0.25.
			BackGround.volume = Mathf.Clamp01(mFadeOutLeft / fadeOutTime);
			if (mFadeOutLeft <= 0f)
			{
				// The volume stays at zero after the stop until SetBackGroundSound or
				// ResumeBackGroundMusic sets it back to 1.
				BackGround.Stop();
			}
		}
	}

	private void PlayAt(AudioClip clip, Vector3 pos)
	{
		// An unassigned clip is skipped without a sound.
		if (clip)
		{
			AudioSource.PlayClipAtPoint(clip, pos);
		}
	}

	public void PlayCrateBoom(Vector3 pos) { PlayAt(CrateBoom, pos); }
	public void PlayCrateBoomDida(Vector3 pos) { PlayAt(CrateBoomDida, pos); }
	public void PlayCrateBreak(Vector3 pos) { PlayAt(CrateBreak, pos); }
	public void PlayCrateBreakAll(Vector3 pos) { PlayAt(CrateBreakAll, pos); }
	public void PlayCrateLink(Vector3 pos) { PlayAt(CrateLink, pos); }
	public void PlayCrateThunder(Vector3 pos) { PlayAt(CrateThunder, pos); }
	public void PlayCrateUnveilMask(Vector3 pos) { PlayAt(CrateUnveilMask, pos); }
	public void PlayPortal(Vector3 pos) { PlayAt(Portal, pos); }
	public void PlayPortalIn(Vector3 pos) { PlayAt(PortalIn, pos); }
	public void PlayPortalOut(Vector3 pos) { PlayAt(PortalOut, pos); }
	/// <summary>
	/// These two have no crate, so they play at this object's own position.
	/// </summary>
	public void PlayBonusMax() { PlayAt(BonusMax, transform.position); }
	public void PlayNewRecord() { PlayAt(NewRecord, transform.position); }

	/// <summary>The clock and golden tracks replace the background music while they play.</summary>
	public void PlayClocknMusic()
	{
		BackGround.Pause();
		ClockMusic.Play();
	}

	public void StopClocknMusic()
	{
		ClockMusic.Stop();
	}

	public void PlayGoldenMusic()
	{
		BackGround.Pause();
		GoldenMusic.Play();
	}

	public void StopGoldenMusic()
	{
		GoldenMusic.Stop();
	}

	public void ResumeBackGroundMusic()
	{
		// While either special track still plays, the background stays paused.
		if (!ClockMusic.isPlaying && !GoldenMusic.isPlaying)
		{
			BackGround.volume = 1f;
			BackGround.Play();
		}
	}

	public void FadeOutBackGroundSound()
	{
		mFadeOutLeft = fadeOutTime;
	}
}
