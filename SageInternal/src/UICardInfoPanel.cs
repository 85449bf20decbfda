/*
 * Fills four labels from a Card and shows or hides them through a UITween that other code can also
 * reach.
 */
using UnityEngine;

public class UICardInfoPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel m_name;
	[SerializeField]
	private UILabel m_stat;
	[SerializeField]
	private UILabel m_value;
	[SerializeField]
	private UILabel m_description;
	[SerializeField]
	private UITween m_tween;

	public UITween Tween
	{
		get
		{
			return m_tween;
		}
	}

	private void SetInfo(Card a_card)
	{
		if (a_card != null)
        {
            // Only the title goes through UIUtils.SetLabelText; the other three fields are
            // assigned to the labels directly.
            UIUtils.SetLabelText(m_name, a_card.Title);
            m_description.text = a_card.LocalisedDescription;
            m_stat.text = a_card.StatValueString;
            m_value.text = a_card.ValueString;
        }
        else
        {
            // A null card blanks all four labels, so Show(null) shows an empty panel.
            m_name.text = string.Empty;
            m_stat.text = string.Empty;
            m_value.text = string.Empty;
            m_description.text = string.Empty;
        }
	}

	public void Show(Card a_card)
	{
		SetInfo(a_card);
		m_tween.Show();
	}

	public void Hide()
	{
		m_tween.Hide();
	}

}
