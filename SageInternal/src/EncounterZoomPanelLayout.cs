/*
 * Shows one icon for each category flag set on an encounter card in the zoomed card panel. The
 * icon row is rebuilt each time a card is assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EncounterZoomPanelLayout : ZoomPanelLayout
{
	[SerializeField]
	private CategoryMarkerIcon m_categoryIconPrefab;
	[SerializeField]
	private Transform m_categoryTransform;
	[SerializeField]
	private Vector3 m_categorySpacing;

	private List<CategoryMarkerIcon> m_categoryIcons = new List<CategoryMarkerIcon>();

	public override Card Card 
	{ 
		set 
		{ 
			base.Card = value;

			// Old icons are destroyed on every assignment, including null, so no icon carries over
			// from the previous card.
			for (int i = 0; i < m_categoryIcons.Count; ++i)
			{
				Destroy(m_categoryIcons[i].gameObject);
			}
			m_categoryIcons.Clear();

			if (value != null && typeof(EncounterCard).IsAssignableFrom(value.GetType()))
			{
				EncounterCard encounterCard = value as EncounterCard;

				int catIdx = 0;
				// Treats each enum index as a bit, so index i tests flag 1<<i. With bits 0 and 2
				// set, icons land at spacing*0 and spacing*1, because catIdx counts only matched
				// flags.
				for (int i = 0; i < Enum.GetValues(typeof(Encounter.Category)).Length; ++i)
				{
					int catInt = 1 << i;
					if (((int)encounterCard.EncounterPrefab.Categories & catInt) != 0)
					{
						CategoryMarkerIcon icon = ObjectUtils.Instantiate<CategoryMarkerIcon>(m_categoryIconPrefab, m_categoryTransform);
						icon.transform.localPosition = m_categorySpacing * catIdx;
						icon.Icon = UIManager.GetEncounterCategoryIcon((Encounter.Category)catInt);
						m_categoryIcons.Add(icon);

						++catIdx;
					}
				}
			}
		} 
	}
}
