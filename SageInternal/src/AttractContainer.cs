/*
 * Card container that refreshes its layout every frame, sizing it by the larger of the live card
 * count and a cached count set from outside.
 */
using UnityEngine;

public class AttractContainer : CardContainer
{
	private int m_cachedCardCount;

	public AttractContainerLayout Layout
	{
		get
		{
			return base.Layout as AttractContainerLayout;
		}
	}

	public int CachedCardCount
	{
		set
		{
			m_cachedCardCount = value;
		}
	}

	protected override void Update()
	{
		base.Update();
		AttractContainerLayout layout = Layout;
		if (layout != null)
		{
			layout.UpdateCardTransforms(Cards, Mathf.Max(Cards.Count, m_cachedCardCount));
		}
	}
}
