/*
 * A prop that plays named animations on its Model's SageController and drives an EffectSet from
 * animation events. Awake takes a Model on the same object or instantiates one from the prefab;
 * Start initialises the effect set and subscribes to the animator's events. Events named
 * "effect_..." trigger that effect, and names ending "_start" are remembered so that the next
 * PlayAnimation first sends matching "_stop" triggers. The coroutine overload uses AnimationHelper
 * to wait until the animation's state has exited.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AnimatedProp : MonoBehaviour
{
	[SerializeField] private Model m_modelPrefab = null;
	[SerializeField] private EffectSet m_effectSet = null;

	private Model m_model = null;
	/// <summary>
	/// Base names of effects started by animation events and not yet stopped.
	/// </summary>
	private List<string> m_startedEffects = new List<string>();

	public Model Model { get { return m_model; } protected set { m_model = value; } }
	protected SageController Animator { get { return Model.Animator; } }

	protected virtual void Awake()
	{
		m_model = GetComponent<Model>();
		if (m_model == null && m_modelPrefab != null)
			Model = Model.Create(m_modelPrefab, transform);
	}
	protected virtual void Start()
	{
		if (m_effectSet != null)
		{
			m_effectSet.Init();
		}
		
		if (Animator != null)
		{
			AnimatorEvents events = AnimatorEvents.Get(Animator);
			events.OnAnimationEvent += OnAnimationEvent;
		}
	}

	public void PlayAnimation(string a_anim)
	{
		StopStartedEffects();
		// Starts the animation and does not wait for it.
		Animator.SendMessage("Trigger", a_anim);
	}
	public IEnumerator PlayAnimation(string a_anim, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent)
	{
		StopStartedEffects();
		AnimationHelper helper = new AnimationHelper(Animator, a_anim, a_onAnimationEvent);
		while (!helper.Completed)
		{
			// Polls once per frame until the helper sees the state exit.
			yield return null;
		}	
	}
	protected void StopStartedEffects()
	{
		foreach (string effect in m_startedEffects)
		{
			// A recorded "trail" is stopped as "trail_stop".
			m_effectSet.Trigger(effect + "_stop", Model);
		}
		m_startedEffects.Clear();
	}
	
	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (a_animationEvent.stringParameter.StartsWith("effect_"))
		{
			// 7 is the length of "effect_": "effect_trail_start" triggers "trail_start" and
			// records "trail". A repeated start is recorded twice, and each "_stop" removes one
			// entry.
			string effect = a_animationEvent.stringParameter.Remove(0, 7);
			m_effectSet.Trigger(effect, Model);
			
			if (effect.EndsWith("_start"))
			{
				effect = effect.Remove(effect.Length - 6, 6);
				m_startedEffects.Add(effect);
			}
			else if (effect.EndsWith("_stop"))
			{
				effect = effect.Remove(effect.Length - 5, 5);
				m_startedEffects.Remove(effect);
			}
		}
	}
	
	protected class AnimationHelper
	{
		public AnimationHelper(SageController a_animator, string a_anim, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent)
		{
			m_animator = a_animator;
			m_animation = a_anim;
			a_animator.SendMessage("Trigger", m_animation);
			// Sets a handler for when this state exits in the "Default" state machine, which marks
			// the helper completed.
			a_animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);

			m_onAnimationEvent = a_onAnimationEvent;
			if (m_onAnimationEvent != null)
			{
				AnimatorEvents events = AnimatorEvents.Get(a_animator);
				events.OnAnimationEvent += OnAnimationEvent;
			}
		}

		private SageController m_animator;
		private AnimatorEvents.AnimationEventDelegate m_onAnimationEvent;

		private string m_animation;
		private bool m_completed;

		public bool Completed { get { return m_completed; } }
		
		private void OnAnimationExit()
		{
			m_completed = true;

			// Unsubscribes, so the handler gets no events once the animation has ended.
			if (m_onAnimationEvent != null)
			{
				AnimatorEvents events = AnimatorEvents.Get(m_animator);
				events.OnAnimationEvent -= OnAnimationEvent;
			}

			m_animator = null;
			m_onAnimationEvent = null;
		}
		private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
		{
			// Ignores events raised by clips of other states.
			if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
				return;
			
			m_onAnimationEvent(a_animatorEvents, a_animationEvent);
		}
	}
}
