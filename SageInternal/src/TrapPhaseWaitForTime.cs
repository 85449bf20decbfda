/*
 * Phase that waits m_duration seconds of scaled game time through WaitForSeconds, then finishes.
 */
using UnityEngine;
using System.Collections;

public class TrapPhaseWaitForTime : TrapPhase
{
    [SerializeField]
    private float m_duration;

    protected override IEnumerator Process()
    {
        yield return new WaitForSeconds( m_duration );
    }
}
