/*
 * Deck-builder tab for equipment cards with seven categories in a fixed order and one bookmark per
 * category. While the tab is selected, the navigation bar's X button runs the deck builder's
 * evaluation and is labelled for it; deselecting clears the button. Its count and limit come from
 * the player's deck data and level info.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class EquipmentDeckBuilderMode : DeckBuilderMode
{
	[SerializeField] private UIDeckBuilder m_deckBuilder;

	/// <summary>
	/// The iterator runs again on each Count, ElementAt or ToList call; bookmarks, quantities,
	/// icons and indices all rely on this single order.
	/// </summary>
	private IEnumerable<Type> Categories
	{
		get
		{
			yield return typeof( Weapon );
			yield return typeof( Shield );
			yield return typeof( Armour );
			yield return typeof( Helm );
			yield return typeof( Gloves );
			yield return typeof( Artifact );
			yield return typeof( Trinket );
		}
	}

	public override Type CardType
	{
		get
		{
			return typeof( EquipmentCard );
		}
	}
	
	public override int CategoryCount
	{
		get
		{
			return Categories.Count();
		}
	}

	public override string Icon
	{
		get
		{
			return "icon_equipment";
		}
	}

	public override int CardCount
	{
		get
		{
			return Player.Instance.PlayerDeckData.EquipmentDeckData.Count;
		}
	}
	
	public override int CardLimit
	{
		get
		{
			return Player.Instance.LevelInfo.EquipmentCardCount;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		foreach( Type category in Categories )
		{
			m_bookmarks.Add( new EquipmentBookmark( category, m_categoryMarkerPrefab ) );
		}
	}

	protected override void Select( UISelectable a_selectable, bool a_isSelected )
	{
		base.Select( a_selectable, a_isSelected );
		
		MainNavBar navBar = UIManager.Instance.PrimaryNavBar;
		if( a_isSelected )
		{
			// Bound on selection and cleared on deselection, so X only evaluates while this tab is
			// selected.
			navBar.XButton.Action = delegate()
			{
				Evaluate();
			};
			UIUtils.SetLabelText( navBar.XButton.Label, "DECK_BUILDER_EVALUATE_TITLE" );
		}
		else
		{
			navBar.XButton.Action = null;
			navBar.XButton.Label.text = string.Empty;
		}
	}

	public override int GetCategoryQuantity( int a_index )
	{
		Type category = Categories.ElementAt( a_index );
		IEnumerable<EquipmentCard> cards = Container.Cards.Cast< EquipmentCard >();
		// Uses the same subtype matching as EquipmentBookmark.Check.
		int quantity = cards.Count( c => category.IsAssignableFrom( c.EquipmentType ) );
		return quantity;
	}

	public override string GetCategoryIcon( int a_index )
	{
		Type category = Categories.ElementAt( a_index );
		return UIManager.GetEquipmentIcon( category );
	}

	public override int GetCategoryIndex( Card a_card )
	{
		EquipmentCard card = a_card as EquipmentCard;
		if( card != null )
		{
			// IndexOf uses exact type equality on the prefab's runtime type, so a type derived
			// from a listed one gives -1.
			return Categories.ToList().IndexOf( card.EquipmentPrefab.GetType() );
		}
		return -1;
	}

	void Evaluate()
	{
		m_deckBuilder.Evaluate();
	}

} // end class
