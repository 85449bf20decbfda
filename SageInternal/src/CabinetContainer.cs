/*
 * Card container that mirrors profile card data: each added card is refreshed from the profile,
 * clicking a non-empty slot examines the top card, and cards already in the profile's court list
 * are darkened.
 */
using System.Linq;
using Domain.Model.Data;

public class CabinetContainer : CardContainer
{
	protected override void Awake()
	{
		base.Awake();
		m_selectableClickAction = OnSlotClicked;
	}

	public void OnSlotClicked(UISelectable a_selectable)
	{
		if (Cards.Count > 0)
		{
			UIManager.Instance.StartOptions.ExamineCard(TopCard);
		}
	}

	protected override void OnCardAdded(Card a_card)
	{
		UpdateCard(a_card);
		base.OnCardAdded(a_card);
	}

	protected override bool CheckDarken(Card a_card)
	{
		return ProfileManager.Instance.Profile.CourtCardData.Any((CardData c) => c.Id == a_card.CardData.Id);
	}

	/// <summary>
	/// Court data wins over upgrade data; a card in neither list stays face down unless it is the
	/// current court card, because Flipped is reset to false first.
	/// </summary>
	private void UpdateCard(Card a_card)
	{
		ProfileData profile = ProfileManager.Instance.Profile;
		CardData data = profile.CourtCardData.FirstOrDefault((CardData c) => c.Id == a_card.CardData.Id);
		CardData data2 = profile.UpgradeCardData.FirstOrDefault((CardData c) => c.Id == a_card.CardData.Id);
		a_card.Flipped = false;
		if (data != null)
		{
			a_card.CardData = data;
		}
		else if (data2 != null)
		{
			a_card.CardData = data2;
		}
		else if (CourtCardManager.Instance.CurrentCourtCard.CardData.Id != a_card.CardData.Id)
		{
			a_card.Flipped = true;
		}
	}

	public void UpdateCards()
	{
		foreach (Card card in m_cards)
		{
			UpdateCard(card);
		}
		RepositionCards();
	}
}
