/*
 * Removes at most one equipment card, chosen by a configured category, from the hand, the
 * reserve's equipment cards, or both. Cards whose id matches a default equipment card are never
 * candidates. The Any, Ring and Trinket categories pick at random among their matches; every other
 * category takes the first card of that exact type. Empty default slots are refilled only after a
 * card has been removed. Each refill builds a card through AddCard, from either a random matching
 * reserve card or the default card. Removed and added cards stay recorded until the encounter
 * completes, when the handler clears them and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;

public class RemoveRandomEquipmentCardEventResult : EncounterEventResult, IRemoveEquipment {
	private enum EquipmentType {
		Any,
		Weapon,
		Shield,
		Armour,
		Helm,
		Gloves,
		Ring,
		Amulet,
		Artifact,
		Trinket
	}

	[SerializeField]
	private RemoveRandomEquipmentCardEventResult.EquipmentType m_treasureType;

	[SerializeField]
	private bool m_checkHand = true;

	[SerializeField]
	private bool m_checkReserve;

	[SerializeField]
	private bool m_canReplaceFromReserve;

	private List<Card> m_removedCards = new List<Card>();

	private List<Card> m_addedCards = new List<Card>();

	public List<Card> RemovedCards {
		get {
			return m_removedCards;
		}
	}

	public List<Card> AddedCards {
		get {
			return m_addedCards;
		}
	}

	public override void Apply() {
		DeckManager deckManager = DeckManager.Instance;
		Encounter.OnEncounterComplete += OnEncounterComplete;

		List<EquipmentCard> equipmentCards = new List<EquipmentCard>();
		if (m_checkHand) {
			// Cast requires every card in the hand to be an EquipmentCard.
			equipmentCards.AddRange(deckManager.PlayerEquipmentHand.Cards.Cast<EquipmentCard>());
		}
		if (m_checkReserve) {
			equipmentCards.AddRange(deckManager.ReserveDeck.Cards.Where(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType())).Cast<EquipmentCard>());
		}

		EquipmentCard cardToRemove = null;
		// Walking backward keeps RemoveAt safe: removing index 2 of 4 shifts only index 3, which
		// has already been visited.
		for (int i = equipmentCards.Count-1; i >= 0; i--) {
			EquipmentCard c = equipmentCards[i];
			if (Player.Instance.DefaultEquipment.Any(d => d.CardData.Id == c.CardData.Id)) {
				equipmentCards.RemoveAt(i);
				continue;
			}
		}

		if (equipmentCards.Count > 0) {
			// Types are compared with ==, so subtypes do not match here. Because hand cards are
			// added to the list before reserve cards, the first match comes from the hand when
			// both sources are checked. If nothing matches, cardToRemove stays null.
			switch (m_treasureType) {
				case EquipmentType.Any: {
					// The exclusive upper bound means five candidates give an index from 0 to 4.
					cardToRemove = equipmentCards[UnityEngine.Random.Range(0, equipmentCards.Count)];
					break;
				}
				case EquipmentType.Weapon: {
					cardToRemove = equipmentCards.FirstOrDefault(c => c.EquipmentType == typeof(Weapon));
					break;
				}
				case EquipmentType.Shield: {
					cardToRemove = equipmentCards.FirstOrDefault(c => c.EquipmentType == typeof(Shield));
					break;
				}
				case EquipmentType.Armour: {
					cardToRemove = equipmentCards.FirstOrDefault(c => c.EquipmentType == typeof(Armour));
					break;
				}
				case EquipmentType.Helm: {
					cardToRemove = equipmentCards.FirstOrDefault(c => c.EquipmentType == typeof(Helm));
					break;
				}
				case EquipmentType.Gloves: {
					cardToRemove = equipmentCards.FirstOrDefault(c => c.EquipmentType == typeof(Gloves));
					break;
				}
				case EquipmentType.Ring: { 
					// pull the rings to a list
					IEnumerable<EquipmentCard> ringCards = equipmentCards.Where(c => c.EquipmentType == typeof(Ring));
					// pick a random card
					if (ringCards.Count() > 0) {
						// The Count guard keeps ElementAt in range; the lazy query is re-evaluated
						// on each call.
						cardToRemove = ringCards.ElementAt(UnityEngine.Random.Range(0, ringCards.Count()));
					}
					break;
				}
				case EquipmentType.Amulet: {
					cardToRemove = equipmentCards.FirstOrDefault(c => c.EquipmentType == typeof(Amulet));
					break;
				}
				case EquipmentType.Artifact: {
					cardToRemove = equipmentCards.FirstOrDefault(c => c.EquipmentType == typeof(Artifact));
					break;
				}
				case EquipmentType.Trinket: {
					// pull the trinkets to a list
					IEnumerable<EquipmentCard> trinketCards = equipmentCards.Where(c => c.EquipmentType == typeof(Trinket));
					// pick a random card
					if (trinketCards.Count() > 0) {
						cardToRemove = trinketCards.ElementAt(UnityEngine.Random.Range(0, trinketCards.Count()));
					}
					break;
				}
			}
		}
		
		// If no card was removed, no slot is refilled.
		if (cardToRemove != null) {
			HideCard(cardToRemove);

			foreach (Card defaultCard in Player.Instance.DefaultEquipment) {
				EquipmentCard defaultEquipmentCard = defaultCard as EquipmentCard;
				// do we have any cards in the hand that match the default card's equipment type
				if (!deckManager.PlayerEquipmentHand.Cards.Any(c => defaultEquipmentCard.EquipmentType.IsAssignableFrom((c as EquipmentCard).EquipmentType))) {
					IEnumerable<EquipmentCard> reserveCards = deckManager.ReserveDeck.Cards.Where(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType())).Cast<EquipmentCard>();
					// A reserve card qualifies when its type equals the default card's type or is
					// a base of it.
					List<EquipmentCard> validReserveCards = reserveCards.Where(c => c.EquipmentType.IsAssignableFrom(defaultEquipmentCard.EquipmentType)).ToList();

					if (m_canReplaceFromReserve && validReserveCards.Count > 0) {
						// The chosen reserve card is passed to AddCard as the template for
						// BuildCard rather than being dealt into the hand.
						AddCard(validReserveCards[UnityEngine.Random.Range(0, validReserveCards.Count)]);
					} else {
						AddCard(defaultEquipmentCard);
					}
				}
			}
		}

		base.Apply();
	}

	/// <summary>
	/// The built card goes into the equipment deck, and that instance, not the template, is
	/// recorded.
	/// </summary>
	private void AddCard(Card a_cardPrefab) {
		Card card = CardManager.Instance.BuildCard(a_cardPrefab, DeckManager.Instance.EquipmentDeck);
		card.Activate();
		m_addedCards.Add(card);
	}

	private void HideCard(Card a_card) {
		CardManager.Instance.DealCard(a_card.Container, DeckManager.Instance.GetDiscardDeck(a_card), a_card);
		m_removedCards.Add(a_card);
	}

	/// <summary>
	/// Clearing the lists and unsubscribing means each subscription made by Apply is handled once.
	/// </summary>
	private void OnEncounterComplete(Encounter a_encounter) {
		m_addedCards.Clear();
		m_removedCards.Clear();
		Encounter.OnEncounterComplete -= OnEncounterComplete;
	}

	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
