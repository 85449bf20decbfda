/*
 * Returns the Amount tracked by m_effect, multiplied or divided by m_ratio and optionally floored,
 * ignoring the entity argument.
 */
using System;
using UnityEngine;

public class CombatModifierTracked : CombatModifier
{
	public enum Operation
	{
		None,
		Floor
	}

	public enum RatioMode
	{
		Multiply,
		Divide
	}

	[SerializeField]
	private CombatEffectTrack m_effect;

	[SerializeField]
	private CombatModifierTracked.RatioMode m_ratioMode;

	[SerializeField]
	private CombatModifierTracked.Operation m_operation;

	/// <summary>
	/// Defaults to 1 so either mode leaves Amount unchanged until set.
	/// </summary>
	[SerializeField]
	private float m_ratio = 1f;

	protected override float GetValue(Targetable a_targetable)
	{
		float amount;
		if (this.m_ratioMode != CombatModifierTracked.RatioMode.Multiply)
		{
			if (this.m_ratioMode != CombatModifierTracked.RatioMode.Divide)
			{
				throw new NotSupportedException();
			}
			amount = this.m_effect.Amount / this.m_ratio;
		}
		else
		{
			amount = this.m_effect.Amount * this.m_ratio;
		}
		// Amount 7 with Divide and ratio 2 gives 3.5, floored to 3.
		if (this.m_operation == CombatModifierTracked.Operation.Floor)
		{
			amount = Mathf.Floor(amount);
		}
		return amount;
	}
}
