/*
 * Base for trap phases: ProcessPhase wraps a subclass's Process coroutine with effect handling on
 * the trap's model. When both the model and the effect set exist, it listens for animator events
 * and plays the start effect before running Process to its end. Afterwards it unsubscribes, stops
 * every effect still recorded as started and plays the stop effect. Animation events with
 * "effect_" strings trigger effects during the phase and keep the started list in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class TrapPhase : MonoBehaviour
{
    [SerializeField]
    private string m_startEffect;
    [SerializeField]
    private string m_stopEffect;

    private List<string> m_startedEffects = new List<string>();

    protected Trap Trap
    {
        get { return transform.parent.GetParent<Trap>(); }
    }

    private Model Model
    {
        get { return Trap.GetModel(); }
    }

    private EffectSet EffectSet
    {
        get { return Trap.GetEffectSet(); }
    }

    public IEnumerator ProcessPhase()
    {
        // Read once so cleanup uses the same model and effect set as setup.
        Model model = Model;
        EffectSet effectSet = EffectSet;
        if( model != null && effectSet != null )
        {
            if( model.Animator != null )
            {
                AnimatorEvents animatorEvents = AnimatorEvents.Get( model.Animator );
                animatorEvents.OnAnimationEvent += OnAnimationEvent;
            }

            if( !string.IsNullOrEmpty( m_startEffect ) )
            {
                effectSet.Trigger( m_startEffect, model );
            }
        }

        IEnumerator processor = Process();
        // Each yielded value is passed straight up, so whatever runs ProcessPhase waits on
        // Process's own instructions.
        while( processor.MoveNext() )
        {
            yield return processor.Current;
        }

        if( model != null && effectSet != null )
        {
            if( model.Animator != null )
            {
                AnimatorEvents animatorEvents = AnimatorEvents.Get( model.Animator );
                animatorEvents.OnAnimationEvent -= OnAnimationEvent;
            }

            // Closes any effect whose "_start" was never matched by a "_stop"; a recorded "sparks"
            // gets "sparks_stop".
            foreach( string effect in m_startedEffects )
            {
                effectSet.Trigger( effect + "_stop", model );
            }

            m_startedEffects.Clear();

            if( !string.IsNullOrEmpty( m_stopEffect ) )
            {
                effectSet.Trigger( m_stopEffect, model );
            }
        }
    }

    protected abstract IEnumerator Process();

    private void OnAnimationEvent( AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent )
    {
        const string prefix = "effect_";

        if( a_animationEvent.stringParameter.StartsWith( prefix ) )
        {
            Model model = Trap.GetModel();
            EffectSet effectset = Trap.GetEffectSet();
            // Example: "effect_sparks_start" triggers "sparks_start" and records "sparks", and a
            // later "effect_sparks_stop" triggers "sparks_stop" and removes one "sparks" entry.
            // Names with neither suffix are triggered but not tracked.
            string effect = a_animationEvent.stringParameter.Remove( 0, prefix.Length );
            effectset.Trigger( effect, model );

            if( effect.EndsWith( "_start" ) )
            {
                effect = effect.Remove( effect.Length - 6, 6 );
                m_startedEffects.Add( effect );
            }
            else if( effect.EndsWith( "_stop" ) )
            {
                effect = effect.Remove( effect.Length - 5, 5 );
                m_startedEffects.Remove( effect );
            }
        }
    }
}
