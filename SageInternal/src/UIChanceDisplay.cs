/*
 * Shows one icon per chance card of a choice, rebuilding the whole row from the prefab each time
 * Choice is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIChanceDisplay : MonoBehaviour
{
	[SerializeField]
	private UIChanceIcon m_chanceIconPrefab;
	[SerializeField]
	private float m_spacing;
	private List<UIChanceIcon> m_chanceIcons = new List<UIChanceIcon>();

	public Choice Choice
	{ 
		set
		{
			// Old icons are destroyed first, so assigning null just empties the row.
			for (int i = m_chanceIcons.Count - 1; i >= 0; i--)
				Destroy(m_chanceIcons[i].gameObject);
			m_chanceIcons.Clear();

			if (value != null)
			{
				for (int i = 0; i < value.ChanceCards.Count; i++)
				{
					UIChanceIcon chanceIcon = Instantiate(m_chanceIconPrefab) as UIChanceIcon;
					chanceIcon.transform.parent = transform;
					// Icons sit along local x, m_spacing apart; with a spacing of 40 the third
					// icon (i = 2) lands at x = 80.
					chanceIcon.transform.localPosition = new Vector3(m_spacing * i, 0.0f, 0.0f);
					chanceIcon.transform.localRotation = Quaternion.identity;
					chanceIcon.transform.localScale = Vector3.one;
					chanceIcon.ChanceType = value.ChanceCards[i].ChanceType;
					m_chanceIcons.Add(chanceIcon);
				}
			}
		}
	}
}
