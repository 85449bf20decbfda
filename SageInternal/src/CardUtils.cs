/*
 * Maps card types to their source deck on the DeckManager singleton. Also maps card types and
 * equipment types to localisation keys, optionally with a _PLURAL suffix.
 */
using UnityEngine;

public static class CardUtils
{
	/// <summary>
	/// Upgrade, and any type not listed, has no deck here and returns null.
	/// </summary>
	public static CardContainer GetSourceContainer(CardType a_cardType)
	{
		CardContainer sourceContainer = null;

		switch (a_cardType)
		{
			case CardType.Encounter:

				sourceContainer = DeckManager.Instance.EncounterDeck;
				break;

			case CardType.Monster:

				sourceContainer = DeckManager.Instance.MonsterDeck;
				break;

			case CardType.Equipment:

				sourceContainer = DeckManager.Instance.EquipmentDeck;
				break;

			case CardType.Supply:

				sourceContainer = DeckManager.Instance.SupplyDeck;
				break;

			case CardType.Pain:

				sourceContainer = DeckManager.Instance.PainDeck;
				break;

			case CardType.Blessing:

				sourceContainer = DeckManager.Instance.BlessingDeck;
				break;

			case CardType.Curse:

				sourceContainer = DeckManager.Instance.CurseDeck;
				break;
		}

		return sourceContainer;
	}

	/// <summary>
	/// Returns a localisation key, not display text. Supply maps to the GAIN key, and unlisted
	/// types give an empty string.
	/// </summary>
	public static string GetCardTypeString(CardType a_cardType, bool a_plural)
	{
		string resultString = string.Empty;
		switch (a_cardType)
		{
			case CardType.Encounter:
				resultString = "CARD_TYPE_NAME_ENCOUNTER";
				break;

			case CardType.Monster:
				resultString = "CARD_TYPE_NAME_MONSTER";
				break;

			case CardType.Equipment:
				resultString = "CARD_TYPE_NAME_EQUIPMENT";
				break;

			case CardType.Supply:
				resultString = "CARD_TYPE_NAME_GAIN";
				break;

			case CardType.Blessing:
				resultString = "CARD_TYPE_NAME_BLESSING";
				break;

			case CardType.Curse:
				resultString = "CARD_TYPE_NAME_CURSE";
				break;

			case CardType.Upgrade:
				resultString = "CARD_TYPE_NAME_UPGRADE";
				break;

			case CardType.Pain:
				resultString = "CARD_TYPE_NAME_PAIN";
				break;
		}

		// Only a found key gets the suffix, so an unknown type stays empty instead of becoming
		// _PLURAL. For example, Monster with a_plural gives CARD_TYPE_NAME_MONSTER_PLURAL.
		if (string.IsNullOrEmpty(resultString) == false && a_plural)
		{
			resultString += "_PLURAL";
		}

		return resultString;
	}

	/// <summary>
	/// Uses the same scheme for equipment types, with Trinket mapping to the RING key. Unlisted
	/// types return an empty string.
	/// </summary>
	public static string GetEquipmentCardTypeString(Equipment.EquipmentType a_equipmentType, bool a_plural)
	{
		string resultString = string.Empty;
		switch (a_equipmentType)
		{
			case Equipment.EquipmentType.Weapon:
				resultString = "CARD_EQUIPMENT_TYPE_NAME_WEAPON";
				break;

			case Equipment.EquipmentType.Shield:
				resultString = "CARD_EQUIPMENT_TYPE_NAME_SHIELD";
				break;

			case Equipment.EquipmentType.Armour:
				resultString = "CARD_EQUIPMENT_TYPE_NAME_ARMOUR";
				break;

			case Equipment.EquipmentType.Helm:
				resultString = "CARD_EQUIPMENT_TYPE_NAME_HELM";
				break;

			case Equipment.EquipmentType.Gloves:
				resultString = "CARD_EQUIPMENT_TYPE_NAME_GLOVES";
				break;

			case Equipment.EquipmentType.Artifact:
				resultString = "CARD_EQUIPMENT_TYPE_NAME_ARTIFACT";
				break;

			case Equipment.EquipmentType.Trinket:
				resultString = "CARD_EQUIPMENT_TYPE_NAME_RING";
				break;
		}

		if (string.IsNullOrEmpty(resultString) == false && a_plural)
		{
			resultString += "_PLURAL";
		}

		return resultString;
	}
}
