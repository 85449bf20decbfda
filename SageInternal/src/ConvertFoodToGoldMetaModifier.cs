/*
 * Redirects food changes into gold: each reported food difference is added to gold, negative ones
 * included, so a diff of -3 takes 3 gold.
 */
using UnityEngine;

public class ConvertFoodToGoldMetaModifier : MetaModifier 
{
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
        Player.Instance.Gold += a_diff;

        // The handler hands 0 back to OnFoodAdjusted after the full difference has gone to gold.
        return 0;
    }
}
