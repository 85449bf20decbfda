/*
 * Sorts encounter cards into three groups chosen by the constructor flags: unseen cards, seen
 * cards that can give tokens, and seen cards that cannot. Title and icons follow the same flags,
 * and an unseen bookmark has no icon.
 */
using System.Collections.Generic;

public class EncounterBookmark : Bookmark
{
	private bool m_checkTokens;
	private bool m_seen;

	public EncounterBookmark( bool a_checkTokens, bool a_seen, CategoryMarker a_markerPrefab )
	{
		m_checkTokens = a_checkTokens;
		m_seen = a_seen;
		m_categoryMarkerPrefab = a_markerPrefab;
	}

	public override string LocalisedTitle
	{
		get
		{
			string title = string.Empty;
			
			// The unseen case wins over the tokens flag when picking the title.
			if( m_seen == false )
			{
				title = Localization.Localize( "CARD_NEW" );
			}
			else if( m_checkTokens )
			{
				title = Localization.Localize( "ENCOUNTER_CATEGORY_TOKEN" );
			}
			else
			{
				title = Localization.Localize( "DECK_BUILDER_ENCOUNTERS_TITLE" );
			}
			
			return title;
		}
	}

	public override bool Check( Card a_card )
	{
		// The cast result is only read when m_seen is true; an unseen bookmark matches any card
		// not yet seen.
		EncounterCard encounter = a_card as EncounterCard;
		if( m_seen )
		{
			// The bookmarks (true, true) and (false, true) split seen cards by whether they can
			// give tokens.
			return a_card.Seen && m_checkTokens == encounter.CanGiveTokens;
		}
		else
		{
			return !a_card.Seen;
		}
	}

	public override List<string> GetIcons()
	{
		List<string> icons = new List<string>();
		if( m_seen )
		{
			if( m_checkTokens )
			{
				icons.Add( UIManager.GetEncounterCategoryIcon( Encounter.Category.Token ) );
			}
			else
			{
				icons.Add( UIManager.GetCardIcon( typeof( EncounterCard ) ) );
			}
		}
		return icons;
	}

	/// <summary>
	/// Maps a category to its localisation key; any value not listed gives an empty string.
	/// </summary>
	string GetCategoryTitle( Encounter.Category a_category )
	{
		switch( a_category )
		{
			case Encounter.Category.Token:
			{
				return "ENCOUNTER_CATEGORY_TOKEN";
			}
			case Encounter.Category.Equipment:
			{
				return "ENCOUNTER_CATEGORY_EQUIPMENT";
			}
			case Encounter.Category.Supply:
			{
				return "ENCOUNTER_CATEGORY_SUPPLY";
			}
			case Encounter.Category.Health:
			{
				return "ENCOUNTER_CATEGORY_HEALTH";
			}
			case Encounter.Category.Blessing:
			{
				return "ENCOUNTER_CATEGORY_BLESSING";
			}
			case Encounter.Category.Chance:
			{
				return "ENCOUNTER_CATEGORY_CHANCE";
			}
			case Encounter.Category.Combat:
			{
				return "ENCOUNTER_CATEGORY_COMBAT";
			}
		}
		return string.Empty;
	}

} // end class
