public class StimulusEvent : Stimulus
{
    /// <summary>
    /// Set once at construction; any string, null included, is kept as given.
    /// </summary>
    private string m_event;

    public string Event { get { return m_event; } }

    // An arbitrary string for whatever event we want to carry
    public StimulusEvent(string a_event)
    {
        m_event = a_event;
    }
}
