/*
 * Maps a chance type to one of four sprite names set in the inspector and shows it on the icon
 * sprite.
 */
using UnityEngine;

public class UIChanceIcon : MonoBehaviour
{
	[SerializeField]
	private UISprite m_icon;
	[SerializeField]
	private string m_successSprite;
	[SerializeField]
	private string m_hugeSuccessSprite;
	[SerializeField]
	private string m_failSprite;
	[SerializeField]
	private string m_hugeFailSprite;

	public ChanceType ChanceType
	{
		set
		{
			// A value outside the four listed cases leaves the previous sprite in place.
			switch (value)
			{
			case ChanceType.Success:
				m_icon.spriteName = m_successSprite;
				break;
			case ChanceType.HugeSuccess:
				m_icon.spriteName = m_hugeSuccessSprite;
				break;
			case ChanceType.Failure:
				m_icon.spriteName = m_failSprite;
				break;
			case ChanceType.HugeFailure:
				m_icon.spriteName = m_hugeFailSprite;
				break;
			}
		}
	}
}
