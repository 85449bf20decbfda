/*
 * While applied, this shifts the HitCount of one player combat tier by m_hitCountModifier and
 * shifts it back on revert. It acts only on targets with a PlayerController.
 */
using UnityEngine;

public class CombatEffectPlayerCombatTier : CombatEffect
{
	[SerializeField] int m_tier;
	[SerializeField] int m_hitCountModifier;

	protected override void Apply(ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			PlayerController playerController = a_context.Target.Targetable.GetComponent<PlayerController>();
			if (playerController != null)
			{
				var tiers = playerController.Combat.Tiers;
				// m_tier indexes Tiers directly. A modifier of -1 on a tier with HitCount 3 makes
				// it 2 until Revert adds the 1 back.
				tiers[m_tier].HitCount += m_hitCountModifier;
			}
		}
	}

	protected override void Revert(RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			PlayerController playerController = a_context.Target.Targetable.GetComponent<PlayerController>();
			if (playerController != null)
			{
				var tiers = playerController.Combat.Tiers;
				tiers[m_tier].HitCount -= m_hitCountModifier;
			}
		}
	}

	public override string ToString()
	{
		return "Confuses the target";
	}
}
