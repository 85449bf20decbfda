/*
 * Reports the effect finished when no shake is assigned or it is no longer alive, and the base
 * check agrees.
 */
using UnityEngine;

public class CameraShakeEffectController : EffectController
{
    [SerializeField]
    private CameraShake m_cameraShake;

    protected override bool IsDone
    {
        get
        {
            return (
                ( m_cameraShake == null ) ||
                !EffectUtils.IsCameraShakeAlive<CameraShake>(m_cameraShake)
                ) && base.IsDone;
        }
    }
}
