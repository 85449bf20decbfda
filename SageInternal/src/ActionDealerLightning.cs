/*
 * Plays a lightning animation and, when it exits, applies this action's combat effects to the
 * player's Targetable. After m_delayDuration seconds it triggers the out animation, whose exit
 * completes the action. The class itself is the ICombatEffectContainer passed to
 * CombatEffect.Apply: it supplies the dealer as the source, the controller's model and effect set,
 * and the CombatEffect children to run. Complete clears both exit delegates and cancels any
 * pending delay.
 */
#region

using UnityEngine;

#endregion

public class ActionDealerLightning : Action, ICombatEffectContainer {

    #region Properties

    [SerializeField] private string m_animation = "Lightning";
    [SerializeField] private string m_animationOut = "LightningEnd";
    [SerializeField] private float m_delayDuration = 2.0f;
    [SerializeField] private Transform m_effects = null;
    [SerializeField] private CombatSourceInfo m_combatSourceInfo;

    /// <summary>
    /// Explicit interface members that report these effects as an ability delivered at the proxy
    /// stage.
    /// </summary>
    CombatCategory ICombatEffectContainer.Category {
        get { return CombatCategory.Ability; }
    }
    CombatStage ICombatEffectContainer.Stage {
        get { return CombatStage.Proxy; }
    }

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
        CancelInvoke();
        base.Complete();
    }

    private void OnAnimationExit() {
        CombatTarget a_target = new CombatTarget(PlayerController.Instance.GetComponent<Targetable>());
        // Passing this action makes the container members below the description of what is
        // applied, delivered from the dealer's transform.
        CombatEffect.Apply(this, a_target, Actor.transform);
        // OnDelay is invoked by name after the delay, and CancelInvoke in Complete drops the call
        // if the action ends first.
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

    public Targetable Source {
        get { return Targetable; }
    }

    public Model Model {
        get { return Controller.Model; }
    }

    public EffectSet EffectSet {
        get { return Controller.EffectSet; }
    }

    public System.Collections.Generic.IEnumerable<CombatEffect> CombatEffects {
        // Effects are read from the children of m_effects when it is set, otherwise from this
        // action's own children.
        get { return ((m_effects != null) ? m_effects : transform).GetChildren<CombatEffect>(); }
    }

    public CombatSourceInfo CombatSourceInfo {
        get { return m_combatSourceInfo; }
    }

    public bool IsBlockable {
        get { return false; }
    }

    public bool IsInterceptable {
        get { return false; }
    }

    #endregion Methods
}
