/*
 * On each shop purchase, whatever was bought, applies every event result attached to this
 * modifier's own card.
 */
using UnityEngine;

public class HauntedMetaModifier : MetaModifier
{
    public override void Apply()
    {
        Shop.OnBuy += OnShopBuy;
    }

    public override void Revert()
    {
        Shop.OnBuy -= OnShopBuy;
    }

    private void OnShopBuy(Card a_card)
    {
        OnTrigger();
        foreach (EncounterEventResult eventResult in Card.EventResults)
        {
            eventResult.Apply();
        }
    }
}
