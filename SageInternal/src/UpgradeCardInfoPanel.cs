/*
 * Info panel for upgrade cards. After the base panel's Show, it fills its title and description
 * labels from the card.
 */
using UnityEngine;

public class UpgradeCardInfoPanel : CourtCardInfoPanel
{
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_descriptionLabel;

	public override void Show( Card a_card, float a_delay = 0.0f )
	{
		base.Show( a_card, a_delay );

		UIUtils.SetLabelText( m_titleLabel, a_card.Title );
		UIUtils.SetLabelText( m_descriptionLabel, a_card.Description );
	}
}
