/*
 * Scales each food adjustment that Player reports by m_multiplier.
 */
using UnityEngine;

public class FoodMetaModifier : MetaModifier
{
    [SerializeField]
    private float m_multiplier = 0;

    public override void Apply()
    {
        Player.Instance.OnFoodAdjusted += OnFoodAdjusted;
    }

    public override void Revert()
    {
        Player.Instance.OnFoodAdjusted -= OnFoodAdjusted;
    }

    private int OnFoodAdjusted(int a_diff)
    {
        OnTrigger();
        // Rounds down toward negative infinity: 5 at 1.5 gives 7, and -3 at 1.5 gives -5.
        return Mathf.FloorToInt(a_diff * m_multiplier);
    }
}
