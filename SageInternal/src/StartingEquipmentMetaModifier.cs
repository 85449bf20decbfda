/// <summary>
/// Steps the player's starting equipment index up while applied and back down on revert.
/// </summary>
public class StartingEquipmentMetaModifier : MetaModifier
{
    public override void Apply()
    {
        Player.Instance.StartingEquipmentIndex++;
    }

    public override void Revert()
    {
        Player.Instance.StartingEquipmentIndex--;
    }
}
