/*
 * While applied, this hooks the card-choice setup. When a choice is drawn from a container other
 * than the player's equipment, modifier and stat hands, and its first non-null card has the
 * configured type, it fires the trigger. It then deals up to m_num more cards from that same
 * source into the choice container and yields until the container's card transitions finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class AddToCardChoiceMetaModifier : MetaModifier
{
	[SerializeField]
	private CardType m_cardType;
	[SerializeField]
	private int m_num;

	public override void Apply()
	{
		DeckManager.Instance.CardChoiceContainer.OnCardChoiceInit += new CardChoiceContainer.OnCardChoiceInitHandler(OnCardChoiceInit);
			
	}
	
	public override void Revert()
	{
		DeckManager.Instance.CardChoiceContainer.OnCardChoiceInit -= new CardChoiceContainer.OnCardChoiceInitHandler(OnCardChoiceInit);
	}

	private IEnumerator OnCardChoiceInit(List<Card> a_cards, CardContainer a_sourceContainer)
	{
		if(a_sourceContainer != DeckManager.Instance.PlayerEquipmentHand &&
			a_sourceContainer != DeckManager.Instance.PlayerModifierHand &&
			a_sourceContainer != DeckManager.Instance.PlayerStatHand)
		{
			// Only the first non-null card decides the type match, so a mixed choice is judged by
			// its leading card.
			Card card = a_cards.FirstOrDefault(c => c != null);
			if (card != null && card.CardType == m_cardType)
			{
				OnTrigger();
				CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;
				for (int i = 0; i < m_num; i++)
				{
					// The maxCards cap is checked before every deal rather than once before the
					// loop.
					if (choiceContainer.Cards.Count < CardChoiceContainer.maxCards)
					{
						CardManager.Instance.DealCard(a_sourceContainer, choiceContainer);
					}
				}

				yield return StartCoroutine(choiceContainer.WaitForCardTransitions());
			}
		}
	}
}
