/*
 * Pooled floating label that drifts away from a world point, fading and optionally swelling over
 * its lifetime. Config sets colour, duration, scale and launch velocity; non-uniform categories
 * take the manager's alternating direction. Update projects the world point through the 3D camera
 * into the 2D UI camera each frame and adds the drift offset. When the duration runs out the label
 * hands itself back to the manager, which calls Reset before reusing it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class FloatingText : MonoBehaviour
{
    /// <summary>
    /// Per-category settings. The manager indexes its array of these by the category's integer
    /// value, not by this Category field, so array order must follow the enum.
    /// </summary>
    [Serializable]
    public class Configuration
    {
        public FloatingText.Category Category;
        public Color Color;
        public float Duration;
        public float Scale;
        public bool IsUniform;
    }

    /// <summary>
    /// Order matters: the manager treats PlayerDamage and every later value as a player category
    /// when choosing a drift direction.
    /// </summary>
    public enum Category
    {
        EnemyDamage,
        EnemyCritical,
        EnemyHeal,
        PlayerDamage,
        PlayerCritical,
        PlayerHeal,
        Warning,
        HealthStat,
        FoodStat,
        GoldStat
    };

    [SerializeField]
    private float m_screenDepth = 3.0f;
    [SerializeField]
    private float m_fadeIn = 0.05f;
    [SerializeField]
    private float m_fadeOut = 0.15f;
    [SerializeField]
    private float m_initialSpeed = 1.0f;
    [SerializeField]
    private float m_gravity = 10.0f;
    [SerializeField]
    private float m_baseAlpha = 0.8f;
    [SerializeField]
    private float m_uniformSpeed = 0.5f;

    private UILabel UILabel
    {
        get { return GetComponent<UILabel>(); }
    }

    public Vector3 WorldPosition 
    {
        set {m_worldPosition = value;}
    }

    public string Text
    {
        set { UILabel.text = value; }
    }

    public Configuration Config
    {
        set {
            m_duration = value.Duration;
            m_scale = value.Scale;
            m_isUniform = value.IsUniform;

            UILabel.color = value.Color;
            Alpha = 0.0f;
            // Uniform texts rise straight up; the others take the manager's random direction. Both
            // are multiplied by the initial speed.
            m_velocity = (m_isUniform ? Vector3.up*m_uniformSpeed : FloatingTextManager.Instance.GetDirection(value.Category)) * m_initialSpeed;
        }
    }

    float Alpha
    {
        set
        {
            // The requested alpha is scaled by the base alpha, so 1.0 gives 0.8 with the default
            // base.
            float newAlpha = value*m_baseAlpha;
            Color col = UILabel.color;
            if (newAlpha != col.a)
            {
                UILabel.color = new Color(col.r, col.g, col.b, newAlpha);
            }
        }
    }

    private Vector3 m_worldPosition;
    private Vector3 m_velocity;
    private Vector3 m_position;
    private float m_timer;
    private float m_duration;
    private float m_scale;
    private bool m_isUniform;

    // Update is called once per frame
    void Update()
    {
        // Once the timer reaches the duration the text goes back to the pool; a zero duration
        // returns it on its first update.
        if(m_timer < m_duration)
        {
            m_position += m_velocity*Time.deltaTime;

            if (!m_isUniform)
            {
                // Gravity bends non-uniform texts into an arc.
                m_velocity += Vector3.down*m_gravity*Time.deltaTime;
            }

            Vector3 screenPos = UIManager.Instance.Camera3D.camera.WorldToScreenPoint(m_worldPosition);
            Vector3 worldPos = UIManager.Instance.Camera2D.camera.ScreenToWorldPoint(screenPos);
            worldPos.x += m_position.x;
            worldPos.y += m_position.y;

            gameObject.transform.position = worldPos;

            // Scale follows sin(pi*t*t), rising from 1 to the full scale and back to 1 at the end.
            // With scale 2, t≈0.71 gives t*t=0.5 and a scale of 2.
            if (m_scale > 1.0f && m_duration > 0.0f)
            {
                float t = m_timer/m_duration;
                float scaleT = Mathf.Sin(Mathf.PI * t * t);
                float newScale = 1 + scaleT*(m_scale-1);
                
                gameObject.transform.localScale = Vector3.one * newScale;
            }

            float newAlpha = 1.0f;
            // Fade in is checked before fade out. With duration 1, fade out 0.15 and timer 0.9,
            // alpha is (1-0.9)/0.15 ≈ 0.67.
            if(m_duration > 0.0f)
            {
                if (m_fadeIn > 0.0f && m_timer < m_fadeIn)
                {
                    newAlpha = m_timer/m_fadeIn;
                }
                else if (m_fadeOut > 0.0f && m_timer > m_duration - m_fadeOut)
                {
                    newAlpha = (m_duration - m_timer)/m_fadeOut;
                }
            }
            
            Alpha = newAlpha;
        }
        else
        {
            FloatingTextManager.Instance.Destroy(this);
        }

        // The timer advances after the checks, so the first frame is drawn at time zero.
        m_timer += Time.deltaTime;
    }

    /// <summary>
    /// Clears the timer and motion and sets placeholder text and colour at zero alpha; Config then
    /// sets the real colour.
    /// </summary>
    public void Reset()
    {
        m_timer = 0.0f;
        m_position = Vector3.zero;
        m_velocity = Vector3.zero;
        m_isUniform = false;
        Text = "<undefined>";
        UILabel.color = Color.magenta;
        Alpha = 0.0f;
    }
}
