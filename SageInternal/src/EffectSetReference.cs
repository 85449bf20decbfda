/*
 * Lets one EffectSet include another by forwarding Init and Trigger to it; if no set is assigned,
 * both calls do nothing.
 */
using UnityEngine;

public class EffectSetReference : MonoBehaviour, IEffect
{
    [SerializeField] private EffectSet m_effectSet;

    public void Init()
    {
        if (m_effectSet != null)
        {
            m_effectSet.Init();
        }
    }

    public void Trigger(string a_event, Model a_model)
    {
        if (m_effectSet != null)
        {
            m_effectSet.Trigger(a_event, a_model);
        }
    }
}
