using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DeckBuilderTests
{
	[Fact]
	public void DecksAreAutoFilledUpToTheLevelLimitAndPinnedCardsJoinBeyondIt()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "deckbuilder_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			PlayerDeckData deckData = Player.Instance.PlayerDeckData;
			int limit = Player.Instance.LevelInfo.EncounterCardCount;
			Assert.True(Player.Instance.CardSet.Cards.Count > limit);
			Assert.Equal(limit, deckData.EncounterDeckData.Count);
			Assert.Equal(0, deckData.EncounterDeckDiscrepency);

			CardSet cardSet = UIManager.Instance.DeckBuilder.GetComponentInChildren<CardSet>();
			Card left = cardSet.Cards.Single();
			Assert.DoesNotContain(deckData.EncounterDeckData, d => d.InstanceId == left.CardData.InstanceId);
			Player.Instance.CardSet.Cards.First(c => c.CardData.InstanceId == left.CardData.InstanceId).CardData.Pinned = true;
			UIManager.Instance.DeckBuilder.InitPlayerDecks();
			Assert.Equal(-1, deckData.EncounterDeckDiscrepency);
			Assert.Contains(deckData.EncounterDeckData, d => d.InstanceId == left.CardData.InstanceId);

			Host.RunFrames(1);
			cardSet = UIManager.Instance.DeckBuilder.GetComponentInChildren<CardSet>();
			Assert.Empty(cardSet.Cards);
			deckData.RemoveFromDeckData(deckData.EncounterDeckData[0], deckData.EncounterDeckData, cardSet);
			Assert.Equal(0, deckData.EncounterDeckDiscrepency);
			Assert.Single(cardSet.Cards);
		}
		finally
		{
			Host.Reset();
			if (Directory.Exists(dataPath))
			{
				Directory.Delete(dataPath, true);
			}
		}
	}
}
