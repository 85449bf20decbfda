/*
 * Adds m_amount gold each time an encounter reports a completed combat, for as long as the
 * modifier stays applied.
 */
using UnityEngine;

public class GoldOnCombatWinMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_amount = 0;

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
        OnTrigger();
        Player.Instance.Gold += m_amount;
    }
}
