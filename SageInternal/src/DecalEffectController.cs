using UnityEngine;

public class DecalEffectController : EffectController
{
    [SerializeField] private Decal m_decal;

    protected override bool IsDone
    {
        get
        {
            // Done only when the decal is gone or faded and all child controllers are done.
            var isDone1 = m_decal == null || !EffectUtils.IsDecalAlive(m_decal);
            var isDone2 = base.IsDone;
            return isDone1 && isDone2;
        }
    }
}
