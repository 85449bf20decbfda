/*
 * Moves the transform between two local positions with a QuintOut Go tween, destroying any running
 * tween before each new one. Show adds the caller's delay to m_initialDelay, while Hide uses
 * m_initialDelay alone. Each returns the delay plus the tween time, which Transition uses to find
 * the longest animation. SnapShow and SnapHide place the transform instantly, which Transition
 * uses during Awake.
 */
using UnityEngine;

public class TranslateTweenLocal : IMenuTween
{
    [SerializeField] private float m_initialDelay;

    [SerializeField] private float m_tweenTime = 0.3f;
    [SerializeField] private Vector3 m_showLocalPos;
    [SerializeField] private Vector3 m_hideLocalPos;

    private GoTween m_currentTween;

    /// <summary>
    /// Write-only; changes the duration of the next Show or Hide, not the running tween.
    /// </summary>
    public float TweenTime
    {
        set
        {
            m_tweenTime = value;
        }
    }

    public Vector3 HideLocalPos
    {
        get
        {
            return m_hideLocalPos;
        }
        set
        {
            m_hideLocalPos = value;
        }
    }

    public Vector3 ShowLocalPos
    {
        get
        {
            return m_showLocalPos;
        }
        set
        {
            m_showLocalPos = value;
        }
    }

    public override float Show(float a_delay)
    {
        if (m_currentTween != null)
            m_currentTween.destroy();

        // E.g. a_delay 0.5 with m_initialDelay 0.1 and m_tweenTime 0.3 starts after 0.6 and
        // returns 0.9.
        float totalDelay = a_delay + m_initialDelay;

        m_currentTween = Go.to(transform, m_tweenTime, new GoTweenConfig()
                                                        .localPosition(m_showLocalPos, false)
                                                        .setEaseType(GoEaseType.QuintOut)
                                                        .setDelay(totalDelay));

        return m_tweenTime + totalDelay;
    }
    
    public override float Hide()
    {
        if (m_currentTween != null)
            m_currentTween.destroy();

        // The hide move ignores any stagger from the caller.
        m_currentTween = Go.to(transform, m_tweenTime, new GoTweenConfig()
                                                        .localPosition(m_hideLocalPos, false)
                                                        .setEaseType(GoEaseType.QuintOut)
                                                        .setDelay(m_initialDelay));
        
        float totalTime = m_tweenTime + m_initialDelay;
        
        return totalTime;
    }
    
    public override void SnapShow()
    {
        transform.localPosition = m_showLocalPos;
    }
    
    public override void SnapHide()
    {
        transform.localPosition = m_hideLocalPos;
    }

    public override GoTween currentTween
    {
        get
        {
            return m_currentTween;
        }
    }
}
