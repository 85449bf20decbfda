/*
 * Reshuffles the map's cards in a coroutine and signals completion through base.Apply only after
 * every card has landed back in a slot. Quest-tagged cards go to their discard deck first. Each
 * remaining slot's card is then gathered into a shuffle container, shuffled, and dealt back one
 * per slot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Domain.Model.Data;

public class MapShuffleEventResult : EncounterEventResult {
	/// <summary>
	/// base.Apply is not called here; the coroutine calls it at its end.
	/// </summary>
	public override void Apply() {
		StartCoroutine(Shuffle());
	}
	
	private IEnumerator Shuffle() {
		MapLayout mapLayout = Map.Instance.MapLayout;
		List<MapLayoutSlot> slots = new List<MapLayoutSlot>();
		
		for (int i = 0; i < mapLayout.Slots.Count; ++i) {
			MapLayoutSlot slot = mapLayout.Slots[i];
			
			// The current slot is left untouched, so the player's position keeps its card.
			if (slot == mapLayout.LastSelectedSlot) {
				// ignore last played slot
				continue;
			}
			
			for (int cardId = 0; cardId < slot.Cards.Count; ++cardId) {
				Card card = slot.Cards[cardId];
				
				if (card.MetaModifiers.Any(m => m is QuestCardMetaModifier)) {
					CardManager.Instance.DealCard(card.Container, DeckManager.Instance.GetDiscardDeck(card), card);
				}
			}

			// check if stair card exists and is complete
			if ((slot.AllowedCategories & MapLayoutSlot.Category.Stairs) != 0) {
				// A slot that allows stairs is expected to hold a card at index 0; a completed
				// stair stays out of the shuffle.
				EncounterCard stairCard = slot.Cards[0] as EncounterCard;
				
				if (stairCard.Complete) {
					// stair exists and is complete, ignore slot
					continue;
				}
			}
			
			// add slot for later shuffling
			slots.Add(slot);
		}
		
		CardContainer shuffleContainer = DeckManager.Instance.MapShuffleContainer;
		
		for (int i = 0; i < slots.Count; ++i) {
			MapLayoutSlot slot = slots[i];
			
			CardManager.Instance.DealCard(slot, shuffleContainer);
			yield return new WaitForSeconds(0.1f);
		}
		
		// Tops the wait up to one full add duration after the last deal. E.g. with a duration of
		// 0.5, 0.1 has already elapsed, so it waits 0.4; durations under 0.1 give 0.
		yield return new WaitForSeconds(Mathf.Max(0f, shuffleContainer.AddCardDuration - 0.1f));
		
		shuffleContainer.Shuffle();
		
		float shuffleAddSpeed = shuffleContainer.AddCardDuration;
		
		// Repositioning with zero duration snaps the shuffled order into place instantly.
		shuffleContainer.AddCardDuration = 0f;
		shuffleContainer.RepositionCards();
		shuffleContainer.AddCardDuration = shuffleAddSpeed;
		
		for (int i = 0; i < slots.Count; ++i) {
			MapLayoutSlot slot = slots[i];
			
			EncounterCard card = shuffleContainer.TopCard as EncounterCard;
			// Each card dealt back is reset to incomplete.
			card.Complete = false;

			CardManager.Instance.DealCard(card.Container, slot, card);
			yield return new WaitForSeconds(0.1f);
		}
		
		foreach (MapLayoutSlot slot in slots) {
			yield return slot.WaitForCardTransitions();
		}
		
		base.Apply();
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
