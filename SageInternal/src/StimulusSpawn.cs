/*
 * Stimulus carrying the Transform a spawn should head to, fixed at construction.
 */
using UnityEngine;

public class StimulusSpawn : Stimulus
{
    private Transform m_destination;

    public Transform Destination { get { return m_destination; } }

    public StimulusSpawn(Transform a_destination)
    {
        m_destination = a_destination;
    }
}
