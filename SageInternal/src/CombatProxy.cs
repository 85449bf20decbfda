/*
 * Base component for an in-world object that carries a combat effect. Awake builds an optional
 * model and initializes an optional effect set. Engage binds the proxy to an effect, a target and
 * an origin, and Disengage undoes those bindings and destroys the game object. Engage subscribes
 * to the source's Destroyable or the container Action so that either one ending calls Disengage.
 * It then tells an observer container, plays "start", and calls OnEngage and then OnPostEngage.
 * Subclasses decide when to call ApplyEffects and RevertEffects, keep the returned mask for each
 * target to pass back on revert, and use IsTarget to filter candidates.
 */
using System;
using UnityEngine;

public abstract class CombatProxy : MonoBehaviour
{
    [SerializeField] protected Model m_modelPrefab;
    [SerializeField] protected EffectSet m_effectSet;
    /// <summary>
    /// These flags feed IsTarget. A candidate passes the team test if any enabled relation
    /// (neutral, enemy, ally) holds. Self, WhileSpawning and Dead only reject candidates when their
    /// flag is false; setting them true never admits a target on its own.
    /// </summary>
    [SerializeField] bool m_canTargetNeutrals;
    [SerializeField] bool m_canTargetEnemies = true;
    [SerializeField] bool m_canTargetAllies;
    [SerializeField] bool m_canTargetSelf;
    [SerializeField] bool m_canTargetWhileSpawning = true;
    [SerializeField] bool m_canTargetDead;
    protected Model m_model;
    CombatEffectProxy m_effect;
    CombatTarget m_target;
    Transform m_origin;
    /// <summary>
    /// Holds a_effect.Count as read at engage time; later changes to the effect's count do not
    /// update it.
    /// </summary>
    int m_index;
    /// <summary>
    /// Set by TriggerStopEffect so "stop" fires once even when a subclass triggers it before
    /// Disengage does; Disengage clears it after its own call.
    /// </summary>
    bool m_hasTriggeredStopEffect;

    public Model Model
    {
        get { return m_model; }
    }

    public CombatEffectProxy Effect
    {
        get { return m_effect; }
    }

    public CombatTarget Target
    {
        get { return m_target; }
        protected set { m_target = value; }
    }

    public Transform Origin
    {
        get { return m_origin; }
    }

    protected Targetable Targetable
    {
        // Looked up on every access rather than cached.
        get { return GetComponent<Targetable>(); }
    }

    protected int Index
    {
        get { return m_index; }
    }

    protected virtual void Awake()
    {
        if (m_modelPrefab)
        {
            m_model = Model.Create(m_modelPrefab, transform);
        }
        if (m_effectSet)
        {
            m_effectSet.Init();
        }
    }

    /// <summary>
    /// Reparents this proxy under the named attach node of the Model found from a_transform. With
    /// an empty node name, or when no model is found, it parents directly to a_transform.
    /// </summary>
    public void Attach(Transform a_transform, string a_node)
    {
        Transform attachNode = a_transform;
        if (!string.IsNullOrEmpty(a_node))
        {
            Model model = ModelUtils.GetModel(a_transform);
            if (model != null)
            {
                attachNode = model.FindAttachNode(a_node);
            }
        }
        transform.parent = attachNode;
    }

    public void Engage(CombatEffectProxy a_effect, CombatTarget a_target, Transform a_origin)
    {
        m_effect = a_effect;
        m_target = a_target;
        m_origin = a_origin;
        // Records a_effect.Count before any hook runs, so subclasses see the count as it was when
        // this proxy engaged.
        m_index = a_effect.Count;
        if (Effect.Source != null && Targetable != null)
        {
            // Copies the source's team onto this proxy's own Targetable, but only when both exist.
            Targetable.Team = Effect.Source.Team;
        }
        // Lifetime bindings; Disengage removes exactly these handlers so they do not stay
        // subscribed after the proxy is destroyed.
        if (Effect.IsManagedBySourceLifetime)
        {
            Destroyable destroyable = Effect.Source.GetComponent<Destroyable>();
            if (destroyable != null)
            {
                destroyable.OnDestroyed += OnSourceDestroyed;
            }
        }
        if (Effect.IsManagedByActionLifetime)
        {
            Action action = Effect.Container as Action;
            if (action != null)
            {
                action.OnCompleted += OnActionCompleted;
            }
        }
        ICombatProxyObserver observer = Effect.Container as ICombatProxyObserver;
        if (observer != null)
        {
            observer.OnProxyEngaged(this);
        }
        // "start" plays before the subclass hooks, so a subclass that ends itself inside OnEngage
        // does so after the start effect has fired.
        TriggerStartEffect();
        OnEngage();
        OnPostEngage();
    }

    /// <summary>
    /// Tears down in reverse of Engage: unsubscribes the lifetime handlers, notifies the observer,
    /// plays "stop" unless already played, resets the guard, runs OnDisengage, then destroys the
    /// game object.
    /// </summary>
    public void Disengage()
    {
        if (Effect.IsManagedBySourceLifetime)
        {
            Destroyable destroyable = Effect.Source.GetComponent<Destroyable>();
            if (destroyable != null)
            {
                destroyable.OnDestroyed -= OnSourceDestroyed;
            }
        }
        if (Effect.IsManagedByActionLifetime)
        {
            Action action = Effect.Container as Action;
            if (action != null)
            {
                action.OnCompleted -= OnActionCompleted;
            }
        }
        ICombatProxyObserver observer = Effect.Container as ICombatProxyObserver;
        if (observer != null)
        {
            observer.OnProxyDisengaged(this);
        }
        TriggerStopEffect();
        m_hasTriggeredStopEffect = false;
        OnDisengage();
        ObjectUtils.Destroy(gameObject);
    }

    public void TriggerImpactEffect(Model a_model)
    {
        if (m_effectSet)
        {
            m_effectSet.Trigger("impact", a_model);
        }
    }

    protected void TriggerStartEffect()
    {
        if (m_effectSet)
        {
            m_effectSet.Trigger("start", m_model);
        }
    }

    protected void TriggerStopEffect()
    {
        if (!m_hasTriggeredStopEffect)
        {
            m_hasTriggeredStopEffect = true;
            if (m_effectSet)
            {
                m_effectSet.Trigger("stop", m_model);
            }
        }
    }

    /// <summary>
    /// Shows the effect's card unless IgnoreShowCard is set, then applies the effect. The int
    /// returned by CombatEffect.Apply is what subclasses store for each target and later pass to
    /// RevertEffects as the mask.
    /// </summary>
    protected int ApplyEffects(CombatTarget a_target, Transform a_origin)
    {
        if (!Effect.IgnoreShowCard)
        {
            Card.ShowCard(m_effect);
        }
        return CombatEffect.Apply(Effect, a_target, a_origin);
    }

    protected void RevertEffects(CombatTarget a_target, int a_effectMask)
    {
        // Reverting is skipped when Effect tests false.
        if (Effect)
        {
            CombatEffect.Revert(Effect, a_target, a_effectMask);
        }
    }

    protected virtual void OnEngage()
    {
    }

    protected virtual void OnPostEngage()
    {
    }

    protected virtual void OnDisengage()
    {
    }

    /// <summary>
    /// Any failing check rejects the candidate, in this order: inactive object, dead unless
    /// allowed, the source itself unless allowed, no enabled team relation, a spawning actor unless
    /// allowed, and finally the effect's own filters.
    /// </summary>
    protected bool IsTarget(Targetable a_target)
    {
        if (!a_target.gameObject.activeSelf)
        {
            return false;
        }
        if (!m_canTargetDead && a_target.Destroyable != null && a_target.Destroyable.IsDead)
        {
            return false;
        }
        if (a_target == Effect.Source && !m_canTargetSelf)
        {
            return false;
        }
        // Rejects when no enabled relation holds. Example: with only m_canTargetEnemies true (the
        // default), an ally makes the first clause true because it is not an enemy, and the other
        // two are true because their flags are off, so it is rejected.
        if ((!m_canTargetEnemies || !Effect.Source.IsEnemy(a_target)) &&
            (!m_canTargetNeutrals || !Effect.Source.IsNeutral(a_target)) &&
            (!m_canTargetAllies || !Effect.Source.IsAlly(a_target)))
        {
            return false;
        }
        Actor actor = a_target.GetComponent<Actor>();
        // Only actors are checked; a running ActionSpawn or ActionSpawnAI counts as still
        // spawning.
        if(actor != null && !m_canTargetWhileSpawning)
        {
            if(actor.GetRunningAction<ActionSpawn>() != null || actor.GetRunningAction<ActionSpawnAI>() != null)
            {
                return false;
            }
        }
        if (!Effect.CheckFilters(a_target))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Both lifetime handlers ignore their arguments and end the proxy through Disengage, which
    /// also removes these handlers.
    /// </summary>
    private void OnSourceDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        Disengage();
    }

    private void OnActionCompleted(Action a_action)
    {
        Disengage();
    }
}
