/*
 * Lets the player look at cards on the map. Each draw takes the top card of a random uncompleted
 * map slot not yet used, up to m_numCards draws. A per-card modifier zooms each card and, when the
 * player continues, deals it back to its source container.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Domain.Model.Data;

public class PeekMapCardEventResult : DrawCardEventResult {
	[SerializeField]
	private int m_numCards;
	
	private int m_drawCardCounter;
	
	private EncounterContainer.ModifierData m_currentModifierData;
	
	protected override DrawCardInfo NextDrawCardInfo {
		get { return GetNextDrawCardInfo(); }
	}

	protected override bool IsSet {
		get { return false; }
	}
	
	protected override bool ShowCardsDrawing {
		get { return false; }
	}
	
	public override void Apply() {
		m_cardModifiers.Add(OnAddToEncounter);
		
		m_drawCardCounter = m_numCards;
		
		base.Apply();
	}
	
	private DrawCardInfo GetNextDrawCardInfo() {
		DrawCardInfo drawCardInfo = null;
		
		if (m_drawCardCounter > 0) {
			// The slot list is copied before shuffling so the layout's own order stays intact.
			List<MapLayoutSlot> slots = new List<MapLayoutSlot>(Map.Instance.MapLayout.Slots);
			
			slots.Shuffle();
			
			// Null when no slot qualifies; the counter still decrements.
			MapLayoutSlot slot = slots.FirstOrDefault(s => s.TopCard != null && !s.IsComplete && !m_usedCards.Contains(s.TopCard));
			
			if (slot != null) {
				drawCardInfo = new DrawCardInfo(slot.TopCard, slot, slot);
			}
			
			m_drawCardCounter--;
			
			if (drawCardInfo != null) {
				m_usedCards.Add(drawCardInfo.Card);
			}
		}
		
		return drawCardInfo;
	}
	
	private IEnumerator OnAddToEncounter(EncounterContainer.ModifierData m_modifierData) {
		m_currentModifierData = m_modifierData;

		Card card = m_currentModifierData.inCard;
		
		DeckManager.Instance.ZoomContainer.ZoomCard(card, card.Container, OnZoomContinue, null);
		
		yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());
		
		// After the zoom closes, an out entry left without a card is cleared.
		if (m_currentModifierData.outEncounterEntry != null && m_currentModifierData.outEncounterEntry.card == null) {
			m_currentModifierData.outEncounterEntry = null;
		}
	}
	
	private void OnZoomContinue(Card a_card) {
		// Returns the zoomed card to the container recorded in the current modifier data.
		CardManager.Instance.DealCard(a_card.Container, m_currentModifierData.sourceContainer, a_card);
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
