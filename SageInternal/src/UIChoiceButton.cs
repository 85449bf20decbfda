/*
 * Drives one choice button. Setting Choice fills the labels with the choice text, a chance
 * percentage and a letter. It enables the button only when the player's filter and the choice's
 * conditions allow, and moves the right arrow to follow the text. Awake wires the
 * UISelectableItem: selection toggles the arrows, recolours the labels and forwards to
 * OnSelectEvent. A click forwards to OnClickEvent and then disables the button.
 */
using UnityEngine;

public class UIChoiceButton : MonoBehaviour
{
	[SerializeField]
	private UILabel m_choiceText;
	[SerializeField]
	private UILabel m_letterText;
	[SerializeField]
	private UISelectableItem m_selectable;
	[SerializeField]
	private UISprite m_leftArrow;
	[SerializeField]
	private UISprite m_rightArrow;
	[SerializeField]
	private float m_rightArrowOffset;

	#region colour
	[SerializeField]
	private Color m_selectedColour;
	[SerializeField]
	private Color m_unselectedColour;
	[SerializeField]
	private Color m_disabledColour;
	#endregion

	private int m_index;
	private Choice m_choice;

	#region events
	public delegate void OnClickHandler(UIChoiceButton a_choiceButton);
	private OnClickHandler m_onClick;
	public OnClickHandler OnClickEvent { get { return m_onClick; } set { m_onClick = value; } }

	public delegate void OnSelectedHandler(UIChoiceButton a_choiceButton, bool a_selected);
	private OnSelectedHandler m_onSelect;
	public OnSelectedHandler OnSelectEvent { get { return m_onSelect; } set { m_onSelect = value; } }
	#endregion

	public UISelectableItem Selectable { get { return m_selectable; } }
	public string LetterText { set { UIUtils.SetLabelText(m_letterText, value); } }
	public Choice Choice
	{		
		get { return m_choice; }
		set
		{
			m_choice = value;
			if (m_choice != null)
			{
				m_choice.SetChanceCards();
				int cardCount = m_choice.ChanceCards.Count;
				// Starts at 100 and removes an equal share for each Failure or HugeFailure card;
				// with 4 cards, one of them failing, it ends at 75. With no cards the loop never
				// runs and it stays 100.
				float percentageChange = 100.0f;
				foreach (ChanceCard chanceCard in m_choice.ChanceCards)
					if (chanceCard.ChanceType == ChanceType.HugeFailure || chanceCard.ChanceType == ChanceType.Failure)
						percentageChange -= 1.0f / cardCount * 100.0f;

				// At exactly 100 an empty key is passed instead of CHOICE_AVAILABLE; otherwise the
				// percentage is truncated to an int for the text.
				string availableString = UIUtils.GetString(percentageChange == 100.0f ? string.Empty : "CHOICE_AVAILABLE", (int)percentageChange);
				string unavailableString = "CHOICE_UNAVAILABLE";
				// The letter cycles A to F by index modulo 6, so index 7 gives B.
				string requirementString = ((char)('A' + (ushort)(value.Index % 6))).ToString();

				// IsEnabled also recolours the labels, using whether this button is currently
				// selected.
				IsEnabled = Available;
				UIUtils.SetLabelText(m_choiceText, value.ChoiceText, Available ? availableString : unavailableString);
				UIUtils.SetLabelText(m_letterText, "CHOICE_OPTION_" + requirementString);
				gameObject.name = requirementString;

				NGUITools.AddWidgetCollider(gameObject);

				// Printed size is scaled by the label's local scale, so the arrow sits just past
				// the end of the rendered text plus m_rightArrowOffset.
				Vector3 textSize = Vector3.Scale(m_choiceText.printedSize, m_choiceText.transform.localScale);
				Vector3 rightArrowPosition = m_rightArrow.transform.localPosition;
				float tempX = m_choiceText.transform.localPosition.x + textSize.x + m_rightArrowOffset;
				rightArrowPosition.x = tempX;
				m_rightArrow.transform.localPosition = rightArrowPosition;
			}
			else
			{
				UIUtils.SetLabelText(m_choiceText, string.Empty);
				UIUtils.SetLabelText(m_letterText, string.Empty);
				gameObject.name = "defaultChoiceButton";
			}
		}
	}

	public bool IsEnabled
	{
		get { return m_selectable.IsSelectable; }
		set
		{
			m_selectable.IsSelectable = value;
			SetColour(UISelectionManager.Instance.SelectedObject == m_selectable);
		}
	}

	private bool Available
	{
		get
		{
			// Passes when every bit of the choice's tag is in the player's filter, or when the
			// filter equals int.MaxValue, which counts as accepting any tag.
			bool correctChoiceType = (Player.Instance.ChoiceFilter & m_choice.Tag) == m_choice.Tag || Player.Instance.ChoiceFilter == (Choice.ChoiceTag)int.MaxValue;
			bool conditionsMet = m_choice.ConditionsMet;
			return correctChoiceType && conditionsMet;
		}
	}

	void Awake()
	{
		m_selectable.OnSelectEvent += OnSelected;
		m_selectable.ClickAction = (_ => OnSelectableClicked());
		// Starts deselected so both arrows are hidden; with no choice yet, recolouring is skipped.
		OnSelected(m_selectable, false);
	}
	
	void OnSelectableClicked()
	{
		if (IsEnabled)
		{
			if (m_onClick != null)
				m_onClick(this);
			// Disabled after notifying, so repeat clicks do nothing until IsEnabled is set true
			// again or Choice is reassigned.
			IsEnabled = false;
		}
	}

	void OnSelected(UISelectable a_selectable, bool a_selected)
	{
		if (m_leftArrow != null)
			NGUITools.SetActive(m_leftArrow.gameObject, a_selected);
		if (m_rightArrow != null)
			NGUITools.SetActive(m_rightArrow.gameObject, a_selected);

		if (m_onSelect != null)
			m_onSelect(this, a_selected);

		if (m_choice != null)
			SetColour(a_selected);
	}

	public void SetColour(bool a_selected)
	{
		// An unavailable choice keeps the disabled colour whether or not it is selected.
		Color colour = m_disabledColour;
		if (Available)
			colour = a_selected ? m_selectedColour : m_unselectedColour;

		if (m_letterText != null)
			m_letterText.color = colour;
		if (m_choiceText != null)
			m_choiceText.color = colour;
	}
}
