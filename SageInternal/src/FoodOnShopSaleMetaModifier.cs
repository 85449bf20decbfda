/*
 * Gives the player m_food food each time the shop raises its sell event, whatever card was sold,
 * while applied.
 */
using UnityEngine;

public class FoodOnShopSaleMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_food = 0;

    public override void Apply()
    {
        Shop.OnSell += OnShopSell;
    }

    public override void Revert()
    {
        Shop.OnSell -= OnShopSell;
    }

    private void OnShopSell(Card a_card)
    {
        OnTrigger();
        Player.Instance.Food += m_food;
    }
}
