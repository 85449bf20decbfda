/*
 * Keeps a spawned effect alive until its decal, if one is assigned, is no longer alive according
 * to EffectUtils and every child controller is done.
 */
using UnityEngine;

public class DecalEffectController : EffectController
{
    [SerializeField] private Decal m_decal;

    protected override bool IsDone
    {
        get
        {
            var isDecalDone = m_decal == null || !EffectUtils.IsDecalAlive(m_decal);
            var areChildrenDone = base.IsDone;
            return isDecalDone && areChildrenDone;
        }
    }
}
