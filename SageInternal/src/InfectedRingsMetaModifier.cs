/*
 * Damages the player each time a map layout finishes filling, by m_damagePerTrinket for each
 * trinket in the inventory.
 */
using System.Collections;
using UnityEngine;

public class InfectedRingsMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_damagePerTrinket = 5;

    public override void Apply()
    {
        Map.Instance.OnFillMapLayoutEnd.Add(OnFillMapLayoutEnd);
    }

    public override void Revert()
    {
        Map.Instance.OnFillMapLayoutEnd.Remove(OnFillMapLayoutEnd);
    }

    private IEnumerator OnFillMapLayoutEnd(MapLayout a_mapLayout)
    {
        int numberOfTrinkets = Player.Instance.InventoryData.Trinkets.Count;
        if (numberOfTrinkets > 0)
        {
            OnTrigger();
            // Three trinkets at the default 5 cost 15 health; with none, nothing triggers.
            Player.Instance.Health -= numberOfTrinkets * m_damagePerTrinket;
        }
        yield break;
    }
}
