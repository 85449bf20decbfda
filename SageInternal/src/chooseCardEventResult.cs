/*
 * Draws up to NumCards unused cards of one card type as a set and offers them in the card choice
 * container, where the player zooms a card and confirms it. Each confirmed card is written into
 * its modifier entry's outgoing encounter entry and dealt to the encounter container. Once
 * RequiredCards picks are confirmed, outgoing entries that never got a card are cleared and the
 * choice ends. Cancelling a zoom puts the card back in its old slot. Apply must run first, because
 * it registers the encounter callback and resets both counters that the draw and pick handlers
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Domain.Model.Data;

public class ChooseCardEventResult : DrawCardEventResult
{
	/// <summary>
	/// Used both to pick the source container and as the draw filter, and chooses which card set is
	/// counted in CheckRequirements.
	/// </summary>
	[SerializeField] private CardType m_cardType = CardType.Unknown;
	/// <summary>
	/// Confirmed picks needed to end the choice; at 0, the first confirmed pick already ends it,
	/// because 1 &gt;= 0.
	/// </summary>
	[SerializeField] private int m_requiredCards = 0;
	/// <summary>
	/// Number of draw attempts per Apply; an attempt that finds no card still uses one up.
	/// </summary>
	[SerializeField] private int m_numCards = 0;
	[SerializeField] private float m_delay = 2f;
	[SerializeField] private string m_text = "MENU_CHOOSE_CARD_TO_KEEP";
	/// <summary>
	/// Picks confirmed since the last Apply, compared against m_requiredCards in OnZoomActivate.
	/// </summary>
	private int m_choiceCounter = 0;
	/// <summary>
	/// Draw attempts left; counts down from m_numCards in GetNextDrawCardInfo.
	/// </summary>
	private int m_drawCardCounter = 0;
	/// <summary>
	/// Entries from the latest OnAddToEncounter call; the zoom and completion handlers look cards
	/// up here.
	/// </summary>
	private EncounterContainer.ModifierData[] m_currentModifierData = null;
	
	/// <summary>
	/// The base pulls cards through this property; it yields null once the counter is spent or no
	/// matching card is left.
	/// </summary>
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
	
	public CardType CardType
	{
		get { return m_cardType; }
		set { m_cardType = value; }
	}
	
	public int RequiredCards
	{
		get { return m_requiredCards; }
		set { m_requiredCards = value; }
	}
	
	public int NumCards
	{
		get { return m_numCards; }
		set { m_numCards = value; }
	}
	
	public float Delay
	{
		get { return m_delay; }
		set { m_delay = value; }
	}
	
	public string Text
	{
		get { return m_text; }
		set { m_text = value; }
	}
	
	public override void Apply()
	{
		// The callback and both counters are set before base.Apply, so any drawing that base.Apply
		// starts sees NumCards attempts and zero picks.
		m_setModifiers.Add(OnAddToEncounter);
		m_drawCardCounter = m_numCards;
		m_choiceCounter = 0;
		
		base.Apply();
	}

	private DrawCardInfo GetNextDrawCardInfo()
	{
		DrawCardInfo drawCardInfo = null;
		if (m_drawCardCounter > 0)
		{
			// Cards already in m_usedCards are excluded, so the same card is never offered twice
			// in one set.
			drawCardInfo = CardManager.Instance.GetCardFromDeck(GetSourceContainer(m_cardType), (Card c) => { return c.CardType == (this as ChooseCardEventResult).CardType && !m_usedCards.Contains(c); });
			// The counter drops even when nothing was found; with NumCards 3 and only 2 matching
			// cards, the third call returns null.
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
		// Choice cards keep the order of the modifier entries.
		List<Card> choiceCards = (from d in a_modifierData select d.inCard).ToList<Card>();
		CardChoiceContainer.CardChoiceData choiceData = new CardChoiceContainer.CardChoiceData()
		{
			text = m_text,
			sourceContainer = a_modifierData[0].sourceContainer,
			cards = choiceCards,
			continueAction = OnCardChoiceClicked
		};
		
		// First waits for the choice display to be set up, then for the zoom choices to finish.
		yield return StartCoroutine(cardChoiceContainer.SetupChoice(choiceData, true));
		yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());
	}
	
	private void OnChoicesComplete()
	{
		// Any entry whose outgoing encounter entry got no card from a confirmed pick has that
		// entry set to null.
		for (int i = 0; i < m_currentModifierData.Length; i++)
		{
			EncounterContainer.ModifierData ciData = m_currentModifierData[i];
			if (ciData.outEncounterEntry != null && ciData.outEncounterEntry.card == null)
				ciData.outEncounterEntry = null;
		}
		
		DeckManager.Instance.CardChoiceContainer.EndChoice();
	}
	
	private void OnCardChoiceClicked(Card a_card)
	{
		// The darken strip stays up while a card is zoomed; OnZoomActivate and OnZoomCancel both
		// hide it.
		UIManager.Instance.DarkenStrip.Show();
		
		DeckManager.Instance.ZoomContainer.ZoomCard(a_card, DeckManager.Instance.CardChoiceContainer, OnZoomContinue, OnZoomCancel);
	}
	
	private void OnZoomContinue(Card a_card)
	{
		// Continuing from the zoom asks the card to activate; activation leads to OnZoomActivate,
		// and backing out leads to OnZoomCancel.
		a_card.ZoomActivate(OnZoomActivate, OnZoomCancel);
	}
	
	private void OnZoomActivate(Card a_card)
	{
		// Matches the confirmed card to its entry by incoming card, then records it as that
		// entry's outgoing card.
		EncounterContainer.ModifierData cData = m_currentModifierData.FirstOrDefault(d => d.inCard == a_card);
		cData.outEncounterEntry.card = a_card;
		CardManager.Instance.DealCard(a_card.Container, DeckManager.Instance.EncounterContainer, a_card);
		
		m_choiceCounter++;
		// With RequiredCards 2, the first pick makes the counter 1 and reopens the choice; the
		// second makes it 2 and ends it.
		if (m_choiceCounter >= m_requiredCards)
			OnChoicesComplete();
		else
		{
			// The remaining choices are re-laid out and made selectable again for the next pick.
			DeckManager.Instance.CardChoiceContainer.RepositionCards();
			UISelectionManager.Instance.UnlockGroup();
			UISelectionManager.Instance.SetSelectableGroup(DeckManager.Instance.CardChoiceContainer.SelectableGroup, true, true);
		}
		
		UIManager.Instance.DarkenStrip.Hide();
	}
	
	private void OnZoomCancel(Card a_card)
	{
		// Returns the card from the zoom container to the choice-container index it was taken
		// from.
		CardManager.Instance.DealCard(DeckManager.Instance.ZoomContainer, DeckManager.Instance.CardChoiceContainer, a_card, DeckManager.Instance.CardChoiceContainer.LastRemovedIndex);
		
		UISelectionManager.Instance.UnlockGroup();
		UISelectionManager.Instance.SetSelectableGroup(DeckManager.Instance.CardChoiceContainer.SelectableGroup, true, true);
		UIManager.Instance.DarkenStrip.Hide();
	}
	
	/// <summary>
	/// Every draw is treated as a set, whatever the first card is.
	/// </summary>
	protected override bool DrawAsSet(DrawCardInfo a_firstDrawCardInfo)
	{
		return true;
	}

	public override string CheckRequirements(ProfileData a_profileData, CardManager a_cardManager)
	{
		string result = string.Empty;

		// Compares the card-set count for the type with NumCards; types not listed here, such as
		// Unknown, always pass with an empty string.
		switch (m_cardType)
		{
			case CardType.Encounter:
				if (a_cardManager.GetCardsFromCardSetData<EncounterCard>(a_profileData.CardSetData).Count < NumCards)
					result = "Insufficient Encounter Cards in CardSet";
				break;
			case CardType.Monster:
				if (a_cardManager.GetCardsFromCardSetData<MonsterCard>(a_profileData.CardSetData).Count < NumCards)
					result = "Insufficient Monster Cards in CardSet";
				break;
			case CardType.Equipment:
				if (a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profileData.CardSetData).Count < NumCards)
					result = "Insufficient EquipmentCards in CardSet";
				break;
			case CardType.Supply:
				// Supply and Pain both count FortuneCards, filtered by fortune subtype; Supply
				// shortfalls are reported as "Gain" cards.
				if (a_cardManager.GetCardsFromCardSetData<FortuneCard>(a_profileData.CardSetData, (c) => { return (c as FortuneCard).Type == FortuneCard.FortuneType.Supply; }).Count < NumCards)
					result = "Insufficient Gain Cards in CardSet";
				break;
			case CardType.Pain:
				if (a_cardManager.GetCardsFromCardSetData<FortuneCard>(a_profileData.CardSetData, (c) => { return (c as FortuneCard).Type == FortuneCard.FortuneType.Pain; }).Count < NumCards)
					result = "Insufficient Pain Cards in CardSet";
				break;
			case CardType.Blessing:
				// Blessing and Curse both count ModifierCards, filtered by modifier subtype.
				if (a_cardManager.GetCardsFromCardSetData<ModifierCard>(a_profileData.CardSetData, (c) => { return (c as ModifierCard).Type == ModifierCard.ModifierType.Blessing; }).Count < NumCards)
					result = "Insufficient Blessing Cards in CardSet";
				break;
			case CardType.Curse:
				if (a_cardManager.GetCardsFromCardSetData<ModifierCard>(a_profileData.CardSetData, (c) => { return (c as ModifierCard).Type == ModifierCard.ModifierType.Curse; }).Count < NumCards)
					result = "Insufficient Curse Cards in CardSet";
				break;
		}
		
		return result;
	}
}
