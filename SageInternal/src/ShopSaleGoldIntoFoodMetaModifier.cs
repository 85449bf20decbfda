/*
 * Turns each shop sale's gold into food at m_goldToFoodRatio, rounding down, and pays no gold; 25
 * gold at 0.5 gives 12 food.
 */
using UnityEngine;

public class ShopSaleGoldIntoFoodMetaModifier : MetaModifier
{
    [SerializeField]
    private float m_goldToFoodRatio;

    public override void Apply()
    {
        Shop.ModifySaleGold += ModifySaleGold;
    }

    public override void Revert()
    {
        Shop.ModifySaleGold -= ModifySaleGold;
    }

    private void ModifySaleGold(ref int a_gold)
    {
        OnTrigger();
        Player.Instance.Food += Mathf.FloorToInt(a_gold * m_goldToFoodRatio);
        a_gold = 0;
    }
}
