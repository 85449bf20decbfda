/*
 * After each map layout fill, places a spice on a random subset of slots, floor(slot count /
 * m_spiceInterval) of them, so 10 slots at interval 3 get 3 spices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpiceEncountersOnNewMapMetaModifier : MetaModifier
{
    [SerializeField]
    private Spice m_spicePrefab;

    [SerializeField]
    private int m_spiceInterval = 3;

    public override void Apply()
    {
        Map.Instance.OnFillMapLayoutEnd.Add(OnFillMapLayoutEnd);
    }

    public override void Revert()
    {
        Map.Instance.OnFillMapLayoutEnd.Remove(OnFillMapLayoutEnd);
    }

    private IEnumerator OnFillMapLayoutEnd(MapLayout a_layout)
    {
        List<MapLayoutSlot> slots = new List<MapLayoutSlot>(a_layout.Slots);
        // The copy is shuffled, so the layout's own slot list keeps its order.
        slots.Shuffle();

        int numberOfSpices = slots.Count / m_spiceInterval;
        for (int i = 0; i < numberOfSpices; i++)
        {
            OnTrigger();

            MapLayoutSlot slot = slots[i];

            Spice spice = ObjectUtils.Instantiate(m_spicePrefab, slot.transform);
            // The instance records which prefab it came from.
            spice.Prefab = m_spicePrefab;

            slot.AddSpice(spice);
        }

        yield break;
    }
}
