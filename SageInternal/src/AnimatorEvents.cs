/*
 * A component beside a SageController that passes animation events to whoever subscribes to
 * OnAnimationEvent; subclasses raise them through TriggerAnimationEvent. IsEventFromState asks the
 * controller's library whether an event's clip belongs to a given state, so it needs Start to have
 * cached the controller first.
 */
using UnityEngine;

public class AnimatorEvents : MonoBehaviour
{
	public delegate void AnimationEventDelegate(AnimatorEvents a_this, AnimationEvent a_animationEvent);

	private AnimationEventDelegate m_onAnimationEvent;

	public AnimationEventDelegate OnAnimationEvent { get { return m_onAnimationEvent; } set { m_onAnimationEvent = value; } }

	private void Start()
	{
		m_animator = GetComponent<SageController>();
	}

	public static AnimatorEvents Get(SageController a_animator)
	{
		return a_animator.GetComponent<AnimatorEvents>();
	}

	public bool IsEventFromState(string a_state, AnimationEvent a_animationEvent)
	{
		SageInternal.SageBaseLibrary lib = m_animator.LibraryRuntime as SageInternal.SageBaseLibrary;
		return lib.IsAnimUsedByState(a_state, a_animationEvent.animationState);
	}

	protected void TriggerAnimationEvent(AnimationEvent a_animationEvent)
	{
		// With no subscribers the event is dropped.
		if (m_onAnimationEvent != null)
			m_onAnimationEvent(this, a_animationEvent);
	}

	private SageController m_animator = null;
}
