/// <summary>
/// Death stimulus; its priority is the base 50 plus 50, so 100.
/// </summary>
public class StimulusDeath : Stimulus
{
    public override int Priority
    {
        get
        {
            return base.Priority + 50;
        }
    }
}
