/*
 * On a health update, refills health to the maximum if the health-to-max ratio is below
 * m_percentage, then discards this modifier's card.
 */
using UnityEngine;

public class OneShotRegenHealthMetaModifier : MetaModifier
{
    [SerializeField]
    private float m_percentage = 0;

    public override void Apply()
    {
        Player.Instance.OnHealthUpdated += OnHealthChanged;
    }

    public override void Revert()
    {
        Player.Instance.OnHealthUpdated -= OnHealthChanged;
    }

    private void OnHealthChanged(int a_diff)
    {
        OnTrigger();
        // Unsubscribing around the Health change keeps that change from re-entering this handler.
        // For example, 20 of 100 at 0.25 gives 0.2, so health goes to 100.
        Revert();
        float currentHealth = Player.Instance.Health;
        ModifiableFloat maxHealth = Player.Instance.MaxHealth;
        float percentageHealth = currentHealth / maxHealth;
        if (percentageHealth < m_percentage)
        {
            Player.Instance.Health = maxHealth;
        }
        Apply();

        Card card = ObjectUtils.GetParent<Card>(transform.parent);
        CardManager.Instance.DealCard(card.Container, DeckManager.Instance.GetDiscardDeck(card), card);
    }
}
