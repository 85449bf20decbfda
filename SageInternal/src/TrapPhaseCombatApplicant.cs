/*
 * Phase that applies or reverts the combat applicant on the target GetTarget returns for a null
 * argument, passing this transform when applying, and finishes at once.
 */
using UnityEngine;
using System.Collections;

public class TrapPhaseCombatApplicant : TrapPhase
{
    public enum Operation
    {
        Apply,
        Revert,
    }

    [SerializeField]
    private CombatApplicantManual m_combatApplicant;
    [SerializeField]
    private Operation m_operation;

    protected override IEnumerator Process()
    {
        switch( m_operation )
        {
            case Operation.Apply:
            {
                m_combatApplicant.Apply( m_combatApplicant.GetTarget( null ), transform );
                break;
            }

            case Operation.Revert:
            {
                m_combatApplicant.Revert( m_combatApplicant.GetTarget( null ) );
                break;
            }

            default:
            {
                // Only values outside the enum reach here; as iterator code, this runs and throws
                // on the first MoveNext.
                throw new System.NotSupportedException();
            }
        }

        yield break;
    }
}
