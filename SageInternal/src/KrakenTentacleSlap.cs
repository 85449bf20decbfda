/*
 * Drives one tentacle slap and acts as its combat effect container. Start triggers the slap
 * animation, hooks the attack state's exit and the animator's events, and schedules Attack after
 * m_timeBeforeAttack. The attack state's hit event applies this container's effects to its own
 * Targetable, and leaving that state destroys the object. As a container it reports the Ability
 * category and the PreAttack stage, and it is neither blockable nor interceptable.
 */
using System.Collections.Generic;
using UnityEngine;

public class KrakenTentacleSlap : MonoBehaviour, ICombatEffectContainer
{
    [SerializeField]
    private string m_animation = "Slap";

    [SerializeField]
    private string m_animationAttack = "SlapAttack";

    [SerializeField]
    private Transform m_effects;

    CombatCategory ICombatEffectContainer.Category
    {
        get
        {
            return CombatCategory.Ability;
        }
    }

    CombatStage ICombatEffectContainer.Stage
    {
        get
        {
            return CombatStage.PreAttack;
        }
    }

    [SerializeField]
    private float m_timeBeforeAttack = 3f;

    private AnimatorEvents m_animatorEvents;

    // Returns the Targetable component for this context
    private Targetable Targetable
    {
        get
        {
            // Looked up on every access, not cached.
            return base.GetComponent<Targetable>();
        }
    }
    private SageController Animator
    {
        get
        {
            return this.Model.Animator;
        }
    }

    // Starts the slap animation
    private void Start()
    {
        SageController animator = Animator;

        // Unity's SendMessage calls a method named Trigger on the animator's object, passing the
        // animation name.
        animator.SendMessage("Trigger", this.m_animation); 

        // Destroy self once the attack state is exited
        animator.SetStateExitedDelegate("Default", this.m_animationAttack, new SageStateExitedDelegate(this.OnAnimationExit));
        AnimatorEvents item = AnimatorEvents.Get(animator);
        m_animatorEvents = item;
        // Kept so OnDestroy can unsubscribe from the same AnimatorEvents.
        item.OnAnimationEvent += new AnimatorEvents.AnimationEventDelegate(this.OnAnimationEvent);

        // Trigger the attack after m_timeBeforeAttack.
        Invoke("Attack", m_timeBeforeAttack);
    }

    // Triggers the attack animation
    private void Attack()
    {
        // Reached only through the Invoke in Start, which finds this method by name; renaming
        // Attack stops the schedule with no compile error.
        Animator.SendMessage("Trigger", this.m_animationAttack);
    }

    private void OnAnimationExit()
    {
        ObjectUtils.Destroy(base.gameObject);
    }

    private void OnDestroy()
    {
        if (m_animatorEvents != null)
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // one added in Start.
            m_animatorEvents.OnAnimationEvent -= new AnimatorEvents.AnimationEventDelegate(this.OnAnimationEvent);
        }
    }

    // Apply hit on the attack state's "hit" event
    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        // Events from states other than the attack state are ignored, so the slap animation itself
        // deals no damage.
        if (!a_animatorEvents.IsEventFromState(m_animationAttack, a_animationEvent))
        {
            return;
        }
        string stringParameter = a_animationEvent.stringParameter;

        if (stringParameter != null && stringParameter == "hit")
        {
            OnHit();
        }
    }

    private void OnHit()
    {
        // The target is this object's own Targetable, and the effect originates at this transform.
        CombatEffect.Apply(this, new CombatTarget(this.Targetable), base.transform);
    }

    #region Inherited Interface
    public Targetable Source
    {
        get
        {
            return this.Targetable;
        }
    }

    public Model Model
    {
        get
        {
            return ModelUtils.GetModel<KrakenTentacleSlap>(this);
        }
    }

    public EffectSet EffectSet
    {
        get
        {
            return EffectUtils.GetEffectSet<KrakenTentacleSlap>(this);
        }
    }

    // Returns CombatEffects from m_effects if set, else self
    public IEnumerable<CombatEffect> CombatEffects
    {
        get
        {
            return ObjectUtils.GetChildren<CombatEffect>((m_effects != null) ? m_effects : base.transform);
        }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        get
        {
            // The source is this slap's own Targetable, marked as the primary source.
            return CombatUtils.GetCombatSourceInfo(((ICombatEffectContainer)this).Source, CombatSource.Primary);
        }
    }

    // Slaps are not blockable
    public bool IsBlockable
    {
        get
        {
            return false;
        }
    }

    // Slaps are not interceptable
    public bool IsInterceptable
    {
        get
        {
            return false;
        }
    }
    #endregion
}
