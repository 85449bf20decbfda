/*
 * Shows a localized equip prompt naming the given card through its transition, or hides the prompt
 * when the card is null.
 */
using UnityEngine;

public class EquipPrompt : MonoBehaviour {

	[SerializeField]
	private Transition m_transition;
	[SerializeField]
	private UILabel m_label;

	public void Show(Card a_card)
	{
		if (a_card != null)
		{
			m_label.text = UIUtils.GetString("MENU_EQUIP_PROMPT", new object[] { Localization.Localize(a_card.Title) });
			m_transition.SetAutoShow();
		}
		else
		{
			m_transition.SetAutoHide();
		}
	}
}
