/*
 * Discards modifier cards from the player's modifier hand in a coroutine, one per frame, and calls
 * base.Apply after the last discard. When a specific card is set, cards are matched by its id and
 * the type filter is ignored. Otherwise CheckType keeps blessings, curses, or any card. GetCards
 * returns every match, or a single match that is either random or the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Domain.Model.Data;
using UnityEngine;

public class RemoveModifierCardEventResult : EncounterEventResult {
	private enum ModifierType {
		Any,
		Blessing,
		Curse
	}

	[SerializeField]
	private ModifierCard m_specificCard;

	[SerializeField]
	private ModifierType m_type;

	[SerializeField]
	private bool m_all = true;

	[SerializeField]
	private bool m_random;

	public override void Apply() {
		StartCoroutine(DoApply());
	}

	private IEnumerator DoApply() {
		List<ModifierCard> cardsToRemove = new List<ModifierCard>();
		// Cast requires every card in the modifier hand to be a ModifierCard.
		IEnumerable<ModifierCard> modifierCards = DeckManager.Instance.PlayerModifierHand.Cards.Cast<ModifierCard>();

		if (m_specificCard != null) {
			cardsToRemove = GetCards(modifierCards, c => c.CardData.Id == m_specificCard.CardData.Id);
		} else {
			cardsToRemove = GetCards(modifierCards, c => CheckType(c));
		}

		foreach (ModifierCard card in cardsToRemove) {
			CardManager.Instance.DealCard(card.Container, DeckManager.Instance.GetDiscardDeck(card), card);
			yield return null;
		}

		base.Apply();
	}

	private List<ModifierCard> GetCards(IEnumerable<ModifierCard> a_cards, Func<ModifierCard, bool> a_predicate) {
		if (a_predicate == null)
			a_predicate = c => true;

		List<ModifierCard> cardsToRemove = new List<ModifierCard>();
		if (m_all) {
			cardsToRemove = a_cards.Where(c => a_predicate(c)).ToList();
		} else {
			// findCards is lazy, so Count, ElementAtOrDefault and FirstOrDefault each rerun the
			// predicate.
			IEnumerable<ModifierCard> findCards = a_cards.Where(c => a_predicate(c));
			ModifierCard card = null;
			if (m_random) {
				// With no matches, Random.Range(0, 0) returns 0 and ElementAtOrDefault yields
				// null, so nothing is removed.
				int index = UnityEngine.Random.Range(0, findCards.Count());
				card = findCards.ElementAtOrDefault(index);
			} else {
				card = findCards.FirstOrDefault();
			}
				
			if (card != null) {
				cardsToRemove.Add(card);
			}
		}
		
		return cardsToRemove;
	}

	private bool CheckType(ModifierCard a_modifierCard) {
		switch (m_type) {
		case ModifierType.Any:
			return true;
		case ModifierType.Blessing:
			return a_modifierCard.Type == ModifierCard.ModifierType.Blessing;
		case ModifierType.Curse:
			return a_modifierCard.Type == ModifierCard.ModifierType.Curse;
		}
		// Reached only for values outside the three declared cases.
		return false;
	}

	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
