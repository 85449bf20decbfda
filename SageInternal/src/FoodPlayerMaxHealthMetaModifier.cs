/*
 * Keeps a max-health offset of m_maxHealth for each point of food.
 */
using UnityEngine;

public class FoodPlayerMaxHealthMetaModifier : MetaModifier
{
    [SerializeField]
    private float m_maxHealth = 0;

    public override void Apply()
    {
        Player.Instance.OnFoodUpdated += OnFoodUpdated;
        // Counts the food held before Apply, so with 0.5 and 10 food the offset starts at +5;
        // Revert passes the negated current food to take it back.
        OnFoodUpdated(Player.Instance.Food);
    }

    public override void Revert()
    {
        Player.Instance.OnFoodUpdated -= OnFoodUpdated;
        OnFoodUpdated(-Player.Instance.Food);
    }

    private void OnFoodUpdated(int a_diff)
    {
        OnTrigger();
        Player.Instance.MaxHealth.AddOffset(m_maxHealth * a_diff);
    }
}
