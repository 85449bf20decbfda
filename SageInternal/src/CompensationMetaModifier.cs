/*
 * After each combat, takes gold from the player equal to a share of current health, rounded down;
 * with 47 health and the default 0.05 ratio, 2 gold is removed.
 */
using UnityEngine;

public class CompensationMetaModifier : MetaModifier 
{
    [SerializeField] private float m_goldFromHealthRatio = 0.05f;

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
        Player.Instance.Gold -= Mathf.FloorToInt(Player.Instance.Health * m_goldFromHealthRatio);
    }
}
