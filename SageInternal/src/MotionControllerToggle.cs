/*
 * Flips an object between two set local positions by driving the sibling MotionController, using
 * the flight path that belongs to the destination state.
 */
using UnityEngine;

public class MotionControllerToggle : MonoBehaviour
{
    public enum State
    {
        On,
        Off
    }

    [SerializeField]
    private Vector3 m_onPosition;
    [SerializeField]
    private Vector3 m_offPosition;
    [SerializeField]
    private State m_initialState;
    [SerializeField]
    private string m_onCardFlightPath;
    [SerializeField]
    private string m_offCardFlightPath;
    [SerializeField]
    private float m_speed = 1;

    private State m_state;

    private MotionController m_motionController;

    private void Awake()
    {
        m_state = m_initialState;
        m_motionController = GetComponent<MotionController>();
    }

    /// <summary>
    /// Off goes to On and On goes to Off; the state changes before the move, so a second call
    /// during the flight turns back toward the other position.
    /// </summary>
    public void Toggle()
    {
        Vector3 position = Vector3.zero;
        string flightPathResource = string.Empty;

        if (m_state == State.Off)
        {
            position = m_onPosition;
            flightPathResource = m_onCardFlightPath;
            m_state = State.On;
        }
        else if (m_state == State.On)
        {
            position = m_offPosition;
            flightPathResource = m_offCardFlightPath;
            m_state = State.Off;
        }

        // The positions are local to the parent, and m_speed is passed as the duration, so larger
        // values are slower; because lossyScale is passed, SetTarget starts from local scale
        // (1,1,1) and eases to the current localScale.
        m_motionController.SetTarget(transform.parent, position, transform.localRotation, transform.localScale, transform.lossyScale, m_speed, flightPathResource);
    }

    /// <summary>
    /// Sets the state to the argument even if it is already there, which replays the move to that
    /// position.
    /// </summary>
    public void Toggle(State m_targetState)
    {
        Vector3 position = Vector3.zero;
        string flightPathResource = string.Empty;

        if (m_targetState == State.Off)
        {
            position = m_offPosition;
            flightPathResource = m_offCardFlightPath;
        }
        else if (m_targetState == State.On)
        {
            position = m_onPosition;
            flightPathResource = m_onCardFlightPath;
        }

        m_motionController.SetTarget(transform.parent, position, transform.localRotation, transform.localScale, transform.lossyScale, m_speed, flightPathResource);
        m_state = m_targetState;
    }
}
