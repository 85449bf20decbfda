/*
 * Matches equipment cards whose equipment type is, or derives from, one given type, and gives a
 * localised title and an icon for it. A null type gets the general equipment title and icon and
 * matches no card.
 */
using System;
using System.Collections.Generic;

public class EquipmentBookmark : Bookmark
{
	private Type m_type;

	public EquipmentBookmark( Type a_type, CategoryMarker a_markerPrefab )
	{
		m_type = a_type;
		m_categoryMarkerPrefab = a_markerPrefab;
	}

	public override string LocalisedTitle
	{
		get
		{
			string title = string.Empty;
			if( m_type != null )
			{
				// A type not listed here leaves the title empty, and that empty key is still
				// passed to Localize.
				if( m_type == typeof( Weapon ) )
				{
					title = "MENU_WEAPONS_TITLE";
				}
				if( m_type == typeof( Shield ) )
				{
					title = "MENU_SHIELDS_TITLE";
				}
				if( m_type == typeof( Armour ) )
				{
					title = "MENU_ARMOUR_TITLE";
				}
				if( m_type == typeof( Helm ) )
				{
					title = "MENU_HELMS_TITLE";
				}	
				if( m_type == typeof( Gloves ) )
				{
					title = "MENU_GLOVES_TITLE";
				}
				if( m_type == typeof( Artifact ) )
				{
					title = "MENU_ARTIFACTS_TITLE";
				}
				if( m_type == typeof( Trinket ) )
				{
					title = "MENU_TRINKETS_TITLE";
				}
			}
			else
			{
				title = "DECK_BUILDER_EQUIPMENT_TITLE";
			}

			return Localization.Localize( title );
		}
	}

	public override bool Check( Card a_card )
	{
		EquipmentCard equipmentCard = a_card as EquipmentCard;
		// IsAssignableFrom lets a subclass of, say, Weapon match the Weapon bookmark.
		if( equipmentCard != null && m_type != null && m_type.IsAssignableFrom( equipmentCard.EquipmentType ) )
		{
			return true;
		}
		return false;
	}

	public override List<string> GetIcons()
	{
		List<string> icons = new List<string>();
		if( m_type != null )
		{
			// A type that is not an Equipment gives an empty icon list.
			if( typeof( Equipment ).IsAssignableFrom( m_type ) )
			{
				icons.Add( UIManager.GetEquipmentIcon( m_type ) );
			}
		}
		else
		{
			icons.Add( UIManager.GetEquipmentIcon( null ) );
		}
		return icons;
	}

} // end class
