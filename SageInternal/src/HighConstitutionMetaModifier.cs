/*
 * Multiplies the health the player gains from eating by writing back to the ref value that Player
 * passes in.
 */
using UnityEngine;

public class HighConstitutionMetaModifier : MetaModifier
{
    [SerializeField]
    private float m_healthFromEatingMultiplier = 2;

    public override void Apply()
    {
        Player.Instance.OnModifyHealthFromEating += OnModifyHealthFromEating;
    }

    public override void Revert()
    {
        Player.Instance.OnModifyHealthFromEating -= OnModifyHealthFromEating;
    }

    private void OnModifyHealthFromEating(ref float a_health)
    {
        OnTrigger();
        // With the default 2, eating for 4 health yields 8.
        a_health = a_health * m_healthFromEatingMultiplier;
    }
}
