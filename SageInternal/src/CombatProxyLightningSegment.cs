/*
 * One link of a lightning bolt: a trigger volume that remembers which Targetables are inside it
 * and forwards each first entry and last exit to its owning CombatProxyLightning. Trigger events
 * are ignored until Engage sets the owner. Disengage runs from the owner's Expire or the segment's
 * own timeout. It plays "stop", reports an exit for every remembered target so the owner's
 * reference counts stay balanced, unregisters from the owner and destroys the game object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatProxyLightningSegment : MonoBehaviour
{
    [SerializeField] protected Model m_modelPrefab;
    [SerializeField] protected EffectSet m_effectSet;
    [SerializeField] float m_timeOut = 3f;
    CombatProxyLightning m_lightning;
    List<Targetable> m_targets = new List<Targetable>();
    Transform m_cachedStartEffect;
    float m_time;
    Model m_model;

    private void Awake()
    {
        if (m_modelPrefab)
        {
            m_model = Model.Create(m_modelPrefab, transform);
        }
        if (m_effectSet)
        {
            m_effectSet.Init();
        }
    }

    /// <summary>
    /// When m_timeOut is positive, a segment lives at most that many seconds after Engage.
    /// </summary>
    private void Update()
    {
        if (m_timeOut > 0f && Time.time - m_time > m_timeOut)
        {
            Disengage();
        }
    }

    private void OnTriggerEnter(Collider a_other)
    {
        if(m_lightning == null)
        {
            return;
        }
        Targetable target = TargetUtils.GetTargetable(a_other);
        if (target != null)
        {
            // This per-segment list makes repeated entries of the same target count once toward
            // the owner's reference count.
            if (!m_targets.Contains(target))
            {
                m_targets.Add(target);
                m_lightning.OnEnter(target);
            }
        }
    }

    private void OnTriggerExit(Collider a_other)
    {
        if (m_lightning == null)
        {
            return;
        }
        Targetable target = TargetUtils.GetTargetable(a_other);
        if (target != null)
        {
            // Only targets this segment reported on entry are reported on exit, keeping the
            // owner's counts matched.
            if (m_targets.Contains(target))
            {
                m_targets.Remove(target);
                m_lightning.OnExit(target);
            }
        }
    }

    public void Engage(CombatProxyLightning a_lightning)
    {
        m_lightning = a_lightning;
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
            m_effectSet.Trigger("stop", m_model);
        }
        // Every target still inside is released from the owner before the segment goes away.
        for (int i = 0; i < m_targets.Count; i++)
        {
            Targetable target = m_targets[i];
            if (target != null)
            {
                m_lightning.OnExit(target);
            }
        }
        m_targets.Clear();
        m_lightning.RemoveSegment(this);
        // Clearing the owner makes any trigger callbacks that arrive before destruction do
        // nothing.
        m_lightning = null;
        ObjectUtils.Destroy(gameObject);
    }
}
