/*
 * Answers the encounter event panel's guardian-angel chance card query with true every time,
 * playing the card's effects, while applied.
 */
using UnityEngine;

public class GuardianAngelMetaModifier : MetaModifier
{
    public override void Apply()
    {
        UIManager.Instance.EncounterEventPanel.OnChanceCardGuardianAngel += OnChanceCard;
    }

    public override void Revert()
    {
        UIManager.Instance.EncounterEventPanel.OnChanceCardGuardianAngel -= OnChanceCard;
    }

    private bool OnChanceCard(ChanceCard a_card)
    {
        OnTrigger();
        return true;
    }
}
