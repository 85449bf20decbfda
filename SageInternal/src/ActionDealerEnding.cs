/*
 * Runs the dealer's final stage. After the ending animation exits, a hand prefab is spawned at
 * each hand attach node, and damage to each hand's Destroyable children is summed separately. The
 * first hand to reach m_damage plays its own animation and stops listening, and m_hands then names
 * the hand still standing. When that remaining hand also reaches m_damage, the dealer's
 * Destroyable is force-killed. Complete unhooks and destroys both hands and resets the state to
 * Both with zero damage.
 */
#region

using UnityEngine;

#endregion

public class ActionDealerEnding : Action {

    #region Nested Types

    /// <summary>
    /// Which hands are still in play: Both until one hand is beaten, then the name of the hand left
    /// standing.
    /// </summary>
    public enum Hands {
        Both,
        Left,
        Right,
    }

    #endregion Nested Types

    #region Properties

    [SerializeField] private string m_animation = "Ending";
    [SerializeField] private string m_leftAnimation = "EndingLeft";
    [SerializeField] private string m_rightAnimation = "EndingRight";
    [SerializeField] private string m_leftHandAttachNode = "hand_l";
    [SerializeField] private string m_rightHandAttachNode = "hand_r";
    [SerializeField] private Transform m_handPrefab = null;
    [SerializeField] private float m_damage = 50.0f;
    /// <summary>
    /// Starts as Both because Both is the enum's default value, and Complete sets it back to Both.
    /// </summary>
    private Hands m_hands;
    private Transform m_leftHand;
    private Transform m_rightHand;
    private float m_damageLeft;
    private float m_damageRight;

    private DealerController Controller {
        get { return Actor.GetComponent<DealerController>(); }
    }

    private SageController Animator {
        get { return Controller.Animator; }
    }

    private Destroyable Destroyable {
        get { return Actor.GetComponent<Destroyable>(); }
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
        if (m_leftHand != null) {
            foreach (Destroyable a_destroyable in m_leftHand.GetChildren<Destroyable>()) {
                a_destroyable.OnDamaged -= OnLeftDamaged;
            }
            ObjectUtils.Destroy(m_leftHand.gameObject);
            m_leftHand = null;
        }
        if (m_rightHand != null) {
            foreach (Destroyable a_destroyable in m_rightHand.GetChildren<Destroyable>()) {
                a_destroyable.OnDamaged -= OnRightDamaged;
            }
            ObjectUtils.Destroy(m_rightHand.gameObject);
            m_rightHand = null;
        }
        m_hands = Hands.Both;
        m_damageLeft = 0.0f;
        m_damageRight = 0.0f;
        base.Complete();
    }

    private void OnAnimationExit() {
        Transform a_leftAttach = Controller.Model.FindAttachNode(m_leftHandAttachNode);
        Transform a_rightAttach = Controller.Model.FindAttachNode(m_rightHandAttachNode);
        m_leftHand = ObjectUtils.Instantiate(m_handPrefab, a_leftAttach);
        m_rightHand = ObjectUtils.Instantiate(m_handPrefab, a_rightAttach);
        // Each hand is detached so that rotation and scale can be reset in world space, then
        // reattached to its node so it follows the model's hand.
        m_leftHand.parent = null;
        m_leftHand.localRotation = Quaternion.identity;
        m_leftHand.localScale = Vector3.one;
        m_leftHand.parent = a_leftAttach;
        m_rightHand.parent = null;
        m_rightHand.localRotation = Quaternion.identity;
        m_rightHand.localScale = Vector3.one;
        m_rightHand.parent = a_rightAttach;
        foreach (Destroyable a_destroyable in m_leftHand.GetChildren<Destroyable>()) {
            a_destroyable.OnDamaged += OnLeftDamaged;
        }
        foreach (Destroyable a_destroyable in m_rightHand.GetChildren<Destroyable>()) {
            a_destroyable.OnDamaged += OnRightDamaged;
        }
    }

    /// <summary>
    /// Example with m_damage 50: the left total reaching 50 while m_hands is Both plays the left
    /// animation and sets m_hands to Right. If the right total later reaches 50, OnRightDamaged
    /// sees Right and force-kills the dealer.
    /// </summary>
    private void OnLeftDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage) {
        m_damageLeft += a_damage.Amount;
        if (m_damageLeft >= m_damage) {
            switch (m_hands) {
                case Hands.Both:
                    Animator.SendMessage("Trigger", m_leftAnimation);
                    // Marks the right hand as the survivor, which is the state OnRightDamaged
                    // checks for before killing.
                    m_hands = Hands.Right;
                    foreach (Destroyable a_child in m_leftHand.GetChildren<Destroyable>()) {
                        a_child.OnDamaged -= OnLeftDamaged;
                    }
                    break;
                case Hands.Left:
                    Destroyable.ForceKill();
                    break;
                // Reached only if the left hand reports damage after being beaten. The unhooking
                // in the Both case keeps that from happening.
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

    private void OnRightDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage) {
        m_damageRight += a_damage.Amount;
        if (m_damageRight >= m_damage) {
            switch (m_hands) {
                case Hands.Both:
                    Animator.SendMessage("Trigger", m_rightAnimation);
                    // Mirrors the left side: the left hand remains, so the next time its total
                    // reaches m_damage the fight ends.
                    m_hands = Hands.Left;
                    foreach (Destroyable a_child in m_rightHand.GetChildren<Destroyable>()) {
                        a_child.OnDamaged -= OnRightDamaged;
                    }
                    break;
                case Hands.Right:
                    Destroyable.ForceKill();
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

    #endregion Methods
}
