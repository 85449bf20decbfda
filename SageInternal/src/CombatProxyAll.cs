/*
 * Applies the effect to every qualifying target the CombatManager lists, both at engage and as
 * targets are added later. It reverts the effect on each target when that target is removed and on
 * all of them at disengage. Each applied target is stored with the mask ApplyEffects returned, so
 * the same mask goes back on revert. An optional timeout disengages the proxy m_timeOut seconds
 * after engage; zero or less means no timeout.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CombatProxyAll : CombatProxy
{
    [SerializeField] float m_timeOut;
    float m_time;
    List<ProxyTarget> m_targets = new List<ProxyTarget>();

    private void Update()
    {
        if (m_timeOut > 0f && Time.time - m_time > m_timeOut)
        {
            Disengage();
            return;
        }
    }

    protected override void OnEngage()
    {
        m_time = Time.time;
        CombatManager.Instance.OnTargetAdded += OnTargetAdded;
        CombatManager.Instance.OnTargetRemoved += OnTargetRemoved;
        List<Targetable> targets = CombatManager.Instance.Targets;
        foreach (Targetable target in targets)
        {
            if (IsTarget(target))
            {
                Apply(target);
            }
        }
    }

    protected override void OnDisengage()
    {
        CombatManager.Instance.OnTargetAdded -= OnTargetAdded;
        CombatManager.Instance.OnTargetRemoved -= OnTargetRemoved;
        // Revert removes the entry it is given, so this loop shrinks the list from its end until
        // it is empty.
        while (m_targets.Count > 0)
        {
            Revert(m_targets.Last());
        }
    }

    private void OnTargetAdded(Targetable a_target)
    {
        if (IsTarget(a_target))
        {
            Apply(a_target);
        }
    }

    private void OnTargetRemoved(Targetable a_target)
    {
        ProxyTarget target = m_targets.FirstOrDefault(t => t.Targetable == a_target);
        // When nothing matches, FirstOrDefault returns the default ProxyTarget, whose Targetable
        // is null, so nothing is reverted.
        if (target.Targetable != null)
        {
            Revert(target);
        }
    }

    private void Apply(Targetable a_target)
    {
        int effectMask = ApplyEffects(new CombatTarget(a_target), transform);
        m_targets.Add(new ProxyTarget(a_target, effectMask));
    }

    private void Revert(ProxyTarget a_target)
    {
        RevertEffects(new CombatTarget(a_target.Targetable), a_target.EffectMask);
        m_targets.Remove(a_target);
    }
}
