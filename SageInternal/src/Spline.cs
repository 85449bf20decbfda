/*
 * Catmull-Rom spline through a list of control points. Add and Build append points, recording the
 * straight-line distance from each previous point and a running total, and split the 0–1 parameter
 * range evenly with one slice per point. GetPointAtTime evaluates the curve at a parameter, and
 * GetPointAt maps a distance over the summed straight lengths onto that parameter. The
 * closest-point methods search the segments beside the nearest control point, returning a point
 * either on the straight segments or on the curve. Queries need at least one control point, which
 * IsValid reports.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Spline
{
    /// <summary>
    /// Width of one point's slice of the 0–1 parameter range; 4 points give 0.25.
    /// </summary>
    private float m_segmentDelta;
    private float m_totalLength;
    private List<Vector3> m_controlPoints = new List<Vector3>();
    /// <summary>
    /// Entry i holds the distance from point i-1 to point i; the first entry is 0.
    /// </summary>
    private List<float> m_segmentLengths = new List<float>();

    public bool IsValid
    {
        get { return m_controlPoints.Count > 0; }
    }

    public void Add( Vector3 a_controlPoint )
    {
        // calculate segment lengths 
        if( m_controlPoints.Count > 0 )
        {
            Vector3 previous = m_controlPoints[ m_controlPoints.Count - 1 ];
            float delta = Vector3.Distance( previous, a_controlPoint );
            m_segmentLengths.Add( delta );
            m_totalLength += delta;
        }
        else
        {
            m_segmentLengths.Add( 0.0f );
        }

        // add control point
        m_controlPoints.Add( a_controlPoint );
        m_segmentDelta = 1.0f / m_controlPoints.Count;
    }

    public void Build( IEnumerable<Vector3> a_controlPoints )
    {
        // Resets all state so that Add rebuilds the lengths and totals from scratch.
        m_controlPoints.Clear();
        m_segmentLengths.Clear();
        m_segmentDelta = 0.0f;
        m_totalLength = 0.0f;

        foreach( Vector3 pos in a_controlPoints )
        {
            Add( pos );
        }
    }

    // helper functions

	public Vector3 GetClosestPoint( Vector3 a_pos )
	{
		// The result lies on the straight segments either side of the nearest control point, not
		// on the curve.
		int controlPointIndex = GetClosestControlPointToPos( a_pos );
		// Clamping at the ends shrinks the outer segment to a single point, which
		// ClosestPointOnLineSegment returns with t 0.
		int previousControlPointIndex = Mathf.Clamp(controlPointIndex - 1, 0, m_controlPoints.Count - 1);
		int nextControlPointIndex = Mathf.Clamp(controlPointIndex + 1, 0, m_controlPoints.Count - 1);
		
		Vector3 controlPoint = m_controlPoints[ controlPointIndex ];
		Vector3 previousControlPoint = m_controlPoints[ previousControlPointIndex ];
		Vector3 nextControlPoint = m_controlPoints[ nextControlPointIndex ];

		float t1;
		float t2;
		Vector3 m1 = ClosestPointOnLineSegment( previousControlPoint, controlPoint, a_pos, out t1 );
		Vector3 m2 = ClosestPointOnLineSegment( controlPoint, nextControlPoint, a_pos, out t2 );

		Vector3 ac = a_pos - m1;
		Vector3 bc = a_pos - m2;

		// Ties go to the segment after the nearest control point.
		if( ac.sqrMagnitude < bc.sqrMagnitude )
		{
			return m1;
		}
		
		return m2;
	}

    public Vector3 GetClosestPointOnCurve( Vector3 a_pos )
    {
        // Works like GetClosestPoint, but the winning segment's projection parameter is reused as
        // the curve parameter for that segment.
        int controlPointIndex = GetClosestControlPointToPos( a_pos );
        int previousControlPointIndex = Mathf.Clamp( controlPointIndex - 1, 0, m_controlPoints.Count - 1 );
        int nextControlPointIndex = Mathf.Clamp( controlPointIndex + 1, 0, m_controlPoints.Count - 1 );

        Vector3 controlPoint = m_controlPoints[ controlPointIndex ];
        Vector3 previousControlPoint = m_controlPoints[ previousControlPointIndex ];
        Vector3 nextControlPoint = m_controlPoints[ nextControlPointIndex ];

        float t1;
        float t2;
        Vector3 m1 = ClosestPointOnLineSegment( previousControlPoint, controlPoint, a_pos, out t1 );
        Vector3 m2 = ClosestPointOnLineSegment( controlPoint, nextControlPoint, a_pos, out t2 );

        Vector3 ac = a_pos - m1;
        Vector3 bc = a_pos - m2;

        float t;
        if( ac.sqrMagnitude < bc.sqrMagnitude )
        {
            t = t1;
            // When the earlier segment wins, its start point becomes the segment start, so t1 is
            // measured from it.
            controlPointIndex = previousControlPointIndex;
        }
        else
        {
            t = t2;
        }

        // calculate reusable variables
        float t2a = t * t;
        float t3 = t2a * t;

        // Uniform Catmull-Rom weights: at t 0 they are (0,1,0,0) and at t 1 they are (0,0,1,0), so
        // the curve passes through both ends of the segment.
        float q1 = 0.5f * ( -t3 + 2.0f * t2a - t );
        float q2 = 0.5f * ( 3.0f * t3 - 5.0f * t2a + 2.0f );
        float q3 = 0.5f * ( -3.0f * t3 + 4.0f * t2a + t );
        float q4 = 0.5f * ( t3 - t2a );

        previousControlPointIndex = Mathf.Clamp( controlPointIndex - 1, 0, m_controlPoints.Count - 1 );
        controlPointIndex = Mathf.Clamp( controlPointIndex, 0, m_controlPoints.Count - 1 );
        nextControlPointIndex = Mathf.Clamp( controlPointIndex + 1, 0, m_controlPoints.Count - 1 );
        int endControlPoint = Mathf.Clamp( controlPointIndex + 2, 0, m_controlPoints.Count - 1 );

        // A segment that starts at the last control point has no next point, so that point is
        // returned.
        if( nextControlPointIndex > controlPointIndex )
        {
            return m_controlPoints[ previousControlPointIndex ] * q1 +
                   m_controlPoints[ controlPointIndex ] * q2 +
                   m_controlPoints[ nextControlPointIndex ] * q3 +
                   m_controlPoints[ endControlPoint ] * q4;
        }
        else
        {
            return m_controlPoints[ controlPointIndex ];
        }
    }

    public int GetClosestControlPointToPos( Vector3 a_pos )
    {
        int result = 0;
        // Throws when there are no control points. Squared distances avoid square roots, and ties
        // keep the lower index.
        Vector3 delta = m_controlPoints[ result ] - a_pos;
        float distSqr = delta.sqrMagnitude;

        for( int index = 1; index < m_controlPoints.Count; ++index )
        {
            delta = m_controlPoints[ index ] - a_pos;
            float sqrMag = delta.sqrMagnitude;
            if( sqrMag < distSqr )
            {
                distSqr = sqrMag;
                result = index;
            }
        }

        return result;
    }

    public Vector3 GetPointAt( float a_position )
    {
        // The distance is divided by the sum of straight segment lengths and clamped to 0–1. With
        // a total of 10, position 5 gives t 0.5, and anything past 10 gives 1.
        return GetPointAtTime( Mathf.Clamp01( a_position / m_totalLength ) );
    }

    public Vector3 GetPointAtTime( float a_t )
    {
        // With 4 points and t 0.6, the index is 2 and the local t is (0.6 − 0.5) / 0.25 = 0.4,
        // blending points 1, 2, 3 and 3 because the end index clamps. From t 0.75 upward the index
        // is 3 or more, the next index clamps onto it, and the last point is returned.
        int controlPointIndex = (int)( a_t / m_segmentDelta );
        int previousControlPointIndex = Mathf.Clamp( controlPointIndex - 1, 0, m_controlPoints.Count - 1 );
        int currentControlPointIndex = Mathf.Clamp( controlPointIndex, 0, m_controlPoints.Count - 1 );
        int nextControlPointIndex = Mathf.Clamp( controlPointIndex + 1, 0, m_controlPoints.Count - 1 );
        int endControlPoint = Mathf.Clamp( controlPointIndex + 2, 0, m_controlPoints.Count - 1 );

        if( nextControlPointIndex > currentControlPointIndex )
        {
            // calculate "t" at the current control point
            float t = ( a_t - m_segmentDelta * controlPointIndex ) / m_segmentDelta;

            // calculate reusable variables
            float t2 = t * t;
            float t3 = t2 * t;

            float q1 = 0.5f * ( -t3 + 2.0f * t2 - t );
            float q2 = 0.5f * ( 3.0f * t3 - 5.0f * t2 + 2.0f );
            float q3 = 0.5f * ( -3.0f * t3 + 4.0f * t2 + t );
            float q4 = 0.5f * ( t3 - t2 );

            return m_controlPoints[ previousControlPointIndex ] * q1 +
                   m_controlPoints[ currentControlPointIndex ] * q2 +
                   m_controlPoints[ nextControlPointIndex ] * q3 +
                   m_controlPoints[ endControlPoint ] * q4;
        }
        else
        {
            return m_controlPoints[ currentControlPointIndex ];
        }
    }

    private Vector3 ClosestPointOnLineSegment( Vector3 a_p0, Vector3 a_p1, Vector3 a_pos, out float a_t )
    {
        // Projects a_pos onto the segment and clamps t to 0–1. For a segment from (0,0,0) to
        // (10,0,0) and position (3,5,0), dot 30 over 100 gives t 0.3 and the point (3,0,0). A
        // zero-length segment returns a_p0 with t 0.
        Vector3 ac = a_pos - a_p0;
        Vector3 ab = a_p1 - a_p0;
        float dot = Vector3.Dot( ac, ab );
        float sqrMagnitude = Vector3.Dot( ab, ab );
        if( sqrMagnitude > 0.0f )
        {
            a_t = dot / sqrMagnitude;
            if( a_t > 1.0f )
            {
                a_t = 1.0f;
            }
            else if( a_t <0.0f )
            {
                a_t = 0.0f;
            }
        }
        else
        {
            a_t = 0.0f;
        }

        return a_p0 + ab * a_t;
    }
}
