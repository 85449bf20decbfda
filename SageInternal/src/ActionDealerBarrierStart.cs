/*
 * Plays the barrier animation on the dealer and completes itself when that animation's state
 * exits. While it runs, an animation event named "hit" from that state posts a custom stimulus.
 * Begin registers the exit delegate and the event handler, and Complete removes both, so the two
 * calls must stay paired.
 */
#region

using UnityEngine;

#endregion

public class ActionDealerBarrierStart : Action {

    #region Properties

    [SerializeField] private string m_animation = "Barrier";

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
        a_animator.SendMessage("Trigger", m_animation);
        // Leaving this animation's state under "Default" calls OnAnimationExit, which ends the
        // action.
        a_animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
        AnimatorEvents a_animatorEvents = AnimatorEvents.Get(a_animator);
        a_animatorEvents.OnAnimationEvent += OnAnimationEvent;
        return true;
    }

    public override void Complete() {
        SageController a_animator = Animator;
        a_animator.SetStateExitedDelegate("Default", m_animation, null);
        AnimatorEvents a_animatorEvents = AnimatorEvents.Get(a_animator);
        a_animatorEvents.OnAnimationEvent -= OnAnimationEvent;
        base.Complete();
    }

    private void OnAnimationExit() {
        Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent) {
        // Events raised from any other animator state are ignored, so only this action's own
        // animation can post the stimulus.
        if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent)) {
            return;
        }
        switch (a_animationEvent.stringParameter) {
            case "hit":
                OnHit();
                break;
        }
    }

    private void OnHit() {
        PostCustomStimulus();
    }

    #endregion Methods
}
