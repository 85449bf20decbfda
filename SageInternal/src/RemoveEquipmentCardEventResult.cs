/*
 * Discards cards whose id matches a configured card prefab from the equipment hand, and optionally
 * from the reserve's equipment cards. A coroutine does this one card per frame, then refills each
 * default equipment slot left empty in the hand. An empty slot is filled from a random matching
 * reserve card if one exists, and otherwise by a fake deal of the default card from the offscreen
 * container. base.Apply runs at the end of the coroutine, not when Apply returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Domain.Model.Data;
using UnityEngine;
using Random = UnityEngine.Random;

public class RemoveEquipmentCardEventResult : EncounterEventResult {
	[SerializeField]
	private EquipmentCard m_cardPrefab;

	[SerializeField]
	private bool m_all = true;

	[SerializeField]
	private bool m_useReserve = false;

	public override void Apply() {
		StartCoroutine(DoApply());
	}
	
	private IEnumerator DoApply() {
		List<Card> cardsToRemove = new List<Card>();
		DeckManager deckManager = DeckManager.Instance;
		// This copies the hand, so the discards below do not alter the list being searched.
		List<Card> equipmentCards = new List<Card>(deckManager.PlayerEquipmentHand.Cards);
		if (m_useReserve) {
			equipmentCards.AddRange(deckManager.ReserveDeck.Cards.Where(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType())));
		}

		cardsToRemove = GetCards(equipmentCards, m_cardPrefab);

		foreach (Card card in cardsToRemove) {
			CardManager.Instance.DealCard(card.Container, DeckManager.Instance.GetDiscardDeck(card), card);
			// Waits one frame between discards.
			yield return null;
		}

		foreach (Card defaultCard in Player.Instance.DefaultEquipment) {
			EquipmentCard defaultEquipmentCard = defaultCard as EquipmentCard;
			if (!deckManager.PlayerEquipmentHand.Cards.Any(c => defaultEquipmentCard.EquipmentType.IsAssignableFrom((c as EquipmentCard).EquipmentType))) {
				IEnumerable<EquipmentCard> reserveCards = deckManager.ReserveDeck.Cards.Where(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType())).Cast<EquipmentCard>();
				// A reserve card qualifies when its type equals the default card's type or is a
				// base of it.
				List<EquipmentCard> validReserveCards = reserveCards.Where(c => c.EquipmentType.IsAssignableFrom(defaultEquipmentCard.EquipmentType)).ToList();

				if (validReserveCards.Count > 0) {
					// The exclusive upper bound keeps the index within 0 to Count - 1.
					EquipmentCard reserveReplacement = validReserveCards[UnityEngine.Random.Range(0, validReserveCards.Count)];
					CardManager.Instance.DealCard(reserveReplacement.Container, deckManager.PlayerEquipmentHand, reserveReplacement);
				} else {
					CardManager.Instance.FakeDeal(deckManager.OffscreenContainer, deckManager.PlayerEquipmentHand, defaultEquipmentCard);
				}
			}
		}

		base.Apply();
	}

	/// <summary>
	/// With m_all set, every card whose id matches is returned. Otherwise only the first match is
	/// returned, or an empty list if there is none.
	/// </summary>
	private List<Card> GetCards(List<Card> a_cards, Card a_cardPrefab) {
		List<Card> cardsToRemove = new List<Card>();
		if (m_all) {
			cardsToRemove = a_cards.Where(c => c.CardData.Id == a_cardPrefab.CardData.Id).ToList();
		} else {
			Card card = a_cards.FirstOrDefault(c => c.CardData.Id == a_cardPrefab.CardData.Id);
			if (card != null) {
				cardsToRemove.Add(card);
			}
		}

		return cardsToRemove;
	}

	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		// Apply dereferences m_cardPrefab, so a missing prefab is reported here.
		if (m_cardPrefab == null) {
			return "No Card Prefab specified";
		}
		return string.Empty;
	}
}
