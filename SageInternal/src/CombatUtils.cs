/*
 * Combat helpers that walk nested effect containers to the outermost one and look up source info
 * through a target's Controller. They also filter effects for neutral targets, trigger parry cues
 * and decide whether an attack can be blocked.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Domain;

public static class CombatUtils
{
	/// <summary>
	/// Recurses while the container is itself a CombatEffect and returns the first ancestor that is
	/// not one.
	/// </summary>
	public static ICombatEffectContainer GetTopContainer(ICombatEffectContainer a_container)
	{
		CombatEffect effect = a_container as CombatEffect;
		if (effect != null)
		{
			return GetTopContainer(effect.Container);
		}

		return a_container;
	}

	public static CombatSourceInfo GetCombatSourceInfo(Targetable a_targetable, CombatSource a_combatSource)
	{
		Controller controller = a_targetable.GetComponent<Controller>();
		if (controller != null)
		{
			return controller.GetCombatSourceInfo(a_combatSource);
		}

		return null;
	}

	public static IEnumerable<CombatEffect> FilterForNeutralTarget(IEnumerable<CombatEffect> a_effects)
	{
		// Drops shake effects. The result is evaluated lazily on enumeration.
		return a_effects.Where((e) => !(e is CombatEffectShake));
	}

	public static void StartParryEffect(EffectSet a_effectSet, Model a_model, bool a_blockable)
	{
		// The start cue fires only while the player's combat counter is positive, but the stop cue
		// is sent every time.
		if (PlayerController.Instance.Combat.Counter > 0)
		{
			a_effectSet.Trigger(a_blockable == true ? "parryable_start" : "unblockable_start", a_model);
		}
	}

	public static void StopParryEffect(EffectSet a_effectSet, Model a_model, bool a_blockable)
	{
		a_effectSet.Trigger(a_blockable == true ? "parryable_stop" : "unblockable_stop", a_model);
	}

	public static bool IsBlockable(ICombatEffectContainer a_container)
	{
		Targetable targetable = a_container.Source;
		if (targetable != null)
		{
			AIController aiController = targetable.GetComponent<AIController>();
			// Any nonzero ForceUnblockable on the source's AIController overrides the container's
			// own flag.
			if (aiController != null && aiController.ForceUnblockable != 0)
			{
				return false;
			}
		}

		return a_container.IsBlockable;
	}
}
