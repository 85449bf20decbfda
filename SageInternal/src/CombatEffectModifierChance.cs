/*
 * Adjusts the chance of one serialized effect by hooking its ModifyChance event and passing each
 * value through base.Modify.
 */
using UnityEngine;

public class CombatEffectModifierChance : CombatEffectModifier
{
	[SerializeField]
	private CombatEffect m_effect;

	protected override string Name
	{
		get
		{
			return "Chance";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		// Ignores a_target: the hook sits on m_effect, not on the target.
		this.m_effect.ModifyChance += this.ModifyChance;
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		this.m_effect.ModifyChance -= this.ModifyChance;
	}

	private void ModifyChance(Targetable a_target, ref float a_chance)
	{
		base.Modify(this.m_effect.Container, a_target, ref a_chance);
	}
}
