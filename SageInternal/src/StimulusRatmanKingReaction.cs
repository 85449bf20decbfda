/// <summary>
/// Stimulus carrying the ActionDashRatmanKing dash action, with the default priority of 50.
/// </summary>
public class StimulusRatmanKingReaction : Stimulus
{
    private ActionDashRatmanKing m_action;

    public ActionDashRatmanKing Action
    {
        get
        {
            return m_action;
        }
    }

    // The dash action to react to
    public StimulusRatmanKingReaction(ActionDashRatmanKing a_action)
    {
        m_action = a_action;
    }
}
