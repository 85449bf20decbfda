using UnityEngine;

public class ParticleEffectController : EffectController
{
    [SerializeField] private ParticleSystem m_particleSystem;
    [SerializeField] private ParticleEmitter m_particleEmitter;
    [SerializeField] private float m_minimumDuration;

    private float m_time;

    protected override bool IsDone
    {
        get
        {
            // Never done before m_minimumDuration has passed since enable, even if no particles
            // remain.
            if (Time.time - m_time >= m_minimumDuration)
            {
                var isDone1 = m_particleSystem == null || !EffectUtils.IsAlive(m_particleSystem);
                var isDone2 = m_particleEmitter == null || !EffectUtils.IsAlive(m_particleEmitter);
                var isDone3 = base.IsDone;
                return isDone1 && isDone2 && isDone3;
            }
            else
            {
                return false;
            }
        }
    }

    private void OnEnable()
    {
        m_time = Time.time;
    }
}
