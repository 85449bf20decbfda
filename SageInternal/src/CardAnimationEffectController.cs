/*
 * Reports done once the linked card animation effect finished, the minimum duration since enabling
 * passed, and the base check agrees.
 */
using UnityEngine;

public class CardAnimationEffectController : EffectController
{
    [SerializeField]
    private CardAnimationEffect m_cardAnimationEffect;

    [SerializeField]
    private float m_minimumDuration;

    private float m_time;

    protected override bool IsDone
    {
        get
        {
            return m_cardAnimationEffect.IsDone && ( Time.time - m_time ) >= m_minimumDuration && base.IsDone;
        }
    }

    void OnEnable()
    {
        m_time = Time.time;
    }
}
