/*
 * Multiplies the food the player counter consumes by m_foodMultiplier; at 2, a cost of 3 becomes
 * 6, and two applied copies make it 12.
 */
using UnityEngine;

public class StarvationMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_foodMultiplier = 2;

    public override void Apply()
    {
        Map.Instance.PlayerCounter.ModifyFoodConsumption += ModifyFoodConsumption;
    }

    public override void Revert()
    {
        Map.Instance.PlayerCounter.ModifyFoodConsumption -= ModifyFoodConsumption;
    }

    private void ModifyFoodConsumption(ref int a_food)
    {
        OnTrigger();
        a_food = a_food * m_foodMultiplier;
    }
}
