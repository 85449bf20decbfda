/*
 * Moves the transform between a local show position and a hide position offset by multiples of a
 * widget's size. Hide and SnapHide compute the hide point from the widget's width and height at
 * call time, so a resized widget changes where the element hides. Tweens use the configured ease,
 * and each new tween destroys the running one. Show adds the caller's delay to m_initialDelay,
 * while Hide uses m_initialDelay alone.
 */
using UnityEngine;

public class TranslateTweenWidgetRelative : IMenuTween
{
    [SerializeField] private UIWidget m_widget;
    [SerializeField] private float m_initialDelay;

    [SerializeField] private float tweenTime = 0.3f;
    [SerializeField] private Vector3 m_showLocalPos;
    [SerializeField] private Vector2 m_hideRelativeOffset;
    [SerializeField] private GoEaseType m_easeType = GoEaseType.QuintOut;

    private GoTween m_currentTween;

    /// <summary>
    /// Stored as a Vector2, so any z given to the setter is dropped.
    /// </summary>
    public Vector3 HideRelativeOffset
    {
        get
        {
            return m_hideRelativeOffset;
        }
        set
        {
            m_hideRelativeOffset = value;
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

    public UIWidget Widget
    {
        get
        {
            return m_widget;
        }
    }

    public override float Show(float a_delay)
    {
        if (m_currentTween != null)
            m_currentTween.destroy();

        float totalDelay = a_delay + m_initialDelay;

        m_currentTween = Go.to(transform, tweenTime, new GoTweenConfig()
                                                        .localPosition(m_showLocalPos, false)
                                                        .setEaseType(m_easeType)
                                                        .setDelay(totalDelay));

        // E.g. a_delay 0.5, m_initialDelay 0 and tweenTime 0.3 return 0.8.
        return tweenTime + totalDelay;
    }
    
    public override float Hide()
    {
        if (m_currentTween != null)
            m_currentTween.destroy();

        m_currentTween = Go.to(transform, tweenTime, new GoTweenConfig()
                                                        .localPosition(PosFromOffset(m_widget, m_showLocalPos, m_hideRelativeOffset), false)
                                                        .setEaseType(m_easeType)
                                                        .setDelay(m_initialDelay));
        
        float totalTime = tweenTime + m_initialDelay;
        
        return totalTime;
    }

    /// <summary>
    /// E.g. a 200 by 100 widget, offset (-1, 0) and show position (50, 20, 5) give (-150, 20, 0);
    /// the origin passes as a Vector2, so the hidden z is 0.
    /// </summary>
    private Vector3 PosFromOffset(UIWidget a_widget, Vector2 a_origin, Vector2 a_relativeOffset)
    {
        float hideX = a_relativeOffset.x * a_widget.width;
        float hideY = a_relativeOffset.y * a_widget.height;
        return new Vector2(hideX, hideY) + a_origin;
    }
    
    public override void SnapShow()
    {
        transform.localPosition = m_showLocalPos;
    }
    
    public override void SnapHide()
    {
        transform.localPosition = PosFromOffset(m_widget, m_showLocalPos, m_hideRelativeOffset);
    }

    public override GoTween currentTween
    {
        get
        {
            return m_currentTween;
        }
    }
}
