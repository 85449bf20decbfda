/*
 * Lowers the encounter's history count by one, then continues through the base result flow.
 */
using UnityEngine;

public class DecrementEncounterHistoryEventResult : EncounterEventResult
{
    public override void Apply()
    {
        Encounter.Instance.HistoryCount--;
        
        base.Apply();
    }

    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager)
    {
        return string.Empty;
    }
}
