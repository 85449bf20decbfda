/*
 * Phase that turns m_transform from its current local rotation by m_rotation over m_duration
 * seconds, with progress shaped by m_curve.
 */
using UnityEngine;
using System.Collections;

public class TrapPhaseRotate : TrapPhase
{
    [SerializeField]
    private Transform m_transform;
    [SerializeField]
    private Vector3 m_rotation;

    [SerializeField]
    private float m_duration;
    [SerializeField]
    private AnimationCurve m_curve = AnimationCurve.Linear( 0.0f, 0.0f, 1.0f, 1.0f );

    protected override IEnumerator Process()
    {
        Quaternion from = m_transform.localRotation;
        // The Euler rotation is multiplied on the left, so it turns about the parent's axes.
        Quaternion to = Quaternion.Euler( m_rotation ) * from;

        float time = Time.time;
        while( Time.time - time < m_duration )
        {
            // With a duration of 2 and 0.5 s elapsed, t is 0.25 before the curve is applied.
            float t = Mathf.Clamp01( ( Time.time - time ) / m_duration );
            t = Mathf.Clamp01( m_curve.Evaluate( t ) );
            m_transform.localRotation = Quaternion.Slerp( from, to, t );
            yield return null;
        }

        // Sets the end pose explicitly because the loop's last frame stops short of 1; a duration
        // of 0 or less skips straight here.
        float final = Mathf.Clamp01( m_curve.Evaluate( 1.0f ) );
        m_transform.localRotation = Quaternion.Slerp( from, to, final );
    }
}
