using UnityEngine;

/// <summary>
/// The two info panels that compare a new card with the one it would replace.
/// </summary>
public class ComparePanelManager : MonoBehaviour
{
	[SerializeField]
	private UICardInfoPanel m_newPanel;
	[SerializeField]
	private UICardInfoPanel m_oldPanel;

	public void ShowNew(bool a_show, Card a_card)
	{
		Show(m_newPanel, a_show, a_card);
	}

	public void ShowOld(bool a_show, Card a_card = null)
	{
		Show(m_oldPanel, a_show, a_card);
	}

	private void Show(UICardInfoPanel a_panel, bool a_show, Card a_card)
	{
		if (a_show)
		{
			a_panel.Show(a_card);
		}
		else
		{
			a_panel.Hide();
		}
	}
}
