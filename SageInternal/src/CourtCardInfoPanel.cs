/*
 * Base for court card panels that slide in to their local origin and slide out along m_direction,
 * scaled by the background sprite's width, using QuintInOut tweens. Show and Hide act only when
 * the state changes, and each destroys any running tween first. WaitForTransition lets a coroutine
 * wait until the current tween ends.
 */
using UnityEngine;
using System.Collections;

public abstract class CourtCardInfoPanel : MonoBehaviour
{
    [SerializeField]
    private UISprite m_background;
    [SerializeField]
    private Vector3 m_direction;

    private GoTween m_tween;
    [SerializeField]
    private float m_duration = 0.5f;

    /// <summary>
    /// Starts true, so Show does nothing until Hide has been called once.
    /// </summary>
    private bool m_isShowing = true;
    public bool IsShowing
    {
        get { return m_isShowing; }
    }

    public float Duration
    {
        get { return m_duration; }
    }

    public virtual void Show( Card a_card, float a_delay = 0.0f )
    {
        if( !m_isShowing )
        {
            if( m_tween != null )
            {
                m_tween.destroy();
            }

            m_tween = Go.to( transform, m_duration, new GoTweenConfig().localPosition( Vector3.zero ).setDelay( a_delay ).setEaseType( GoEaseType.QuintInOut ) );
            m_isShowing = true;
        }
    }

    public void Hide( bool a_immediate )
    {
        if( m_isShowing )
        {
            if( m_tween != null )
            {
                m_tween.destroy();
            }

            // With direction (1,0,0) and a background width of 400, the hidden panel rests at
            // local (400,0,0).
            Vector3 to = m_direction * m_background.width;
            if( a_immediate )
            {
                transform.localPosition = to;
            }
            else
            {
                m_tween = Go.to( transform, a_immediate ? 0.0f : m_duration, new GoTweenConfig().localPosition( to ).setEaseType( GoEaseType.QuintInOut ) );
            }

            m_isShowing = false;
        }
    }

    public IEnumerator WaitForTransition()
    {
        // Ends at once when there is no tween or the last one is complete or destroyed, which
        // covers an immediate Hide.
        while( m_tween != null && ( m_tween.state != GoTweenState.Complete && m_tween.state != GoTweenState.Destroyed ) )
        {
            yield return null;
        }
    }
}
