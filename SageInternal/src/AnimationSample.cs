using UnityEngine;

/// <summary>
/// This script allows one to setup an animation clip to be sampled at the relevant time - useful for physics objects that use animation to pose
/// </summary>
public class AnimationSample : MonoBehaviour
{
	[SerializeField]
	private AnimationClip m_clip;

	[SerializeField]
	private bool m_sampleAnimationDuringTimeDilation;

	private bool m_isTimeDilated;

	/// <summary>
	/// Poses the object once from the clip at startup, then disables the state so it does not keep
	/// playing.
	/// </summary>
	private void Start()
	{
		Animation animation = base.animation;
		AnimationState animationState = animation[m_clip.name];
		animationState.enabled = true;
		animationState.weight = 1f;
		animation.Sample();
		animationState.enabled = false;
		animationState.weight = 0f;
	}

	private void Update()
	{
		// Under slowed time, physics-driven animation is switched off and back on when time
		// returns to normal. The flag makes each switch happen once per change.
		if (m_sampleAnimationDuringTimeDilation && UnityEngine.Time.timeScale < 1f && !m_isTimeDilated)
		{
			m_isTimeDilated = true;
			base.animation.animatePhysics = false;
		}
		else if (m_sampleAnimationDuringTimeDilation && UnityEngine.Time.timeScale >= 1f && m_isTimeDilated)
		{
			m_isTimeDilated = false;
			base.animation.animatePhysics = true;
		}
	}
}
