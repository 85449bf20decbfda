/*
 * After every encounter, pays m_goldPerRing gold for each card in the equipment hand whose
 * equipment type is Trinket.
 */
using System.Linq;
using UnityEngine;

public class MasterRingMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_goldPerRing = 1;

    public override void Apply()
    {
        Encounter.OnEncounterComplete += OnEncounterComplete;
    }

    public override void Revert()
    {
        Encounter.OnEncounterComplete -= OnEncounterComplete;
    }

    private void OnEncounterComplete(Encounter a_encounter)
    {
        // Two such cards at the default 1 give 2 gold; with none, nothing triggers.
        int numRings = DeckManager.Instance.PlayerEquipmentHand.Cards.Count(c => (c as EquipmentCard).EquipmentType == typeof(Trinket));
        if (numRings > 0)
        {
            OnTrigger();
            Player.Instance.Gold += m_goldPerRing * numRings;
        }
    }
}
