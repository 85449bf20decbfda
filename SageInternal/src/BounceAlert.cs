/*
 * Loops a punch-eased scale tween toward m_scale on this transform while the component is enabled.
 * Each enable restarts it from unit scale, and each disable destroys it.
 */
using UnityEngine;

public class BounceAlert : MonoBehaviour
{
    private GoTween m_tween;

    [SerializeField]
    private Vector3 m_scale = Vector3.one;
    [SerializeField]
    private float m_duration = 1.0f;

    private void OnEnable()
    {
        if( m_tween != null )
        {
            m_tween.destroy();
        }

        transform.localScale = Vector3.one;

        m_tween = Go.to( transform, m_duration, new GoTweenConfig().scale( m_scale ).setEaseType( GoEaseType.Punch ).setIterations( -1 ) );
    }

    private void OnDisable()
    {
        if( m_tween != null )
        {
            m_tween.destroy();
        }
    }
}
