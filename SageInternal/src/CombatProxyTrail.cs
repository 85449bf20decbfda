/*
 * Lays a trail of trigger segments behind the moving proxy, one for every m_interval units
 * travelled, under a parent object created at engagement. Segments report targets through OnEnter
 * and OnExit, and the trail keeps one ProxyTarget per target with a reference count of overlapping
 * segments. Effects are applied on first entry, or periodically when m_applyOnInterval is set, and
 * can be reverted when the target leaves or on disengage. Exceeding m_timeOut or m_range stops new
 * segments, but disengagement waits until every segment has removed itself through RemoveSegment.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatProxyTrail : CombatProxy
{
	[SerializeField]
	private float m_range;

	[SerializeField]
	private float m_timeOut;

	[SerializeField]
	private float m_interval = 1f;

	[SerializeField]
	private bool m_applyOnInterval;

	[SerializeField]
	private float m_applyInterval = 1f;

	[SerializeField]
	private bool m_revertOnExit;

	[SerializeField]
	private CombatProxyTrailSegment m_segmentPrefab;

	private Transform m_segmentParent;

	private List<ProxyTarget> m_targets = new List<ProxyTarget>();

	private List<CombatProxyTrailSegment> m_segments = new List<CombatProxyTrailSegment>();

	private Vector3 m_lastPosition;

	/// <summary>
	/// Total trail length laid so far, in whole m_interval steps; it is compared against m_range.
	/// </summary>
	private float m_distance;

	private float m_time;

	private float m_nextApplyTime;

	/// <summary>
	/// Once set it stays set for this engagement and only blocks new segments; existing segments
	/// time out on their own.
	/// </summary>
	private bool m_pendingDisengage;

	private void Update()
	{
		if (m_timeOut > 0f && Time.time - m_time > m_timeOut)
		{
			m_pendingDisengage = true;
		}
		if (m_range > 0f && m_distance > m_range)
		{
			m_pendingDisengage = true;
		}
		if (m_pendingDisengage && m_segments.Count == 0)
		{
			Disengage();
			return;
		}
		if (!m_pendingDisengage)
		{
			Vector3 direction = base.transform.position - m_lastPosition;
			float distance = direction.magnitude;
			if (distance > 0f)
			{
				direction /= distance;
				// Example with interval 1 and a move of 2.5: two segments are placed at 1 and 2,
				// and m_lastPosition advances by 2, so the leftover 0.5 carries into the next
				// frame. A move of exactly 1 places nothing, because the comparison is strict.
				for (; distance > m_interval; distance -= m_interval)
				{
					m_lastPosition += direction * m_interval;
					m_distance += m_interval;
					CombatProxyTrailSegment segment = ObjectUtils.Instantiate(m_segmentPrefab, m_segmentParent, m_lastPosition, Quaternion.LookRotation(direction));
					ObjectUtils.SetLayerRecursively(segment.gameObject, 0, gameObject.layer);
					segment.Engage(this);
					m_segments.Add(segment);
				}
			}
		}
		// OnEngage sets m_nextApplyTime one interval ahead, so the first periodic application is
		// delayed. Entries whose Targetable has been destroyed are skipped but stay in the list.
		if (m_applyOnInterval && Time.time > m_nextApplyTime)
		{
			m_nextApplyTime = Time.time + m_applyInterval;
			for (int i = 0; i < m_targets.Count; i++)
			{
				ProxyTarget proxyTarget = m_targets[i];
				if (proxyTarget.Targetable)
				{
					proxyTarget.EffectMask = ApplyEffects(new CombatTarget(proxyTarget.Targetable), base.transform);
					// ProxyTarget is a value type (note the default(ProxyTarget) below), so the
					// updated copy has to be written back into the list.
					m_targets[i] = proxyTarget;
				}
			}
		}
	}

	public void OnEnter(Targetable a_target)
	{
		if (IsTarget(a_target))
		{
			// A target already tracked through another segment only gains a reference, so effects
			// are applied once per target rather than once per overlapping segment.
			int targetIndex = GetTargetIndex(a_target);
			if (targetIndex == -1)
			{
				int effectMask = 0;
				// In interval mode the stored mask stays 0 until the first periodic application.
				if (!m_applyOnInterval)
				{
					effectMask = ApplyEffects(new CombatTarget(a_target), base.transform);
				}
				m_targets.Add(new ProxyTarget(a_target, effectMask));
			}
			else
			{
				ProxyTarget proxyTarget = m_targets[targetIndex];
				ProxyTarget updatedTarget = default(ProxyTarget);
				updatedTarget.Targetable = proxyTarget.Targetable;
				updatedTarget.EffectMask = proxyTarget.EffectMask;
				updatedTarget.ReferenceCount = proxyTarget.ReferenceCount + 1;
				m_targets[targetIndex] = updatedTarget;
			}
		}
	}

	public void OnExit(Targetable a_target)
	{
		int targetIndex = GetTargetIndex(a_target);
		if (targetIndex != -1)
		{
			ProxyTarget proxyTarget = m_targets[targetIndex];
			// Only the last overlapping segment to leave removes the entry and, if enabled,
			// reverts the effects recorded in its mask.
			if (proxyTarget.ReferenceCount == 1)
			{
				m_targets.RemoveAt(targetIndex);
				if (m_revertOnExit)
				{
					RevertEffects(new CombatTarget(a_target), proxyTarget.EffectMask);
				}
			}
			else
			{
				ProxyTarget updatedTarget = default(ProxyTarget);
				updatedTarget.Targetable = proxyTarget.Targetable;
				updatedTarget.EffectMask = proxyTarget.EffectMask;
				updatedTarget.ReferenceCount = proxyTarget.ReferenceCount - 1;
				m_targets[targetIndex] = updatedTarget;
			}
		}
	}

	public void RemoveSegment(CombatProxyTrailSegment a_segment)
	{
		m_segments.Remove(a_segment);
	}

	protected override void OnEngage()
	{
		m_lastPosition = base.transform.position;
		m_time = Time.time;
		m_nextApplyTime = Time.time + m_applyInterval;
		// The parent is a new root object, so segments stay where they were laid in the world
		// instead of moving with the proxy.
		GameObject parentObject = new GameObject(base.name + "_SegmentParent");
		m_segmentParent = parentObject.transform;
	}

	protected override void OnDisengage()
	{
		if (m_revertOnExit)
		{
			for (int i = 0; i < m_targets.Count; i++)
			{
				ProxyTarget proxyTarget = m_targets[i];
				if (proxyTarget.Targetable)
				{
					RevertEffects(new CombatTarget(proxyTarget.Targetable), proxyTarget.EffectMask);
				}
			}
		}
		m_targets.Clear();
		// Destroying the parent also takes any remaining segments with it.
		ObjectUtils.Destroy(m_segmentParent.gameObject);
		m_segmentParent = null;
	}

	private int GetTargetIndex(Targetable a_target)
	{
		for (int i = 0; i < m_targets.Count; i++)
		{
			if (m_targets[i].Targetable == a_target)
			{
				return i;
			}
		}
		return -1;
	}
}
