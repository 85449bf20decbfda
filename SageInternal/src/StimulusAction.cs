/// <summary>
/// Stimulus that carries an Action and an ActionEvent, both fixed at construction, with the default
/// priority of 50.
/// </summary>
public class StimulusAction : Stimulus
{
    private Action m_action;

    private ActionEvent m_event;

    public Action Action { get { return m_action; } }

    public ActionEvent Event { get { return m_event; } }

    // The Action/ActionEvent we want to target
    public StimulusAction(Action a_action, ActionEvent a_event)
    {
        m_action = a_action;
        m_event = a_event;
    }
}
