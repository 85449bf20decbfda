/*
 * Fades the required UIPanel's alpha between a show value and a hide value with Go tweens,
 * destroying any running tween before starting a new one. Show and Hide return the seconds until
 * the fade ends, which Transition uses to stagger other elements. SnapShow and SnapHide set alpha
 * at once, with no tween.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class PanelAlphaTween : IMenuTween
{
    [SerializeField] protected float tweenTime = 0.3f;
    [SerializeField] protected GoEaseType easeType = GoEaseType.QuintOut;
    [SerializeField] protected float m_initialDelay = 0.0f;
    [SerializeField] private float m_showAlpha = 1.0f;
    [SerializeField] private float m_hideAlpha = 0.0f;

    private GoTween m_currentTween;

    /// <summary>
    /// Looks the component up on every access; RequireComponent keeps one on the object.
    /// </summary>
    private UIPanel Panel
    {
        get
        {
            return GetComponent<UIPanel>();
        }
    }

    public float HideAlpha
    {
        get
        {
            return m_hideAlpha;
        }
        set
        {
            m_hideAlpha = value;
        }
    }

    public float ShowAlpha
    {
        get
        {
            return m_showAlpha;
        }
        set
        {
            m_showAlpha = value;
        }
    }

    public override float Show(float a_delay)
    {
        // Destroying the running tween stops a show and a hide from both driving alpha.
        if (m_currentTween != null)
            m_currentTween.destroy();

        float totalDelay = a_delay + m_initialDelay;
        m_currentTween = Go.to(Panel, tweenTime, new GoTweenConfig()
                                                .addTweenProperty(new UIPanelAlphaTweenProperty(m_showAlpha, false))
                                                .setEaseType(easeType)
                                                .setDelay(totalDelay));

        // E.g. a_delay 0.5, m_initialDelay 0.1 and tweenTime 0.3 return 0.9.
        return tweenTime + totalDelay;
    }

    public override float Hide()
    {
        if (m_currentTween != null)
            m_currentTween.destroy();

        // Hide takes no external delay; only m_initialDelay applies.
        m_currentTween = Go.to(Panel, tweenTime, new GoTweenConfig()
                                                .addTweenProperty(new UIPanelAlphaTweenProperty(m_hideAlpha, false))
                                                .setEaseType(easeType)
                                                .setDelay(m_initialDelay));

        float totalTime = tweenTime + m_initialDelay;

        return totalTime;
    }

    public override void SnapShow()
    {
        Panel.alpha = m_showAlpha;
    }

    public override void SnapHide()
    {
        Panel.alpha = m_hideAlpha;
    }

    public override GoTween currentTween
    {
        get
        {
            return m_currentTween;
        }
    }
}
