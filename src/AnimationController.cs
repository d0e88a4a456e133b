using UnityEngine;

/// <summary>
/// Base for SmoothMoves-driven animation. Clip names are built as "&lt;boneAnimation
/// name&gt;_&lt;suffix&gt;".
/// </summary>
public class AnimationController : MonoBehaviour
{
	[SerializeField]
	protected SmoothMoves.BoneAnimation boneAnimation = null;

	public SmoothMoves.BoneAnimation BoneAnimation
	{
		get
		{
			return boneAnimation;
		}
	}


	/// <summary>
	/// Sets the speed of the animation based on its name suffix
	/// </summary>
	/// <param name="animSuffix">Anim suffix.</param>
	/// <param name="animSpeed">Anim speed.</param>
	public void SetAnimationSpeed(string animSuffix, float animSpeed)
	{
		// A missing clip is skipped rather than throwing, so a character without that clip just
		// keeps its speed.
		if (boneAnimation[boneAnimation.name + "_" + animSuffix] != null)
		{
			boneAnimation[boneAnimation.name + "_" + animSuffix].speed = animSpeed;
		}
	}

	/// <summary>
	/// for foliage and such
	/// atm, this largely is for trees
	/// </summary>
	/// <param name="_anim">Anim.</param>
	public void ForceAnimation(string _anim)
	{
		// Plays only when the clip exists, so unknown names are ignored.
		if (boneAnimation.AnimationClipExists(boneAnimation.name + "_" + _anim))
		{
			boneAnimation.Play(boneAnimation.name + "_" + _anim);
		}
	}
}
