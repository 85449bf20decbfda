/*
 * Shows or hides a card-choice label through a UITween, optionally filling format placeholders in
 * the text.
 */
using UnityEngine;

public class UICardChoice : MonoBehaviour
{


	[SerializeField]
	private UITween m_tween;
	[SerializeField]
	private UILabel m_text;

	public void Show(string a_text, object[] textArgs)
	{
		UIUtils.SetLabelText(m_text, a_text);
        if (textArgs != null)
        {
            // The label's text after SetLabelText is used as the format string; for example, "Pick
            // {0}" with args {3} becomes "Pick 3".
            m_text.text = string.Format(m_text.text, textArgs);
        }
		m_tween.Show();
	}

	public void Hide()
	{
		m_tween.Hide();
	}
}
