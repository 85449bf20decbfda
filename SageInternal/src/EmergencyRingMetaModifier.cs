/*
 * Saves the player from zero health by turning all food into health at m_foodToHealthRatio; with 4
 * food and ratio 1, food becomes 0 and health 4.
 */
using UnityEngine;

public class EmergencyRingMetaModifier : MetaModifier 
{
    [SerializeField] private float m_foodToHealthRatio = 1f;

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
        if (Player.Instance.Health == 0)
        {
            float foodToHealth = Player.Instance.Food * m_foodToHealthRatio;
            // With no food, nothing happens and the modifier does not trigger.
            if (foodToHealth != 0f)
            {
                OnTrigger();
                Player.Instance.Food = 0;
                Player.Instance.Health = foodToHealth;
            }
        }
    }
}
