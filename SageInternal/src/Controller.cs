/*
 * Base MonoBehaviour for creatures in combat. Awake builds the model and hooks its animator
 * events, and each Update ticks the buffs and fires effects when the surface material underfoot
 * changes. Combat code calls entry points such as Hit, HitBy, Stun and AddBuff; these record the
 * latest event and time, then invoke the delegate hooks that other components attach through the
 * public properties. Modifier hooks take a ref float, so each chained subscriber adjusts the value
 * left by the one before it; the Calculate methods pass base stats through them in this way. A
 * water raycast, then the nav mesh area mask, decides the surface material, and that name picks
 * which footstep, jump and movement effects play.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Abstract; GetCombatSourceInfo throws unless a subclass overrides it.
/// </summary>
public abstract class Controller : MonoBehaviour
{
    #region Delegates
    // Signature: OnTeleported( a_container, a_controller )
    public delegate void TeleportDelegate( ICombatEffectContainer a_container, Controller a_controller );

    // Signature: OnStunned( a_container, a_controller )
    // Signature: OnProne( a_container, a_controller )
    // Signature: OnFrozen( a_container, a_controller )
    public delegate void DisableDelegate( ICombatEffectContainer a_container, Controller a_controller );

    // Signature: OnIntercept( a_container, ref a_target )
    public delegate void InterceptDelegate( ICombatEffectContainer a_container, ref Targetable a_target );

    // Signature: OnReflected( a_container, a_target )
    public delegate void ReflectDelegate( ICombatEffectContainer a_container, Targetable a_target );

    // Signature: OnHit( a_container, a_target, a_blocked, a_blockBreaker )
    // Signature: OnHitBy( a_container, a_target, a_blocked, a_blockBreaker )
    public delegate void HitDelegate( ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker );

    // Signature: OnMiss( a_container )
    public delegate void MissDelegate( ICombatEffectContainer a_container );

    // Signature: OnKilled( a_container, a_destroyable )
    public delegate void KillDelegate( ICombatEffectContainer a_container, Destroyable a_destroyable );

    // Signature: OnBuffAdded( a_buff, a_controller )
    // Signature: OnBuffRemoved( a_buff, a_controller )
    public delegate void BuffDelegate( CombatBuff a_buff, Controller a_controller );

    // Signature: OnCombatEvent( a_container, a_controller, a_event )
    public delegate void CombatEventDelegate( ICombatEffectContainer a_container, Controller a_controller, string a_event );
    #endregion
    #region Modifier Delegates
    // Signature: ModifyDamageIn( a_container, a_target, ref a_damage, a_blocked )
    // Signature: ModifyDamageOut( a_container, a_target, ref a_damage, a_blocked )
    public delegate void ModifyDamageDelegate( ICombatEffectContainer a_container, Targetable a_target, ref float a_damage, bool a_blocked );

    // Signature: ModifyHealIn( a_container, a_target, ref a_heal )
    // Signature: ModifyHealOut( a_container, a_target, ref a_heal )
    public delegate void ModifyHealDelegate( ICombatEffectContainer a_container, Targetable a_target, ref float a_heal );

    // Signature: ModifyBlockAngleIn( a_container, a_target, ref a_blockAngle )
    public delegate void ModifyBlockAngleDelegate( ICombatEffectContainer a_container, Targetable a_target, ref float a_blockAngle );

    // Signature: ModifyBlockBreakIn( a_container, a_target, ref a_blockBreak )
    // Signature: ModifyBlockBreakOut( a_container, a_target, ref a_blockBreak )
    public delegate void ModifyBlockBreakDelegate( ICombatEffectContainer a_container, Targetable a_target, ref float a_blockBreak );

    // Signature: ModifyMoveSpeed( a_controller, ref a_moveSpeed )
    public delegate void ModifyMoveSpeedDelegate( Controller a_controller, ref float a_moveSpeed );

    // Signature: ModifyAttackSpeed( a_controller, ref a_attackSpeed )
    public delegate void ModifyAttackSpeedDelegate( Controller a_controller, ref float a_attackSpeed );

    // Signature: ModifyAttackDamage( a_controller, ref a_attackDamage )
    public delegate void ModifyAttackDamageDelegate( Controller a_controller, ref float a_attackDamage );

    // Signature: ModifyProjectileSpeed( a_controller, ref a_projectileSpeed )
    public delegate void ModifyProjectileSpeedDelegate( Controller a_controller, ref float a_projectileSpeed );

    // Signature: ModifyStunDurationIn( a_container, a_target, ref a_damage )
    // Signature: ModifyStunDurationOut( a_container, a_target, ref a_damage )
    public delegate void ModifyStunDurationDelegate( ICombatEffectContainer a_container, Targetable a_target, ref float a_damage );
    #endregion

    [SerializeField] private CreatureType m_creatureType;
    /// <summary>
    /// Instantiated under this transform in Awake. If left null, Model stays null unless a subclass
    /// assigns it.
    /// </summary>
    [SerializeField] private Model m_modelPrefab;
    /// <summary>
    /// Fallback that AnimateDeath returns when neither spawner override applies.
    /// </summary>
    [SerializeField] private bool m_animateDeath = true;
    [SerializeField] private EffectSet m_effectSet;
    /// <summary>
    /// Effect names to trigger when the surface under the transform changes material. Update reads
    /// its Length every frame.
    /// </summary>
    [SerializeField] private MaterialEvent[] m_materialEvents;
    private Model m_model;
    [SerializeField] private bool m_canBlock;
    [SerializeField] private bool m_canMoveWhileBlocking;

    /// <summary>
    /// Counter rather than flag: any nonzero value makes CanBlock false. For example, two
    /// increments and one decrement still leave blocking off.
    /// </summary>
    public int DisableBlock;
    /// <summary>
    /// While above zero, Stun, Knockdown and Freeze record a zero duration. The following IsX(0f)
    /// check is then false, because Time.time &lt; Time + 0 fails, so the disable hooks do not
    /// fire.
    /// </summary>
    public int IgnoreHits;

    /// <summary>
    /// Backing fields for the hook properties. Null means no subscriber, and every invoke site
    /// checks for null first.
    /// </summary>
    private TeleportDelegate m_onTeleported;
    private DisableDelegate m_onStunned;
    private DisableDelegate m_onProne;
    private DisableDelegate m_onFrozen;
    private InterceptDelegate m_onIntercept;
    private ReflectDelegate m_onReflected;
    private HitDelegate m_onHit;
    private HitDelegate m_onHitBy;
    private MissDelegate m_onMiss;
    private KillDelegate m_onKilled;
    private BuffDelegate m_onBuffAdded;
    private BuffDelegate m_onBuffRemoved;
    private CombatEventDelegate m_onCombatEvent;
    private ModifyDamageDelegate m_modifyDamageIn;
    private ModifyDamageDelegate m_modifyDamageOut;
    private ModifyHealDelegate m_modifyHealIn;
    private ModifyHealDelegate m_modifyHealOut;
    private ModifyBlockAngleDelegate m_modifyBlockAngleIn;
    private ModifyBlockBreakDelegate m_modifyBlockBreakIn;
    private ModifyBlockBreakDelegate m_modifyBlockBreakOut;
    private ModifyMoveSpeedDelegate m_modifyMoveSpeed;
    private ModifyAttackSpeedDelegate m_modifyAttackSpeed;
    private ModifyAttackDamageDelegate m_modifyAttackDamage;
    private ModifyProjectileSpeedDelegate m_modifyProjectileSpeed;
    private ModifyStunDurationDelegate m_modifyStunDurationIn;
    private ModifyStunDurationDelegate m_modifyStunDurationOut;

    /// <summary>
    /// Kept in insertion order, so the first entry for an effect is its oldest stack; AddBuff
    /// relies on this when evicting.
    /// </summary>
    private List<CombatBuff> m_buffs = new List<CombatBuff>();
    /// <summary>
    /// float.MinValue makes "time since last hit" enormous until the first hit is recorded.
    /// </summary>
    private float m_lastHitTime = float.MinValue;
    private float m_lastHitByTime = float.MinValue;
    private float m_lastHitByBlockableTime = float.MinValue;
    private float m_lastMissTime = float.MinValue;
    private Hit m_lastHit;
    private Hit m_lastHitBy;
    private Miss m_lastMiss;
    /// <summary>
    /// Null at start, so the first Update that finds a material fires that material's OnEnter.
    /// </summary>
    private string m_lastMaterial;
    /// <summary>
    /// Null until the first Stun, which then overwrites the record each time.
    /// </summary>
    private Disabled? m_stunned;
    private Disabled? m_prone;
    private Disabled? m_frozen;
    private float m_blockAngle;
    /// <summary>
    /// Looked up on every access. GetMaterialName reads its walkableMask, so the object needs a
    /// NavMeshAgent.
    /// </summary>
    private NavMeshAgent NavMeshAgent { get { return GetComponent<NavMeshAgent>(); } }
    /// <summary>
    /// Single-bit layer mask for the layer named "Water", built in Awake and used by the water
    /// raycast.
    /// </summary>
    private int m_waterMask;
    private bool m_forceBlock;

    /// <summary>
    /// Base stat values. The Calculate methods read them as floats and run them through the
    /// matching modifier hook. The multipliers scale the durations in Stun, Knockdown, Freeze and
    /// Confuse.
    /// </summary>
    public ModifiableFloat MoveSpeed = 10.0f;
    public ModifiableFloat AttackSpeed = 1.0f;
    public ModifiableFloat AttackDamage = 0f;
    public ModifiableFloat BlockedDamageMultiplier = 1f;
    public ModifiableFloat BlockBreakChance = 0f;
    public ModifiableFloat CooldownMultiplier = 1f;
    public ModifiableFloat StunMultiplier = 1f;
    public ModifiableFloat KnockdownMultiplier = 1f;
    public ModifiableFloat FreezeMultiplier = 1f;
    public ModifiableFloat ConfuseMultiplier = 1f;

    /// <summary>
    /// Get and set are both exposed, so a subscriber attaches with +=, which reads, combines and
    /// writes back the multicast delegate.
    /// </summary>
    public TeleportDelegate OnTeleported { get { return m_onTeleported; } set { m_onTeleported = value; } }
    public DisableDelegate OnStunned { get { return m_onStunned; } set { m_onStunned = value; } }
    public DisableDelegate OnProne { get { return m_onProne; } set { m_onProne = value; } }
    public DisableDelegate OnFrozen { get { return m_onFrozen; } set { m_onFrozen = value; } }
    public InterceptDelegate OnIntercept { get { return m_onIntercept; } set { m_onIntercept = value; } }
    public ReflectDelegate OnReflected { get { return m_onReflected; } set { m_onReflected = value; } }
    public HitDelegate OnHit { get { return m_onHit; } set { m_onHit = value; } }
    public HitDelegate OnHitBy { get { return m_onHitBy; } set { m_onHitBy = value; } }
    public MissDelegate OnMiss { get { return m_onMiss; } set { m_onMiss = value; } }
    public KillDelegate OnKilled { get { return m_onKilled; } set { m_onKilled = value; } }
    public BuffDelegate OnBuffAdded { get { return m_onBuffAdded; } set { m_onBuffAdded = value; } }
    public BuffDelegate OnBuffRemoved { get { return m_onBuffRemoved; } set { m_onBuffRemoved = value; } }
    public CombatEventDelegate OnCombatEvent { get { return m_onCombatEvent; } set { m_onCombatEvent = value; } }
    public ModifyDamageDelegate ModifyDamageIn { get { return m_modifyDamageIn; } set { m_modifyDamageIn = value; } }
    public ModifyDamageDelegate ModifyDamageOut { get { return m_modifyDamageOut; } set { m_modifyDamageOut = value; } }
    public ModifyHealDelegate ModifyHealIn { get { return m_modifyHealIn; } set { m_modifyHealIn = value; } }
    public ModifyHealDelegate ModifyHealOut { get { return m_modifyHealOut; } set { m_modifyHealOut = value; } }
    public ModifyBlockAngleDelegate ModifyBlockAngleIn { get { return m_modifyBlockAngleIn; } set { m_modifyBlockAngleIn = value; } }
    public ModifyBlockBreakDelegate ModifyBlockBreakIn { get { return m_modifyBlockBreakIn; } set { m_modifyBlockBreakIn = value; } }
    public ModifyBlockBreakDelegate ModifyBlockBreakOut { get { return m_modifyBlockBreakOut; } set { m_modifyBlockBreakOut = value; } }
    public ModifyMoveSpeedDelegate ModifyMoveSpeed { get { return m_modifyMoveSpeed; } set { m_modifyMoveSpeed = value; } }
    public ModifyAttackSpeedDelegate ModifyAttackSpeed { get { return m_modifyAttackSpeed; } set { m_modifyAttackSpeed = value; } }
    public ModifyAttackDamageDelegate ModifyAttackDamage { get { return m_modifyAttackDamage; } set { m_modifyAttackDamage = value; } }
    public ModifyProjectileSpeedDelegate ModifyProjectileSpeed { get { return m_modifyProjectileSpeed; } set { m_modifyProjectileSpeed = value; } }
    public ModifyStunDurationDelegate ModifyStunDurationIn { get { return m_modifyStunDurationIn; } set { m_modifyStunDurationIn = value; } }
    public ModifyStunDurationDelegate ModifyStunDurationOut { get { return m_modifyStunDurationOut; } set { m_modifyStunDurationOut = value; } }
    public CreatureType CreatureType { get { return m_creatureType; } }
    public Model ModelPrefab { get { return m_modelPrefab; } protected set { m_modelPrefab = value; } }
    public Model Model { get { return m_model; } protected set { m_model = value; } }
    public EffectSet EffectSet { get { return m_effectSet; } }
    /// <summary>
    /// Reads through m_model, so it is only usable once a model exists.
    /// </summary>
    public SageController Animator { get { return m_model.Animator; } }
    public Disabled? Stunned { get { return m_stunned; } set { m_stunned = value; } }
    public Disabled? Prone { get { return m_prone; } set { m_prone = value; } }
    public Disabled? Frozen { get { return m_frozen; } set { m_frozen = value; } }
    public Hit LastHit { get { return m_lastHit; } }
    public Hit LastHitBy { get { return m_lastHitBy; } }
    public Miss LastMiss { get { return m_lastMiss; } }
    public float LastHitTime { get { return m_lastHitTime; } }
    public float LastHitByTime { get { return m_lastHitByTime; } }
    public float LastHitByBlockableTime { get { return m_lastHitByBlockableTime; } }
    public float LastMissTime { get { return m_lastMissTime; } }
    public float BlockAngle { get { return m_blockAngle; } set { m_blockAngle = value; } }
    public bool ForceBlock { get { return m_forceBlock; } set { m_forceBlock = value; } }
    /// <summary>
    /// Needs both the serialized permission and a DisableBlock counter of zero.
    /// </summary>
    public bool CanBlock { get { return m_canBlock && DisableBlock == 0; } }
    public bool CanMoveWhileBlocking { get { return m_canMoveWhileBlocking; } }

    /// <summary>
    /// A court spawner always forces an animated death. A goal-court spawner forces it only for
    /// creatures it reports as initial; in every other case the serialized flag decides.
    /// </summary>
    public bool AnimateDeath
    {
        get
        {
            AI ai = GetComponent<AI>();

            if( ai != null && ai.Spawner != null )
            {
                if( ai.Spawner is AISpawnerCourt )
                {
                    return true;
                }

                else if( ai.Spawner is AISpawnerGoalCourt && (ai.Spawner as AISpawnerGoalCourt).IsInitial( ai ) )
                {
                    return true;
                }
            }

            return m_animateDeath;
        }
    }

    /// <summary>
    /// Creates the model before subscribing, because the animator-event subscription needs the
    /// model's Animator. It also builds the water mask before any Update or animation event calls
    /// GetMaterialName.
    /// </summary>
    protected virtual void Awake()
    {
        if( m_modelPrefab != null )
        {
            m_model = Model.Create( m_modelPrefab, transform );
        }

        if( m_model != null && m_model.Animator != null )
        {
            AnimatorEvents animatorEvents = AnimatorEvents.Get( m_model.Animator );
            animatorEvents.OnAnimationEvent += OnAnimationEvent;
        }

        m_waterMask = 1 << LayerMask.NameToLayer( "Water" );
    }

    /// <summary>
    /// Initializes the effect set in Start, which Unity runs before the first Update, so the
    /// material triggers in Update always hit an initialized set.
    /// </summary>
    protected virtual void Start()
    {
        if( m_effectSet != null )
        {
            m_effectSet.Init();
        }
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Walks the buffs with a manual index because RemoveBuff shrinks the list. For example, with
    /// [A,B] where A expires, A is removed at index 0 and B moves to index 0, which is checked next
    /// without skipping.
    /// </summary>
    protected virtual void Update()
    {
        for( int i = 0; i < m_buffs.Count; )
        {
            CombatBuff buff = m_buffs[ i ];
            buff.Update();

            if( !buff.IsActive )
            {
                RemoveBuff( buff );
            }
            else
            {
                ++i;
            }
        }

        if( m_materialEvents.Length > 0 )
        {
            // The material is sampled at the root position. Footsteps instead sample at the
            // individual limb nodes.
            string materialName = GetMaterialName( transform.position );

            if( materialName != m_lastMaterial )
            {
                // Both lookups use the old m_lastMaterial before it is overwritten. Going from
                // sand to water triggers sand's OnExit and then water's OnEnter, and a material
                // with no entry simply skips its side.
                MaterialEvent eventExit = m_materialEvents.FirstOrDefault( m => m_lastMaterial == m.Material );
                MaterialEvent eventEnter = m_materialEvents.FirstOrDefault( m => materialName == m.Material );

                if( eventExit != null )
                {
                    m_effectSet.Trigger( eventExit.OnExit, m_model );
                }

                m_lastMaterial = materialName;

                if( eventEnter != null )
                {
                    m_effectSet.Trigger( eventEnter.OnEnter, m_model );
                }
            }
        }
    }

    /// <summary>
    /// Subclasses that act as combat sources must override this method; the base version always
    /// throws NotSupportedException.
    /// </summary>
    public virtual CombatSourceInfo GetCombatSourceInfo( CombatSource a_combatSource )
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Notifies the delegate hooks first. It then forwards the same event name as a stimulus to an
    /// Actor on this object, if one exists.
    /// </summary>
    public void PostCombatEvent( ICombatEffectContainer a_container, string a_event )
    {
        if( m_onCombatEvent != null )
        {
            m_onCombatEvent( a_container, this, a_event );
        }

        Actor actor = GetComponent<Actor>();

        if( actor != null )
        {
            actor.PostStimulus( new StimulusEvent( a_event ) );
        }
    }

    /// <summary>
    /// Matches buffs by their Effect reference, so every stacked instance of one effect is counted.
    /// </summary>
    public int GetBuffCount( CombatEffectBuff a_buffEffect )
    {
        return m_buffs.Count( b => b.Effect == a_buffEffect );
    }

    /// <summary>
    /// A null or empty group returns 0 instead of counting buffs whose group is also empty.
    /// </summary>
    public int GetBuffGroupCount( string a_buffGroup )
    {
        if( !string.IsNullOrEmpty( a_buffGroup ) )
        {
            return m_buffs.Count( b => b.Effect.Group == a_buffGroup );
        }

        return 0;
    }

    /// <summary>
    /// Uses the same index-only-on-keep loop as Update, so adjacent matching buffs are all removed.
    /// </summary>
    public void ClearBuff( CombatEffectBuff a_buffEffect )
    {
        for( int i = 0; i < m_buffs.Count; )
        {
            CombatBuff buff = m_buffs[ i ];

            if( buff.Effect == a_buffEffect )
            {
                RemoveBuff( buff );
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// A MaximumStackCount of 0 or less means unlimited stacks. With a cap of 3 and 3 stacks
    /// present, the oldest is removed and the new one appended, so the count stays at 3. The
    /// added-hook runs before Activate, so subscribers see the buff in the list but not yet active.
    /// </summary>
    public void AddBuff( CombatBuff a_buff )
    {
        int maxStackCount = a_buff.Effect.MaximumStackCount;

        if( maxStackCount > 0 && GetBuffCount( a_buff.Effect ) >= maxStackCount )
        {
            CombatBuff oldestBuff = m_buffs.First( b => b.Effect == a_buff.Effect );
            RemoveBuff( oldestBuff );
        }

        m_buffs.Add( a_buff );

        if( m_onBuffAdded != null )
        {
            m_onBuffAdded( a_buff, this );
        }
        
        a_buff.Activate();
    }

    /// <summary>
    /// Deactivate runs only when the buff is still active. Buffs that Update finds expired are
    /// therefore not deactivated twice, and the removed-hook still fires for them.
    /// </summary>
    public void RemoveBuff( CombatBuff a_buff )
    {
        if( a_buff.IsActive )
        {
            a_buff.Deactivate();
        }

        m_buffs.Remove( a_buff );

        if( m_onBuffRemoved != null )
        {
            m_onBuffRemoved( a_buff, this );
        }
    }

    /// <summary>
    /// Starts from the base stat and lets each chained modifier edit it in order. For example, 10
    /// with a +2 subscriber followed by a ×0.5 subscriber gives 6.
    /// </summary>
    public float CalculateMoveSpeed()
    {
        float value = MoveSpeed;

        if( m_modifyMoveSpeed != null )
        {
            m_modifyMoveSpeed( this, ref value );
        }

        return value;
    }

    public float CalculateAttackSpeed()
    {
        float value = AttackSpeed;

        if( m_modifyAttackSpeed != null )
        {
            m_modifyAttackSpeed( this, ref value );
        }

        return value;
    }

    public float CalculateAttackDamage()
    {
        float value = AttackDamage;

        if( m_modifyAttackDamage != null )
        {
            m_modifyAttackDamage( this, ref value );
        }

        return value;
    }

    /// <summary>
    /// Starts from the projectile's own Speed rather than a controller stat, then applies this
    /// controller's modifiers.
    /// </summary>
    public float CalculateProjectileSpeed( CombatProxyProjectile a_projectile )
    {
        float value = a_projectile.Speed;

        if( m_modifyProjectileSpeed != null )
        {
            m_modifyProjectileSpeed( this, ref value );
        }

        return value;
    }

    /// <summary>
    /// True while locked, or while the stun is still running after trimming a_lookAhead seconds off
    /// its end. With Time 10, Duration 2 and lookAhead 0.5, this returns true until 11.5.
    /// </summary>
    public bool IsStunned( float a_lookAhead )
    {
        return m_stunned.HasValue && ( m_stunned.Value.Locked || Time.time < ( m_stunned.Value.Time + m_stunned.Value.Duration - a_lookAhead ) );
    }

    public bool IsProne( float a_lookAhead )
    {
        return m_prone.HasValue && ( m_prone.Value.Locked || Time.time < ( m_prone.Value.Time + m_prone.Value.Duration - a_lookAhead ) );
    }

    public bool IsFrozen( float a_lookAhead )
    {
        return m_frozen.HasValue && ( m_frozen.Value.Locked || Time.time < ( m_frozen.Value.Time + m_frozen.Value.Duration - a_lookAhead ) );
    }

    /// <summary>
    /// Replaces any current stun rather than extending it, starting the timer now with Locked left
    /// at false. The hook fires only when the scaled duration is positive.
    /// </summary>
    public void Stun( ICombatEffectContainer a_container, float a_stunDuration )
    {
        m_stunned = new Disabled{ Time = Time.time, Duration = IgnoreHits > 0 ? 0f : a_stunDuration * StunMultiplier };

        if( m_onStunned != null && IsStunned( 0f ) )
        {
            m_onStunned( a_container, this );
        }
    }

    /// <summary>
    /// Non-player teams get an extra global scale from CombatManager on top of KnockdownMultiplier.
    /// For example, 2s × 1 × 0.5 gives 1s. The team check requires a Targetable on the same object.
    /// </summary>
    public void Knockdown( ICombatEffectContainer a_container, float a_knockdownDuration )
    {
        float duration = IgnoreHits > 0 ? 0f : a_knockdownDuration * KnockdownMultiplier;
        if( GetComponent<Targetable>().Team != TeamType.Player )
        {
            duration *= CombatManager.Instance.GetKnockdownModifier();
        }

        m_prone = new Disabled { Time = Time.time, Duration = duration };

        if( m_onProne != null && IsProne( 0f ) )
        {
            m_onProne( a_container, this );
        }
    }

    /// <summary>
    /// Same pattern as Stun, using FreezeMultiplier and the frozen record.
    /// </summary>
    public void Freeze( ICombatEffectContainer a_container, float a_freezeDuration )
    {
        m_frozen = new Disabled{ Time = Time.time, Duration = IgnoreHits > 0 ? 0f : a_freezeDuration * FreezeMultiplier };

        if( m_onFrozen != null && IsFrozen( 0f ) )
        {
            m_onFrozen( a_container, this );
        }
    }

    /// <summary>
    /// Sets the team from InitialTeam rather than the current team, so repeated confusion keeps the
    /// same swap; teams other than Enemy and Player are left unchanged. BreakConfuse is scheduled
    /// by its method name, so it must not be renamed.
    /// </summary>
    public void Confuse( float a_confuseDuration )
    {
        Targetable targetable = GetComponent<Targetable>();

        switch( targetable.InitialTeam )
        {
            case TeamType.Enemy:
                targetable.Team = TeamType.Player;
                break;

            case TeamType.Player:
                targetable.Team = TeamType.Enemy;
                break;
        }

        Invoke( "BreakConfuse", a_confuseDuration * ConfuseMultiplier );
    }

    /// <summary>
    /// Restores the initial team. Each Confuse schedules its own restore, and the earliest one to
    /// run ends the swap.
    /// </summary>
    public void BreakConfuse()
    {
        Targetable targetable = GetComponent<Targetable>();
        targetable.Team = targetable.InitialTeam;
    }

    /// <summary>
    /// Moves the transform directly without going through the NavMeshAgent, then notifies the
    /// hooks.
    /// </summary>
    public void Teleport( ICombatEffectContainer a_container, Vector3 a_position, Quaternion a_rotation )
    {
        Transform cachedTransform = transform;
        cachedTransform.position = a_position;
        cachedTransform.rotation = a_rotation;

        if( m_onTeleported != null )
        {
            m_onTeleported( a_container, this );
        }
    }

    /// <summary>
    /// Subscribers may swap the target through ref. In a multicast chain, each subscriber sees the
    /// target left by the one before it, and the last value wins.
    /// </summary>
    public Targetable Intercept( ICombatEffectContainer a_container, Targetable a_target )
    {
        if( m_onIntercept != null )
        {
            m_onIntercept( a_container, ref a_target );
        }

        return a_target;
    }

    public void Reflected( ICombatEffectContainer a_container, Targetable a_target )
    {
        if( m_onReflected != null )
        {
            m_onReflected( a_container, a_target );
        }
    }

    /// <summary>
    /// Records a hit that this controller dealt, as opposed to HitBy, which records hits it
    /// received.
    /// </summary>
    public void Hit( Hit a_hit )
    {
        m_lastHit = a_hit;
        m_lastHitTime = Time.time;

        if( m_onHit != null )
        {
            m_onHit( a_hit.Effect.Container, a_hit.Target, a_hit.Blocked, a_hit.BlockBreaker );
        }
    }

    /// <summary>
    /// Virtual so subclasses can react to incoming hits. The blockable timestamp is updated only
    /// when the source container is marked blockable.
    /// </summary>
    public virtual void HitBy( Hit a_hit )
    {
        m_lastHitBy = a_hit;
        m_lastHitByTime = Time.time;

        if( a_hit.Effect.Container.IsBlockable )
        {
            m_lastHitByBlockableTime = Time.time;
        }

        if( m_onHitBy != null )
        {
            m_onHitBy( a_hit.Effect.Container, a_hit.Target, a_hit.Blocked, a_hit.BlockBreaker );
        }
    }

    /// <summary>
    /// Stores the miss and its time before invoking hooks, so subscribers can read LastMiss.
    /// </summary>
    public void Miss( Miss a_miss )
    {
        m_lastMiss = a_miss;
        m_lastMissTime = Time.time;

        if( m_onMiss != null )
        {
            m_onMiss( a_miss.Effect.Container );
        }
    }

    public void Killed( ICombatEffectContainer a_container, Destroyable a_destroyable )
    {
        if( m_onKilled != null )
        {
            m_onKilled( a_container, a_destroyable );
        }
    }

    /// <summary>
    /// Dispatches on the animation event's string parameter, and unknown strings are ignored.
    /// "footstep" events map to the back limbs and "handstep" events to the front limbs.
    /// </summary>
    void OnAnimationEvent( AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent )
    {
        switch( a_animationEvent.stringParameter )
        {
            case "footstep_left":
                OnFootstep( Footstep.BackLeft );
                break;

            case "footstep_right":
                OnFootstep( Footstep.BackRight );
                break;

            case "handstep_left":
                OnFootstep( Footstep.FrontLeft );
                break;

            case "handstep_right":
                OnFootstep( Footstep.FrontRight );
                break;

            case "jump":
                OnJump();
                break;

            case "bodyfall":
                OnBodyFall();
                break;

            case "move_start":
                OnMoveStart();
                break;

            case "move_stop":
                OnMoveStop();
                break;

            case "move_turn":
                OnMoveTurn();
                break;
        }
    }

    /// <summary>
    /// Builds "footstep_" plus the material under that limb plus the limb suffix. For example, a
    /// left hand on grass gives "footstep_grass_frontleft". The model must provide the named attach
    /// node.
    /// </summary>
    void OnFootstep( Footstep a_footstep )
    {
        string attachNode = string.Empty;

        switch( a_footstep )
        {
            case Footstep.FrontLeft:
                attachNode = "hand_left";
                break;

            case Footstep.FrontRight:
                attachNode = "hand_right";
                break;

            case Footstep.BackLeft:
                attachNode = "foot_left";
                break;

            case Footstep.BackRight:
                attachNode = "foot_right";
                break;
            
            default:
                throw new NotSupportedException();
        }

        Transform limbNode = m_model.FindAttachNode( attachNode );

        string effectName = "footstep_" + GetMaterialName( limbNode.position );

        switch( a_footstep )
        {
            case Footstep.FrontLeft:
                effectName += "_frontleft";
                break;

            case Footstep.FrontRight:
                effectName += "_frontright";
                break;

            case Footstep.BackLeft:
                effectName += "_backleft";
                break;

            case Footstep.BackRight:
                effectName += "_backright";
                break;
            
            default:
                throw new NotSupportedException();
        }

        m_effectSet.Trigger( effectName, m_model );
    }

    /// <summary>
    /// Effect names follow the pattern event + "_" + material at the root, for example
    /// "jump_water".
    /// </summary>
    void OnJump()
    {
        string effectName = "jump" + "_" + GetMaterialName( transform.position );
        m_effectSet.Trigger( effectName, m_model );
    }

    void OnBodyFall()
    {
        string effectName = "bodyfall" + "_" + GetMaterialName( transform.position );
        m_effectSet.Trigger( effectName, m_model );
    }

    void OnMoveStart()
    {
        string effectName = "move_start" + "_" + GetMaterialName( transform.position );
        m_effectSet.Trigger( effectName, m_model );
    }

    void OnMoveStop()
    {
        string effectName = "move_stop" + "_" + GetMaterialName( transform.position );
        m_effectSet.Trigger( effectName, m_model );
    }

    void OnMoveTurn()
    {
        string effectName = "move_turn" + "_" + GetMaterialName( transform.position );
        m_effectSet.Trigger( effectName, m_model );
    }

    /// <summary>
    /// The water raycast starts 1 unit above the position and reaches down to it, so water within
    /// that span wins first. Otherwise the nav mesh is sampled within 1 unit, the area names are
    /// tested in a fixed order with the first match returned, and "dirt" is the fallback.
    /// </summary>
    string GetMaterialName( Vector3 a_position )
    {
        RaycastHit raycastHit;
        if( Physics.Raycast( a_position + Vector3.up, Vector3.down, out raycastHit, 1f, m_waterMask ) )
        {
            return "water";
        }

        NavMeshHit navMeshHit;
        NavMesh.SamplePosition( a_position, out navMeshHit, 1f, NavMeshAgent.walkableMask );
        int mask = navMeshHit.mask;

        if( CheckNavMeshLayer( mask, "sand" ) )
        {
            return "sand";
        }
        else
        if( CheckNavMeshLayer( mask, "tile" ) )
        {
            return "tile";
        }
        else
        if( CheckNavMeshLayer( mask, "dirt" ) )
        {
            return "dirt";
        }
        else
        if( CheckNavMeshLayer( mask, "wood" ) )
        {
            return "wood";
        }
        else
        if( CheckNavMeshLayer( mask, "rock" ) )
        {
            return "rock";
        }
        else
        if( CheckNavMeshLayer( mask, "grass" ) )
        {
            return "grass";
        }
        else
        if( CheckNavMeshLayer( mask, "metal" ) )
        {
            return "metal";
        }
        else
        if( CheckNavMeshLayer( mask, "wet_sand" ) )
        {
            return "wet_sand";
        }
        else
        if( CheckNavMeshLayer( mask, "wet_tile" ) )
        {
            return "wet_tile";
        }
        else
        if( CheckNavMeshLayer( mask, "wet_dirt" ) )
        {
            return "wet_dirt";
        }
        else
        if( CheckNavMeshLayer( mask, "wet_wood" ) )
        {
            return "wet_wood";
        }
        else
        if( CheckNavMeshLayer( mask, "wet_rock" ) )
        {
            return "wet_rock";
        }
        else
        if( CheckNavMeshLayer( mask, "wet_grass" ) )
        {
            return "wet_grass";
        }
        else
        if( CheckNavMeshLayer( mask, "wet_metal" ) )
        {
            return "wet_metal";
        }

        return "dirt";
    }

    /// <summary>
    /// Tests whether the named area's bit is set in the mask. For area index 3, the bit value is 8.
    /// </summary>
    bool CheckNavMeshLayer( int a_mask, string a_layerName )
    {
        int navMeshLayerIndex = NavMesh.GetNavMeshLayerFromName( a_layerName );
        return ( a_mask & ( 1 << navMeshLayerIndex ) ) == ( 1 << navMeshLayerIndex );
    }

    /// <summary>
    /// The enum keeps both switches in OnFootstep, and they must stay in sync; a value missing from
    /// either switch throws.
    /// </summary>
    enum Footstep
    {
        FrontLeft,
        FrontRight,
        BackLeft,
        BackRight
    }

    /// <summary>
    /// Serializable so it can be edited in the inspector. Material is compared with GetMaterialName
    /// results, and OnEnter and OnExit are effect names passed to EffectSet.Trigger.
    /// </summary>
    [Serializable]
    public class MaterialEvent
    {
        public string Material;

        public string OnEnter;

        public string OnExit;
    }
}
