/*
 * Base for inspector-configured modifiers that rewrite a float: a subclass supplies a number
 * through GetValue, read from either the source or the target, and the static Modify combines it
 * with the value in one of seven modes.
 */
using System;
using UnityEngine;

public abstract class CombatModifier : MonoBehaviour
{
	public enum Entity
	{
		Target,
		Source
	}

	public enum Mode
	{
		Multiply,
		Add,
		Subtract,
		Min,
		Max,
		AddRatio,
		SubtractRatio
	}

	[SerializeField]
	private CombatModifier.Entity m_entity;

	[SerializeField]
	private CombatModifier.Mode m_mode;

	public static void Modify(CombatModifier a_modifier, Targetable a_source, Targetable a_target, ref float a_value)
	{
		// A null modifier falls back to Add with 0, leaving a_value unchanged.
		float b = 0f;
		if (a_modifier != null)
		{
			Targetable a_targetable = a_modifier.GetEntity(a_source, a_target);
			b = a_modifier.GetValue(a_targetable);
		}
		switch (a_modifier != null ? a_modifier.m_mode : CombatModifier.Mode.Add)
		{
		case CombatModifier.Mode.Multiply:
			a_value *= b;
			break;
		case CombatModifier.Mode.Add:
			a_value += b;
			break;
		case CombatModifier.Mode.Subtract:
			a_value -= b;
			break;
		case CombatModifier.Mode.Min:
			a_value = Mathf.Min(a_value, b);
			break;
		case CombatModifier.Mode.Max:
			a_value = Mathf.Max(a_value, b);
			break;
		case CombatModifier.Mode.AddRatio:
			// Ratio modes scale by the current value: 10 with b = 0.2 becomes 12 under AddRatio
			// and 8 under SubtractRatio.
			a_value += a_value * b;
			break;
		case CombatModifier.Mode.SubtractRatio:
			a_value -= a_value * b;
			break;
		default:
			throw new NotSupportedException();
		}
	}

	private Targetable GetEntity(Targetable a_source, Targetable a_target)
	{
		switch (this.m_entity)
		{
		case CombatModifier.Entity.Target:
			return a_target;
		case CombatModifier.Entity.Source:
			return a_source;
		default:
			throw new NotSupportedException();
		}
	}

	protected abstract float GetValue(Targetable a_targetable);
}
