/*
 * Phase that sets every listed collider's enabled flag to m_enabled and finishes without waiting a
 * frame.
 */
using UnityEngine;
using System.Collections;

public class TrapPhaseCollider : TrapPhase
{
    [SerializeField]
    private Collider[] m_colliders;
    [SerializeField]
    private bool m_enabled;

    protected override IEnumerator Process()
    {
        foreach( Collider collider in m_colliders )
        {
            collider.enabled = m_enabled;
        }

        yield break;
    }
}
