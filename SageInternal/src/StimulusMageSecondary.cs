/// <summary>
/// Stimulus carrying the primary mage action and a mage position, both fixed at construction and
/// read through Action and Position.
/// </summary>
public class StimulusMageSecondary : Stimulus
{
    private ActionSelfMagePrimary m_action;

    private MagePosition m_position;

    public ActionSelfMagePrimary Action
    {
        get
        {
            return m_action;
        }
    }

    public MagePosition Position
    {
        get
        {
            return m_position;
        }
    }

    // The primary mage action and a mage position
    public StimulusMageSecondary(ActionSelfMagePrimary a_action, MagePosition a_position)
    {
        m_action = a_action;
        m_position = a_position;
    }
}
