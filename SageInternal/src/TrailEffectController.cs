/*
 * Keeps a trail effect alive until its TrailWorldProxy, if one is assigned, is no longer alive
 * according to EffectUtils and all child controllers are done.
 */
using UnityEngine;

public class TrailEffectController : EffectController
{
    [SerializeField] private TrailWorldProxy m_trail;

    protected override bool IsDone
    {
        get
        {
            var trailDone = m_trail == null || !EffectUtils.IsTrailAlive(m_trail);
            var childrenDone = base.IsDone;
            return trailDone && childrenDone;
        }
    }
}
