/*
 * Shows the death screen. DoShow picks a message for the death type, builds a death card in the
 * container and waits for its transitions. It then sets the text, tweens the panel in and darkens
 * the background. OnShow hands selection to the panel's group. Hide deals the top card to its
 * discard deck, tweens out and releases the darkening.
 */
using UnityEngine;
using System.Collections;
using Domain.Model.Data;

public class UIDeathPanel : MonoBehaviour
{
	[SerializeField]
	private string m_healthString;
	[SerializeField]
	private string m_foodString;
	[SerializeField]
	private string m_forfeitString;

	[SerializeField]
	private UITween m_tween;

	#region selectables
	[SerializeField]
	private UISelectableGroup m_selectableGroup;
	[SerializeField]
	private UISelectable m_selectable;
	#endregion

	#region card
	[SerializeField]
	private UILabel m_contextText;
	[SerializeField]
	private CardContainer m_cardContainer;
	[SerializeField]
	private Card m_deathCardPrefab;
	#endregion

	public UISelectableGroup SelectableGroup { get { return m_selectableGroup; } }
	public UISelectable Selectable { get { return m_selectable; } }

	public void Show(PlayerDeathType a_deathType)
	{
		StartCoroutine(DoShow(a_deathType));
	}

	IEnumerator DoShow(PlayerDeathType a_deathType)
	{
		string text = string.Empty;
		// A death type not listed here leaves the label with no message.
		switch (a_deathType)
		{
		case PlayerDeathType.Wounds:
			text = m_healthString;
			break;
		case PlayerDeathType.Starvation:
			text = m_foodString;
			break;
		case PlayerDeathType.Forfeit:
			text = m_forfeitString;
			break;
		}

		CardManager.Instance.BuildCard(m_deathCardPrefab, m_cardContainer, true, (CardData)null);
		// The text is set only after the card has finished its transitions.
		yield return StartCoroutine(m_cardContainer.WaitForCardTransitions());
		
		UIUtils.SetLabelText(m_contextText, text);

		m_tween.Show();
		UIManager.Instance.Darken.Show();
	}

	void OnShow()
	{
		UISelectionManager.Instance.UnlockGroup();
		// The group is unlocked first so the panel's own group can take selection.
		UISelectionManager.Instance.SetSelectableGroup(SelectableGroup, true, true);
	}

	public void Hide()
	{
		CardManager.Instance.DealCard(m_cardContainer, DeckManager.Instance.GetDiscardDeck(m_cardContainer.TopCard));
		m_tween.Hide();
		// Pairs with the Darken.Show in DoShow, keeping the overlay's reference count balanced.
		UIManager.Instance.Darken.Hide();
	}
}
