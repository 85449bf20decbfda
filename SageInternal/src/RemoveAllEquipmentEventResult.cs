/*
 * Discards equipment cards from the player's equipment hand, the reserve deck's equipment cards,
 * or both, and then refills any default equipment slot that is left empty in the hand. Cards whose
 * equipment type falls under the kept type are spared, as are cards whose id matches a default
 * equipment card. An empty slot gets a random matching reserve card when that is allowed, and
 * otherwise a newly built copy of the default card. The removed and added cards are recorded for
 * the IRemoveEquipment properties. Those lists stay filled until the encounter completes, when the
 * subscribed handler clears them and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;

public class RemoveAllEquipmentEventResult : EncounterEventResult, IRemoveEquipment {
	[SerializeField]
	private Equipment.EquipmentType m_keepEquipment;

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
		Encounter.OnEncounterComplete += OnEncounterComplete;
		// A null skipType means no equipment type is spared.
		Type skipType = Equipment.GetTypeFromEquipmentType(m_keepEquipment);

		List<Card> equipmentCards = new List<Card>();
		if (m_checkHand) {
			equipmentCards.AddRange(DeckManager.Instance.PlayerEquipmentHand.Cards);
		}
		if (m_checkReserve) {
			equipmentCards.AddRange(DeckManager.Instance.ReserveDeck.Cards.Where(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType())));
		}

		// The loop walks a local list that AddRange filled, so dealing cards out of their
		// containers does not change what it visits.
		for (int i = equipmentCards.Count-1; i >= 0; i--) {
			EquipmentCard c = equipmentCards[i] as EquipmentCard;
			if (c != null) {
				// IsAssignableFrom also spares subtypes: with Weapon kept, a card whose
				// EquipmentType derives from Weapon stays.
				if (skipType != null && skipType.IsAssignableFrom(c.EquipmentType)) {
					continue;
				}
				// Default cards are matched by CardData.Id, so any copy of a default card is kept.
				if (Player.Instance.DefaultEquipment.Any(d => d.CardData.Id == c.CardData.Id)) {
					continue;
				}
				HideCard(c);
			}
		}

		foreach (Card defaultCard in Player.Instance.DefaultEquipment) {
			EquipmentCard defaultEquipmentCard = defaultCard as EquipmentCard;
			// A slot counts as filled when some hand card's type equals the default card's type or
			// derives from it.
			if (!DeckManager.Instance.PlayerEquipmentHand.Cards.Any(c => defaultEquipmentCard.EquipmentType.IsAssignableFrom((c as EquipmentCard).EquipmentType))) {
				IEnumerable<EquipmentCard> reserveCards = DeckManager.Instance.ReserveDeck.Cards.Where(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType())).Cast<EquipmentCard>();
				// Reserve cards qualify in the opposite direction: their type must equal the
				// default's type or be a base of it.
				List<EquipmentCard> validReserveCards = reserveCards.Where(c => c.EquipmentType.IsAssignableFrom(defaultEquipmentCard.EquipmentType)).ToList();

				if (m_canReplaceFromReserve && validReserveCards.Count > 0) {
					// The upper bound of Random.Range is exclusive, so three valid cards give an
					// index of 0, 1 or 2.
					EquipmentCard reserveReplacement = validReserveCards[UnityEngine.Random.Range(0, validReserveCards.Count)];
					CardManager.Instance.DealCard(reserveReplacement.Container, DeckManager.Instance.PlayerEquipmentHand, reserveReplacement);
					m_addedCards.Add(reserveReplacement);
				} else {
					AddCard(defaultEquipmentCard);
				}
			}
		}

		base.Apply();
	}

	/// <summary>
	/// The new instance built from the prefab is recorded, not the prefab itself.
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

	private void OnEncounterComplete(Encounter a_encounter) {
		m_addedCards.Clear();
		m_removedCards.Clear();
		Encounter.OnEncounterComplete -= OnEncounterComplete;
	}

	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
