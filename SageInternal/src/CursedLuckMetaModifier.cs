/*
 * Hooks the encounter panel's cursed-luck check for chance cards. It answers true and triggers the
 * modifier for success and huge-success cards, and answers false for every other outcome.
 */
using UnityEngine;

public class CursedLuckMetaModifier : MetaModifier 
{
    public override void Apply()
    {
        UIManager.Instance.EncounterEventPanel.OnChanceCardCursedLuck += OnChanceCard;
    }

    public override void Revert()
    {
        UIManager.Instance.EncounterEventPanel.OnChanceCardCursedLuck -= OnChanceCard;
    }

    private bool OnChanceCard(ChanceCard a_card)
    {
        if (a_card.ChanceType == ChanceType.HugeSuccess || a_card.ChanceType == ChanceType.Success)
        {
            OnTrigger();
            return true;
        }

        return false;
    }
}
