/*
 * Counts the hits that the target receives, either as a running total or as the number of hits
 * within the last m_time seconds. Apply and Revert add and remove an OnHitBy handler on the
 * target's Controller. Each hit must pass the blocked, unblocked and block-breaker flags, and then
 * the base filters, before it is counted and reported to observers.
 */
using UnityEngine;

public class CombatEffectTrackHitBy : CombatEffectTrack
{
	[UnityEngine.SerializeField]
	private float m_time;

	[UnityEngine.SerializeField]
	private bool m_onlyTrackBlocked;

	[UnityEngine.SerializeField]
	private bool m_onlyTrackUnblocked;

	[UnityEngine.SerializeField]
	private bool m_onlyTrackBlockBreaker;

	private struct HitEvent
	{
		public float Time;
	}

	public override float Amount
	{
		get
		{
			if (m_time > 0f)
			{
				// With a window, the amount is the number of hit times still inside it after
				// Update has pruned the older ones.
				return m_trackedHits.Count;
			}

			return m_hitCounter;
		}
	}

	private int m_hitCounter;
	private System.Collections.Generic.List<CombatEffectTrackHitBy.HitEvent> m_trackedHits = new System.Collections.Generic.List<CombatEffectTrackHitBy.HitEvent>();

	private void Update()
	{
		if (m_time > 0f)
		{
			// The cutoff is the current time minus the window. For example, with m_time 3 at time
			// 10, hits recorded at or before 7 are removed.
			float l_time = UnityEngine.Time.time - m_time;
			int i = 0;
			for (; i < m_trackedHits.Count; ++i)
			{
				if (m_trackedHits[i].Time > l_time)
				{
					break;
				}
			}

			if (i > 0)
			{
				m_trackedHits.RemoveRange(0, i);
			}
		}
	}

	public override void Reset()
	{
		m_trackedHits.Clear();
		m_hitCounter = 0;
	}

	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller l_controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (l_controller != null)
			{
				l_controller.OnHitBy += OnHitBy;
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
				l_controller.OnHitBy -= OnHitBy;
			}
		}
	}

	private void OnHitBy(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker)
	{
		// The flags combine as AND, so setting both blocked-only and unblocked-only rejects every
		// hit.
		if (m_onlyTrackBlocked && !a_blocked)
		{
			return;
		}

		if (m_onlyTrackUnblocked && a_blocked)
		{
			return;
		}

		if (m_onlyTrackBlockBreaker && !a_blockBreaker)
		{
			return;
		}

		if (CanTrack(a_container, a_target))
		{
			if (m_time > 0f)
			{
				m_trackedHits.Add(new CombatEffectTrackHitBy.HitEvent { Time = UnityEngine.Time.time });
			}
			else
			{
				m_hitCounter += 1;
			}

			Tracked(a_container, a_target);
		}
	}

	public override string ToString()
	{
		if (m_time > 0f)
		{
			return string.Format("Tracks incoming hits over the last {0} seconds", m_time);
		}
		else
		{
			return string.Format("Tracks incoming hits");
		}
	}
}
