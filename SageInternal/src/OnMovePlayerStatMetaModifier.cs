/// <summary>
/// Adjusts the player stat once on every player counter move, from Apply until Revert unsubscribes.
/// </summary>
public class OnMovePlayerStatMetaModifier : PlayerStatMetaModifier
{
    public override void Apply()
    {
        Map.Instance.PlayerCounter.OnMoveEvent += OnMove;
    }

    public override void Revert()
    {
        Map.Instance.PlayerCounter.OnMoveEvent -= OnMove;
    }

    private void OnMove(MapLayoutSlot a_slot)
    {
        AdjustStat();
    }
}
