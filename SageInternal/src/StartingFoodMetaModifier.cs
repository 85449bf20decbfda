/*
 * Adds m_food to the player's starting food while applied and subtracts the same amount on revert,
 * so stacked copies add up.
 */
using UnityEngine;

public class StartingFoodMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_food = 20;

    public override void Apply()
    {
        Player.Instance.StartingFood += m_food;
    }

    public override void Revert()
    {
        Player.Instance.StartingFood -= m_food;
    }
}
