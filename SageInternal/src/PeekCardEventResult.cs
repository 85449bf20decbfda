/*
 * Lets the player look at several cards of one type from their deck and put them back on the top
 * or bottom. Apply registers OnAddToEncounter as a set modifier before the base draw.
 * GetNextDrawCardInfo supplies up to m_numCards unused cards of m_cardType. OnAddToEncounter shows
 * those cards in the card choice container, and the continue or cancel callback runs Complete.
 * Complete deals every shown card back into the source deck at one index and closes the choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Domain.Model.Data;

public class PeekCardEventResult : DrawCardEventResult {
	/// <summary>
	/// Where the peeked cards return; TopOrBottom lets the player choose.
	/// </summary>
	public enum PeekMode {
		Top,
		Bottom,
		TopOrBottom
	}
	
	/// <summary>
	/// These text values are passed to the card choice, picked per mode in OnAddToEncounter.
	/// </summary>
	[SerializeField]
	private string m_peekTopText = "MENU_PEEK_TOP";
	
	[SerializeField]
	private string m_peekBottomText = "MENU_PEEK_BOTTOM";
	
	[SerializeField]
	private string m_peekTopOrBottomText = "MENU_PEEK_TOP_OR_BOTTOM";
	
	[SerializeField]
	private string m_navTopText = "MENU_NAV_TOP";
	
	[SerializeField]
	private string m_navBottomText = "MENU_NAV_BOTTOM";
	
	[SerializeField]
	private CardType m_cardType;
	
	[SerializeField]
	private int m_numCards;
	
	[SerializeField]
	private PeekMode m_mode;
	
	/// <summary>
	/// Draws left in the current Apply; reset from m_numCards on each Apply.
	/// </summary>
	private int m_drawCardCounter;
	
	/// <summary>
	/// Modifier entries of the current peek, kept for Complete.
	/// </summary>
	private EncounterContainer.ModifierData[] m_currentModifierData;
	
	protected override DrawCardInfo NextDrawCardInfo {
		get { return GetNextDrawCardInfo(); }
	}

	protected override bool IsSet {
		get { return true; }
	}
	
	protected override bool ShowCardsDrawing {
		get { return false; }
	}
	
	protected override bool BypassEncouterModifiers {
		get { return true; }
	}
	
	public override void Apply() {
		m_setModifiers.Add(OnAddToEncounter);
		
		m_drawCardCounter = m_numCards;
		
		base.Apply();
	}
	
	private DrawCardInfo GetNextDrawCardInfo() {
		DrawCardInfo drawCardInfo = null;
		
		if (m_drawCardCounter > 0) {
			drawCardInfo = CardManager.Instance.GetCardFromDeck(GetSourceContainer(m_cardType), c => {
				return c.CardType == m_cardType && !m_usedCards.Contains(c); 
			});
			
			// Decremented even when no card matched, so at most m_numCards lookups happen per
			// Apply.
			m_drawCardCounter--;
			
			if (drawCardInfo != null) {
				m_usedCards.Add(drawCardInfo.Card);
			}
		}
		
		return drawCardInfo;
	}
	
	private IEnumerator OnAddToEncounter(EncounterContainer.ModifierData[] a_modifierData) {
		m_currentModifierData = a_modifierData;
		
		string text = string.Empty;
		string continueText = string.Empty;
		string cancelText = string.Empty;
		
		switch (m_mode) {
		case PeekMode.Top:
			text = m_peekTopText;
			continueText = m_navTopText;
			break;
			
		case PeekMode.Bottom:
			text = m_peekBottomText;
			continueText = m_navBottomText;
			break;
			
		// Continue means bottom and cancel means top; Complete maps them to index 0 and to the end
		// of the source list.
		case PeekMode.TopOrBottom:
			text = m_peekTopOrBottomText;
			continueText = m_navBottomText;
			cancelText = m_navTopText;
			break;
			
		default:
			throw new NotSupportedException();
		}
		
		CardChoiceContainer container = DeckManager.Instance.CardChoiceContainer;
		
		List<Card> choiceCards = a_modifierData.Select(d => d.inCard).ToList();
		
		// sourceContainer is read from the first entry, so a_modifierData needs at least one
		// element.
		CardChoiceContainer.CardChoiceData choiceData = new CardChoiceContainer.CardChoiceData {
			text = text,
			sourceContainer = a_modifierData[0].sourceContainer,
			cards = choiceCards,
			continueAction = OnCardChoiceContinue,
			continueText = continueText,
			cancelAction = m_mode == PeekMode.TopOrBottom ? OnCardChoiceCancel : null as Action<Card>,
			cancelText = cancelText
		};
		
		yield return StartCoroutine(container.SetupChoice(choiceData, true));
		
		// The coroutine ends once the zoom choices resolve; Complete runs from the choice
		// callbacks.
		yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());
	}
	
	private void Complete(bool a_continue) {
		CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;
		CardContainer source = GetSourceContainer(m_cardType);
		List<Card> cards = choiceContainer.Cards;
		
		// Index 0 is the bottom of the source deck and Cards.Count is the top; e.g. with 20 cards,
		// Top inserts at 20 and Bottom at 0.
		int index = 0;
		
		switch (m_mode) {
		case PeekMode.Top:
			index = source.Cards.Count;
			break;
			
		case PeekMode.Bottom:
			index = 0;
			break;
			
		case PeekMode.TopOrBottom:
			index = a_continue ? 0 : source.Cards.Count;
			break;
			
		default:
			throw new NotSupportedException();
		}
		
		// This loop relies on DealCard taking each card out of the choice container's list;
		// otherwise it would not end.
		while (cards.Count > 0) {
			Card card = cards[0];
			
			CardManager.Instance.DealCard(choiceContainer, source, card, index);
		}
			
		// Any out encounter entry left without a card is reset to null.
		for (int i = 0; i < m_currentModifierData.Length; ++i) {
			EncounterContainer.ModifierData d = m_currentModifierData[i];
			
			if (d.outEncounterEntry != null && d.outEncounterEntry.card == null) {
				d.outEncounterEntry = null;
			}
		}			
		
		DeckManager.Instance.CardChoiceContainer.EndChoice();
		
		// Releases the UI selection group once the choice is closed.
		UISelectionManager.Instance.UnlockGroup();
	}
	
	private void OnCardChoiceContinue(Card a_card) {
		Complete(true);
	}
	
	private void OnCardChoiceCancel(Card a_card) {
		Complete(false);
	}

	/// <summary>
	/// Treats every draw as one set, whatever the first drawn card is.
	/// </summary>
	protected override bool DrawAsSet(DrawCardInfo a_firstDrawCardInfo) {
		return true;
	}
	
	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager) {
		string output = string.Empty;
		
		// Checks that the profile's card set holds at least m_numCards of the peeked type. Supply
		// and Pain count fortune cards by type, and Blessing and Curse count modifier cards by
		// type. E.g. m_numCards 3 with two Monster cards gives the Monster message. Any other card
		// type passes.
		switch (m_cardType) {
		case CardType.Encounter:
			if (a_cardManager.GetCardsFromCardSetData<EncounterCard>(a_profileData.CardSetData).Count < m_numCards) {
				output = "Insufficient Encounter Cards in CardSet";
			}
			break;
			
		case CardType.Monster:
			if (a_cardManager.GetCardsFromCardSetData<MonsterCard>(a_profileData.CardSetData).Count < m_numCards) {
				output = "Insufficient Monster Cards in CardSet";
			}
			break;
			
		case CardType.Equipment:
			if (a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profileData.CardSetData).Count < m_numCards) {
				output = "Insufficient EquipmentCards in CardSet";
			}
			break;
			
		case CardType.Supply:
			if (a_cardManager.GetCardsFromCardSetData<FortuneCard>(a_profileData.CardSetData, c => (c as FortuneCard).Type == FortuneCard.FortuneType.Supply).Count < m_numCards) {
				output = "Insufficient Gain Cards in CardSet";
			}
			break;
			
		case CardType.Pain:
			if (a_cardManager.GetCardsFromCardSetData<FortuneCard>(a_profileData.CardSetData, c => (c as FortuneCard).Type == FortuneCard.FortuneType.Pain).Count < m_numCards) {
				output = "Insufficient Pain Cards in CardSet";
			}
			break;
			
		case CardType.Blessing:
			if (a_cardManager.GetCardsFromCardSetData<ModifierCard>(a_profileData.CardSetData, c => (c as ModifierCard).Type == ModifierCard.ModifierType.Blessing).Count < m_numCards) {
				output = "Insufficient Blessing Cards in CardSet";
			}
			break;
			
		case CardType.Curse:
			if (a_cardManager.GetCardsFromCardSetData<ModifierCard>(a_profileData.CardSetData, c => (c as ModifierCard).Type == ModifierCard.ModifierType.Curse).Count < m_numCards) {
				output = "Insufficient Curse Cards in CardSet";
			}
			break;
		}
		
		return output;
	}
}
