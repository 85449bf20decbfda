using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class StartRunTests
{
	static Encounter EncounterPrefab(string a_name, MapLayoutSlot.Category a_category)
	{
		GameObject gameObject = new GameObject(a_name);
		Host.MarkPrefab(gameObject);
		Encounter encounter = gameObject.AddComponent<Encounter>();
		Set(encounter, "m_mapCategory", a_category);
		return encounter;
	}

	internal static T CardPrefab<T>(string a_id) where T : Card
	{
		Card model = CardManager.Instance.GetCardById("encounter_card_1");
		GameObject gameObject = new GameObject(a_id);
		Host.MarkPrefab(gameObject);
		T card = gameObject.AddComponent<T>();
		gameObject.AddComponent<MotionController>();
		Set(card, "m_cardData", new CardData(a_id));
		Set(card, "m_title", a_id);
		Set(card, "m_cardTemplatePrefab", model.CardTemplatePrefab);
		Set(card, "m_cardTemplate2DPrefab", model.CardTemplatePrefab);
		return card;
	}

	static MapLayoutNode Node(MapLayout a_layout, int a_x, int a_y, MapLayoutSlot.Category a_category)
	{
		MapLayoutNode node = new GameObject("MapLayoutNode (" + a_x + ", " + a_y + ")").AddComponent<MapLayoutNode>();
		node.transform.parent = a_layout.transform;
		node.transform.localPosition = new Vector3(a_x, 0f, -a_y);
		node.GridPosition = new Vector2(a_x, a_y);
		node.AllowedCategories = a_category;
		a_layout.Nodes.Add(node);
		return node;
	}

	/// <summary>
	/// After boot: what a run needs beyond the scene: three-node layouts besides the scene's one
	/// (entry, a default slot below it, a stairs or boss slot beside it), the stair card,
	/// encounters on the encounter cards, a boss among the court card's deck changes, a starting
	/// equipment set and the voice.
	/// </summary>
	internal static void SetUpRun(int a_levels)
	{
		Encounter defaultEncounter = EncounterPrefab("default_encounter", MapLayoutSlot.Category.Default);
		foreach (string id in new[] { "encounter_card_1", "encounter_card_2" })
		{
			((EncounterCard)CardManager.Instance.GetCardById(id)).EncounterPrefab = defaultEncounter;
		}
		StairCard stairCard = CardPrefab<StairCard>("stair_card");
		stairCard.EncounterPrefab = EncounterPrefab("stair_encounter", MapLayoutSlot.Category.Stairs);
		EncounterCard bossCard = CardPrefab<EncounterCard>("boss_card");
		bossCard.EncounterPrefab = EncounterPrefab("boss_encounter", MapLayoutSlot.Category.Boss);
		List<Card> cards = new List<Card>((Card[])typeof(CardManager).GetField("m_cards", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CardManager.Instance)) { stairCard, bossCard };
		Set(CardManager.Instance, "m_cards", cards.ToArray());
		CardManager.Instance.AddCardsToDictionary();
		Set(Map.Instance, "m_stairCardPrefab", stairCard);
		Set(Player.Instance, "m_startingEquipment", new[] { new GameObject("StartingEquipment").AddComponent<CardSet>() });
		new GameObject("Voice").AddComponent<Voice>();

		CardSet deckChanges = new GameObject("DeckChanges").AddComponent<CardSet>();
		deckChanges.Cards.Add(bossCard);
		Set(CourtCardManager.Instance.CurrentCourtCard, "m_deckChanges", deckChanges);

		object slotPrefab = typeof(MapLayout).GetField("m_slotPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DungeonManager.Instance.MapLayouts[0]);
		for (int level = 1; level < a_levels; ++level)
		{
			GameObject layoutObject = new GameObject("map_layout_3_" + level);
			Host.MarkPrefab(layoutObject);
			MapLayout layout = layoutObject.AddComponent<MapLayout>();
			Set(layout, "m_slotPrefab", slotPrefab);
			MapLayoutNode entry = Node(layout, 0, 0, MapLayoutSlot.Category.Default);
			Node(layout, 0, 1, MapLayoutSlot.Category.Default);
			Node(layout, 1, 0, MapLayoutSlot.Category.Boss | MapLayoutSlot.Category.Stairs);
			layout.EntryNode = entry;
			layout.PlayerStartNode = entry;
			DungeonManager.Instance.MapLayouts.Add(layout);
		}
	}

	/// <summary>
	/// After boot, starts a run of a_levels levels: each level takes one encounter card besides
	/// the boss, so the deck gets a_levels - 1 cards more than the three the scene gives.
	/// </summary>
	internal static void StartRun(int a_levels)
	{
		SetUpRun(a_levels);
		for (int i = 1; i < a_levels; ++i)
		{
			CardData extra = new CardData(Player.Instance.PlayerDeckData.EncounterDeckData[0]);
			extra.InstanceId = Guid.NewGuid().ToString();
			Player.Instance.PlayerDeckData.AddEncounterCardData(extra);
		}
		Game.Instance.SetActiveGameState<GameState_Map>();
		Assert.True(RunUntil(() => ProfileManager.Instance.Profile.SaveData != null));
	}

	[Fact]
	public void EnteringTheMapWithNoDungeonDealsANewDungeonAndItsFirstMap()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "startrun_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			StringWriter errors = CaptureErrors();
			StartRun(1);

			Assert.Single(DungeonManager.Instance.Dungeon.DungeonLevels);
			MapLayout layout = Map.Instance.MapLayout;
			Assert.IsType<StairCard>(layout.Entry.TopCard);
			Assert.StartsWith("encounter_card_", layout.GetSlot(new Vector2(0f, 1f)).TopCard.CardData.Id);
			Assert.Equal("boss_card", layout.GetSlot(new Vector2(1f, 0f)).TopCard.CardData.Id);
			Assert.Equal(2, DeckManager.Instance.EncounterDeck.Cards.Count);
			Assert.Same(layout.Entry, Map.Instance.PlayerCounter.CurrentSlot);
			Assert.Equal(1, Player.Instance.LevelAttempts);
			Assert.Same(Map.Instance.SelectableGroup, UISelectionManager.Primary.SelectableGroup);
			Assert.NotNull(ProfileUtils.LoadPlayerProfile().SaveData);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
