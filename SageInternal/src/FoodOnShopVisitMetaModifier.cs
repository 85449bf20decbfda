/*
 * Adds m_food to the player's food on every shop visit event while applied; the visiting event
 * result is not inspected.
 */
using UnityEngine;

public class FoodOnShopVisitMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_food = 0;

    public override void Apply()
    {
        ShopEventResult.OnVisit += OnShopVisit;
    }

    public override void Revert()
    {
        ShopEventResult.OnVisit -= OnShopVisit;
    }

    private void OnShopVisit(ShopEventResult a_eventResult)
    {
        OnTrigger();
        Player.Instance.Food += m_food;
    }
}
