/*
 * Charges gold whenever the player is healed. A positive health change costs that amount times
 * m_goldFromHealing, rounded down, so healing 5 at the default 0.5 removes 2 gold; damage is
 * ignored.
 */
using UnityEngine;

public class CorruptHealersMetaModifier : MetaModifier 
{
    [SerializeField] private float m_goldFromHealing = 0.5f;

    public override void Apply()
    {
        Player.Instance.OnHealthUpdated += OnHealthUpdated;
    }

    public override void Revert()
    {
        Player.Instance.OnHealthUpdated -= OnHealthUpdated;
    }

    private void OnHealthUpdated(int a_diff)
    {
        if (a_diff > 0)
        {
            OnTrigger();
            int goldDiff = Mathf.FloorToInt(a_diff * m_goldFromHealing);
            Player.Instance.Gold -= goldDiff;
        }
    }
}
