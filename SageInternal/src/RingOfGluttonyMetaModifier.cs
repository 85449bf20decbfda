/*
 * Scales the health the player gets from eating and from starving by separate multipliers through
 * the player's by-ref hooks; at 1.5, an amount of 4 becomes 6.
 */
using UnityEngine;

public class RingOfGluttonyMetaModifier : MetaModifier
{
    [SerializeField]
    private float m_healthFromEatingMultiplier = 1.5f;

    [SerializeField]
    private float m_healthFromStarvingMultiplier = 1.5f;

    public override void Apply()
    {
        Player.Instance.OnModifyHealthFromEating += OnModifyHealthFromEating;
        Player.Instance.OnModifyHealthFromStarving += OnModifyHealthFromStarving;
    }

    public override void Revert()
    {
        Player.Instance.OnModifyHealthFromEating -= OnModifyHealthFromEating;
        Player.Instance.OnModifyHealthFromStarving -= OnModifyHealthFromStarving;
    }

    private void OnModifyHealthFromEating(ref float a_health)
    {
        OnTrigger();
        // Each applied copy multiplies the value again, so two copies at 1.5 turn 4 into 9.
        a_health = a_health * m_healthFromEatingMultiplier;
    }

    private void OnModifyHealthFromStarving(ref float a_health)
    {
        OnTrigger();
        a_health = a_health * m_healthFromStarvingMultiplier;
    }
}
