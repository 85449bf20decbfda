/// <summary>
/// Stimulus carrying an order string, which ConditionStimulusOrder matches.
/// </summary>
public class StimulusOrder : Stimulus
{
    private string m_order;

    public string Order
    {
        get
        {
            return m_order;
        }
    }

    public StimulusOrder(string a_order)
    {
        m_order = a_order;
    }
}
