/*
 * Base for a deck-builder tab that owns a card container and a bookmark list filled by subclasses.
 * It passes selection, activation and cancel on that container to listeners through three callback
 * properties. Subclasses supply the card type, count, limit and category statistics, and the base
 * derives readiness and card order from them. Start wires the container's input, and Hide slides
 * the tab between its position at Awake and an offset from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public abstract class DeckBuilderMode : MonoBehaviour {

	[SerializeField] private DeckInfoPanel m_infoPanel;
	[SerializeField] protected CardContainer m_container;
	[SerializeField] private string m_titleText;
	[SerializeField] private GameObject m_selectedSprite;
	[SerializeField] protected CategoryMarker m_categoryMarkerPrefab;
	[SerializeField] private Transform m_lightTransform;
	[SerializeField] private Color m_lightColour;
	[SerializeField] private Vector3 m_hidePosition;
	/// <summary>
	/// Subclasses fill this in their Awake after base.Awake; its order sets GetCardOrder results
	/// and marker stack order.
	/// </summary>
	protected List<Bookmark> m_bookmarks = new List<Bookmark>();

	private OnModeActionedHandler m_onModeActivated;
	private OnModeActionedHandler m_onModeSelected;
	private OnModeActionedHandler m_onBack;

	private Vector3 m_startPos;

	public abstract Type CardType { get; }
	public abstract int CategoryCount { get; }
	public abstract int GetCategoryIndex( Card a_card );
	public abstract int GetCategoryQuantity( int a_index );
	public abstract string GetCategoryIcon( int a_index );
	public abstract string Icon { get; }
	public abstract int CardCount { get; }
	public abstract int CardLimit { get; }

	public bool IsInsufficient
	{
		get
		{
			return CardCount < CardLimit;
		}
	}

	public bool IsOverflowing
	{
		get
		{
			return CardCount > CardLimit;
		}
	}

	public CardContainer Container
	{
		get
		{
			return m_container;
		}
	}

	public string TitleText
	{
		get
		{
			return m_titleText;
		}
	}

	public List<Bookmark> Bookmarks
	{
		get
		{
			return m_bookmarks;
		}
	}

	public OnModeActionedHandler OnModeActivated
	{
		get
		{
			return m_onModeActivated;
		}
		set
		{
			m_onModeActivated = value;
		}
	}

	public OnModeActionedHandler OnModeSelected
	{
		get
		{
			return m_onModeSelected;
		}
		set
		{
			m_onModeSelected = value;
		}
	}

	public OnModeActionedHandler OnBack
	{
		get
		{
			return m_onBack;
		}
		set
		{
			m_onBack = value;
		}
	}

	public Transform LightTransform
	{
		get
		{
			return m_lightTransform;
		}
	}

	public Color LightColour
	{
		get
		{
			return m_lightColour;
		}
	}

	protected virtual void Awake()
	{
		// Both Hide targets are relative to this position, captured before any tween moves the
		// tab.
		m_startPos = transform.localPosition;
	}

	void Start()
	{
		m_container.Selectable.OnSelectEvent += Select;
		m_container.SelectableClickAction = delegate( UISelectable s )
		{
			Activate();
		};
		m_container.SelectableCancelAction = delegate( UISelectable s )
		{
			Back();
		};
		// Sets the unselected look at startup without raising OnModeSelected.
		Select( m_container.Selectable, false );
	}

	/// <summary>
	/// Listeners hear only selection, never deselection; the sprite follows both.
	/// </summary>
	protected virtual void Select( UISelectable a_selectable, bool a_isSelected )
	{
		if( a_isSelected && m_onModeSelected != null )
		{
			m_onModeSelected( this );
		}
		m_selectedSprite.SetActive( a_isSelected );
	}

	void Activate()
	{
		if( m_onModeActivated != null )
		{
			m_onModeActivated( this );
		}
		m_selectedSprite.SetActive( false );
	}

	void Back()
	{
		if( m_onBack != null )
		{
			m_onBack( this );
		}
		m_selectedSprite.SetActive( false );
	}

	public bool CheckCardType( Card a_card )
	{
		// Subclasses of CardType pass as well as the exact type.
		return CardType.IsAssignableFrom( a_card.GetType() );
	}

	/// <summary>
	/// Returns the first matching bookmark's index; a card that matches no bookmark also gets 0.
	/// </summary>
	public int GetCardOrder( Card a_card )
	{
		for( int i=0; i<Bookmarks.Count; i++ )
		{
			if( Bookmarks[i].Check( a_card ) )
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// With limit 20, a count of 21 is never ready, 20 is ready, and 15 is ready only when
	/// a_cardSet holds no card of this mode's type.
	/// </summary>
	public bool IsReady( CardSet a_cardSet )
	{
		return !IsOverflowing && (!IsInsufficient || !a_cardSet.Cards.Any( c => CardType.IsAssignableFrom( c.GetType() ) ));
	}

	public void Hide( bool a_tf )
	{
		if( a_tf )
		{
			// Both directions tween for 0.5 s to an absolute local position.
			Go.to( transform, 0.5f, new GoTweenConfig().localPosition( m_startPos + m_hidePosition, false ) );
		}
		else
		{
			Go.to( transform, 0.5f, new GoTweenConfig().localPosition( m_startPos, false ) );
		}
	}

	public void RefreshInfoPanel()
	{
		m_infoPanel.Refresh( this );
	}

	public delegate void OnModeActionedHandler( DeckBuilderMode a_mode );
} // end class
