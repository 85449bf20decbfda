/*
 * Sums the damage taken by the target this effect is applied to, and can subtract the healing it
 * receives. The total is kept either as a running counter or over a sliding window of m_time
 * seconds. Apply subscribes to the target's Destroyable damage and heal events, and Revert
 * unsubscribes them. Both read m_deductHealIn, so the flag must not change between the two calls.
 * Each event must pass the base filters before it is stored and reported to observers through
 * Tracked.
 */
using UnityEngine;

public class CombatEffectTrackDamageIn : CombatEffectTrack
{
	[UnityEngine.SerializeField]
	private float m_time;

	[UnityEngine.SerializeField]
	private bool m_deductHealIn;

	private struct DamageEvent
	{
		public float Time;
		public float Amount;
	}

	public override float Amount
	{
		get
		{
			// With a positive window, only the stored events are summed and the running counter is
			// not read.
			if (m_time > 0f)
			{
				float l_value = 0f;
				for (int i = 0; i < m_trackedDamage.Count; ++i)
				{
					l_value += m_trackedDamage[i].Amount;
				}

				return l_value;
			}

			return m_damageCounter;
		}
	}

	private float m_damageCounter;
	private System.Collections.Generic.List<CombatEffectTrackDamageIn.DamageEvent> m_trackedDamage = new System.Collections.Generic.List<CombatEffectTrackDamageIn.DamageEvent>();

	private void Update()
	{
		if (m_time > 0f)
		{
			// Events are appended in time order, so pruning stops at the first event newer than
			// the cutoff. For example, with m_time 5 at time 12, events at or before 7 are
			// removed.
			float l_time = UnityEngine.Time.time - m_time;
			int i = 0;
			for (; i < m_trackedDamage.Count; ++i)
			{
				if (m_trackedDamage[i].Time > l_time)
				{
					break;
				}
			}

			if (i > 0)
			{
				m_trackedDamage.RemoveRange(0, i);
			}
		}
	}

	public override void Reset()
	{
		m_trackedDamage.Clear();
		// Both stores are cleared, so Reset works in either mode.
		m_damageCounter = 0f;
	}

	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Destroyable l_destroyable = a_context.Target.Targetable.GetComponent<Destroyable>();
			if (l_destroyable != null)
			{
				l_destroyable.OnDamaged += OnDamaged;
				if (m_deductHealIn)
				{
					l_destroyable.OnHealed += OnHealed;
				}
			}
		}
	}

	protected override void Revert(CombatEffect.RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Destroyable l_destroyable = a_context.Target.Targetable.GetComponent<Destroyable>();
			if (l_destroyable != null)
			{
				l_destroyable.OnDamaged -= OnDamaged;
				if (m_deductHealIn)
				{
					l_destroyable.OnHealed -= OnHealed;
				}
			}
		}
	}

	private void OnDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
	{
		ICombatEffectContainer l_container = a_damage.Container;
		Targetable l_targetable = a_destroyable.GetComponent<Targetable>();

		OnEvent(l_container, l_targetable, a_damage.Amount);
	}

	private void OnHealed(Destroyable a_destroyable, Destroyable.Heal a_heal)
	{
		ICombatEffectContainer l_container = a_heal.Container;
		Targetable l_targetable = a_destroyable.GetComponent<Targetable>();

		// Healing is passed as a negative amount so that it lowers the tracked total.
		OnEvent(l_container, l_targetable, -a_heal.Amount);
	}

	private void OnEvent(ICombatEffectContainer a_container, Targetable a_targetable, float a_amount)
	{
		if (CanTrack(a_container, a_targetable))
		{
			if (m_time > 0f)
			{
				m_trackedDamage.Add(new CombatEffectTrackDamageIn.DamageEvent { Time = UnityEngine.Time.time, Amount = a_amount });
			}
			else
			{
				m_damageCounter += a_amount;
			}

			Tracked(a_container, a_targetable);
		}
	}

	public override string ToString()
	{
		if (m_time > 0f)
		{
			return string.Format("Tracks incoming damage over the last {0} seconds", m_time);
		}
		else
		{
			return string.Format("Tracks incoming damage");
		}
	}
}
