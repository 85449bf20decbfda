using System;
using UnityEngine;

/// <summary>
/// Component for handling displaying UI with 'tweening'.
/// 
/// At its simpliest, UITween will move the attached GameObject to a localPositions
/// and back to show() and hide() respectively.
/// 
/// Optionally, this can be altered using the public properties of UITween, and even
/// extended with additional delegate functions 
/// </summary>
public class UITween : IUITween
{
    /// The duration of the tween animations
    [SerializeField]
    private float m_duration = 0.3f;

    /// Output debug information to console
    [SerializeField]
    private bool m_debug;

    /// Whether to deactive the gameObject or children on hide.
    [SerializeField]
    public bool m_deactivateOnHide;

    [SerializeField]
    private float m_initialDelay;

    [SerializeField]
    private Vector3 m_hideOffset;

    private bool isHidden;
    public bool useNormalisedOffset;
    public Camera targetCamera;

    /// Whether to automatically show this UI upon initalisation.
    /// When false, you can manually call show.
    public bool automaticallyShow = true;

    private Vector3 m_localPositionShow;
    private UIRoot m_root;

    /// Delegate called when the show animation commences.
    public System.Action onShow;

    /// Delegate called when the hide animation commences.
    public System.Action onHide;

    /// Delegate called when the tween is finished and the
    /// GameObject is shown.
    public Action<AbstractGoTween> onShowComplete;

    /// Delegate called when the tween is finished and the 
    /// GameObject is hidden
    public Action<AbstractGoTween> onHideComplete;

    /// <summary>
    /// A automatically show whether or not this UI tween UI upon awake
    /// </summary>
    /// <value><c>true</c> if automatically show; otherwise, <c>false</c>.</value>
    public override bool autoShow
    {
        get { return this.automaticallyShow; }
    }

    /// <summary>
    /// If UITween is hidden or shown in the current state.
    /// </summary>
    /// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
    public bool IsHidden
    {
        get { return this.isHidden; }
    }

    /// <summary>
    /// The duration that show and hide animations proceed
    /// </summary>
    /// <value>The duration.</value>
    public float Duration
    {
        get { return this.m_duration; }
    }

    void Awake()
    {
        // The resting position is captured before SnapHide moves the panel. Every hidden position
        // is this value plus the offset, so Awake must not move the transform first.
        this.m_localPositionShow = this.transform.localPosition;
        this.m_root = NGUITools.FindInParents<UIRoot>(this.gameObject);
        // Every instance starts hidden. Show does nothing unless isHidden is true, so starting
        // hidden lets the first Show animate in.
        SnapHide();
    }
    
    private Vector3 _hideOffset
    {
        get
        {
            if (useNormalisedOffset)
            {
                // The normalised offset is a fraction of the camera's pixel size, scaled to UIRoot
                // units. For example, x = 0.5, width 1024 and adjustment 1 give 512. This path
                // needs both targetCamera and m_root to be set.
                Vector3 correctedOffset = new Vector3(m_hideOffset.x * this.targetCamera.pixelRect.width * this.m_root.pixelSizeAdjustment, m_hideOffset.y * this.targetCamera.pixelRect.height * this.m_root.pixelSizeAdjustment, 0);
                return correctedOffset;
            }
            
            return m_hideOffset;
        }
    }

    public override float Hide()
    {
        return this.Hide(0);
    }

    public override float Show()
    {
        return this.Show(0.0f);
    }

    /// <summary>
    /// Animates the view to its intial origin point (visible).
    /// </summary>
    /// <param name='delay'>
    /// An additional delay added to the default duration
    /// </param>
    public float Show(float delay)
    {
        if (m_debug)
        {
            Debug.Log("Show "+gameObject.name);
        }

        // Repeated calls return 0 and fire no callbacks.
        if (!this.isHidden)
        {
            return 0.0f;
        }

        // Hide with m_deactivateOnHide leaves the GameObject inactive, so it is reactivated before
        // sliding back.
        this.CancelInvoke("Deactivate");
        this.Activate();

        // This stops any running show or hide so that two tweens never drive localPosition at
        // once.
        Go.killAllTweensWithTarget(this.transform);
        GoTween t = Go.to(transform, m_duration, new GoTweenConfig().localPosition(m_localPositionShow).
            setEaseType(GoEaseType.QuintOut).setDelay(this.m_initialDelay+delay));

        t.setOnCompleteHandler(this.onShowComplete);
        // The state flips when the tween starts, not when it completes.
        this.isHidden = false;

        if (this.onShow != null)
        {
            onShow();
        }

        // For example, duration 0.3, initial delay 0.2 and delay 0.5 return 1.0 seconds.
        return this.m_duration + this.m_initialDelay + delay;
    }

    /// <summary>
    /// Animates the view to its hidden point.
    /// </summary>
    /// <param name='delay'>
    /// An additional delay added to the default duration
    /// </param>
    public float Hide(float delay)
    {
        if (m_debug)
        {
            Debug.Log("Hide "+gameObject.name);
        }

        if (this.isHidden)
        {
            return 0.0f;
        }

        Go.killAllTweensWithTarget(this.transform);
        GoTween t = Go.to(transform, m_duration, new GoTweenConfig().localPosition(this.m_localPositionShow + _hideOffset).
            setEaseType(GoEaseType.QuintOut).setDelay(this.m_initialDelay+delay));

        t.setOnCompleteHandler(this.onHideComplete);
        this.isHidden = true;

        var totalAnimationTime = this.m_duration + this.m_initialDelay + delay;

        if (this.m_deactivateOnHide)
        {
            // Deactivation waits the full delay plus duration so the slide-out finishes before the
            // object is disabled.
            this.Invoke("Deactivate", totalAnimationTime);
        }

        if (this.onHide != null)
        {
            onHide();
        }

        return totalAnimationTime;
    }

    /// <summary>
    /// Animates the UI instantly to its origin point (Visible)
    /// </summary>
    public override void SnapShow()
    {
        if (m_debug)
        {
            Debug.Log("SnapShow "+gameObject.name);
        }

        if (this.m_deactivateOnHide)
        {
            this.CancelInvoke("Deactivate");
            this.Activate();
        }

        this.transform.localPosition = this.m_localPositionShow;
        this.isHidden = false;
    }

    /// <summary>
    /// Animates the UI instantly to its original hidden point.
    /// </summary>
    public override void SnapHide()
    {
        // This ends inactive whenever m_deactivateOnHide is set, whatever the prior active state.
        if (m_deactivateOnHide)
        {
            Activate();
        }

        if (m_debug)
        {
            Debug.Log("SnapHide "+gameObject.name);
        }

        this.transform.localPosition = this.m_localPositionShow + _hideOffset;

        this.isHidden = true;

        if (this.m_deactivateOnHide)
        {
            Deactivate();
        }
    }

    /// <summary>
    /// Activate this GameObject.
    /// </summary>
    /// <remarks>
    /// Convenience function for use with MonoBehaviour.Invoke();
    /// </remarks>
    public void Activate()
    {
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// Deactivate this GameObject.
    /// </summary>
    /// <remarks>
    /// Convenience function for use with MonoBehaviour.Invoke();
    /// </remarks>
    public void Deactivate()
    {
        this.gameObject.SetActive(false);
    }
}
