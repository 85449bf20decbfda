/*
 * Starts a block-break reaction: it raises the actor controller's DisableBlock counter for the
 * whole action, can switch one named limb to ragdoll, pushed along the actor's last recorded hit,
 * and then fires a limb effect. Complete lowers the counter again, so Begin and Complete must stay
 * paired.
 */
using UnityEngine;
using System;

using Domain;

public class ActionBlockBreak : Action
{
    [SerializeField] private string m_limbToBreak;
    [SerializeField] private string m_limbEffect;

    private Controller Controller
    {
        get { return Actor.GetComponent<Controller>(); }
    }

    private Model Model
    {
        get { return Controller.Model; }
    }

    public override bool Begin()
    {
        if (!base.Begin())
            return false;

        var controller = Controller;
        // Incremented here and decremented in Complete; returning early after this point would
        // leave the counter raised.
        controller.DisableBlock++;

        if (!string.IsNullOrEmpty(m_limbToBreak))
        {
            var limb = Model.FindAttachNode(m_limbToBreak);
            if (limb != null)
            {
                var ragdoll = limb.GetComponent<RagdollLimb>();
                if (ragdoll != null)
                {
                    var hit = controller.LastHitBy;
                    var effect = hit.Effect;
                    var impulse = effect.Impulse;

                    var rotation = Quaternion.Euler(impulse.Pitch, impulse.Yaw, impulse.Roll);
                    // The hit direction is rotated by the impulse's Euler angles, then scaled;
                    // e.g. yaw 90, direction (0,0,1), strength 10 gives (10,0,0).
                    var direction = rotation * hit.Direction * impulse.Strength;

                    ragdoll.SwitchToRagdoll(hit.Position, direction);
                }
            }
        }

        // Runs whether or not a limb was broken.
        controller.EffectSet.Trigger(m_limbEffect, controller.Model);
        return true;
    }

    public override void Complete()
    {
        Controller.DisableBlock--;
        base.Complete();
    }
}
