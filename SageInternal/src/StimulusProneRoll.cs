/// <summary>
/// Stimulus for a prone roll, carrying the attacking Targetable.
/// </summary>
public class StimulusProneRoll : Stimulus
{
    private Targetable m_attacker;

    public Targetable Attacker
    {
        get
        {
            return m_attacker;
        }
    }

    // The attacking Targetable
    public StimulusProneRoll(Targetable a_attacker)
    {
        m_attacker = a_attacker;
    }
}
