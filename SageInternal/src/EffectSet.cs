/*
 * Maps event names to the Effect components on this object's direct children, and keeps the
 * EffectSetReferences found there, each of which points at another EffectSet. Init must run before
 * Trigger, because Trigger reads the dictionary and list that Init builds. Only the first call to
 * Init does any work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectSet : MonoBehaviour
{
    private Dictionary<string, List<Effect>> m_effectsByEvent;

    private List<EffectSetReference> m_referencedEffectSets;

    private bool HasBeenInitialised
    {
        get { return m_effectsByEvent != null; }
    }

    public void Init()
    {
        if (!HasBeenInitialised)
        {
            m_effectsByEvent = new Dictionary<string, List<Effect>>();
            m_referencedEffectSets = new List<EffectSetReference>();
            foreach (Transform childTransform in transform)
            {
                var effects = childTransform.GetComponents<Effect>();
                foreach (var effect in effects)
                {
                    // An effect whose start and stop events differ is listed under both names, so
                    // either event reaches its Trigger.
                    AddEffectToEventDictionary(effect, effect.StartEvent);
                    AddEffectToEventDictionary(effect, effect.StopEvent);
                }

                var effectSetReference = childTransform.GetComponent<EffectSetReference>();
                if (effectSetReference != null &&
                    !m_referencedEffectSets.Contains(effectSetReference))
                {
                    // Initialises the referenced set here, so a single Init on the root prepares
                    // the whole chain of sets.
                    effectSetReference.Init();
                    m_referencedEffectSets.Add(effectSetReference);
                }
            }
        }
    }

    public void Trigger(string a_event, Model a_model)
    {
        var effectTriggered = false;

        List<Effect> effects;
        // Referenced sets are used only as a fallback when no local effect is registered for the
        // event, so local effects shadow referenced ones with the same name.
        if (m_effectsByEvent.TryGetValue(a_event, out effects))
        {
            effects.ForEach(e => e.Trigger(a_event, a_model));
            effectTriggered = effects.Count > 0;
        }

        if (!effectTriggered)
        {
            m_referencedEffectSets.ForEach(e => e.Trigger(a_event, a_model));
        }
    }

    private void AddEffectToEventDictionary(Effect a_effect, string a_event)
    {
        // A null or empty event name means the effect has no such event, so nothing is registered
        // under it.
        if (string.IsNullOrEmpty(a_event))
        {
            return;
        }

        List<Effect> effects;
        if (!m_effectsByEvent.TryGetValue(a_event, out effects))
        {
            effects = new List<Effect>();
            m_effectsByEvent.Add(a_event, effects);
        }

        effects.Add(a_effect);
    }
}
