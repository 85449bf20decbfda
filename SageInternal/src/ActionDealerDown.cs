/*
 * Runs a knocked-down stage for the dealer. A hit animation plays, and when it exits a target
 * prefab is spawned whose Destroyable children feed damage into this action. Each hit that leaves
 * the total below m_damage plays a flinch. Reaching m_damage plays the end animation, notifies the
 * controller and stops listening, and the end animation's exit completes the action. Complete
 * unhooks and destroys the target and resets the damage total.
 */
#region

using UnityEngine;

#endregion

public class ActionDealerDown : Action {

    #region Properties

    [SerializeField] private string m_animation = "Hit";
    [SerializeField] private string m_animationEnd = "HitEnd";
    [SerializeField] private string m_animationFlinch = "HitFlinch";
    [SerializeField] private string m_targetAttachNode = "down_target";
    [SerializeField] private Transform m_targetPrefab = null;
    [SerializeField] private float m_damage = 50.0f;
    private Transform m_target;
    /// <summary>
    /// Damage summed across every Destroyable child of the target since it was spawned. Complete
    /// resets it to zero.
    /// </summary>
    private float m_accumulatedDamage;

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
        a_animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
        return true;
    }

    public override void Complete() {
        SageController a_animator = Animator;
        a_animator.SetStateExitedDelegate("Default", m_animation, null);
        a_animator.SetStateExitedDelegate("Default", m_animationEnd, null);
        if (m_target != null) {
            foreach (Destroyable a_destroyable in m_target.GetChildren<Destroyable>()) {
                a_destroyable.OnDamaged -= OnDamaged;
            }
            ObjectUtils.Destroy(m_target.gameObject);
            m_target = null;
        }
        m_accumulatedDamage = 0.0f;
        base.Complete();
    }

    private void OnAnimationExit() {
        Transform a_targetAttach = Controller.Model.FindAttachNode(m_targetAttachNode);
        m_target = ObjectUtils.Instantiate(m_targetPrefab, a_targetAttach);
        // Detached so the target stays where it was spawned instead of following the model.
        m_target.parent = null;
        m_target.localRotation = Quaternion.identity;
        m_target.localScale = Vector3.one;
        foreach (Destroyable a_destroyable in m_target.GetChildren<Destroyable>()) {
            a_destroyable.OnDamaged += OnDamaged;
        }
    }

    private void OnAnimationEndExit() {
        Complete();
    }

    private void OnDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage) {
        SageController a_animator = Animator;
        m_accumulatedDamage += a_damage.Amount;
        // Example with m_damage 50: hits of 20 and 20 each play a flinch, and a third hit of 20
        // brings the total to 60 and ends the stage.
        if (m_accumulatedDamage >= m_damage) {
            a_animator.SendMessage("Trigger", m_animationEnd);
            a_animator.SetStateExitedDelegate("Default", m_animationEnd, OnAnimationEndExit);
            Controller.OnDamaged();
            // After unhooking, further hits no longer count while the end animation plays. The
            // target object itself remains until Complete destroys it.
            foreach (Destroyable a_child in m_target.GetChildren<Destroyable>()) {
                a_child.OnDamaged -= OnDamaged;
            }
        } else {
            a_animator.SendMessage("Trigger", m_animationFlinch);
        }
    }

    #endregion Methods
}
