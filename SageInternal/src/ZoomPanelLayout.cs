using UnityEngine;

/// <summary>
/// Panel shown beside a zoomed card with its title, description and lore.
/// </summary>
public class ZoomPanelLayout : MonoBehaviour
{
	[SerializeField] private UILabel m_titleLabel;
	[SerializeField] private UILabel m_descriptionLabel;
	[SerializeField] private UILabel m_loreLabel;

	public virtual Card Card
	{
		set
		{
			UIUtils.SetLabelText(m_titleLabel, value.Title);
			UIUtils.SetLabelText(m_descriptionLabel, value.Description);
			UIUtils.SetLabelText(m_loreLabel, value.Lore);
		}
	}
}
