/*
 * Phase that finishes once at least one live targetable is inside this object's trigger. Entries
 * and exits keep a list of targetables, and Process polls that list each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrapPhaseWaitForTrigger : TrapPhase
{
    private List<Targetable> m_targets = new List<Targetable>();

    private int NumberOfTargets
    {
        get
        {
            int result = 0;
            for( int index = 0; index < m_targets.Count; ++index )
            {
                Targetable target = m_targets[ index ];
                if( target != null )
                {
                    // Counts a target that has no Destroyable or whose Destroyable is not dead.
                    if( target.Destroyable == null || !target.Destroyable.IsDead )
                    {
                        ++result;
                    }
                }
            }

            return result;
        }
    }

    private void OnTriggerEnter( Collider a_other )
    {
        Targetable target = TargetUtils.GetTargetable( a_other );
        if( target != null )
        {
            // A targetable is added once per entry, so two of its colliders give two entries, and
            // each exit removes one.
            m_targets.Add( target );
        }
    }

    private void OnTriggerExit( Collider a_other )
    {
        Targetable target = TargetUtils.GetTargetable( a_other );
        if( target != null )
        {
            m_targets.Remove( target );
        }
    }

    protected override IEnumerator Process()
    {
        while( NumberOfTargets == 0 )
        {
            yield return null;
        }
    }
}
