/*
 * Base for effects that push a fixed offset or multiplier onto one ModifiableFloat stat of the
 * target, chosen by each subclass through Get. Apply adds m_value in the chosen mode and Revert
 * removes the same value in the same mode, so the pair must see the same m_mode and m_value to
 * cancel out. Targets with no Targetable, or where Get returns null, are left unchanged.
 */
using UnityEngine;

public abstract class CombatEffectStat : CombatEffect
{
	public enum Mode
	{
		Offset,
		Multiplier
	}

	[SerializeField]
	private CombatEffectStat.Mode m_mode;

	[SerializeField]
	private float m_value;

	/// <summary>
	/// Label used by ToString.
	/// </summary>
	protected abstract string Name { get; }

	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			ModifiableFloat modifiableFloat = this.Get(a_context.Target.Targetable);
			if (modifiableFloat != null)
			{
				switch (this.m_mode)
				{
				case CombatEffectStat.Mode.Offset:
					modifiableFloat.AddOffset(this.m_value);
					break;
				case CombatEffectStat.Mode.Multiplier:
					modifiableFloat.AddMultiplier(this.m_value);
					break;
				}
			}
		}
	}

	protected override void Revert(CombatEffect.RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			ModifiableFloat modifiableFloat = this.Get(a_context.Target.Targetable);
			if (modifiableFloat != null)
			{
				switch (this.m_mode)
				{
				case CombatEffectStat.Mode.Offset:
					modifiableFloat.RemoveOffset(this.m_value);
					break;
				case CombatEffectStat.Mode.Multiplier:
					modifiableFloat.RemoveMultiplier(this.m_value);
					break;
				}
			}
		}
	}

	protected abstract ModifiableFloat Get(Targetable a_target);

	public override string ToString()
	{
		// Multiplier values show as percentages: 0.25 gives "Increases [Name] by 25%", while an
		// offset of -3 gives "Decreases [Name] by 3".
		if (this.m_value >= 0f)
		{
			return string.Format("Increases [{0}] by {1}{2}", this.Name, (this.m_mode != CombatEffectStat.Mode.Multiplier) ? this.m_value : (this.m_value * 100f), (this.m_mode != CombatEffectStat.Mode.Multiplier) ? string.Empty : "%");
		}
		return string.Format("Decreases [{0}] by {1}{2}", this.Name, (this.m_mode != CombatEffectStat.Mode.Multiplier) ? (-this.m_value) : (-this.m_value * 100f), (this.m_mode != CombatEffectStat.Mode.Multiplier) ? string.Empty : "%");
	}
}
