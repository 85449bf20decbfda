/*
 * Static helpers that send design events to the GA analytics API as colon-separated names.
 * Encounter ids and choices are cached while a dungeon runs, and the success and failure posts
 * send them with values read from the Player, DungeonManager and CombatEncounter singletons.
 * PostDungeonStart keeps a lifetime attempt count in PlayerPrefs and posts milestones of it.
 * Numeric totals are rounded down to tens, so fewer distinct event names are made.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GA;

using Domain.Model.Data;

public static class Analytics
{
	public class CachedEncounterChoice
	{
		public string Id;
	}

	/// <summary>
	/// The last encounter passed to CacheEncounter; only the failure post sends it, and it is null
	/// until set.
	/// </summary>
	private static string m_cachedEncounterId = null;
	/// <summary>
	/// Grows with each cached choice until PostDungeonEncounters sends and clears it.
	/// </summary>
	private static List<CachedEncounterChoice> m_cachedEncounterChoices = new List<CachedEncounterChoice>();

	public static void CacheEncounter(Encounter a_encounter)
	{
		m_cachedEncounterId = a_encounter.Id;
	}
	public static void CacheEncounterChoice(EncounterEvent a_event, Choice a_choice)
	{
		// Encounters with one event or fewer record no choices.
		if (Encounter.Instance.ChildEvents.Count <= 1)
			return;

		string encounterId = Encounter.Instance.Card.CardData.Id;
		int eventIdx = Encounter.Instance.ChildEvents.IndexOf(a_event);
		int choiceIdx = a_choice.Index;
		// Encounter "e", event 2, choice 1 gives "e:2:1"; an event missing from the list gives
		// index -1.
		string idString = encounterId + ":" + eventIdx + ":" + choiceIdx;
		m_cachedEncounterChoices.Add(new CachedEncounterChoice() { Id = idString });
	}

	public static void PostUser()
	{
		API.User.NewUser(GA_User.Gender.Unknown);
	}
	public static void NewEvent(string eventName)
	{
		API.Design.NewEvent(eventName);
	}

	// General
	public static void PostDungeonStart()
	{
		// Post event
		NewEvent("dungeon:start");

		// Post count
		int attempts = PlayerPrefs.GetInt("dungeonAttempts", 0);
		++attempts;
		// Saved in PlayerPrefs, so the count carries over between sessions.
		PlayerPrefs.SetInt("dungeonAttempts", attempts);

		// Post interval
		int divisor = 5;
		// Milestones fall every 5 attempts up to 50, every 10 from 51 to 100 and every 25 above
		// that: 45 and 60 post, 55 does not, and 125 posts.
		if (attempts > 100)
			divisor = 25;
		else if (attempts > 50)
			divisor = 10;
		if (attempts % divisor == 0)
			NewEvent("dungeon:attempt_" + attempts);
	}
	public static void PostStartingDecks()
	{
		PostStartingDeck("dungeon:startingDeck:encounter:", Player.Instance.PlayerDeckData.EncounterDeckData);
		PostStartingDeck("dungeon:startingDeck:treasure:", Player.Instance.PlayerDeckData.EquipmentDeckData);
	}
	public static void PostDungeonSuccess()
	{
		PostDungeonInventory("dungeon:success:inventory:");
		PostDungeonGold("dungeon:success:");
		PostDungeonEncounterCount("dungeon:success:");
		PostDungeonLevel("dungeon:success:");
		PostDungeonPlayer("dungeon:success:");
		// Goes last because it clears the cached choices.
		PostDungeonEncounters("dungeon:success:");
	}
	public static void PostDungeonFailure()
	{
		PostDungeonInventory("dungeon:failure:inventory:");
		PostDungeonGold("dungeon:failure:");
		PostDungeonEncounterCount("dungeon:failure:");
		PostDungeonLevel("dungeon:failure:");
		PostDungeonPlayer("dungeon:failure:");
		// Only failures report the cached last encounter.
		PostDungeonLastEncounter("dungeon:failure:");
		PostDungeonEncounters("dungeon:failure:");
	}
	public static void PostCombatSuccess()
	{
		PostCombatOpponents("combat:success:");
	}
	public static void PostCombatFailure()
	{
		PostCombatOpponents("combat:failure:");

		PostCombatScene("combat:failure:");
		PostCombatKiller("combat:failure:");
	}

	private static void PostStartingDeck(string a_category, List<CardData> a_cardData)
	{
		for (int itr = 0; itr < a_cardData.Count; ++itr)
		{
			CardData cardData = a_cardData[itr];
			NewEvent(a_category + cardData.Id);
		}
	}
	private static void PostDungeonInventory(string a_category)
	{
		Inventory.Data inventory = Player.Instance.InventoryData;
		if (inventory != null)
		{
			if (inventory.Weapon != null && inventory.Weapon.Card != null)
				PostDungeonInventory(a_category, inventory.Weapon.Card.CardData);
			if (inventory.Shield != null && inventory.Shield.Card != null)
				PostDungeonInventory(a_category, inventory.Shield.Card.CardData);
			if (inventory.Armour != null && inventory.Armour.Card != null)
				PostDungeonInventory(a_category, inventory.Armour.Card.CardData);
			if (inventory.Helm != null && inventory.Helm.Card != null)
				PostDungeonInventory(a_category, inventory.Helm.Card.CardData);
			if (inventory.Gloves != null && inventory.Gloves.Card != null)
				PostDungeonInventory(a_category, inventory.Gloves.Card.CardData);
			if (inventory.Artifact != null && inventory.Artifact.Card != null)
				PostDungeonInventory(a_category, inventory.Artifact.Card.CardData);
			if (inventory.Trinkets != null)
			{
				for (int itr = 0; itr < inventory.Trinkets.Count; ++itr)
				{
					Trinket.Data trinketData = inventory.Trinkets[itr];
					if (trinketData == null)
						continue;
					if (trinketData.Card != null)
						PostDungeonInventory(a_category, trinketData.Card.CardData);
				}
			}
		}
	}
	private static void PostDungeonInventory(string a_category, CardData a_cardData)
	{
		NewEvent(a_category + a_cardData.Id);
	}
	private static void PostDungeonGold(string a_category)
	{
		int gold = Player.Instance.Gold;
		// Rounds down to a multiple of ten: 47 becomes 40, and -7 becomes 0 because integer
		// division truncates toward zero.
		gold = (gold / 10) * 10;	// decade
		NewEvent(a_category + "gold_" + gold);
	}
	private static void PostDungeonEncounterCount(string a_category)
	{
		NewEvent(a_category + "encounter_count_" + Player.Instance.EncounterCounter);
	}
	private static void PostDungeonLevel(string a_category)
	{
		NewEvent(a_category + "level_" + DungeonManager.Instance.Dungeon.LevelIndex);
	}
	private static void PostDungeonLastEncounter(string a_category)
	{
		NewEvent(a_category + "last_encounter:" + m_cachedEncounterId);
	}
	private static void PostDungeonPlayer(string a_category)
	{
		int gold = Player.Instance.TotalGold;
		gold = (gold / 10) * 10;	// decade
		NewEvent(a_category + "total:gold_" + gold);

		int food = Player.Instance.TotalFood;
		food = (food / 10) * 10;	// decade
		NewEvent(a_category + "total:food_" + food);

		int healing = Player.Instance.TotalHealing;
		healing = (healing / 10) * 10;	// decade
		NewEvent(a_category + "total:healing_" + healing);
	}
	private static void PostDungeonEncounters(string a_category)
	{
		for (int itr = 0; itr < m_cachedEncounterChoices.Count; ++itr)
		{
			CachedEncounterChoice choice = m_cachedEncounterChoices[itr];
			NewEvent(a_category + "encounter:" + choice.Id);
		}
		// Cleared so the next dungeon run starts with no choices.
		m_cachedEncounterChoices.Clear();
	}


	private static void PostCombatOpponents(string a_category)
	{
		NewEvent(a_category + "opponents_" + CombatEncounter.Instance.SpawnedActors);
	}
	private static void PostCombatScene(string a_category)
	{
		// Application.loadedLevelName is the name of the loaded scene.
		NewEvent(a_category + "scene_" + Application.loadedLevelName);
	}
	private static void PostCombatKiller(string a_category)
	{
		// Get killer
		CombatEncounter.CompleteContext context = CombatEncounter.Instance.EncounterCompleteContext;
		ICombatEffectContainer container = context.FinalEffectContainer;

		string objectName = context.FinalObject.name;
		// Removes the "(Clone)" suffix Unity adds to instantiated objects, so "Goblin(Clone)"
		// becomes "Goblin".
		int cloneIdx = objectName.IndexOf("(Clone");
		if (cloneIdx != -1)
			objectName = objectName.Remove(cloneIdx);

		// The top-level container of the effect that ended combat names the ability.
		MonoBehaviour obj = CombatUtils.GetTopContainer(container) as MonoBehaviour;

		string abilityName = obj.name;
		Action actionObject = obj as Action;
		if (actionObject != null)
		{
			// For actions, drops everything up to and including the first ". ", so "2. Slash"
			// becomes "Slash".
			int prefixIdx = actionObject.name.IndexOf(". ");
			if (prefixIdx != -1)
				abilityName = abilityName.Substring(prefixIdx + 2);
		}

		// Post
		string killer = objectName + "_" + abilityName;
		NewEvent(a_category + "killer_" + killer);
	}
}
