/*
 * Helpers for choosing what to attack and for mapping a physics collider back to its Targetable.
 * FindTarget takes enemies within range and line of sight, filters them by attackability, prone
 * state and cone angle, then keeps the lowest score. GetTargetable resolves a collider directly,
 * or through a TargetableShape.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TargetUtils
{
    public static Targetable FindTarget(Targetable a_targetable, Vector3 a_direction, float a_range, float a_angle, bool a_prone)
    {
        Targetable result = null;
        float resultScore = float.MaxValue;

        //----

        List<Targetable> targetables = a_targetable.EnumerateWithinRadiusLOS(a_range, a_targetable.GetEnemyTeams());

        foreach (Targetable targetable in targetables)
        {
            if(!a_targetable.CanAttack(targetable)) continue;

            //----

            Controller controller = targetable.GetComponent<Controller>();

            if (controller != null)
            {
                bool prone = false;

                Actor actor = targetable.GetComponent<Actor>();

                if (actor != null)
                {
                    ActionHit hit = actor.GetRunningAction<ActionHit>();
                    ActionProne actionProne = actor.GetRunningAction<ActionProne>();
                    // A target counts as prone while a knockdown hit is running, or while a prone
                    // action has not started completing.
                    prone = (hit != null && hit.IsKnockdown) || (actionProne != null && !actionProne.IsCompleting);
                }

                if (a_prone != prone) continue;
            }
            else
            {
                // Targets without a Controller are never treated as prone, so they are skipped
                // whenever prone targets are requested.
                if (a_prone) continue;
            }

            //----

            float angle = a_targetable.Angle(targetable, a_direction);
            if (angle > a_angle) continue;

            //----

            float distance = a_targetable.Distance(targetable);

            // Lower is better, with angle weighted 1.5 and distance 1.0; e.g. angle 15 of 30 and
            // distance 5 of 10 give 0.75 + 0.5 = 1.25, and null is returned if nothing passes the
            // filters.
            float score = (angle / a_angle) * 1.5f + (distance / a_range) * 1.0f;

            if (result == null || score < resultScore)
            {
                result = targetable; resultScore = score;
            }
        }

        return result;
    }

    public static Targetable GetTargetable(Collider a_collider)
    {
        Targetable targetable = null;

        targetable = a_collider.GetComponent<Targetable>();
        if (targetable != null) return targetable;

        TargetableShape targetableShape = a_collider.GetComponent<TargetableShape>();

        if (targetableShape != null)
        {
            targetable = targetableShape.targetable;

            if (targetable != null) return targetable;
        }

        return null;
    }

}
