using UnityEngine;

public class TrailEffectController : EffectController
{
    [SerializeField] private TrailWorldProxy m_trail;

    protected override bool IsDone
    {
        get
        {
            // Done when the proxy has released its trail and children are done.
            var isDone1 = m_trail == null || !EffectUtils.IsTrailAlive(m_trail);
            var isDone2 = base.IsDone;
            return isDone1 && isDone2;
        }
    }
}
