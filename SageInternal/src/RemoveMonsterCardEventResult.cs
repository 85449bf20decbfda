/*
 * Has the player pick monster cards from the encounter container through the card choice UI,
 * counting down from m_num, and delays base.Apply until the last pick. When m_num is zero or
 * below, no prompt appears and base.Apply runs at once. Each pick moves UI selection to a
 * neighbour, deals the card to its discard deck, and then either ends the choice or shows the
 * prompt again with the remaining count.
 */
using System.Linq;

using UnityEngine;

public class RemoveMonsterCardEventResult : EncounterEventResult {
	[SerializeField]
	private int m_num = 0;
	private int m_counter = 0;

	public override void Apply() {
		if (m_num > 0) {
			// The countdown is reset on every Apply.
			m_counter = m_num;
			var monsterCards = DeckManager.Instance.EncounterContainer.Cards.Where(c => typeof(MonsterCard).IsAssignableFrom(c.GetType()));
			// The first prompt's argument is m_num, while later prompts pass the number still
			// to discard.
			var arg = new CardChoiceContainer.CardChoiceData() {
				text = m_num > 1 ? "MENU_DISCARD_MONSTERS" : "MENU_DISCARD_MONSTER",
				textArgs = new object[] { m_num },
				sourceContainer = DeckManager.Instance.EncounterContainer,
				cards = monsterCards.ToList(),
				continueAction = c => {
					this.Discard(c);
				},
				continueText = "MENU_NAV_DISCARD",
				discardContainer = DeckManager.Instance.EncounterContainer
			};

			StartCoroutine(DeckManager.Instance.CardChoiceContainer.SetupChoice(arg));
			// base.Apply is skipped here; Discard calls it once the count reaches zero.
			return;
		}
		base.Apply();
	}

	private void Discard(Card a_card) {
		UISelectableItem item = a_card.Selectable as UISelectableItem;
		// Selection moves to the left neighbour, or else the right one, before the card leaves, so
		// focus lands on a remaining card.
		UISelectable selectable = item.selectOnLeft;
		if(selectable == null) {
			selectable = item.selectOnRight;
		}
		if(selectable != null) {
			UISelectionManager.Instance.SetUICameraSelectedObject(selectable);
		}
		CardManager.Instance.DealCard(a_card.Container, DeckManager.Instance.GetDiscardDeck(a_card), a_card);
		m_counter--;
		if(m_counter <= 0) {
			// Ending the choice and unlocking the UI group both happen before base.Apply.
			DeckManager.Instance.CardChoiceContainer.EndChoice();
			UISelectionManager.Instance.UnlockGroup();
			base.Apply();
		} else {
			// With m_num 2, one discard leaves 1, which selects the singular text.
			string text = m_counter > 1 ? "MENU_DISCARD_MONSTERS" : "MENU_DISCARD_MONSTER";

			// Example: with m_num 3, after one discard this shows 2.
			object[] args = new object[] { m_counter };

			DeckManager.Instance.CardChoiceContainer.RepositionCards();

			UIManager.Instance.CardChoiceUI.Show(text, args);
			return;
		}
	}

	public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager) {
		return string.Empty;
	}
}
