/*
 * Raises the target Actor's BehaviourLevel by one on apply and lowers it by one on revert, so
 * overlapping applications stack and each revert removes exactly one. Targets without an Actor are
 * skipped.
 */
using UnityEngine;

public class CombatEffectBehaviourLevel : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Actor actor = a_context.Target.Targetable.GetComponent<Actor>();

            if (actor != null)
            {
                actor.BehaviourLevel += 1;
            }
        }
    }

    protected override void Revert(RevertContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Actor actor = a_context.Target.Targetable.GetComponent<Actor>();

            if (actor != null)
            {
                actor.BehaviourLevel -= 1;
            }
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Changes the target's behaviour level";
    }

    #endregion
}
