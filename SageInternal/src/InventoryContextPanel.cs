using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows copies of the cards held by the examined paperdoll slot, with the first card's details.
/// </summary>
public class InventoryContextPanel : MonoBehaviour
{
	[SerializeField] private CardContainer m_container;
	[SerializeField] private InventoryCardInfo m_cardInfo;

	public void Clear()
	{
		m_container.Clear();
		m_cardInfo.SetCard(null, null, InventoryCardInfo.Status.Hidden);
	}

	/// <summary>
	/// A null card empties the panel and fades the details out.
	/// </summary>
	public void SetCard(Card a_card, InventoryCardInfo.Status a_status, System.Type a_type)
	{
		m_container.Clear();
		if (a_card != null)
		{
			CardManager.Instance.BuildCard2D(a_card, m_container, true, a_card.CardData);
		}
		m_cardInfo.SetCard(a_card, a_type, a_status);
	}

	public void SetCards(List<Card> a_cards, InventoryCardInfo.Status a_status, System.Type a_type)
	{
		m_container.Clear();
		foreach (Card card in a_cards)
		{
			CardManager.Instance.BuildCard2D(card, m_container, true, card.CardData);
		}
		m_cardInfo.SetCard(a_cards.Count > 0 ? a_cards[0] : null, a_type, a_status);
	}
}
