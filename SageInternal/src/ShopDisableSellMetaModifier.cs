/// <summary>
/// Adds one to Shop.DisableSell while applied; each Revert undoes one Apply.
/// </summary>
public class ShopDisableSellMetaModifier : MetaModifier
{
    public override void Apply()
    {
        ++Shop.DisableSell;
    }

    public override void Revert()
    {
        --Shop.DisableSell;
    }
}
