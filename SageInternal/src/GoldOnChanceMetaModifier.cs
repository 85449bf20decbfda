/*
 * Pays m_amount gold whenever a chance card of the configured type activates. Other chance types
 * are ignored and do not play the card's effects.
 */
using UnityEngine;

public class GoldOnChanceMetaModifier : MetaModifier
{
    [SerializeField]
    private ChanceType m_chanceType;

    [SerializeField]
    private int m_amount = 0;

    public override void Apply()
    {
        ChanceCard.OnChanceActivated += OnChanceActivated;
    }

    public override void Revert()
    {
        ChanceCard.OnChanceActivated -= OnChanceActivated;
    }

    private void OnChanceActivated(ChanceType a_chanceType)
    {
        if (a_chanceType == m_chanceType)
        {
            OnTrigger();
            Player.Instance.Gold += m_amount;
        }
    }
}
