/*
 * Observes a CombatEffectTrack for the applied target and fires the trigger once per whole
 * multiple of m_value that the track's Amount has reached. m_counter remembers how many firings
 * have already happened. That counter is shared by every event and target this component observes,
 * and only a firing with m_resetTrack set clears it.
 */
using UnityEngine;

public class CombatEffectTriggerTracked : CombatEffectTrigger
{
    [SerializeField] private CombatEffectTrack m_effect;
    [SerializeField] private int m_limit;
    [SerializeField] private bool m_resetTrack;

    private int m_counter;

    [SerializeField] private float m_value = 1.0f;
    [SerializeField] private bool m_triggerWhenInvolved = true;
    [SerializeField] private bool m_triggerWhenNotInvolved = true;

    protected override void Apply(CombatEffect.ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            m_effect.AddObserver(a_context.Target.Targetable, OnTrackEvent);
        }
    }

    protected override void Revert(CombatEffect.RevertContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            m_effect.RemoveObserver(a_context.Target.Targetable, OnTrackEvent);
        }
    }

    private void OnTrackEvent(ICombatEffectContainer a_container, Targetable a_target, Targetable a_source)
    {
        if (a_container.Source == a_source || a_target == a_source)
        {
            if (m_triggerWhenInvolved == false)
            {
                return;
            }
        }
        else
        {
            if (m_triggerWhenNotInvolved == false)
            {
                return;
            }
        }

        // A zero step skips all work, which also avoids dividing by zero.
        if (m_value != 0.0f)
        {
            // For example, Amount 3.7 with m_value 1 gives 3; with m_counter at 1, the loop below
            // fires twice.
            int value = Mathf.FloorToInt(m_effect.Amount / m_value);

            bool reset = m_counter != value;

            // An m_limit of 0 means no cap. Otherwise firing stops once the counter reaches
            // m_limit, so with limit 2 and value 3 at most two firings happen in total.
            while (m_counter < value && (m_limit == 0 || m_counter < m_limit))
            {
                Trigger(a_container, a_target, Source.transform);
                m_counter++;
            }

            // reset is computed before the loop runs, so any change in the step count, up or down,
            // resets both the track and the counter when m_resetTrack is set. Without
            // m_resetTrack, a value that drops below the counter fires nothing until it climbs
            // back past the counter.
            if (reset)
            {
                if (m_resetTrack)
                {
                    m_effect.Reset();
                    m_counter = 0;
                }
            }
        }
    }
}
