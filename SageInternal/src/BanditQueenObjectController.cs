/*
 * On object reset, calls Reset on the CombatApplicantInterval on the same object, if it has one.
 */
using UnityEngine;

public class BanditQueenObjectController : TurretObjectController
{
    protected override void OnObjectReset()
    {
        CombatApplicantInterval applicantInterval = GetComponent<CombatApplicantInterval>();
        if (applicantInterval != null)
        {
            applicantInterval.Reset();
        }
    }
}
