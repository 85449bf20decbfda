/*
 * While applied, listens to the card activation event and, for each supply fortune card activated,
 * grants m_gold gold and m_health health.
 */
using UnityEngine;

public class PlunderersRingMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_gold = 1;

    [SerializeField]
    private int m_health = 2;

    public override void Apply()
    {
        // The event is static on Card, so one subscription hears activations of every card.
        Card.OnCardActivated += OnCardActivated;
    }

    public override void Revert()
    {
        Card.OnCardActivated -= OnCardActivated;
    }

    /// <summary>
    /// Only supply fortune cards count; each activation grants gold and health once.
    /// </summary>
    private void OnCardActivated(Card a_card)
    {
        FortuneCard fortuneCard = a_card as FortuneCard;
        if (fortuneCard != null && fortuneCard.Type == FortuneCard.FortuneType.Supply)
        {
            OnTrigger();
            Player.Instance.Gold += m_gold;
            Player.Instance.Health += m_health;
        }
    }
}
