using UnityEngine;
using System.Collections;

/// <summary>
/// Camera that plays its animation once and relays the clip's animation events to subscribers.
/// </summary>
public class AnimatedCamera : MonoBehaviour
{
	public delegate void AnimationEventDelegate(AnimationEvent a_animationEvent);

	private AnimationEventDelegate m_onAnimationEvent;

	public AnimationEventDelegate OnAnimationEvent { get { return m_onAnimationEvent; } set { m_onAnimationEvent = value; } }

	/// <summary>
	/// Waits the clip's length through the transition, so a skipped transition ends it early; the
	/// camera is destroyed at the end.
	/// </summary>
	public IEnumerator Play(ITransition a_transition)
	{
		Animation cameraAnimation = animation;
		string clipName = cameraAnimation.clip.name;
		cameraAnimation.Play(clipName);
		yield return StartCoroutine(a_transition.WaitForSeconds(cameraAnimation[clipName].length));
		Destroy(gameObject);
	}

	private void TriggerAnimationEvent(AnimationEvent a_animationEvent)
	{
		if (m_onAnimationEvent != null)
		{
			m_onAnimationEvent(a_animationEvent);
		}
	}
}
