/*
 * While applied, this hooks the equipment-card transition of the first GameState_Level_In found in
 * Game.Instance.GameStates, and does nothing if there is none. The handler returns null for a card
 * whose equipment type matches the configured kind and returns the card unchanged otherwise. Apply
 * and Revert repeat the same lookup, so they pair up only while that state object stays the same.
 */
using UnityEngine;
using System;
using System.Linq;

public class BlockEquipmentMetaModifier : MetaModifier
{
	[SerializeField]
	private Equipment.EquipmentType m_equipmentType;

	public override void Apply()
	{
		GameState_Level_In gameState = Game.Instance.GameStates.FirstOrDefault(g => g is GameState_Level_In) as GameState_Level_In;
		if(gameState != null)
		{
			gameState.OnEquipmentCardTransition += new GameState_Level_In.OnCardTransitionHandler(OnEquipmentCardTransition);
		}
	}
	
	public override void Revert()
	{
		GameState_Level_In gameState = Game.Instance.GameStates.FirstOrDefault(g => g is GameState_Level_In) as GameState_Level_In;
		if (gameState != null)
		{
			gameState.OnEquipmentCardTransition -= OnEquipmentCardTransition;
		}
	}

	private Card OnEquipmentCardTransition(Card a_card)
	{
		// This expects every card passed in to be an EquipmentCard, since the `as` cast yields
		// null for any other card.
		Type equipment = (a_card as EquipmentCard).EquipmentType;
		// Each case compares the exact runtime Type, so a subclass of, say, Weapon does not match.
		// A configured kind with no case falls through and keeps the card.
		switch (m_equipmentType)
		{
			case Equipment.EquipmentType.Weapon:
				if (equipment == typeof(Weapon))
				{
					return null;
				}
				break;
			case Equipment.EquipmentType.Shield:
				if (equipment == typeof(Shield))
				{
					return null;
				}
				break;
			case Equipment.EquipmentType.Armour:
				if (equipment == typeof(Armour))
				{
					return null;
				}
				break;
			case Equipment.EquipmentType.Helm:
				if (equipment == typeof(Helm))
				{
					return null;
				}
				break;
			case Equipment.EquipmentType.Gloves:
				if (equipment == typeof(Gloves))
				{
					return null;
				}
				break;
			case Equipment.EquipmentType.Artifact:
				if(equipment == typeof(Artifact))
				{
					return null;
				}
				break;
			case Equipment.EquipmentType.Trinket:
				if(equipment == typeof(Trinket))
				{
					return null;
				}
				break;
		}
		return a_card;
	}
}
