/// <summary>
/// Adjusts the player stat once on Apply; Revert leaves the change in place.
/// </summary>
public class InstantPlayerStatMetaModifier : PlayerStatMetaModifier
{
    public override void Apply()
    {
        AdjustStat();
    }

    public override void Revert()
    {
    }
}
