/*
 * Plays a hand attack animation. When it exits, the right and left combat effect containers are
 * applied to the player, and after m_delayDuration seconds the out animation is triggered; the out
 * animation's exit completes the action. Complete removes both exit delegates and cancels any
 * delay still pending.
 */
#region

using UnityEngine;

#endregion

public class ActionDealerHand : Action {

    #region Properties

    [SerializeField] private string m_animation = "Hand";
    [SerializeField] private string m_animationOut = "HandEnd";
    [SerializeField] private float m_delayDuration = 2.0f;
    [SerializeField] private CombatEffectContainer m_rightEffects = null;
    [SerializeField] private CombatEffectContainer m_leftEffects = null;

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
            a_animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
            // Both exit delegates are registered up front, but the out animation is triggered only
            // later, by OnDelay.
            a_animator.SetStateExitedDelegate("Default", m_animationOut, OnAnimationOutExit);
        }
        return true;
    }

    public override void Complete() {
        SageController a_animator = Animator;
        if (a_animator != null) {
            a_animator.SetStateExitedDelegate("Default", m_animation, null);
            a_animator.SetStateExitedDelegate("Default", m_animationOut, null);
        }
        // Cancels a pending OnDelay so the out animation is not triggered after the action has
        // ended.
        CancelInvoke();
        base.Complete();
    }

    private void OnAnimationExit() {
        CombatTarget a_target = new CombatTarget(PlayerController.Instance.GetComponent<Targetable>());
        m_rightEffects.Apply(a_target, transform);
        m_leftEffects.Apply(a_target, transform);
        // Invoke calls OnDelay by its name, so renaming that method would silently break the
        // delay.
        Invoke("OnDelay", m_delayDuration);
    }

    private void OnDelay() {
        SageController a_animator = Animator;
        if (a_animator != null) {
            a_animator.SendMessage("Trigger", m_animationOut);
        }
    }

    private void OnAnimationOutExit() {
        Complete();
    }

    #endregion Methods
}
