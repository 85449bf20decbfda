/*
 * Traces a closed torus-knot curve and places a ring of section points around it.
 * CalculateTorusPoint gives the curve point for a parameter time. CalculateTorus samples the curve
 * twice to build a tangent frame, then returns the position and rotation of one section at
 * m_radius from the curve. PulseSpeed and PulseSize start coroutines that animate two offsets
 * along curves; the scale offset feeds straight into the curve radius, and the speed offset is
 * exposed through SpeedOffset.
 */
using UnityEngine;
using System.Collections;

public class Torus : MonoBehaviour
{
    //-------------------
    // Private Variables #
    //-------------------

    [SerializeField]
    private int m_torusP = 5;

    [SerializeField]
    private int m_torusQ = 2;

    [SerializeField]
    private float m_scale = 5.0f;

    [SerializeField]
    private int m_sections = 5;

    [SerializeField]
    private float m_radius = 150.0f;

    [SerializeField]
    private float m_twist = 2.0f;

    [SerializeField]
    private float m_lookAhead = 0.01f;

    [SerializeField]
    private float m_speed = 0.1f;

    [SerializeField]
    private Vector3 m_offset;

    [SerializeField]
    private float m_pulseScaleDuration = 2.0f;

    [SerializeField]
    private float m_pulseScale;

    [SerializeField]
    private AnimationCurve m_pulseScaleCurve = AnimationCurve.Linear(0, 0, 1, 0);

    [SerializeField]
    private float m_pulseSpeedDuration = 2.0f;

    [SerializeField]
    private float m_pulseSpeed;

    [SerializeField]
    private AnimationCurve m_pulseSpeedCurve = AnimationCurve.Linear(0, 0, 1, 0);

    [SerializeField]
    private int m_debugDrawPoints = 200;

    /// <summary>
    /// Written by the pulse coroutines and not serialized, so both start at 0 each run.
    /// </summary>
    float m_scaleOffset = 0;
    float m_speedOffset = 0;

    //------------------
    // Public functions #
    //------------------

    public float Speed
    {
        get { return m_speed; }
    }

    public int Sections
    {
        get { return m_sections; }
    }

    public float SpeedOffset
    {
        get { return m_speedOffset; }
    }

    /// <summary>
    /// a_time is the curve parameter, with one loop every 2π as the gizmo drawing uses; a_segment
    /// picks one of m_sections evenly spaced angles, e.g. 5 sections give 0, 72, 144, 216 and 288
    /// degrees.
    /// </summary>
    public void CalculateTorus(float a_time, int a_segment, out Vector3 a_position, out Quaternion a_rotation)
    {
        // Center on the grid
        Vector3 position1 = CalculateTorusPoint(a_time);
        Vector3 position2 = CalculateTorusPoint(a_time + m_lookAhead);

        // The tangent at this position
        Vector3 tangent = (position2 - position1).normalized;

        // The surface normal
        Vector3 normal = position2 + position1;
        // Crossing the tangent with the sum of the two points, then crossing back, yields an up
        // vector perpendicular to the tangent for LookRotation.
        Vector3 binormal = Vector3.Cross(tangent, normal).normalized;
        normal = Vector3.Cross(binormal, tangent).normalized;

        // For this section offset by given angle
        float angle = a_segment * (360f / m_sections);

        // increase rotation based on time
        float twist = angle + a_time * m_twist;

        // Create the rotation around the center path
        Quaternion sectionRotation = Quaternion.AngleAxis(twist, tangent) * Quaternion.LookRotation(tangent, normal);

        //-----------------

        a_position = position1 + sectionRotation * Vector3.up * m_radius;

        // The rotation faces along the tangent, with its up pointing from the curve to the section
        // point, and adds m_twist degrees per unit of a_time on top of the section angle.
        a_rotation = sectionRotation;
    }

    Vector3 CalculateTorusPoint(float a_time)
    {
        // The radius swings between 0.5 and 1.5 times the effective scale as sin(P·t) runs from -1
        // to 1; e.g. scale 5 with no pulse gives 2.5 to 7.5.
        float radius = 0.5f * (2.0f + Mathf.Sin(m_torusP * a_time)) * (m_scale + m_scaleOffset);

        // x and z circle the vertical axis Q times per 2π, while the height and radius oscillate P
        // times, so integer P and Q close the curve after 2π.
        float x = radius * Mathf.Cos(m_torusQ * a_time);
        float y = radius * Mathf.Cos(m_torusP * a_time);
        float z = radius * Mathf.Sin(m_torusQ * a_time);

        //-----------------

        return new Vector3(x, y, z) + m_offset;
    }

    public void PulseSpeed()
    {
        StartCoroutine(DoPulseSpeed());
    }

    public void PulseSize()
    {
        StartCoroutine(DoPulseSize());
    }

    IEnumerator DoPulseSpeed()
    {
        // The pulse is added to whatever offset is current when it starts, so repeated pulses
        // accumulate unless the curve ends at 0, which is the case for the default curve.
        float offset = m_speedOffset;

        float time = Time.time;
        while (Time.time - time < m_pulseSpeedDuration)
        {
            float t = (Time.time - time) / m_pulseSpeedDuration;
            t = m_pulseSpeedCurve.Evaluate(t);

            m_speedOffset = offset + m_pulseSpeed * t;

            yield return null;
        }

        // The final value is taken from the curve at 1, because the last frame inside the loop
        // usually stops short of t = 1.
        m_speedOffset = offset + m_pulseSpeed * m_pulseSpeedCurve.Evaluate(1);
    }

    IEnumerator DoPulseSize()
    {
        // Mirrors DoPulseSpeed for m_scaleOffset.
        float offset = m_scaleOffset;

        float time = Time.time;
        while (Time.time - time < m_pulseScaleDuration)
        {
            float t = (Time.time - time) / m_pulseScaleDuration;
            t = m_pulseScaleCurve.Evaluate(t);

            m_scaleOffset = offset + m_pulseScale * t;

            yield return null;
        }

        m_scaleOffset = offset + m_pulseScale * m_pulseScaleCurve.Evaluate(1);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;

        // One 2π loop split into m_debugDrawPoints steps; e.g. 200 points give a step of about
        // 0.0314.
        float deltaTime = (Mathf.PI * 2.0f) / (m_debugDrawPoints);

        for (int i = 0; i < m_debugDrawPoints; i++)
        {
            // The first step starts at -deltaTime, the same curve point as the last step's end, so
            // the drawn loop closes.
            float time = (i - 1) * deltaTime;
            float time2 = (i) * deltaTime;

            Vector3 position = CalculateTorusPoint(time);
            Vector3 position2 = CalculateTorusPoint(time2);

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(position, position2);

            for (int segment = 0; segment < m_sections; ++segment)
            {
                Vector3 sectionPosition;
                Quaternion rotation;

                CalculateTorus(time, segment, out sectionPosition, out rotation);

                Gizmos.color = Color.green;
                Gizmos.DrawLine(position, sectionPosition);
            }
        }
    }

}
