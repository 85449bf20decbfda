/*
 * Turns player activity and world events into noise kinds, spawns an optional effect prefab at
 * each noise position, and forwards every noise to a single listener delegate. Begin subscribes to
 * all animation events of the player's animator, to the hermit controller's OnHitBy, and to the
 * OnNoise events of each non-null breakable and trigger listed on HermitDescriptor.Instance;
 * Complete removes the same handlers from the same sources. Player footsteps become walk or run
 * noises depending on the player's MoveSpeed, player "hit" events become attack noises, and
 * blocked hits on the hermit become hit noises. ActionHermitListen adds its handler to OnNoise
 * while it runs.
 */
using UnityEngine;

public class ActionHermitNoises : Action
{
    public delegate void NoiseDelegate(Noise a_noise, Vector3 a_position);

    //--------------
    // Serialized //
    //--------------

    [SerializeField]
    private Transform m_effectBreakablePrefab;

    [SerializeField]
    private Transform m_effectTriggerPrefab;

    [SerializeField]
    private Transform m_effectWalkPrefab;

    [SerializeField]
    private Transform m_effectRunPrefab;

    [SerializeField]
    private Transform m_effectAttackPrefab;

    [SerializeField]
    private Transform m_effectHitPrefab;

    /// <summary>
    /// Compared with the player's MoveSpeed; 0.7 makes a run noise, while exactly 0.5 still makes a
    /// walk noise.
    /// </summary>
    [SerializeField]
    private float m_walkRunThreshold = 0.5f;

    //-------------
    // Variables //
    //-------------

    private NoiseDelegate m_onNoise;

    //------------
    // Accessors //
    //------------

    public NoiseDelegate OnNoise
    {
        // Exposed as a property rather than an event, so any caller can also replace or clear
        // every handler at once.
        get { return m_onNoise; }
        set { m_onNoise = value; }
    }
    
    private HermitController Controller
    {
        get { return Actor.GetComponent<HermitController>(); }
    }

    private SageController Animator
    {
        get { return Controller.Model.Animator; }
    }

    private Targetable Targetable
    {
        get { return Actor.GetComponent<Targetable>(); }
    }

    //----------
    // Action //
    //----------

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        SageController playerAnimator = PlayerController.Instance.Model.Animator;
        AnimatorEvents playerAnimatorEvents = AnimatorEvents.Get(playerAnimator);
        playerAnimatorEvents.OnAnimationEvent += OnAnimationEvent;

        Controller.OnHitBy += OnHitBy;

        foreach (HermitNoiseBreakable noiseBreakable in HermitDescriptor.Instance.NoiseBreakables)
        {
            // Unity's bool conversion skips entries that are null or destroyed.
            if (noiseBreakable)
            {
                noiseBreakable.OnNoise += OnBreakableNoise;
            }
        }

        foreach (HermitNoiseTrigger noiseTrigger in HermitDescriptor.Instance.NoiseTriggers)
        {
            if (noiseTrigger)
            {
                noiseTrigger.OnNoise += OnTriggerNoise;
            }
        }
        
        return true;
    }

    public override void Complete()
    {
        SageController playerAnimator = PlayerController.Instance.Model.Animator;
        AnimatorEvents playerAnimatorEvents = AnimatorEvents.Get(playerAnimator);
        playerAnimatorEvents.OnAnimationEvent -= OnAnimationEvent;

        Controller.OnHitBy -= OnHitBy;

        foreach (HermitNoiseBreakable noiseBreakable in HermitDescriptor.Instance.NoiseBreakables)
        {
            if (noiseBreakable)
            {
                noiseBreakable.OnNoise -= OnBreakableNoise;
            }
        }

        foreach (HermitNoiseTrigger noiseTrigger in HermitDescriptor.Instance.NoiseTriggers)
        {
            if (noiseTrigger)
            {
                noiseTrigger.OnNoise -= OnTriggerNoise;
            }
        }

        base.Complete();
    }

    private void MakeNoise(Noise a_noise, Vector3 a_position)
    {
        switch (a_noise)
        {
            case Noise.Breakable: { PlayNoiseEffect(m_effectBreakablePrefab, a_position); } break;
            case Noise.Trigger: { PlayNoiseEffect(m_effectTriggerPrefab, a_position); } break;
            case Noise.Walk: { PlayNoiseEffect(m_effectWalkPrefab, a_position); } break;
            case Noise.Run: { PlayNoiseEffect(m_effectRunPrefab, a_position); } break;
            case Noise.Attack: { PlayNoiseEffect(m_effectAttackPrefab, a_position); } break;
            case Noise.Hit: { PlayNoiseEffect(m_effectHitPrefab, a_position); } break;
            // An unknown noise kind throws before any listener is notified.
            default: { throw new System.NotSupportedException(); }
        }

        // Listeners are notified after the effect is spawned, with the same kind and position.
        if (m_onNoise != null)
        {
            m_onNoise(a_noise, a_position);
        }
    }

    private void PlayNoiseEffect(Transform a_noiseEffectPrefab, Vector3 a_position)
    {
        // A missing prefab only skips the visual; the noise is still forwarded.
        if (a_noiseEffectPrefab != null)
        {
            Instantiate(a_noiseEffectPrefab, a_position, Quaternion.identity);
        }
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        // No state filter is applied, so every player "hit" and footstep event counts whatever the
        // state.
        switch (a_animationEvent.stringParameter)
        {
            case "hit": { OnPlayerHit(); } break;
            case "footstep_left": case "footstep_right": { OnPlayerFootstep(); } break;
        }
    }

    private void OnPlayerHit()
    {
        MakeNoise(Noise.Attack, PlayerController.Instance.transform.position);
    }

    private void OnPlayerFootstep()
    {
        Vector3 position = PlayerController.Instance.transform.position;
        // Reads the player's MoveSpeed at the moment of the footstep event.
        float animationSpeed = PlayerController.Instance.Model.Animator.GetFloat("MoveSpeed");

        if (animationSpeed > m_walkRunThreshold)
        {
            MakeNoise(Noise.Run, position);
        }
        else
        {
            MakeNoise(Noise.Walk, position);
        }
    }

    private void OnHitBy(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker)
    {
        // Only blocked hits make noise, placed at the position of the attacking container's
        // Source.
        if (a_blocked)
        {
            MakeNoise(Noise.Hit, a_container.Source.transform.position);
        }
    }

    private void OnBreakableNoise(HermitNoiseBreakable a_breakable)
    {
        MakeNoise(Noise.Breakable, a_breakable.transform.position);
    }

    private void OnTriggerNoise(HermitNoiseTrigger a_trigger)
    {
        MakeNoise(Noise.Trigger, a_trigger.transform.position);
    }
}
