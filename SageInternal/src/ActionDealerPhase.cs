/*
 * Plays the start-phase animation on the dealer when the action begins, provided an animator is
 * present. It registers no exit delegate and does not override Complete, so nothing in this class
 * ends the action.
 */
#region

using UnityEngine;

#endregion

public class ActionDealerPhase : Action {

    #region Properties

    [SerializeField] private string m_animation = "StartPhase";

    private DealerController Controller {
        get { return Actor.GetComponent<DealerController>(); }
    }

    private SageController Animator {
        get { return Controller.Animator; }
    }

    private Targetable Targetable {
        get { return Actor.GetComponent<Targetable>(); }
    }

    #endregion Properties

    #region Methods

    public override bool Begin() {
        if (!base.Begin()) {
            return false;
        }
        SageController a_animator = Animator;
        if (a_animator != null) {
            a_animator.SendMessage("Trigger", m_animation);
        }
        return true;
    }

    #endregion Methods
}
