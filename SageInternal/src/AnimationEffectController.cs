/*
 * Reports the effect finished once the Animation is missing, or has stopped and the minimum
 * duration since enabling has passed, and the base check agrees.
 */
using UnityEngine;

public class AnimationEffectController : EffectController
{
    [SerializeField]
    private UnityEngine.Animation m_animation;

    [SerializeField]
    private float m_minimumDuration;

    private float m_time;

    protected override bool IsDone
    {
        get
        {
            return (
                ( m_animation == null ) ||
                ( !m_animation.isPlaying && ( Time.time - m_time ) >= m_minimumDuration )
                ) && base.IsDone;
        }
    }

    void OnEnable()
    {
        m_time = Time.time;
    }
}
