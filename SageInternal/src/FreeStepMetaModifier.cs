/*
 * Answers the player counter's food-consumption intercept for each step.
 */
using UnityEngine;

public class FreeStepMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_freeStep = 0;

    public override void Apply()
    {
        Map.Instance.PlayerCounter.OnConsumeFoodIntercept += OnMove;
    }

    public override void Revert()
    {
        Map.Instance.PlayerCounter.OnConsumeFoodIntercept -= OnMove;
    }

    private bool OnMove(int a_stepNum)
    {
        OnTrigger();
        // Returns false on every m_freeStep-th step and true otherwise; with 3, steps 3, 6 and 9
        // give false.
        return !(a_stepNum % m_freeStep == 0);
    }
}
