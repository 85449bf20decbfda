/*
 * Phase that triggers one animation on every target. If an exit state is named, it finishes only
 * after each target has reported leaving that state; otherwise it finishes without waiting.
 */
using UnityEngine;
using System.Collections;

public class TrapPhaseAnimate : TrapPhase
{
    [SerializeField]
    private SageController[] m_targets;
    [SerializeField]
    private string m_animation;
    [SerializeField]
    private string m_waitForAnimationExit;

    private int m_completeTarget;
    private int m_complete;

    protected override IEnumerator Process()
    {
        // Counters reset so the phase can run again; with 3 targets and an exit state set, it
        // waits for 3 exit callbacks.
        m_complete = 0;
        m_completeTarget = 0;

        foreach( SageController target in m_targets )
        {
            target.SendMessage( "Trigger", m_animation );

            if( !string.IsNullOrEmpty( m_waitForAnimationExit ) )
            {
                m_completeTarget++;
                target.SetStateExitedDelegate( "Default", m_waitForAnimationExit, new SageStateExitedDelegate( OnAnimationExit ) );
            }
        }

        while( m_complete < m_completeTarget )
        {
            yield return null;
        }
    }

    private void OnAnimationExit()
    {
        m_complete++;
    }
}
