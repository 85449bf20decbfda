/*
 * Draws up to the set number of unused cards of one card type and offers them in the card choice
 * container, but inverts the pick. The card the player confirms from the zoom is sent to its
 * discard deck, and every other offered card goes on into the encounter. A single confirmation
 * ends the choice, and cancelling puts the zoomed card back in its old slot. Apply must run first,
 * because it registers the encounter callback and resets the draw counter. CheckRequirements
 * reports when the profile's card set holds fewer cards of the type than m_numCards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Domain.Model.Data;

public class ChooseCardTrickEventResult : DrawCardEventResult
{
	[SerializeField] private CardType 	m_cardType			= CardType.Unknown;
	/// <summary>
	/// Number of draw attempts per Apply; an attempt that finds no card still uses one up.
	/// </summary>
	[SerializeField] private int		m_numCards			= 0;
	[SerializeField] private string 	m_text 				= "MENU_CHOOSE_CARD_TO_KEEP";
	/// <summary>
	/// Draw attempts left; counts down from m_numCards in GetNextDrawCardInfo.
	/// </summary>
	private int 						m_drawCardCounter 	= 0;
	/// <summary>
	/// Entries from the latest OnAddToEncounter call; ChooseCard walks them to decide each card's
	/// outgoing entry.
	/// </summary>
	private EncounterContainer.ModifierData[] m_currentModifierData = null;
	
	protected override DrawCardInfo NextDrawCardInfo
	{
		get { return this.GetNextDrawCardInfo(); }
	}
	
	protected override bool IsSet
	{
		get { return true; }
	}
	
	protected override bool ShowCardsDrawing
	{
		get { return false; }
	}
	
	public override void Apply()
	{
		// The callback and draw counter are set before base.Apply, so any drawing it starts sees
		// fresh state; one pick ends the choice, so there is no pick counter.
		m_setModifiers.Add(this.OnAddToEncounter);
		m_drawCardCounter = m_numCards;
		
		base.Apply();
	}

	private DrawCardInfo GetNextDrawCardInfo()
	{
		DrawCardInfo drawCardInfo = null;
		if (m_drawCardCounter > 0)
		{
			// Excludes cards already in m_usedCards, so a card is offered at most once per set.
			drawCardInfo = CardManager.Instance.GetCardFromDeck(GetSourceContainer(m_cardType), (Card c) => { return c.CardType == (this as ChooseCardTrickEventResult).m_cardType && !m_usedCards.Contains(c); });
			// The counter drops even when nothing matched; with 3 draws and 2 matching cards, the
			// third call returns null.
			m_drawCardCounter--;
			if (drawCardInfo != null)
				m_usedCards.Add(drawCardInfo.Card);
		}

		return drawCardInfo;
	}
	
	private IEnumerator OnAddToEncounter(EncounterContainer.ModifierData[] a_modifierData)
	{
		m_currentModifierData = a_modifierData;
		
		CardChoiceContainer cardChoiceContainer = DeckManager.Instance.CardChoiceContainer;
		// Choice cards keep the order of the modifier entries, and the source container comes from
		// the first entry, so at least one entry is needed.
		CardChoiceContainer.CardChoiceData choiceData = new CardChoiceContainer.CardChoiceData()
		{
			text = m_text,
			sourceContainer = a_modifierData[0].sourceContainer,
			cards = (from d in a_modifierData select d.inCard).ToList<Card>(),
			continueAction = OnCardChoiceClicked
		};
		
		yield return StartCoroutine(cardChoiceContainer.SetupChoice(choiceData, true));
		yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());
	}
	
	private void OnChoicesComplete()
	{
		DeckManager.Instance.CardChoiceContainer.EndChoice();
	}
	
	private void OnCardChoiceClicked(Card a_card)
	{
		// Confirming the zoom goes to ChooseCard and backing out goes to CancelChoice; no darken
		// strip is shown here.
		System.Action<Card> zoomContinue = (Card c) => { ChooseCard(c); };
		System.Action<Card> zoomCancel = (Card c) => { CancelChoice(c); };
		DeckManager.Instance.ZoomContainer.ZoomCard(a_card, DeckManager.Instance.CardChoiceContainer, zoomContinue, zoomCancel);
	}
	
	protected virtual void ChooseCard(Card a_card)
	{
		// Inverts the selection: with offered cards A, B and C and B chosen, B's outgoing entry is
		// cleared while A and C are written as their own outgoing cards.
		for (int i = 0; i < m_currentModifierData.Length; i++)
		{
			EncounterContainer.ModifierData cIData = m_currentModifierData[i];
			if (cIData.inCard == a_card)
				cIData.outEncounterEntry = null;
			else if (cIData.outEncounterEntry != null)
				cIData.outEncounterEntry.card = cIData.inCard;
		}
		
		// The chosen card moves from the zoom container to its discard deck.
		CardManager.Instance.DealCard(DeckManager.Instance.ZoomContainer, DeckManager.Instance.GetDiscardDeck(a_card), a_card);
		// Each call deals one remaining card into the encounter container; the loop ends only once
		// the choice container's card list is empty.
		while (DeckManager.Instance.CardChoiceContainer.Cards.Count > 0)
			CardManager.Instance.DealCard(DeckManager.Instance.CardChoiceContainer, DeckManager.Instance.EncounterContainer);
		
		this.OnChoicesComplete();
	}
	
	private void CancelChoice(Card a_card)
	{
		// Returns the card to the choice-container index it came from, then makes the choices
		// selectable again.
		CardManager.Instance.DealCard(DeckManager.Instance.ZoomContainer, DeckManager.Instance.CardChoiceContainer, a_card, DeckManager.Instance.CardChoiceContainer.LastRemovedIndex);
		
		UISelectionManager.Instance.UnlockGroup();
		UISelectionManager.Instance.SetSelectableGroup(DeckManager.Instance.CardChoiceContainer.SelectableGroup, true, true);
	}

	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager)
	{
		string result = string.Empty;

		// Same card-set checks as the keep-a-card variant, compared against m_numCards; unlisted
		// types pass with an empty string.
		switch (m_cardType)
		{
			case CardType.Encounter:
				if (a_cardManager.GetCardsFromCardSetData<EncounterCard>(a_profileData.CardSetData).Count < m_numCards)
					result = "Insufficient Encounter Cards in CardSet";
				break;
			case CardType.Monster:
				if (a_cardManager.GetCardsFromCardSetData<MonsterCard>(a_profileData.CardSetData).Count < m_numCards)
					result = "Insufficient Monster Cards in CardSet";
				break;
			case CardType.Equipment:
				if (a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profileData.CardSetData).Count < m_numCards)
					result = "Insufficient EquipmentCards in CardSet";
				break;
			case CardType.Supply:
				if (a_cardManager.GetCardsFromCardSetData<FortuneCard>(a_profileData.CardSetData, (c) => { return (c as FortuneCard).Type == FortuneCard.FortuneType.Supply; }).Count < m_numCards)
					result = "Insufficient Gain Cards in CardSet";
				break;
			case CardType.Pain:
				if (a_cardManager.GetCardsFromCardSetData<FortuneCard>(a_profileData.CardSetData, (c) => { return (c as FortuneCard).Type == FortuneCard.FortuneType.Pain; }).Count < m_numCards)
					result = "Insufficient Pain Cards in CardSet";
				break;
			case CardType.Blessing:
				if (a_cardManager.GetCardsFromCardSetData<ModifierCard>(a_profileData.CardSetData, (c) => { return (c as ModifierCard).Type == ModifierCard.ModifierType.Blessing; }).Count < m_numCards)
					result = "Insufficient Blessing Cards in CardSet";
				break;
			case CardType.Curse:
				if (a_cardManager.GetCardsFromCardSetData<ModifierCard>(a_profileData.CardSetData, (c) => { return (c as ModifierCard).Type == ModifierCard.ModifierType.Curse; }).Count < m_numCards)
					result = "Insufficient Curse Cards in CardSet";
				break;
		}
		
		return result;
	}
}
