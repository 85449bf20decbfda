/*
 * Drives the IMenuTween components on its object from two flags: the menu flag, set through Menu's
 * transitions, and the auto flag. Tweens play only when the pair changes to both true or stops
 * being both true. Each setter returns the seconds until its tweens finish, or 0 when nothing
 * plays. Awake snaps the element to its shown pose, runs the anchors and button offsets below it,
 * then snaps it hidden and may deactivate it.
 */
using UnityEngine;

public class Transition : MonoBehaviour
{
    [SerializeField] private bool m_deactivateOnHide;
    [SerializeField] private bool m_autoShow = true;

    private bool m_menuShow;
    private IMenuTween[] m_tweens;

    private void Awake()
    {
        m_tweens = GetComponents<IMenuTween>();
            
        // UIAnchor and UIButtonOffset Awake and Start are called while the element sits in its
        // shown pose, before it is snapped hidden.
        SnapShow();

        UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>();
        
        foreach (UIAnchor anchor in anchors)
        {
            anchor.Awake();
            anchor.Start();
        }

        UIButtonOffset[] buttonOffsets = GetComponentsInChildren<UIButtonOffset>();

        foreach (UIButtonOffset buttonOffset in buttonOffsets)
        {
            buttonOffset.Start();
        }

        SnapHide();

        if (m_deactivateOnHide)
            gameObject.SetActive(false);
    }

    public bool MenuShow
    {
        get
        {
            return m_menuShow;
        }
    }

    public bool AutoShow
    {
        get
        {
            return m_autoShow;
        }
        set
        {
            m_autoShow = value;
        }
    }

    public float SetMenuShow(float a_delay)
    {
        // Plays only on a change to visible. E.g. AutoShow true and MenuShow false shows the
        // element; if MenuShow is already true, only 0 is returned.
        if (!m_menuShow && m_autoShow)
        {
            m_menuShow = true;
            return Show(a_delay);
        }

        m_menuShow = true;
        return 0;
    }

    public float SetMenuShow()
    {
        return SetMenuShow(0);
    }

    public float SetMenuHide()
    {
        if (m_menuShow && m_autoShow)
        {
            m_menuShow = false;
            return Hide();
        }

        m_menuShow = false;
        return 0;
    }

    /// <summary>
    /// Mirrors SetMenuShow for the auto flag: shows only if the menu flag is already set and auto
    /// was off.
    /// </summary>
    public float SetAutoShow(float a_delay)
    {
        if (!m_autoShow && m_menuShow)
        {
            m_autoShow = true;
            return Show(a_delay);
        }

        m_autoShow = true;
        return 0;
    }

    public float SetAutoShow()
    {
        return SetAutoShow(0);
    }

    /// <summary>
    /// Hides only when the element was visible, meaning both flags were true.
    /// </summary>
    public float SetAutoHide()
    {
        if (m_autoShow && m_menuShow)
        {
            m_autoShow = false;
            return Hide();
        }

        m_autoShow = false;
        return 0;
    }

    private void SnapShow()
    {
        for(int c = 0; c < m_tweens.Length; c++)
        {
            m_tweens[c].SnapShow();
        }
    }

    private void SnapHide()
    {
        for (int c = 0; c < m_tweens.Length; c++)
        {
            m_tweens[c].SnapHide();
        }
    }

    /// <summary>
    /// Reactivates the object before starting tweens when deactivation is used; returns the latest
    /// end time among the tweens.
    /// </summary>
    private float Show(float a_delay)
    {
        if (m_deactivateOnHide)
            gameObject.SetActive(true);

        float maxTweenTime = 0;

        if(m_tweens != null)
        {
            for (int c = 0; c < m_tweens.Length; c++)
            {
                float tweenTime = m_tweens[c].Show(a_delay);
                maxTweenTime = Mathf.Max(maxTweenTime, tweenTime);
            }
        }

        return maxTweenTime;
    }

    private float Hide()
    {
        float maxTweenTime = 0;
        GoTween longestTween = null;


        if (m_tweens != null)
        {
            for (int c = 0; c < m_tweens.Length; c++)
            {
                float tweenTime = m_tweens[c].Hide();

                // The strict comparison keeps the first tween on ties and never picks one
                // reporting 0, such as TransitionSelectionBlocker.
                if (tweenTime > maxTweenTime)
                {
                    longestTween = m_tweens[c].currentTween;
                    maxTweenTime = tweenTime;
                }
            }
        }

        // Deactivation waits for the longest tween to complete; if no tween reported time, the
        // object is deactivated at once.
        if (m_deactivateOnHide)
        {
            if (longestTween != null)
            {
                longestTween.setOnCompleteHandler(Deactivate);
            }
            else
            {
                // No tweens bud. Someone must have called open/close in the same frame as Start().
                Deactivate(null);
            }
        }

        return maxTweenTime;
    }

    // Called from GoTween
    private void Deactivate(AbstractGoTween tween)
    {
        gameObject.SetActive(false);
    }
}
