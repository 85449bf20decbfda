/*
 * After each combat, if the player has no gloves, discards one random card from the equipment hand
 * whose equipment type is Trinket or a type Trinket derives from.
 */
using System.Linq;
using UnityEngine;

public class SplinteredJewelsMetaModifier : MetaModifier
{
    public override void Apply()
    {
        Encounter.OnCombatComplete += OnCombatComplete;
    }

    public override void Revert()
    {
        Encounter.OnCombatComplete -= OnCombatComplete;
    }

    private void OnCombatComplete()
    {
        if (Player.Instance.InventoryData.Gloves == null)
        {
            var trinkets = DeckManager.Instance.PlayerEquipmentHand.Cards.Where(c => c is EquipmentCard && (c as EquipmentCard).EquipmentType.IsAssignableFrom(typeof(Trinket)));
            // With no matching card the range is 0 to 0, ElementAtOrDefault returns null and
            // nothing is discarded.
            int index = Random.Range(0, trinkets.Count());
            Card card = trinkets.ElementAtOrDefault(index);
            if (card != null)
            {
                OnTrigger();
                CardManager.Instance.DealCard(card.Container, DeckManager.Instance.GetDiscardDeck(card), card);
            }
        }
    }
}
