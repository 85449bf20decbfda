/*
 * Keeps a particle effect alive for at least m_minimumDuration seconds after it is enabled. After
 * that, it stays alive until its ParticleSystem and ParticleEmitter, where assigned, are no longer
 * alive according to EffectUtils and all children are done.
 */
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
            if (Time.time - m_time >= m_minimumDuration)
            {
                var particleSystemDone = m_particleSystem == null || !EffectUtils.IsAlive(m_particleSystem);
                var particleEmitterDone = m_particleEmitter == null || !EffectUtils.IsAlive(m_particleEmitter);
                var childrenDone = base.IsDone;
                return particleSystemDone && particleEmitterDone && childrenDone;
            }
            else
            {
                return false;
            }
        }
    }

    private void OnEnable()
    {
        // Restarts the minimum-duration timer every time the object is enabled.
        m_time = Time.time;
    }
}
