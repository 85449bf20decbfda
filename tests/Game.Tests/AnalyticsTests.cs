/*
 * Checks the design events that analytics writes to the console by redirecting Console.Out to a
 * StringWriter and reading back each line that has the event prefix. One test walks the deck
 * builder and then a staged combat failure. The other stages a dungeon failure followed by a
 * success. In both, the objects and private fields that the posting code reads are built by hand.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class AnalyticsTests
{
	/// <summary>
	/// Splits the captured output into lines, drops a trailing carriage return so Windows line ends
	/// still match, and returns, in order, the text after the prefix for each line that has it.
	/// </summary>
	static string[] Events(StringWriter a_output)
	{
		const string prefix = "GA design event: ";
		return a_output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length)).ToArray();
	}

	[Fact]
	public void TheDeckBuilderPostsTheDungeonStartAndStartingDeckAndAFailedFightPostsItsOpponentsSceneAndKiller()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "analytics_" + Guid.NewGuid().ToString("N"));
		TextWriter standardOutput = Console.Out;
		StringWriter output = new StringWriter();
		try
		{
			Host.Reset();
			Console.SetOut(output);
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			Assert.Contains("GA user: Unknown", output.ToString());
			// The stored attempt count starts at 3; the assertions below expect 5 after two
			// entries into the deck builder.
			PlayerPrefs.SetInt("dungeonAttempts", 3);

			output.GetStringBuilder().Clear();
			Game.Instance.SetActiveGameState<GameState_DeckBuilder>();
			Host.RunFrames(2);
			Assert.Equal(new[] { "dungeon:start" }, Events(output));
			Game.Instance.SetActiveGameState<GameState_Cabinet>();
			Host.RunFrames(2);
			Game.Instance.SetActiveGameState<GameState_DeckBuilder>();
			Host.RunFrames(2);
			PlayerDeckData decks = Player.Instance.PlayerDeckData;
			string[] startingDeck = decks.EncounterDeckData.Select(d => "dungeon:startingDeck:encounter:" + d.Id).Concat(decks.EquipmentDeckData.Select(d => "dungeon:startingDeck:treasure:" + d.Id)).ToArray();
			Assert.NotEmpty(startingDeck);
			// Expected order: the first start, then the starting deck (encounter ids before
			// treasure ids) posted between the two entries, then the second start with its attempt
			// event.
			Assert.Equal(new[] { "dungeon:start" }.Concat(startingDeck).Concat(new[] { "dungeon:start", "dungeon:attempt_5" }), Events(output));
			Assert.Equal(5, PlayerPrefs.GetInt("dungeonAttempts", 0));

			output.GetStringBuilder().Clear();
			CombatEncounter combat = new GameObject("CombatEncounter").AddComponent<CombatEncounter>();
			// Two spawned actors give opponents_2. The final object's name loses its (Clone)
			// suffix and the bite's name its leading number, giving killer_Ratman_Bite.
			Set(combat, "m_spawnedActors", 2);
			ActionJackAI bite = new GameObject("2. Bite").AddComponent<ActionJackAI>();
			CombatEffectTriggerMiss damage = new GameObject("OnMiss").AddComponent<CombatEffectTriggerMiss>();
			damage.Container = bite;
			Set(combat, "m_completeContext", new CombatEncounter.CompleteContext { FinalObject = new GameObject("Ratman(Clone)"), FinalEffectContainer = damage });
			Analytics.PostCombatFailure();
			Assert.Equal(new[] { "combat:failure:opponents_2", "combat:failure:scene_" + CardTableLevel.LevelName, "combat:failure:killer_Ratman_Bite" }, Events(output));
		}
		finally
		{
			Console.SetOut(standardOutput);
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void ALostRunPostsItsGoldDecadeLevelTotalsLastEncounterAndChoicePathAndTheNextRunNoLongerPostsThatPath()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "analytics_" + Guid.NewGuid().ToString("N"));
		TextWriter standardOutput = Console.Out;
		StringWriter output = new StringWriter();
		try
		{
			Console.SetOut(output);
			PlayToMap(dataPath);

			// A hand-built encounter with two events, started on the first, with a choice of index
			// 1 cached for the second. It supplies the last encounter and the choice path that the
			// failure posts.
			Encounter encounter = new GameObject("cave").AddComponent<Encounter>();
			encounter.Id = "cave";
			EncounterEvent first = new GameObject("First").AddComponent<EncounterEvent>();
			EncounterEvent second = new GameObject("Second").AddComponent<EncounterEvent>();
			encounter.ChildEvents.Add(first);
			encounter.ChildEvents.Add(second);
			encounter.StartingEvent = first;
			encounter.Init((EncounterCard)CardManager.Instance.GetCardById("encounter_card_1"));
			Choice choice = second.gameObject.AddComponent<Choice>();
			choice.Index = 1;
			Analytics.CacheEncounterChoice(second, choice);
			// 47 gold is posted as gold_40: gold and the run totals are rounded down to a multiple
			// of ten.
			Player.Instance.Gold = 47;
			Player player = Player.Instance;

			output.GetStringBuilder().Clear();
			Analytics.PostDungeonFailure();
			string[] expected =
			{
				"dungeon:failure:gold_40",
				"dungeon:failure:encounter_count_1",
				"dungeon:failure:level_" + DungeonManager.Instance.Dungeon.LevelIndex,
				"dungeon:failure:total:gold_" + player.TotalGold / 10 * 10,
				"dungeon:failure:total:food_" + player.TotalFood / 10 * 10,
				"dungeon:failure:total:healing_" + player.TotalHealing / 10 * 10,
				"dungeon:failure:last_encounter:cave",
				"dungeon:failure:encounter:encounter_card_1:1:1",
			};
			Assert.Equal(expected, Events(output));

			output.GetStringBuilder().Clear();
			// Posting the failure clears the cached path, so the success after it posts no
			// encounter events.
			Analytics.PostDungeonSuccess();
			Assert.Contains("dungeon:success:gold_40", Events(output));
			Assert.DoesNotContain(Events(output), e => e.Contains("encounter:"));
		}
		finally
		{
			Console.SetOut(standardOutput);
			EndBoot(dataPath);
		}
	}
}
