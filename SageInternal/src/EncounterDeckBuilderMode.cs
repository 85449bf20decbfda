/*
 * Deck-builder tab for encounter cards. Its count and limit come from the player's deck data and
 * level info, it has one statistic per Encounter.Category value, and it uses three fixed
 * bookmarks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EncounterDeckBuilderMode : DeckBuilderMode {

	private List<Encounter.Category> Categories
	{
		get
		{
			// Rebuilt from the enum on every access, in declared order; an index passed to the
			// category methods refers to this order.
			return Enum.GetValues( typeof( Encounter.Category ) ).OfType<Encounter.Category>().ToList();
		}
	}
	
	public override Type CardType
	{
		get
		{
			return typeof( EncounterCard );
		}
	}
	
	public override int CategoryCount
	{
		get
		{
			return Categories.Count;
		}
	}

	public override string Icon
	{
		get
		{
			return "icon_encounter";
		}
	}

	public override int CardCount 
	{
		get
		{
			return Player.Instance.PlayerDeckData.EncounterDeckData.Count;
		}
	}
	
	public override int CardLimit
	{
		get
		{
			return Player.Instance.LevelInfo.EncounterCardCount;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Unseen first, then seen token-giving, then other seen cards; this order drives card
		// order and marker stacking.
		m_bookmarks.Add( new EncounterBookmark( false, false, m_categoryMarkerPrefab ) );
		m_bookmarks.Add( new EncounterBookmark( true, true, m_categoryMarkerPrefab ) );
		m_bookmarks.Add( new EncounterBookmark( false, true, m_categoryMarkerPrefab ) );
	}

	public override int GetCategoryQuantity( int a_index )
	{
		Encounter.Category category = Categories[a_index];
		IEnumerable<EncounterCard> cards = Container.Cards.Cast< EncounterCard >();
		// Categories is tested bitwise, so a card whose flags share bits with two categories
		// counts toward both bars.
		int quantity = cards.Count( c => (c.EncounterPrefab.Categories & category) != 0 );
		return quantity;
	}

	public override string GetCategoryIcon( int a_index )
	{
		Encounter.Category category = Categories[a_index];
		return UIManager.GetEncounterCategoryIcon( category );
	}

	public override int GetCategoryIndex( Card a_card )
	{
		// Encounter cards never report a category index.
		return -1;
	}

	/// <summary>
	/// Orders a set by the numeric value of its first category; an empty set gives 0.
	/// </summary>
	public int GetCategorySetOrder( Encounter.Category[] a_set )
	{
		if( a_set.Length > 0 )
		{
			return (int) a_set[0];
		}
		return 0;
	}
} // end class
