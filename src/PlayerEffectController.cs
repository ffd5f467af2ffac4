using UnityEngine;

/// <summary>
/// The teleport effects on the player: the vanish when a transport crate takes it and the
/// appearance at the target.
/// </summary>
public class PlayerEffectController : MonoBehaviour
{
	public UVAnimationController TransformInEffect;
	public UVAnimationController TransformOutEffect;

	public void PlayTransformIn()
	{
		if (TransformInEffect)
		{
			TransformInEffect.Play();
		}
	}

	public void PlayTransformOut()
	{
		if (TransformOutEffect)
		{
			TransformOutEffect.Play();
		}
	}
}
