/*
 * Absorbs incoming damage on the target's Destroyable until m_amount is used up, or until
 * m_duration seconds have passed since construction. A duration of 0 never expires on time.
 */
using UnityEngine;

public class CombatBuffBarrier : CombatBuff
{
	private float m_time;
	private float m_duration;
	private float m_amount;

	public CombatBuffBarrier(CombatEffectBuffBarrier a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
		m_time = Time.time;

		m_duration = a_effect.Duration;
		m_amount = a_effect.Amount;
	}

	protected new CombatEffectBuffBarrier Effect
	{
		get { return base.Effect as CombatEffectBuffBarrier; }
	}

	protected override void OnActivate()
	{
		Destroyable destroyable = TargetController.GetComponent<Destroyable>();
		if (destroyable != null)
		{
			destroyable.ModifyDamage += ModifyDamage;
		}

		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		Destroyable destroyable = TargetController.GetComponent<Destroyable>();
		if (destroyable != null)
		{
			destroyable.ModifyDamage -= ModifyDamage;
		}

		RevertEffects();
	}

	protected override void OnUpdate()
	{
		float time = Time.time - m_time;

		if (m_duration > 0f && time > m_duration)
		{
			Deactivate();
		}
	}

	/// <summary>
	/// Example: with amount 10, a hit of 4 becomes 0 and leaves 6. A later hit of 8 becomes 2 and
	/// uses the last 6, which deactivates the buff. Non-positive damage is left unchanged.
	/// </summary>
	private void ModifyDamage(ref float a_damage)
	{
		if (a_damage > 0f)
		{
			float newDamage = Mathf.Max(0f, a_damage - m_amount);
			m_amount -= (a_damage - newDamage);

			a_damage = newDamage;
			if (m_amount <= 0f)
			{
				Deactivate();
			}
		}
	}
}
