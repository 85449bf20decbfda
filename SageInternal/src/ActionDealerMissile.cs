/*
 * Fires a missile at the player when the missile animation exits, then tracks the resulting
 * projectile and reflects it back up to a per-phase number of times. Once no projectile is
 * tracked, it plays the out animation, whose exit completes the action. The combat system reports
 * the engaged projectile through the proxy observer callbacks, asks CanReflect and
 * GetReflectTarget, and reports each completed reflect through OnReflect. Each Process call arms
 * or cancels a reflect based on the projectile's predicted time to hit the dealer.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public class ActionDealerMissile : Action, IActionReflect, ICombatEffectContainer, ICombatProxyObserver {

    #region Properties

    [SerializeField] private string m_animation = "Missile";
    [SerializeField] private string m_animationOut = "MissileEnd";
    [SerializeField] private string m_animationReflect = "MissileReflect";
    [SerializeField] private float m_reflectTime = 1.0f;
    [SerializeField] private Transform m_effects = null;
    [SerializeField] private CombatSourceInfo m_combatSourceInfo;
    /// <summary>
    /// Reflect limit for each dealer phase, indexed by Controller.Phase. For example, {0, 1, 2}
    /// allows no reflects in phase 0 and two in phase 2.
    /// </summary>
    [SerializeField] private int[] m_reflect;
    private CombatProxyProjectile m_projectile;
    private int m_reflectCount;
    /// <summary>
    /// True from the moment a reflect is requested until it happens or is cancelled, so Reflect is
    /// requested only once per approach.
    /// </summary>
    private bool m_preparingToReflect;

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

    public override bool Process() {
        if (!base.Process()) {
            return false;
        }
        if (m_projectile != null && m_reflectCount < m_reflect[Controller.Phase]) {
            float? a_time = m_projectile.TestForFutureHit(Targetable);
            // Example with m_reflectTime 1.0: a predicted hit 0.6 seconds away arms the reflect. A
            // later prediction that is missing, or 1.0 seconds or more, cancels it.
            if (a_time.HasValue && a_time.Value < m_reflectTime) {
                if (!m_preparingToReflect) {
                    m_projectile.Reflect(Targetable);
                    m_preparingToReflect = true;
                }
            } else if (m_preparingToReflect) {
                m_projectile.CancelReflect(Targetable);
                m_preparingToReflect = false;
            }
        }
        return true;
    }

    public override void Complete() {
        SageController a_animator = Animator;
        if (a_animator != null) {
            a_animator.SetStateExitedDelegate("Default", m_animation, null);
            a_animator.SetStateExitedDelegate("Default", m_animationOut, null);
        }
        // A pending reflect is cancelled so the projectile is not left set to reflect after the
        // action has ended.
        if (m_projectile != null && m_preparingToReflect) {
            m_projectile.CancelReflect(Targetable);
            m_projectile = null;
        }
        m_reflectCount = 0;
        m_preparingToReflect = false;
        base.Complete();
    }

    private void OnAnimationExit() {
        CombatTarget a_target = new CombatTarget(PlayerController.Instance.GetComponent<Targetable>());
        CombatEffect.Apply(this, a_target, Actor.transform);
        // Starting right after the apply, the coroutine polls once a frame until no projectile is
        // tracked, then triggers the out animation.
        StartCoroutine(WaitForProjectile());
    }

    private void OnAnimationOutExit() {
        Complete();
    }

    private IEnumerator WaitForProjectile() {
        while (m_projectile != null) {
            yield return null;
        }
        SageController a_animator = Animator;
        a_animator.SendMessage("Trigger", m_animationOut);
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

    public void OnProxyEngaged(CombatProxy a_proxy) {
        m_projectile = a_proxy as CombatProxyProjectile;
    }

    public void OnProxyDisengaged(CombatProxy a_proxy) {
        m_projectile = null;
    }

    public bool CanReflect(CombatProxyProjectile a_projectile) {
        // Only the tracked projectile may be reflected, and only while the current phase's limit
        // has not been reached.
        return a_projectile == m_projectile && m_reflectCount < m_reflect[Controller.Phase];
    }

    public void OnReflect(CombatProxyProjectile a_projectile) {
        // Each reflect counts toward the phase limit. Clearing the flag lets Process arm the next
        // reflect.
        m_reflectCount++;
        m_preparingToReflect = false;
        Controller.EffectSet.Trigger("reflect", Controller.Model);
        Animator.SendMessage("Trigger", m_animationReflect);
    }

    public Targetable GetReflectTarget(CombatProxyProjectile a_projectile) {
        return PlayerController.Instance.GetComponent<Targetable>();
    }

    #endregion Methods
}
