/*
 * Moves the transform between two points given in viewport coordinates of a UI camera, keeping the
 * object's current depth from that camera. The camera is found from the object's layer through
 * NGUITools when none is assigned. Targets are converted to world space when Show, Hide or a snap
 * runs, so they follow the camera's state at that moment. Tweens use a fixed 0.3 second QuintOut,
 * and any running tween is destroyed first.
 */
using UnityEngine;

public class TranslateTweenScreenRelative : IMenuTween
{
    private const float tweenTime = 0.3f;
    [SerializeField] private Camera m_uiCamera;
    [SerializeField] private float m_initialDelay = 0;

    [SerializeField] private Vector3 m_showScreenPos;
    [SerializeField] private Vector3 m_hideScreenPos;

    private GoTween m_currentTween;

    public Camera Camera
    {
        get
        {
            return m_uiCamera;
        }
        set
        {
            m_uiCamera = value;
        }
    }

    public Vector3 HideScreenPos
    {
        get
        {
            return m_hideScreenPos;
        }
        set
        {
            m_hideScreenPos = value;
        }
    }

    public Vector3 ShowScreenPos
    {
        get
        {
            return m_showScreenPos;
        }
        set
        {
            m_showScreenPos = value;
        }
    }

    void Start()
    {
        // Resolves the camera early; ScreenPosToWorld resolves it again when needed.
        SetupCamera();
    }

    private void SetupCamera()
    {
        if (m_uiCamera == null)
        {
            m_uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
    }

    public override float Show(float a_delay)
    {
        if (m_currentTween != null)
            m_currentTween.destroy();

        float totalDelay = a_delay + m_initialDelay;

        m_currentTween = Go.to(transform, tweenTime, new GoTweenConfig()
                                                        .position(ScreenPosToWorld(m_showScreenPos), false)
                                                        .setEaseType(GoEaseType.QuintOut)
                                                        .setDelay(totalDelay));

        // E.g. a_delay 0.5 with m_initialDelay 0 returns 0.8.
        return tweenTime + totalDelay;
    }
    
    public override float Hide()
    {
        if (m_currentTween != null)
            m_currentTween.destroy();

        m_currentTween = Go.to(transform, tweenTime, new GoTweenConfig()
                                                        .position(ScreenPosToWorld(m_hideScreenPos), false)
                                                        .setEaseType(GoEaseType.QuintOut)
                                                        .setDelay(m_initialDelay));
        
        float totalTime = tweenTime + m_initialDelay;
        
        return totalTime;
    }

    private Vector3 ScreenPosToWorld(Vector3 screenPos)
    {
        // Transition.Awake calls SnapShow and SnapHide, and Awake runs before this Start, so the
        // camera is resolved here too.
        SetupCamera();
        // x and y are treated as viewport coordinates (0 to 1 across the view), and z is replaced
        // by the object's current depth. E.g. (0.5, -0.2) places the object centred and below the
        // bottom edge, at the same distance from the camera.
        screenPos.z = m_uiCamera.WorldToViewportPoint(transform.position).z;
        Vector3 result = m_uiCamera.ViewportToWorldPoint(screenPos);
        return result;
    }
    
    public override void SnapShow()
    {
        transform.position = ScreenPosToWorld(m_showScreenPos);
    }
    
    public override void SnapHide()
    {
        transform.position = ScreenPosToWorld(m_hideScreenPos);
    }

    public override GoTween currentTween
    {
        get
        {
            return m_currentTween;
        }
    }
}
