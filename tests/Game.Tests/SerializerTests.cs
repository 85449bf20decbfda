/*
 * Round-trips a fully filled ProfileData, with nested SaveData, through DomainModelSerializer and
 * compares every public field recursively by reflection. It also checks that the serializer
 * refuses a SaveData subclass. Card sets every CardData field away from its default, so a field
 * lost in transit shows up as a mismatch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Domain.Model.Data;
using Serialization;
using Xunit;

public class SerializerTests
{
	/// <summary>
	/// An empty subclass whose only difference is its runtime type, which Serialize must refuse.
	/// </summary>
	class SaveDataSubclass : SaveData { }

	/// <summary>
	/// Every flag is true, the difficulty is given and a parent token is set, so default values
	/// cannot pass for read ones. The instance id is the id plus "#1", for example goblin#1.
	/// </summary>
	static CardData Card(string a_id, int a_difficulty)
	{
		CardData card = new CardData(a_id);
		card.InstanceId = a_id + "#1";
		card.Pinned = true;
		card.Difficulty = a_difficulty;
		card.Seen = true;
		card.DealersMark = true;
		card.ParentTokenId = "token";
		return card;
	}

	[Fact]
	public void ProfileWithSaveDataRoundTripsThroughDomainModelSerializer()
	{
		ProfileData profile = new ProfileData();
		profile.CardSetData.CardData.Add(Card("goblin", 3));
		profile.EncounterDeckCardData.Add(Card("shrine", 1));
		profile.EquipmentDeckData.Add(Card("sword", 2));
		profile.CourtCardData.Add(Card("reaper", 9));
		profile.UpgradeCardData.Add(Card("upgrade", 4));
		profile.Level = 5;
		profile.LevelAttempts = 2;
		profile.CreationDataVersion = 13;
		profile.CreationDateUTC = new DateTime(2015, 3, 1, 12, 0, 0, DateTimeKind.Utc);
		profile.LastSaveDateUTC = new DateTime(2015, 3, 2, 8, 30, 0, DateTimeKind.Utc);
		profile.CreationSVNBuild = 100;
		profile.LastSaveDataVersion = 13;
		profile.LastSaveSVNBuild = 101;
		profile.Tokens.Add("tok1");
		profile.VoiceClipData["intro"] = new VoiceClipData { ClipId = "intro", Index = 3 };

		SaveData save = new SaveData();
		save.DeckData.EncounterDeck.Add(Card("rats", 2));
		save.DeckData.MonsterDeck.Add(Card("orc", 5));
		save.DeckData.PlayerEquipmentHand.Add(Card("shield", 1));
		save.DeckData.GenericDiscardDeck.Add(Card("gold", 0));
		save.DungeonData.DungeonLevelData.Add(new DungeonLevelData { MapLayoutId = "layout3" });
		save.DungeonData.LevelIndex = 1;
		save.DungeonData.EncounterHistoryData.Add(new EncounterHistoryData { Id = "shrine", Count = 2 });
		save.DungeonData.ShopCardData.Add(Card("potion", 1));
		save.DungeonData.ShopPrefabIndex = 2;
		MapSlotData slot = new MapSlotData { Index = 4 };
		slot.MapSlotCardData.Add(new MapSlotCardData { CardData = Card("chest", 1), Complete = true });
		slot.SpiceIds.Add("spice_fire");
		save.MapData.MapSlotData.Add(slot);
		save.MapData.ShopRemainder = 3;
		save.MapData.MoveCounter = 7;
		save.MapData.CurrentSlotIndex = 4;
		save.MapData.PreviousSlotIndex = 2;
		save.PlayerData.MaxHealth = 20;
		save.PlayerData.Health = 12.5f;
		save.PlayerData.Food = 6;
		save.PlayerData.Gold = 40;
		save.PlayerData.TotalHealing = 9;
		save.PlayerData.TotalFood = 11;
		save.PlayerData.TotalGold = 70;
		save.PlayerData.EncounterCounter = 8;
		save.PlayerData.TokenData.Add(new TokenData { Id = "tok1", Difficulty = 2, ParentCardId = "goblin", PositionX = 1, PositionY = 2, PositionZ = 3, RotationX = 4, RotationY = 5, RotationZ = 6 });
		profile.SaveData = save;

		// The stream is rewound before reading. Deserialize fills the new ProfileData it is given,
		// and the as-cast gives null if another type comes back.
		MemoryStream stream = new MemoryStream();
		new DomainModelSerializer().Serialize(stream, profile);
		stream.Position = 0;
		ProfileData read = new DomainModelSerializer().Deserialize(stream, new ProfileData(), typeof(ProfileData)) as ProfileData;

		// Every public field, nested objects and lists included, must read back equal.
		AssertSame(profile, read, "profile");
	}

	/// <summary>
	/// Walks expected and actual together and builds a path for the failure message, such as
	/// profile.SaveData.MapData.MapSlotData[0].SpiceIds[0].
	/// </summary>
	static void AssertSame(object a_expected, object a_actual, string a_path)
	{
		// Both null passes; only one null fails.
		if (a_expected == null || a_actual == null)
		{
			Assert.True(a_expected == null && a_actual == null, a_path);
			return;
		}
		Type type = a_expected.GetType();
		// Primitives, strings and DateTime are compared with Equals, which ends the recursion.
		if (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime))
		{
			Assert.True(a_expected.Equals(a_actual), a_path + ": " + a_expected + " != " + a_actual);
			return;
		}
		// Dictionaries are checked before lists and matched by key, so entry order does not
		// matter. A key missing from actual is compared against the null its indexer returns.
		if (a_expected is System.Collections.IDictionary)
		{
			System.Collections.IDictionary expected = (System.Collections.IDictionary)a_expected, actual = (System.Collections.IDictionary)a_actual;
			Assert.Equal(expected.Count, actual.Count);
			foreach (object key in expected.Keys)
			{
				AssertSame(expected[key], actual[key], a_path + "[" + key + "]");
			}
			return;
		}
		// Lists must have equal counts and are then compared item by item, by index.
		if (a_expected is System.Collections.IList)
		{
			System.Collections.IList expected = (System.Collections.IList)a_expected, actual = (System.Collections.IList)a_actual;
			Assert.True(expected.Count == actual.Count, a_path + ".Count");
			for (int i = 0; i < expected.Count; ++i)
			{
				AssertSame(expected[i], actual[i], a_path + "[" + i + "]");
			}
			return;
		}
		// Any other type recurses through its public fields only, so properties are not compared.
		foreach (System.Reflection.FieldInfo field in type.GetFields())
		{
			AssertSame(field.GetValue(a_expected), field.GetValue(a_actual), a_path + "." + field.Name);
		}
	}

	[Fact]
	public void WriteRefusesASubclassInstance()
	{
		ProfileData profile = new ProfileData();
		profile.SaveData = new SaveDataSubclass();
		InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => new DomainModelSerializer().Serialize(new MemoryStream(), profile));
		// Only the "sub-type" part of the message is checked.
		Assert.Contains("sub-type", error.Message);
	}
}
