/*
 * A pinned encounter card listens for finished encounters and unpins itself once one matching its
 * prefab's Id completes, dropping the subscription then or on destroy.
 */
using UnityEngine;

public class EncounterCardPin : CardPin
{
    [SerializeField]
    private Encounter m_encounterPrefab;

    private void OnDestroy()
    {
        Encounter.OnEncounterComplete -= OnEncounterComplete;
    }

    protected override void Pin()
    {
        Debug.Log("Pinning " + CardData.InstanceId, gameObject);
        // The subscription is made only when pinning, so unpinned cards never listen.
        Encounter.OnEncounterComplete += OnEncounterComplete;
        
        base.Pin();
    }

    private void OnEncounterComplete(Encounter a_encounter)
    {
        if (a_encounter.Id == m_encounterPrefab.Id)
        {
            Debug.Log("Unpinning " + GetComponent<Card>().CardData.InstanceId, gameObject);
            Unpin();
            Encounter.OnEncounterComplete -= OnEncounterComplete;
        }
    }
}
