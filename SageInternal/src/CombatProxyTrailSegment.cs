/*
 * Represents one piece of a trail. Awake creates its optional model and initialises its effect
 * set, and Engage links the segment to its trail and triggers "start"; Engage must run before any
 * trigger events, because those use m_trail. Trigger enter and exit are de-duplicated per segment
 * and forwarded to the trail. After m_timeOut seconds (0 disables this), Disengage triggers the
 * stop and end effects and reports an exit for each target still inside, so the trail's reference
 * counts drop. It then removes itself from the trail and destroys its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatProxyTrailSegment : MonoBehaviour
{
	[SerializeField]
	protected Model m_modelPrefab;

	[SerializeField]
	protected EffectSet m_effectSet;

	[SerializeField]
	private float m_timeOut = 3f;

	private CombatProxyTrail m_trail;

	private Transform m_cachedStartEffect;

	private float m_time;

	private Model m_model;

	private List<Targetable> m_targets = new List<Targetable>();

	private void Awake()
	{
		if (m_modelPrefab)
		{
			m_model = Model.Create(m_modelPrefab, base.transform);
		}
		if (m_effectSet)
		{
			m_effectSet.Init();
		}
	}

	private void Update()
	{
		if (m_timeOut > 0f && Time.time - m_time > m_timeOut)
		{
			Disengage();
		}
	}

	private void OnTriggerEnter(Collider a_other)
	{
		Targetable targetable = TargetUtils.GetTargetable(a_other);
		// The per-segment list makes sure a target with several colliders adds only one reference
		// to the trail.
		if (targetable != null && !m_targets.Contains(targetable))
		{
			m_targets.Add(targetable);
			m_trail.OnEnter(targetable);
		}
	}

	private void OnTriggerExit(Collider a_other)
	{
		Targetable targetable = TargetUtils.GetTargetable(a_other);
		if (targetable != null && m_targets.Contains(targetable))
		{
			m_targets.Remove(targetable);
			m_trail.OnExit(targetable);
		}
	}

	public void Engage(CombatProxyTrail a_trail)
	{
		m_trail = a_trail;
		m_time = Time.time;
		if (m_effectSet)
		{
			m_effectSet.Trigger("start", m_model);
		}
	}

	public void Disengage()
	{
		if (m_effectSet)
		{
			m_effectSet.Trigger("startStop", m_model);
			m_effectSet.Trigger("end", m_model);
		}
		for (int i = 0; i < m_targets.Count; i++)
		{
			Targetable targetable = m_targets[i];
			if (targetable != null)
			{
				// Without these exits the trail would keep references for targets that no segment
				// covers any more.
				m_trail.OnExit(targetable);
			}
		}
		m_targets.Clear();
		m_trail.RemoveSegment(this);
		m_trail = null;
		ObjectUtils.Destroy(base.gameObject);
	}
}
