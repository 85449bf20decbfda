/*
 * Shows a max health number on the fill card and pulses it by scaling to 2 over 2 seconds, reusing
 * one tween that later calls restart.
 */
using UnityEngine;

public class HealthCardTemplate : FillCardTemplate
{
    [SerializeField]
    private UILabel m_maxHealth;

    private GoTween m_maxHealthTween;

    public int MaxHealth
    {
        set
        {
            m_maxHealth.text = value.ToString();
        }
    }

    public void PulseMaxHealth()
    {
        if (m_maxHealthTween != null)
        {
            m_maxHealthTween.restart();

        }
        else
        {
            m_maxHealthTween = Go.to(m_maxHealth.transform, 2f, new GoTweenConfig()
            .scale(2f)
            .setEaseType(GoEaseType.BackOut));
        }
    }
}
