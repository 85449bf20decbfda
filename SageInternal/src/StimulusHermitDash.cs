/*
 * Stimulus carrying the world position of a Hermit dash, with the default priority.
 */
using UnityEngine;

public class StimulusHermitDash : Stimulus
{
    private Vector3 m_position;

    public Vector3 Position
    {
        get
        {
            return m_position;
        }
    }

    // The position we are dashing towards
    public StimulusHermitDash(Vector3 a_position)
    {
        m_position = a_position;
    }
}
