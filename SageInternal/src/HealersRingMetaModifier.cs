/*
 * Pays m_gold gold whenever Player reports a health change with a positive diff, once per increase
 * whatever its size. Losses and zero changes pay nothing.
 */
using UnityEngine;

public class HealersRingMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_gold = 1;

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
            Player.Instance.Gold += m_gold;
        }
    }
}
