/*
 * Counts the kills reported by the target's Controller, either as a running total or as the number
 * of kills within the last m_time seconds. Apply and Revert add and remove the OnKilled handler.
 * Each kill must pass the base filters, checked against the killed object, before it is counted
 * and reported to observers.
 */
using UnityEngine;

public class CombatEffectTrackKilled : CombatEffectTrack
{
	[UnityEngine.SerializeField]
	private float m_time;

	private struct KillEvent
	{
		public float Time;
	}

	public override float Amount
	{
		get
		{
			if (m_time > 0f)
			{
				return m_trackedKills.Count;
			}

			return m_killCounter;
		}
	}

	private int m_killCounter;
	private System.Collections.Generic.List<CombatEffectTrackKilled.KillEvent> m_trackedKills = new System.Collections.Generic.List<CombatEffectTrackKilled.KillEvent>();

	private void Update()
	{
		if (m_time > 0f)
		{
			// Kills are appended in time order, so pruning stops at the first kill newer than the
			// cutoff. For example, with m_time 4 at time 9, kills at or before 5 are removed.
			float l_time = UnityEngine.Time.time - m_time;
			int i = 0;
			for (; i < m_trackedKills.Count; ++i)
			{
				if (m_trackedKills[i].Time > l_time)
				{
					break;
				}
			}

			if (i > 0)
			{
				m_trackedKills.RemoveRange(0, i);
			}
		}
	}

	public override void Reset()
	{
		m_trackedKills.Clear();
		m_killCounter = 0;
	}

	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller l_controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (l_controller != null)
			{
				l_controller.OnKilled += OnKilled;
			}
		}
	}

	protected override void Revert(CombatEffect.RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller l_controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (l_controller != null)
			{
				l_controller.OnKilled -= OnKilled;
			}
		}
	}

	private void OnKilled(ICombatEffectContainer a_container, Destroyable a_destroyable)
	{
		// The filters and observers receive the Targetable of the killed object, not the killer's.
		Targetable l_targetable = a_destroyable.GetComponent<Targetable>();

		if (CanTrack(a_container, l_targetable))
		{
			if (m_time > 0f)
			{
				m_trackedKills.Add(new CombatEffectTrackKilled.KillEvent { Time = UnityEngine.Time.time });
			}
			else
			{
				m_killCounter += 1;
			}

			Tracked(a_container, l_targetable);
		}
	}

	public override string ToString()
	{
		if (m_time > 0f)
		{
			return string.Format("Tracks kills over the last {0} seconds", m_time);
		}
		else
		{
			return string.Format("Tracks kills");
		}
	}
}
