using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deck-builder tab for one bookmark: a title, its icons, a bracket spanning the category's cards
/// on the page and a side sprite marking where the category starts.
/// </summary>
public class CategoryMarker : MonoBehaviour
{
	[SerializeField] private UIPanel m_panel;
	[SerializeField] private UILabel m_title;
	[SerializeField] private UISprite m_bracket;
	[SerializeField] private UISprite m_sideSprite;
	[SerializeField] private CategoryMarkerIcon m_iconPrefab;
	[SerializeField] private Transform m_iconTransform;
	[SerializeField] private Vector3 m_iconSpacing;
	[SerializeField] private bool m_hideInStack;

	private Bookmark m_bookmark;
	private GoTween m_tween;

	public UIPanel Panel { get { return m_panel; } }
	public bool HideInStack { get { return m_hideInStack; } }
	public bool HideBracket { set { m_bracket.enabled = !value; } }
	public bool SideSpriteEnabled { set { m_sideSprite.enabled = value; } }
	public int Width { set { m_bracket.width = value; } }

	/// <summary>
	/// Setting the bookmark fills the title and builds one icon per bookmark icon.
	/// </summary>
	public Bookmark Bookmark
	{
		get { return m_bookmark; }
		set
		{
			m_bookmark = value;
			m_title.text = m_bookmark.LocalisedTitle;

			List<string> icons = m_bookmark.GetIcons();
			for (int i = 0; i < icons.Count; ++i)
			{
				CategoryMarkerIcon icon = ObjectUtils.Instantiate<CategoryMarkerIcon>(m_iconPrefab, m_iconTransform);
				icon.transform.localPosition = m_iconSpacing * i;
				icon.Icon = icons[i];
			}
		}
	}

	public void Hide(bool a_hide)
	{
		m_panel.alpha = a_hide ? 0.0f : 1.0f;
	}

	/// <summary>
	/// Moves to a viewport point of the marker's UI camera plus a local offset; the side sprite is
	/// shown again on each move. A zero duration places the marker at once.
	/// </summary>
	public void GoTo(Vector3 a_viewportPosition, Vector3 a_spacing, float a_duration)
	{
		SideSpriteEnabled = true;

		if (m_tween != null)
		{
			m_tween.destroy();
			m_tween = null;
		}

		Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		Vector3 localPosition = transform.parent.InverseTransformPoint(uiCamera.ViewportToWorldPoint(a_viewportPosition)) + a_spacing;

		if (a_duration <= 0.0f)
		{
			transform.localPosition = localPosition;
		}
		else
		{
			m_tween = Go.to(transform, a_duration, new GoTweenConfig().localPosition(localPosition).setEaseType(GoEaseType.QuintOut));
		}
	}
}
