/*
 * Draws an off-screen pointer for this object. It registers with UIManager's indicator list while
 * enabled. Each LateUpdate finds the screen direction from the centre to the object and then
 * places, rotates, sizes and pulses the assigned UIIndicator near the edge of the UI area. The
 * element is shown only while the object is outside the camera frustum.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
    [SerializeField] private Texture2D m_texture;
    [SerializeField] private Color m_color = new Color(1.0f, 0.5f, 0.0f);
    [SerializeField] private float m_size = 0.15f;
    [SerializeField] private float m_depth = -100.0f;
    [SerializeField] private float m_frequency = 10.0f;

    private UIIndicator m_uiElement;
    private float m_angle;
    private bool m_isOnscreen;

    public UIIndicator UIElement
    {
        get { return m_uiElement; }
        set
        {
            m_uiElement = value;

            // The element starts hidden; LateUpdate decides when it becomes visible.
            if (m_uiElement)
            {
                m_uiElement.Texture.mainTexture = m_texture;
                m_uiElement.Texture.color = m_color;
                m_uiElement.gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        if (UIManager.Instance)
        {
            UIManager.Instance.Indicators.Add(this);
        }
    }

    private void OnDisable()
    {
        if (UIManager.Instance)
        {
            UIManager.Instance.Indicators.Remove(this);
        }
    }

    private void LateUpdate()
    {
        if (!PlayerCamera.Instance)
        {
            return;
        }

        var thisTransform = transform;

        // The frustum test uses a small 0.1-unit box centred on the object's position.
        m_isOnscreen = PlayerCamera.Instance.IsWithinFrustum(new Bounds(thisTransform.position, Vector3.one * 0.1f));

        var camera = PlayerCamera.Instance.camera;
        var screenPosition = camera.WorldToScreenPoint(thisTransform.position);
        // Atan2(x, y) measures clockwise from screen up, so an object to the right of centre gives
        // 90 degrees and one below gives 180.
        var radian = Mathf.Atan2(screenPosition.x - Screen.width / 2, screenPosition.y - Screen.height / 2);
        var angle = radian * Mathf.Rad2Deg;
        if (angle < 0.0f)
        {
            angle += 360.0f;
        }

        // Points behind the camera have negative z and project mirrored through the centre, so
        // their direction is turned by 180 degrees.
        if (screenPosition.z > 0.0f)
        {
            m_angle = angle;
        }
        else
        {
            m_angle = angle + 180.0f;
            if (m_angle > 360.0f)
            {
                m_angle -= 360.0f;
            }
        }

        if (m_uiElement != null)
        {
            var ui2dCamera = UIManager.Instance.Camera2D.camera;
            var uiRoot = UIManager.Instance.Camera2D.transform.parent.GetComponent<UIRoot>();
            // The layout uses UI units, taken from the UIRoot's active height and the UI camera's
            // aspect ratio.
            var width = uiRoot.activeHeight * ui2dCamera.aspect;
            var height = uiRoot.activeHeight;
            var indicatorRect = CalculateIndicatorRect(width, height);
            var indicatorCenter = new Vector2(indicatorRect.xMin + indicatorRect.width * 0.5f, 
                                              indicatorRect.yMin + indicatorRect.height * 0.5f);
            m_uiElement.transform.localPosition = new Vector3(indicatorCenter.x, indicatorCenter.y, m_depth);
            // Negated because a positive Euler z turns counter-clockwise, while m_angle runs
            // clockwise.
            m_uiElement.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -m_angle);
            m_uiElement.transform.localScale = new Vector3(indicatorRect.width, indicatorRect.height, 1.0f);
            m_uiElement.gameObject.SetActive(!m_isOnscreen);

            // Alpha pulses between 0 and 1 at m_frequency radians per second.
            var t = Mathf.Sin(Time.time * m_frequency) * 0.5f + 0.5f;
            var color = m_uiElement.Texture.color;
            m_uiElement.Texture.color = new Color(color.r, color.g, color.b, t);
        }
    }

    /// <summary>
    /// Places a square with side m_size times the height on an ellipse inset by half that size.
    /// With width 800, height 600 and size 0.15, the square is 90 units; at 90 degrees its centre
    /// is at x 355, y 0.
    /// </summary>
    private Rect CalculateIndicatorRect(float a_width, float a_height)
    {
        var halfWidth = a_width * 0.5f;
        var halfHeight = a_height * 0.5f;
        var width = m_size * a_height;
        var halfSize = width * 0.5f;
        var x = Mathf.Sin(m_angle * Mathf.Deg2Rad) * (halfWidth - halfSize);
        var y = Mathf.Cos(m_angle * Mathf.Deg2Rad) * (halfHeight - halfSize);

        // Without a UI element, the result is moved into coordinates with a top-left origin and y
        // pointing down.
        if (m_uiElement == null)
        {
            x += halfWidth;
            y = -y + halfHeight;
        }

        return new Rect(x - halfSize, y - halfSize, width, width);
    }
}
