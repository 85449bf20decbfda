/*
 * Has the kraken play a summon animation. When the animation raises its "summon" event, a random
 * number of summons spawn at distinct, randomly chosen summon locations. The animation's exit
 * completes the action and unhooks the callbacks. When the controller has no animator, all
 * animator setup and cleanup are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionKrakenSummon : Action
{
	[SerializeField]
	private KrakenSummon m_summonPrefab;

	[SerializeField]
	private int m_minimumSummonCount = 2;

	[SerializeField]
	private int m_maximumSummonCount = 5;

	[SerializeField]
	private string m_animation = "Summon";

	private KrakenController Controller => base.Actor.GetComponent<KrakenController>();

	private SageController Animator => Controller.Animator;

	private Targetable Targetable => base.Actor.GetComponent<Targetable>();

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent += OnAnimationEvent;
		}
		return true;
	}

	public override void Complete()
	{
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animation, null);
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}
		base.Complete();
	}

	private void OnAnimationExit()
	{
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			switch (a_animationEvent.stringParameter)
			{
			case "summon":
				OnSummon();
				break;
			}
		}
	}

	private void OnSummon()
	{
		// A copy, so removing picked locations below leaves the descriptor's own collection
		// untouched.
		List<Transform> list = KrakenDescriptor.Instance.SummonLocations.ToList();
		// Integer Random.Range excludes the maximum, so the defaults of 2 and 5 yield 2, 3 or 4.
		int count = Random.Range(m_minimumSummonCount, m_maximumSummonCount);
		for (int i = 0; i < count; i++)
		{
			// Locations are drawn without repeats; with 3 locations and a count of 4, only 3
			// summons spawn.
			if (list.Count <= 0)
			{
				break;
			}
			int index = Random.Range(0, list.Count);
			Transform parent = list[index];
			list.RemoveAt(index);
			KrakenSummon.Summon(m_summonPrefab, parent);
		}
	}
}
