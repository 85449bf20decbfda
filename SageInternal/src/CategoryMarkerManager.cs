/*
 * Keeps one category marker per bookmark and, whenever the visible page of cards changes, moves
 * each marker above the first card on the page that its bookmark matches, or parks it in a left or
 * right stack when none of its cards are on the page. Every marker lives in m_markers, and a
 * marker may also sit in one stack's list. Stack and Unstack keep it to one stack, and
 * RepositionStack re-sorts and re-tweens whatever a stack holds. RepositionMarkers only handles
 * markers already made by CreateMarker.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class CategoryMarkerManager : MonoBehaviour {

	[SerializeField] private float m_markerTweenDuration = 0.375f;
	[SerializeField] private Vector3 m_markerSpacing;
	[SerializeField] private int m_markerCardWidth;
	[SerializeField] private int m_markerWidthOffset;
	[SerializeField] private MarkerStack m_leftStack;
	[SerializeField] private MarkerStack m_rightStack;
	[SerializeField] private int m_startingDepth;

	/// <summary>
	/// All live markers in creation order; both stacks hold references to markers from this same
	/// list.
	/// </summary>
	private List<CategoryMarker> m_markers = new List<CategoryMarker>();

	public void CreateMarker( Bookmark a_bookmark )
	{
		CategoryMarker marker = ObjectUtils.Instantiate( a_bookmark.CategoryMarkerPrefab, this.transform );
		marker.gameObject.name = "CategoryMarker_" + a_bookmark.LocalisedTitle;
		marker.Bookmark = a_bookmark;
		// Every marker starts at the base depth; RepositionStack raises depth for stacked markers
		// and Unstack puts it back.
		marker.Panel.depth = m_startingDepth;

		m_markers.Add( marker );
	}

	public void DestroyMarker( Bookmark a_bookmark )
	{
		// Only the first marker found for the bookmark is removed; removing it from a stack it is
		// not in leaves that stack unchanged.
		CategoryMarker marker = m_markers.FirstOrDefault( m => m.Bookmark == a_bookmark );
		if( marker != null )
		{
			m_markers.Remove( marker );
			m_rightStack.List.Remove( marker );
			m_leftStack.List.Remove( marker );

			Destroy( marker.gameObject );
		}
	}

	public bool CheckExisiting( Bookmark a_bookmark )
	{
		return m_markers.Any( m => m.Bookmark == a_bookmark );
	}

	/// <summary>
	/// For each marker, scans the visible page, counts matching cards to size the marker and
	/// anchors it at the first match; a_instant turns every tween into a zero-length move.
	/// </summary>
	public void RepositionMarkers( List<Card> a_cards, CardBrowserLayout a_layout, List<Bookmark> a_bookmarks, int a_currentBookmarkIndex, bool a_instant = false )
	{
		foreach( CategoryMarker marker in m_markers )
		{
			Card firstCard = null;
			int cardWidth = 0;

			// The start is clamped to 0 but the end bound uses the unclamped start: PageStartIndex
			// -2 with PageSize 5 scans indices 0, 1 and 2.
			int startIndex = Mathf.Max( 0, a_layout.PageStartIndex );
			int pageSize = a_layout.PageSize;
			for( int i=startIndex; i<Mathf.Min( a_layout.PageStartIndex + pageSize, a_cards.Count ); i++ )
			{
				Card card = a_cards[i];

				if( marker.Bookmark.Check( card ) )
				{
					cardWidth++;

					if( firstCard == null )
					{
						// Grab any markers that are in a stack
						marker.Hide( false );

						firstCard = card;
						Unstack( marker, a_bookmarks );
						// The layout-local target is turned into world space and then into
						// viewport space of the deck builder's secondary camera, and z is dropped
						// so only the 2D viewport point is used.
						Vector3 targetPos = a_layout.GetCardTargetPosition( firstCard, a_cards );

						FixedCamera cam = CardCamera.Instance.DeckBuilderSecondaryCamera;
						Vector3 pos = cam.WorldToViewportPoint( a_layout.transform.TransformPoint( targetPos ) );
						pos.z = 0;

						marker.GoTo( pos, m_markerSpacing, a_instant ? 0 : m_markerTweenDuration );

						// If the card just before the first match also matches, the category began
						// before this page, so the side sprite is switched off.
						if( i > 0 )
						{
							Card prevCard = a_cards[i-1];
							if( marker.Bookmark.Check( prevCard ) )
							{
								marker.SideSpriteEnabled = false;
							}
						}
					}
				}
			}

			// Bookmarks before the current index go left and those after go right; the current
			// bookmark's marker keeps whatever stack it already has. A bookmark missing from
			// a_bookmarks has index -1 and goes left whenever the current index is 0 or more.
			if( firstCard == null )
			{
				// Put remaining markers into a stack

				int bookmarkIndex = a_bookmarks.IndexOf( marker.Bookmark );
				if( bookmarkIndex < a_currentBookmarkIndex )
				{
					// Skipping a marker already in the target stack avoids re-adding it and
					// re-tweening the whole stack.
					if( GetStack( marker ) != m_leftStack )
					{
						Stack( marker, m_leftStack, a_bookmarks, a_instant );
					}
				}
				else if( bookmarkIndex > a_currentBookmarkIndex )
				{
					if( GetStack( marker ) != m_rightStack )
					{
						Stack( marker, m_rightStack, a_bookmarks, a_instant );
					}
				}

				if( marker.HideInStack )
				{
					marker.Hide( true );
				}
			}
			// Three matching cards with m_markerCardWidth 100 and offset 10 give 290; a marker
			// with no visible cards gets -10.
			marker.Width = cardWidth * m_markerCardWidth - m_markerWidthOffset;
		}
	}

	/// <summary>
	/// Unstacks first so the marker leaves any other stack, hides its bracket, then re-sorts and
	/// animates the target stack.
	/// </summary>
	void Stack( CategoryMarker a_marker, MarkerStack a_stack, List<Bookmark> a_bookmarks, bool a_instant )
	{
		Unstack( a_marker, a_bookmarks );
		a_marker.HideBracket = true;

		a_stack.List.Add( a_marker );
		RepositionStack( a_stack, a_bookmarks, a_instant );
	}

	/// <summary>
	/// Left is checked before right; null means the marker is not in either stack.
	/// </summary>
	MarkerStack GetStack( CategoryMarker a_marker )
	{
		if( m_leftStack.List.Contains( a_marker ) )
		{
			return m_leftStack;
		}
		else if( m_rightStack.List.Contains( a_marker ) )
		{
			return m_rightStack;
		}
		return null;
	}

	void Unstack( CategoryMarker a_marker, List<Bookmark> a_bookmarks )
	{
		MarkerStack oldStack = GetStack( a_marker );
		if( oldStack != null )
		{
			a_marker.HideBracket = false;
			a_marker.Panel.depth = m_startingDepth;

			oldStack.List.Remove( a_marker );
			// The markers left behind close the gap with a tween, whatever a_instant the caller
			// passed.
			RepositionStack( oldStack, a_bookmarks, false );
		}
	}

	/// <summary>
	/// Sorts by bookmark order, reversed unless SortBackwards, then tweens each marker to the
	/// anchor with offset Spacing*(Count-1-i). Three markers with spacing (10,0,0) get offsets 20,
	/// 10 and 0, so the last in the list sits on the anchor.
	/// </summary>
	void RepositionStack( MarkerStack a_stack, List<Bookmark> a_bookmarks, bool a_instant = false )
	{
		a_stack.List = a_stack.List.OrderBy( m => a_bookmarks.IndexOf( m.Bookmark ) ).ToList();
		if( !a_stack.SortBackwards )
		{
			a_stack.List.Reverse();
		}
		for( int i=0; i<a_stack.List.Count; i++ )
		{
			Vector3 finalSpacing = a_stack.Spacing * (a_stack.List.Count - 1 - i);

			CategoryMarker marker = a_stack.List[i];
			// With SortBackwards, depth rises with list index (start, start+1, …); otherwise every
			// marker gets the same depth, start+Count-1.
			marker.Panel.depth = a_stack.SortBackwards ? (i+m_startingDepth) : (a_stack.List.Count-1 + m_startingDepth); 
			
			Camera cam = NGUITools.FindCameraForLayer( a_stack.Transform.gameObject.layer );
			Vector3 pos = cam.WorldToViewportPoint( a_stack.Transform.position );

			marker.GoTo( pos, finalSpacing, a_instant ? 0 : m_markerTweenDuration );
		}
	}

	/// <summary>
	/// Set up in the inspector; RepositionStack replaces List with a new list, so any reference
	/// held to the old one goes stale.
	/// </summary>
	[System.Serializable]
	class MarkerStack
	{
		public Transform Transform;
		public List<CategoryMarker> List = new List<CategoryMarker>();
		public Vector3 Spacing = Vector3.zero;
		public bool SortBackwards = false;
	}
} // end class
