using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using global::Domain.Model.Data;
using DateTime = System.DateTime;

#pragma warning disable CS1591, CS0612, CS3021

namespace Serialization
{
    /// <summary>
    /// Hand-written protobuf-net model for the domain data types. Each type has a Write/Read pair,
    /// and the integer key of each type is its index in knownTypes. The field numbers used below
    /// are the wire format. Renumbering a field, or giving a number to a different member, makes
    /// existing saved bytes land in the wrong member or be skipped. Writers emit fields in
    /// ascending number order, but readers accept them in any order.
    /// </summary>
    public sealed class DomainModelSerializer : TypeModel
    {
        /// <summary>
        /// Index = type key. GetKeyImpl, Serialize and Deserialize all depend on this order, so
        /// inserting or reordering entries shifts every key after the change.
        /// </summary>
        private readonly Type[] knownTypes;
		/// <summary>
		/// DungeonData wire layout: 1 = repeated DungeonLevelData, 2 = LevelIndex, 3 = repeated
		/// EncounterHistoryData, 4 = repeated shop CardData, 5 = ShopPrefabIndex.
		/// </summary>
		private static void WriteDungeonData(DungeonData c, ProtoWriter d)
		{
			// Only the exact type is accepted. A subclass instance throws here, because its extra
			// members would otherwise be dropped without notice.
			if (c.GetType() != typeof(DungeonData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(DungeonData), c.GetType());
			}
			List<DungeonLevelData> dungeonLevelData = c.DungeonLevelData;
			// A null list and an empty list both write nothing, so a reader cannot tell them
			// apart. Either one reads back as whatever the DungeonData constructor leaves in the
			// member.
			if (dungeonLevelData != null)
			{
				List<DungeonLevelData> list = dungeonLevelData;
				using (List<DungeonLevelData>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						DungeonLevelData dungeonLevelData2 = enumerator.Current;
						// Lists are not packed. Every element carries its own field header, so a
						// list of 3 levels writes three separate field-1 entries.
						ProtoWriter.WriteFieldHeader(1, WireType.String, d);
						// StartSubItem/EndSubItem length-prefix the nested message. Every element
						// write must sit between the pair, or the reader loses its place in the
						// stream.
						SubItemToken token = ProtoWriter.StartSubItem(dungeonLevelData2, d);
						DomainModelSerializer.WriteDungeonLevelData(dungeonLevelData2, d);
						ProtoWriter.EndSubItem(token, d);
					}
				}
			}
			int levelIndex = c.LevelIndex;
			// Integer scalars are written even when zero, so a zero value reads back as zero
			// rather than as the constructor default. A negative int32 is sign-extended to 10
			// varint bytes. For example, LevelIndex = -1 costs 1 header byte plus 10 bytes.
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, d);
			ProtoWriter.WriteInt32(levelIndex, d);
			List<EncounterHistoryData> encounterHistoryData = c.EncounterHistoryData;
			if (encounterHistoryData != null)
			{
				List<EncounterHistoryData> list2 = encounterHistoryData;
				using (List<EncounterHistoryData>.Enumerator enumerator2 = list2.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						EncounterHistoryData encounterHistoryData2 = enumerator2.Current;
						ProtoWriter.WriteFieldHeader(3, WireType.String, d);
						SubItemToken token2 = ProtoWriter.StartSubItem(encounterHistoryData2, d);
						DomainModelSerializer.WriteEncounterHistoryData(encounterHistoryData2, d);
						ProtoWriter.EndSubItem(token2, d);
					}
				}
			}
			List<CardData> shopCardData = c.ShopCardData;
			if (shopCardData != null)
			{
				List<CardData> list3 = shopCardData;
				using (List<CardData>.Enumerator enumerator3 = list3.GetEnumerator())
				{
					while (enumerator3.MoveNext())
					{
						CardData cardData = enumerator3.Current;
						ProtoWriter.WriteFieldHeader(4, WireType.String, d);
						SubItemToken token3 = ProtoWriter.StartSubItem(cardData, d);
						DomainModelSerializer.WriteCardData(cardData, d);
						ProtoWriter.EndSubItem(token3, d);
					}
				}
			}
			int shopPrefabIndex = c.ShopPrefabIndex;
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, d);
			ProtoWriter.WriteInt32(shopPrefabIndex, d);
		}
		
		/// <summary>
		/// Reads a DungeonData. When c is non-null, fields merge into that existing instance; when
		/// it is null, a new one is created on the first field. Fields may arrive in any order. The
		/// loop stops when ReadFieldHeader returns 0, which marks the end of the enclosing sub-item
		/// or of the stream.
		/// </summary>
		private static DungeonData ReadDungeonData(DungeonData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (num != 5)
								{
									// The instance is created even for an unrecognised field, so a
									// message holding only unknown fields still produces an
									// object. The unknown field is then skipped, which lets newer
									// data with extra numbers load here.
									if (c == null)
									{
										DungeonData o = new DungeonData();
										// NoteObject registers the new instance with the reader
										// for reference tracking. It is called right after
										// construction and before any nested item is read, in
										// every branch below.
										ProtoReader.NoteObject(o, d);
										c = o;
									}
									d.SkipField();
								}
								else
								{
									if (c == null)
									{
										DungeonData dungeonData = new DungeonData();
										ProtoReader.NoteObject(dungeonData, d);
										c = dungeonData;
									}
									c.ShopPrefabIndex = d.ReadInt32();
								}
							}
							else
							{
								if (c == null)
								{
									DungeonData dungeonData2 = new DungeonData();
									ProtoReader.NoteObject(dungeonData2, d);
									c = dungeonData2;
								}
								DungeonData dungeonData3 = c;
								// If the existing list is non-null, elements are appended to it
								// rather than replacing it. Merging into a populated object
								// therefore duplicates the stored entries.
								List<CardData> list = dungeonData3.ShopCardData;
								List<CardData> list2 = list;
								if (list == null)
								{
									list = new List<CardData>();
								}
								// Consecutive entries with the same field number are read in one
								// run. If the run is broken by other fields, a later run re-enters
								// this branch and keeps appending to the same list.
								int fieldNumber = d.FieldNumber;
								do
								{
									List<CardData> list3 = list;
									SubItemToken token = ProtoReader.StartSubItem(d);
									// null is passed so that each element is a new CardData rather
									// than a merge into an earlier one.
									CardData cardData = DomainModelSerializer.ReadCardData(null, d);
									ProtoReader.EndSubItem(token, d);
									list3.Add(cardData);
								}
								while (d.TryReadFieldHeader(fieldNumber));
								// The setter is called only when a fresh list had to be created.
								// An existing list was filled in place and is not assigned again.
								List<CardData> list4 = ((list == list2) ? null : list);
								if (list4 != null)
								{
									dungeonData3.ShopCardData = list4;
								}
							}
						}
						else
						{
							if (c == null)
							{
								DungeonData dungeonData4 = new DungeonData();
								ProtoReader.NoteObject(dungeonData4, d);
								c = dungeonData4;
							}
							DungeonData dungeonData5 = c;
							List<EncounterHistoryData> list5 = dungeonData5.EncounterHistoryData;
							List<EncounterHistoryData> list6 = list5;
							if (list5 == null)
							{
								list5 = new List<EncounterHistoryData>();
							}
							int fieldNumber = d.FieldNumber;
							do
							{
								List<EncounterHistoryData> list7 = list5;
								SubItemToken token = ProtoReader.StartSubItem(d);
								EncounterHistoryData encounterHistoryData = DomainModelSerializer.ReadEncounterHistoryData(null, d);
								ProtoReader.EndSubItem(token, d);
								list7.Add(encounterHistoryData);
							}
							while (d.TryReadFieldHeader(fieldNumber));
							List<EncounterHistoryData> list8 = ((list5 == list6) ? null : list5);
							if (list8 != null)
							{
								dungeonData5.EncounterHistoryData = list8;
							}
						}
					}
					else
					{
						if (c == null)
						{
							DungeonData dungeonData6 = new DungeonData();
							ProtoReader.NoteObject(dungeonData6, d);
							c = dungeonData6;
						}
						c.LevelIndex = d.ReadInt32();
					}
				}
				else
				{
					if (c == null)
					{
						DungeonData dungeonData7 = new DungeonData();
						ProtoReader.NoteObject(dungeonData7, d);
						c = dungeonData7;
					}
					DungeonData dungeonData8 = c;
					List<DungeonLevelData> list9 = dungeonData8.DungeonLevelData;
					List<DungeonLevelData> list10 = list9;
					if (list9 == null)
					{
						list9 = new List<DungeonLevelData>();
					}
					int fieldNumber = d.FieldNumber;
					do
					{
						List<DungeonLevelData> list11 = list9;
						SubItemToken token = ProtoReader.StartSubItem(d);
						DungeonLevelData dungeonLevelData = DomainModelSerializer.ReadDungeonLevelData(null, d);
						ProtoReader.EndSubItem(token, d);
						list11.Add(dungeonLevelData);
					}
					while (d.TryReadFieldHeader(fieldNumber));
					List<DungeonLevelData> list12 = ((list9 == list10) ? null : list9);
					if (list12 != null)
					{
						dungeonData8.DungeonLevelData = list12;
					}
				}
			}
			// An empty message (zero fields) still returns a new default DungeonData. This method
			// never returns null.
			if (c == null)
			{
				DungeonData dungeonData9 = new DungeonData();
				ProtoReader.NoteObject(dungeonData9, d);
				c = dungeonData9;
			}
			return c;
		}
		
		/// <summary>
		/// DeckData is 18 CardData lists on fields 1 to 18, written in member order. A field number
		/// of 16 or higher needs a two-byte tag. For example, field 16 with wire type 2 gives tag
		/// (16 &lt;&lt; 3) | 2 = 130, which is encoded as 0x82 0x01. Fields 1 to 15 fit in one
		/// byte.
		/// </summary>
		private static void WriteDeckData(DeckData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(DeckData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(DeckData), c.GetType());
			}
			// Each list follows the same rule as the others: null or empty writes nothing, and
			// each card is its own length-prefixed field entry.
			List<CardData> encounterDeck = c.EncounterDeck;
			if (encounterDeck != null)
			{
				List<CardData> list = encounterDeck;
				using (List<CardData>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(1, WireType.String, d);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, d);
						DomainModelSerializer.WriteCardData(cardData, d);
						ProtoWriter.EndSubItem(token, d);
					}
				}
			}
			List<CardData> monsterDeck = c.MonsterDeck;
			if (monsterDeck != null)
			{
				List<CardData> list2 = monsterDeck;
				using (List<CardData>.Enumerator enumerator2 = list2.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						CardData cardData2 = enumerator2.Current;
						ProtoWriter.WriteFieldHeader(2, WireType.String, d);
						SubItemToken token2 = ProtoWriter.StartSubItem(cardData2, d);
						DomainModelSerializer.WriteCardData(cardData2, d);
						ProtoWriter.EndSubItem(token2, d);
					}
				}
			}
			List<CardData> equipmentDeck = c.EquipmentDeck;
			if (equipmentDeck != null)
			{
				List<CardData> list3 = equipmentDeck;
				using (List<CardData>.Enumerator enumerator3 = list3.GetEnumerator())
				{
					while (enumerator3.MoveNext())
					{
						CardData cardData3 = enumerator3.Current;
						ProtoWriter.WriteFieldHeader(3, WireType.String, d);
						SubItemToken token3 = ProtoWriter.StartSubItem(cardData3, d);
						DomainModelSerializer.WriteCardData(cardData3, d);
						ProtoWriter.EndSubItem(token3, d);
					}
				}
			}
			List<CardData> blessingDeck = c.BlessingDeck;
			if (blessingDeck != null)
			{
				List<CardData> list4 = blessingDeck;
				using (List<CardData>.Enumerator enumerator4 = list4.GetEnumerator())
				{
					while (enumerator4.MoveNext())
					{
						CardData cardData4 = enumerator4.Current;
						ProtoWriter.WriteFieldHeader(4, WireType.String, d);
						SubItemToken token4 = ProtoWriter.StartSubItem(cardData4, d);
						DomainModelSerializer.WriteCardData(cardData4, d);
						ProtoWriter.EndSubItem(token4, d);
					}
				}
			}
			List<CardData> curseDeck = c.CurseDeck;
			if (curseDeck != null)
			{
				List<CardData> list5 = curseDeck;
				using (List<CardData>.Enumerator enumerator5 = list5.GetEnumerator())
				{
					while (enumerator5.MoveNext())
					{
						CardData cardData5 = enumerator5.Current;
						ProtoWriter.WriteFieldHeader(5, WireType.String, d);
						SubItemToken token5 = ProtoWriter.StartSubItem(cardData5, d);
						DomainModelSerializer.WriteCardData(cardData5, d);
						ProtoWriter.EndSubItem(token5, d);
					}
				}
			}
			List<CardData> playerEquipmentHand = c.PlayerEquipmentHand;
			if (playerEquipmentHand != null)
			{
				List<CardData> list6 = playerEquipmentHand;
				using (List<CardData>.Enumerator enumerator6 = list6.GetEnumerator())
				{
					while (enumerator6.MoveNext())
					{
						CardData cardData6 = enumerator6.Current;
						ProtoWriter.WriteFieldHeader(6, WireType.String, d);
						SubItemToken token6 = ProtoWriter.StartSubItem(cardData6, d);
						DomainModelSerializer.WriteCardData(cardData6, d);
						ProtoWriter.EndSubItem(token6, d);
					}
				}
			}
			List<CardData> playerModifierHand = c.PlayerModifierHand;
			if (playerModifierHand != null)
			{
				List<CardData> list7 = playerModifierHand;
				using (List<CardData>.Enumerator enumerator7 = list7.GetEnumerator())
				{
					while (enumerator7.MoveNext())
					{
						CardData cardData7 = enumerator7.Current;
						ProtoWriter.WriteFieldHeader(7, WireType.String, d);
						SubItemToken token7 = ProtoWriter.StartSubItem(cardData7, d);
						DomainModelSerializer.WriteCardData(cardData7, d);
						ProtoWriter.EndSubItem(token7, d);
					}
				}
			}
			List<CardData> supplyDeck = c.SupplyDeck;
			if (supplyDeck != null)
			{
				List<CardData> list8 = supplyDeck;
				using (List<CardData>.Enumerator enumerator8 = list8.GetEnumerator())
				{
					while (enumerator8.MoveNext())
					{
						CardData cardData8 = enumerator8.Current;
						ProtoWriter.WriteFieldHeader(8, WireType.String, d);
						SubItemToken token8 = ProtoWriter.StartSubItem(cardData8, d);
						DomainModelSerializer.WriteCardData(cardData8, d);
						ProtoWriter.EndSubItem(token8, d);
					}
				}
			}
			List<CardData> painDeck = c.PainDeck;
			if (painDeck != null)
			{
				List<CardData> list9 = painDeck;
				using (List<CardData>.Enumerator enumerator9 = list9.GetEnumerator())
				{
					while (enumerator9.MoveNext())
					{
						CardData cardData9 = enumerator9.Current;
						ProtoWriter.WriteFieldHeader(9, WireType.String, d);
						SubItemToken token9 = ProtoWriter.StartSubItem(cardData9, d);
						DomainModelSerializer.WriteCardData(cardData9, d);
						ProtoWriter.EndSubItem(token9, d);
					}
				}
			}
			List<CardData> reserveDeck = c.ReserveDeck;
			if (reserveDeck != null)
			{
				List<CardData> list10 = reserveDeck;
				using (List<CardData>.Enumerator enumerator10 = list10.GetEnumerator())
				{
					while (enumerator10.MoveNext())
					{
						CardData cardData10 = enumerator10.Current;
						ProtoWriter.WriteFieldHeader(10, WireType.String, d);
						SubItemToken token10 = ProtoWriter.StartSubItem(cardData10, d);
						DomainModelSerializer.WriteCardData(cardData10, d);
						ProtoWriter.EndSubItem(token10, d);
					}
				}
			}
			List<CardData> encounterDiscardDeck = c.EncounterDiscardDeck;
			if (encounterDiscardDeck != null)
			{
				List<CardData> list11 = encounterDiscardDeck;
				using (List<CardData>.Enumerator enumerator11 = list11.GetEnumerator())
				{
					while (enumerator11.MoveNext())
					{
						CardData cardData11 = enumerator11.Current;
						ProtoWriter.WriteFieldHeader(11, WireType.String, d);
						SubItemToken token11 = ProtoWriter.StartSubItem(cardData11, d);
						DomainModelSerializer.WriteCardData(cardData11, d);
						ProtoWriter.EndSubItem(token11, d);
					}
				}
			}
			List<CardData> monsterDiscardDeck = c.MonsterDiscardDeck;
			if (monsterDiscardDeck != null)
			{
				List<CardData> list12 = monsterDiscardDeck;
				using (List<CardData>.Enumerator enumerator12 = list12.GetEnumerator())
				{
					while (enumerator12.MoveNext())
					{
						CardData cardData12 = enumerator12.Current;
						ProtoWriter.WriteFieldHeader(12, WireType.String, d);
						SubItemToken token12 = ProtoWriter.StartSubItem(cardData12, d);
						DomainModelSerializer.WriteCardData(cardData12, d);
						ProtoWriter.EndSubItem(token12, d);
					}
				}
			}
			List<CardData> equipmentDiscardDeck = c.EquipmentDiscardDeck;
			if (equipmentDiscardDeck != null)
			{
				List<CardData> list13 = equipmentDiscardDeck;
				using (List<CardData>.Enumerator enumerator13 = list13.GetEnumerator())
				{
					while (enumerator13.MoveNext())
					{
						CardData cardData13 = enumerator13.Current;
						ProtoWriter.WriteFieldHeader(13, WireType.String, d);
						SubItemToken token13 = ProtoWriter.StartSubItem(cardData13, d);
						DomainModelSerializer.WriteCardData(cardData13, d);
						ProtoWriter.EndSubItem(token13, d);
					}
				}
			}
			List<CardData> blessingDiscardDeck = c.BlessingDiscardDeck;
			if (blessingDiscardDeck != null)
			{
				List<CardData> list14 = blessingDiscardDeck;
				using (List<CardData>.Enumerator enumerator14 = list14.GetEnumerator())
				{
					while (enumerator14.MoveNext())
					{
						CardData cardData14 = enumerator14.Current;
						ProtoWriter.WriteFieldHeader(14, WireType.String, d);
						SubItemToken token14 = ProtoWriter.StartSubItem(cardData14, d);
						DomainModelSerializer.WriteCardData(cardData14, d);
						ProtoWriter.EndSubItem(token14, d);
					}
				}
			}
			List<CardData> curseDiscardDeck = c.CurseDiscardDeck;
			if (curseDiscardDeck != null)
			{
				List<CardData> list15 = curseDiscardDeck;
				using (List<CardData>.Enumerator enumerator15 = list15.GetEnumerator())
				{
					while (enumerator15.MoveNext())
					{
						CardData cardData15 = enumerator15.Current;
						ProtoWriter.WriteFieldHeader(15, WireType.String, d);
						SubItemToken token15 = ProtoWriter.StartSubItem(cardData15, d);
						DomainModelSerializer.WriteCardData(cardData15, d);
						ProtoWriter.EndSubItem(token15, d);
					}
				}
			}
			List<CardData> supplyDiscardDeck = c.SupplyDiscardDeck;
			if (supplyDiscardDeck != null)
			{
				List<CardData> list16 = supplyDiscardDeck;
				using (List<CardData>.Enumerator enumerator16 = list16.GetEnumerator())
				{
					while (enumerator16.MoveNext())
					{
						CardData cardData16 = enumerator16.Current;
						ProtoWriter.WriteFieldHeader(16, WireType.String, d);
						SubItemToken token16 = ProtoWriter.StartSubItem(cardData16, d);
						DomainModelSerializer.WriteCardData(cardData16, d);
						ProtoWriter.EndSubItem(token16, d);
					}
				}
			}
			List<CardData> painDiscardDeck = c.PainDiscardDeck;
			if (painDiscardDeck != null)
			{
				List<CardData> list17 = painDiscardDeck;
				using (List<CardData>.Enumerator enumerator17 = list17.GetEnumerator())
				{
					while (enumerator17.MoveNext())
					{
						CardData cardData17 = enumerator17.Current;
						ProtoWriter.WriteFieldHeader(17, WireType.String, d);
						SubItemToken token17 = ProtoWriter.StartSubItem(cardData17, d);
						DomainModelSerializer.WriteCardData(cardData17, d);
						ProtoWriter.EndSubItem(token17, d);
					}
				}
			}
			List<CardData> genericDiscardDeck = c.GenericDiscardDeck;
			if (genericDiscardDeck != null)
			{
				List<CardData> list18 = genericDiscardDeck;
				using (List<CardData>.Enumerator enumerator18 = list18.GetEnumerator())
				{
					while (enumerator18.MoveNext())
					{
						CardData cardData18 = enumerator18.Current;
						ProtoWriter.WriteFieldHeader(18, WireType.String, d);
						SubItemToken token18 = ProtoWriter.StartSubItem(cardData18, d);
						DomainModelSerializer.WriteCardData(cardData18, d);
						ProtoWriter.EndSubItem(token18, d);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads a DeckData by the same field-to-list mapping as WriteDeckData. Field 1 is
		/// EncounterDeck at the bottom of the chain, and the innermost branch, 18, is
		/// GenericDiscardDeck. Every branch appends to an existing list or assigns a new one.
		/// Numbers above 18 are skipped.
		/// </summary>
		private static DeckData ReadDeckData(DeckData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (num != 5)
								{
									if (num != 6)
									{
										if (num != 7)
										{
											if (num != 8)
											{
												if (num != 9)
												{
													if (num != 10)
													{
														if (num != 11)
														{
															if (num != 12)
															{
																if (num != 13)
																{
																	if (num != 14)
																	{
																		if (num != 15)
																		{
																			if (num != 16)
																			{
																				if (num != 17)
																				{
																					if (num != 18)
																					{
																						// An unknown number still creates the DeckData
																						// before skipping, so the result is non-null.
																						if (c == null)
																						{
																							DeckData deckData = new DeckData();
																							ProtoReader.NoteObject(deckData, d);
																							c = deckData;
																						}
																						d.SkipField();
																					}
																					else
																					{
																						if (c == null)
																						{
																							DeckData deckData2 = new DeckData();
																							ProtoReader.NoteObject(deckData2, d);
																							c = deckData2;
																						}
																						DeckData deckData3 = c;
																						List<CardData> list = deckData3.GenericDiscardDeck;
																						List<CardData> list2 = list;
																						if (list == null)
																						{
																							list = new List<CardData>();
																						}
																						// Cards for one deck are read as a run of
																						// consecutive field-18 entries. A split run appends
																						// to the same list.
																						int fieldNumber = d.FieldNumber;
																						do
																						{
																							List<CardData> list3 = list;
																							SubItemToken token = ProtoReader.StartSubItem(d);
																							CardData cardData = DomainModelSerializer.ReadCardData(null, d);
																							ProtoReader.EndSubItem(token, d);
																							list3.Add(cardData);
																						}
																						while (d.TryReadFieldHeader(fieldNumber));
																						// Only a newly created list is assigned. A
																						// pre-existing list already holds the appended
																						// cards.
																						List<CardData> list4 = ((list == list2) ? null : list);
																						if (list4 != null)
																						{
																							deckData3.GenericDiscardDeck = list4;
																						}
																					}
																				}
																				else
																				{
																					if (c == null)
																					{
																						DeckData deckData4 = new DeckData();
																						ProtoReader.NoteObject(deckData4, d);
																						c = deckData4;
																					}
																					DeckData deckData5 = c;
																					List<CardData> list = deckData5.PainDiscardDeck;
																					List<CardData> list2 = list;
																					if (list == null)
																					{
																						list = new List<CardData>();
																					}
																					int fieldNumber = d.FieldNumber;
																					do
																					{
																						List<CardData> list5 = list;
																						SubItemToken token = ProtoReader.StartSubItem(d);
																						CardData cardData2 = DomainModelSerializer.ReadCardData(null, d);
																						ProtoReader.EndSubItem(token, d);
																						list5.Add(cardData2);
																					}
																					while (d.TryReadFieldHeader(fieldNumber));
																					List<CardData> list6 = ((list == list2) ? null : list);
																					if (list6 != null)
																					{
																						deckData5.PainDiscardDeck = list6;
																					}
																				}
																			}
																			else
																			{
																				if (c == null)
																				{
																					DeckData deckData6 = new DeckData();
																					ProtoReader.NoteObject(deckData6, d);
																					c = deckData6;
																				}
																				DeckData deckData7 = c;
																				List<CardData> list = deckData7.SupplyDiscardDeck;
																				List<CardData> list2 = list;
																				if (list == null)
																				{
																					list = new List<CardData>();
																				}
																				int fieldNumber = d.FieldNumber;
																				do
																				{
																					List<CardData> list7 = list;
																					SubItemToken token = ProtoReader.StartSubItem(d);
																					CardData cardData3 = DomainModelSerializer.ReadCardData(null, d);
																					ProtoReader.EndSubItem(token, d);
																					list7.Add(cardData3);
																				}
																				while (d.TryReadFieldHeader(fieldNumber));
																				List<CardData> list8 = ((list == list2) ? null : list);
																				if (list8 != null)
																				{
																					deckData7.SupplyDiscardDeck = list8;
																				}
																			}
																		}
																		else
																		{
																			if (c == null)
																			{
																				DeckData deckData8 = new DeckData();
																				ProtoReader.NoteObject(deckData8, d);
																				c = deckData8;
																			}
																			DeckData deckData9 = c;
																			List<CardData> list = deckData9.CurseDiscardDeck;
																			List<CardData> list2 = list;
																			if (list == null)
																			{
																				list = new List<CardData>();
																			}
																			int fieldNumber = d.FieldNumber;
																			do
																			{
																				List<CardData> list9 = list;
																				SubItemToken token = ProtoReader.StartSubItem(d);
																				CardData cardData4 = DomainModelSerializer.ReadCardData(null, d);
																				ProtoReader.EndSubItem(token, d);
																				list9.Add(cardData4);
																			}
																			while (d.TryReadFieldHeader(fieldNumber));
																			List<CardData> list10 = ((list == list2) ? null : list);
																			if (list10 != null)
																			{
																				deckData9.CurseDiscardDeck = list10;
																			}
																		}
																	}
																	else
																	{
																		if (c == null)
																		{
																			DeckData deckData10 = new DeckData();
																			ProtoReader.NoteObject(deckData10, d);
																			c = deckData10;
																		}
																		DeckData deckData11 = c;
																		List<CardData> list = deckData11.BlessingDiscardDeck;
																		List<CardData> list2 = list;
																		if (list == null)
																		{
																			list = new List<CardData>();
																		}
																		int fieldNumber = d.FieldNumber;
																		do
																		{
																			List<CardData> list11 = list;
																			SubItemToken token = ProtoReader.StartSubItem(d);
																			CardData cardData5 = DomainModelSerializer.ReadCardData(null, d);
																			ProtoReader.EndSubItem(token, d);
																			list11.Add(cardData5);
																		}
																		while (d.TryReadFieldHeader(fieldNumber));
																		List<CardData> list12 = ((list == list2) ? null : list);
																		if (list12 != null)
																		{
																			deckData11.BlessingDiscardDeck = list12;
																		}
																	}
																}
																else
																{
																	if (c == null)
																	{
																		DeckData deckData12 = new DeckData();
																		ProtoReader.NoteObject(deckData12, d);
																		c = deckData12;
																	}
																	DeckData deckData13 = c;
																	List<CardData> list = deckData13.EquipmentDiscardDeck;
																	List<CardData> list2 = list;
																	if (list == null)
																	{
																		list = new List<CardData>();
																	}
																	int fieldNumber = d.FieldNumber;
																	do
																	{
																		List<CardData> list13 = list;
																		SubItemToken token = ProtoReader.StartSubItem(d);
																		CardData cardData6 = DomainModelSerializer.ReadCardData(null, d);
																		ProtoReader.EndSubItem(token, d);
																		list13.Add(cardData6);
																	}
																	while (d.TryReadFieldHeader(fieldNumber));
																	List<CardData> list14 = ((list == list2) ? null : list);
																	if (list14 != null)
																	{
																		deckData13.EquipmentDiscardDeck = list14;
																	}
																}
															}
															else
															{
																if (c == null)
																{
																	DeckData deckData14 = new DeckData();
																	ProtoReader.NoteObject(deckData14, d);
																	c = deckData14;
																}
																DeckData deckData15 = c;
																List<CardData> list = deckData15.MonsterDiscardDeck;
																List<CardData> list2 = list;
																if (list == null)
																{
																	list = new List<CardData>();
																}
																int fieldNumber = d.FieldNumber;
																do
																{
																	List<CardData> list15 = list;
																	SubItemToken token = ProtoReader.StartSubItem(d);
																	CardData cardData7 = DomainModelSerializer.ReadCardData(null, d);
																	ProtoReader.EndSubItem(token, d);
																	list15.Add(cardData7);
																}
																while (d.TryReadFieldHeader(fieldNumber));
																List<CardData> list16 = ((list == list2) ? null : list);
																if (list16 != null)
																{
																	deckData15.MonsterDiscardDeck = list16;
																}
															}
														}
														else
														{
															if (c == null)
															{
																DeckData deckData16 = new DeckData();
																ProtoReader.NoteObject(deckData16, d);
																c = deckData16;
															}
															DeckData deckData17 = c;
															List<CardData> list = deckData17.EncounterDiscardDeck;
															List<CardData> list2 = list;
															if (list == null)
															{
																list = new List<CardData>();
															}
															int fieldNumber = d.FieldNumber;
															do
															{
																List<CardData> list17 = list;
																SubItemToken token = ProtoReader.StartSubItem(d);
																CardData cardData8 = DomainModelSerializer.ReadCardData(null, d);
																ProtoReader.EndSubItem(token, d);
																list17.Add(cardData8);
															}
															while (d.TryReadFieldHeader(fieldNumber));
															List<CardData> list18 = ((list == list2) ? null : list);
															if (list18 != null)
															{
																deckData17.EncounterDiscardDeck = list18;
															}
														}
													}
													else
													{
														if (c == null)
														{
															DeckData deckData18 = new DeckData();
															ProtoReader.NoteObject(deckData18, d);
															c = deckData18;
														}
														DeckData deckData19 = c;
														List<CardData> list = deckData19.ReserveDeck;
														List<CardData> list2 = list;
														if (list == null)
														{
															list = new List<CardData>();
														}
														int fieldNumber = d.FieldNumber;
														do
														{
															List<CardData> list19 = list;
															SubItemToken token = ProtoReader.StartSubItem(d);
															CardData cardData9 = DomainModelSerializer.ReadCardData(null, d);
															ProtoReader.EndSubItem(token, d);
															list19.Add(cardData9);
														}
														while (d.TryReadFieldHeader(fieldNumber));
														List<CardData> list20 = ((list == list2) ? null : list);
														if (list20 != null)
														{
															deckData19.ReserveDeck = list20;
														}
													}
												}
												else
												{
													if (c == null)
													{
														DeckData deckData20 = new DeckData();
														ProtoReader.NoteObject(deckData20, d);
														c = deckData20;
													}
													DeckData deckData21 = c;
													List<CardData> list = deckData21.PainDeck;
													List<CardData> list2 = list;
													if (list == null)
													{
														list = new List<CardData>();
													}
													int fieldNumber = d.FieldNumber;
													do
													{
														List<CardData> list21 = list;
														SubItemToken token = ProtoReader.StartSubItem(d);
														CardData cardData10 = DomainModelSerializer.ReadCardData(null, d);
														ProtoReader.EndSubItem(token, d);
														list21.Add(cardData10);
													}
													while (d.TryReadFieldHeader(fieldNumber));
													List<CardData> list22 = ((list == list2) ? null : list);
													if (list22 != null)
													{
														deckData21.PainDeck = list22;
													}
												}
											}
											else
											{
												if (c == null)
												{
													DeckData deckData22 = new DeckData();
													ProtoReader.NoteObject(deckData22, d);
													c = deckData22;
												}
												DeckData deckData23 = c;
												List<CardData> list = deckData23.SupplyDeck;
												List<CardData> list2 = list;
												if (list == null)
												{
													list = new List<CardData>();
												}
												int fieldNumber = d.FieldNumber;
												do
												{
													List<CardData> list23 = list;
													SubItemToken token = ProtoReader.StartSubItem(d);
													CardData cardData11 = DomainModelSerializer.ReadCardData(null, d);
													ProtoReader.EndSubItem(token, d);
													list23.Add(cardData11);
												}
												while (d.TryReadFieldHeader(fieldNumber));
												List<CardData> list24 = ((list == list2) ? null : list);
												if (list24 != null)
												{
													deckData23.SupplyDeck = list24;
												}
											}
										}
										else
										{
											if (c == null)
											{
												DeckData deckData24 = new DeckData();
												ProtoReader.NoteObject(deckData24, d);
												c = deckData24;
											}
											DeckData deckData25 = c;
											List<CardData> list = deckData25.PlayerModifierHand;
											List<CardData> list2 = list;
											if (list == null)
											{
												list = new List<CardData>();
											}
											int fieldNumber = d.FieldNumber;
											do
											{
												List<CardData> list25 = list;
												SubItemToken token = ProtoReader.StartSubItem(d);
												CardData cardData12 = DomainModelSerializer.ReadCardData(null, d);
												ProtoReader.EndSubItem(token, d);
												list25.Add(cardData12);
											}
											while (d.TryReadFieldHeader(fieldNumber));
											List<CardData> list26 = ((list == list2) ? null : list);
											if (list26 != null)
											{
												deckData25.PlayerModifierHand = list26;
											}
										}
									}
									else
									{
										if (c == null)
										{
											DeckData deckData26 = new DeckData();
											ProtoReader.NoteObject(deckData26, d);
											c = deckData26;
										}
										DeckData deckData27 = c;
										List<CardData> list = deckData27.PlayerEquipmentHand;
										List<CardData> list2 = list;
										if (list == null)
										{
											list = new List<CardData>();
										}
										int fieldNumber = d.FieldNumber;
										do
										{
											List<CardData> list27 = list;
											SubItemToken token = ProtoReader.StartSubItem(d);
											CardData cardData13 = DomainModelSerializer.ReadCardData(null, d);
											ProtoReader.EndSubItem(token, d);
											list27.Add(cardData13);
										}
										while (d.TryReadFieldHeader(fieldNumber));
										List<CardData> list28 = ((list == list2) ? null : list);
										if (list28 != null)
										{
											deckData27.PlayerEquipmentHand = list28;
										}
									}
								}
								else
								{
									if (c == null)
									{
										DeckData deckData28 = new DeckData();
										ProtoReader.NoteObject(deckData28, d);
										c = deckData28;
									}
									DeckData deckData29 = c;
									List<CardData> list = deckData29.CurseDeck;
									List<CardData> list2 = list;
									if (list == null)
									{
										list = new List<CardData>();
									}
									int fieldNumber = d.FieldNumber;
									do
									{
										List<CardData> list29 = list;
										SubItemToken token = ProtoReader.StartSubItem(d);
										CardData cardData14 = DomainModelSerializer.ReadCardData(null, d);
										ProtoReader.EndSubItem(token, d);
										list29.Add(cardData14);
									}
									while (d.TryReadFieldHeader(fieldNumber));
									List<CardData> list30 = ((list == list2) ? null : list);
									if (list30 != null)
									{
										deckData29.CurseDeck = list30;
									}
								}
							}
							else
							{
								if (c == null)
								{
									DeckData deckData30 = new DeckData();
									ProtoReader.NoteObject(deckData30, d);
									c = deckData30;
								}
								DeckData deckData31 = c;
								List<CardData> list = deckData31.BlessingDeck;
								List<CardData> list2 = list;
								if (list == null)
								{
									list = new List<CardData>();
								}
								int fieldNumber = d.FieldNumber;
								do
								{
									List<CardData> list31 = list;
									SubItemToken token = ProtoReader.StartSubItem(d);
									CardData cardData15 = DomainModelSerializer.ReadCardData(null, d);
									ProtoReader.EndSubItem(token, d);
									list31.Add(cardData15);
								}
								while (d.TryReadFieldHeader(fieldNumber));
								List<CardData> list32 = ((list == list2) ? null : list);
								if (list32 != null)
								{
									deckData31.BlessingDeck = list32;
								}
							}
						}
						else
						{
							if (c == null)
							{
								DeckData deckData32 = new DeckData();
								ProtoReader.NoteObject(deckData32, d);
								c = deckData32;
							}
							DeckData deckData33 = c;
							List<CardData> list = deckData33.EquipmentDeck;
							List<CardData> list2 = list;
							if (list == null)
							{
								list = new List<CardData>();
							}
							int fieldNumber = d.FieldNumber;
							do
							{
								List<CardData> list33 = list;
								SubItemToken token = ProtoReader.StartSubItem(d);
								CardData cardData16 = DomainModelSerializer.ReadCardData(null, d);
								ProtoReader.EndSubItem(token, d);
								list33.Add(cardData16);
							}
							while (d.TryReadFieldHeader(fieldNumber));
							List<CardData> list34 = ((list == list2) ? null : list);
							if (list34 != null)
							{
								deckData33.EquipmentDeck = list34;
							}
						}
					}
					else
					{
						if (c == null)
						{
							DeckData deckData34 = new DeckData();
							ProtoReader.NoteObject(deckData34, d);
							c = deckData34;
						}
						DeckData deckData35 = c;
						List<CardData> list = deckData35.MonsterDeck;
						List<CardData> list2 = list;
						if (list == null)
						{
							list = new List<CardData>();
						}
						int fieldNumber = d.FieldNumber;
						do
						{
							List<CardData> list35 = list;
							SubItemToken token = ProtoReader.StartSubItem(d);
							CardData cardData17 = DomainModelSerializer.ReadCardData(null, d);
							ProtoReader.EndSubItem(token, d);
							list35.Add(cardData17);
						}
						while (d.TryReadFieldHeader(fieldNumber));
						List<CardData> list36 = ((list == list2) ? null : list);
						if (list36 != null)
						{
							deckData35.MonsterDeck = list36;
						}
					}
				}
				else
				{
					if (c == null)
					{
						DeckData deckData36 = new DeckData();
						ProtoReader.NoteObject(deckData36, d);
						c = deckData36;
					}
					DeckData deckData37 = c;
					List<CardData> list = deckData37.EncounterDeck;
					List<CardData> list2 = list;
					if (list == null)
					{
						list = new List<CardData>();
					}
					int fieldNumber = d.FieldNumber;
					do
					{
						List<CardData> list37 = list;
						SubItemToken token = ProtoReader.StartSubItem(d);
						CardData cardData18 = DomainModelSerializer.ReadCardData(null, d);
						ProtoReader.EndSubItem(token, d);
						list37.Add(cardData18);
					}
					while (d.TryReadFieldHeader(fieldNumber));
					List<CardData> list38 = ((list == list2) ? null : list);
					if (list38 != null)
					{
						deckData37.EncounterDeck = list38;
					}
				}
			}
			// A DeckData with no fields at all still comes back as a new instance, with every deck
			// list at its constructor default.
			if (c == null)
			{
				DeckData deckData38 = new DeckData();
				ProtoReader.NoteObject(deckData38, d);
				c = deckData38;
			}
			return c;
		}
		
		/// <summary>
		/// DungeonLevelData has a single field: 1 = MapLayoutId. A null id writes nothing, so an
		/// object with a null id serialises to zero bytes inside its sub-item.
		/// </summary>
		private static void WriteDungeonLevelData(DungeonLevelData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(DungeonLevelData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(DungeonLevelData), c.GetType());
			}
			string @string = c.MapLayoutId;
			if (@string != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				ProtoWriter.WriteString(@string, d);
			}
		}
		
		/// <summary>
		/// Reads a DungeonLevelData. A zero-length sub-item yields a default instance whose
		/// MapLayoutId is whatever the constructor sets.
		/// </summary>
		private static DungeonLevelData ReadDungeonLevelData(DungeonLevelData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (c == null)
					{
						DungeonLevelData o = new DungeonLevelData();
						ProtoReader.NoteObject(o, d);
						c = o;
					}
					d.SkipField();
				}
				else
				{
					if (c == null)
					{
						DungeonLevelData dungeonLevelData = new DungeonLevelData();
						ProtoReader.NoteObject(dungeonLevelData, d);
						c = dungeonLevelData;
					}
					DungeonLevelData dungeonLevelData2 = c;
					string text = d.ReadString();
					// The assignment is guarded, so a null result never overwrites a value already
					// present on a merged instance.
					if (text != null)
					{
						dungeonLevelData2.MapLayoutId = text;
					}
				}
			}
			if (c == null)
			{
				DungeonLevelData dungeonLevelData3 = new DungeonLevelData();
				ProtoReader.NoteObject(dungeonLevelData3, d);
				c = dungeonLevelData3;
			}
			return c;
		}
		
		/// <summary>
		/// MapSlotCardData wire layout: 1 = CardData (optional nested message), 2 = Complete.
		/// Complete is always written and costs 2 bytes: the tag and a 0 or 1 value.
		/// </summary>
		private static void WriteMapSlotCardData(MapSlotCardData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(MapSlotCardData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(MapSlotCardData), c.GetType());
			}
			CardData cardData = c.CardData;
			if (cardData != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				SubItemToken token = ProtoWriter.StartSubItem(cardData, d);
				DomainModelSerializer.WriteCardData(cardData, d);
				ProtoWriter.EndSubItem(token, d);
			}
			bool complete = c.Complete;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, d);
			ProtoWriter.WriteBoolean(complete, d);
		}
		
		/// <summary>
		/// Reads a MapSlotCardData. Field 1 merges into the CardData already on the object rather
		/// than replacing it.
		/// </summary>
		private static MapSlotCardData ReadMapSlotCardData(MapSlotCardData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (c == null)
						{
							MapSlotCardData o = new MapSlotCardData();
							ProtoReader.NoteObject(o, d);
							c = o;
						}
						d.SkipField();
					}
					else
					{
						if (c == null)
						{
							MapSlotCardData mapSlotCardData = new MapSlotCardData();
							ProtoReader.NoteObject(mapSlotCardData, d);
							c = mapSlotCardData;
						}
						c.Complete = d.ReadBoolean();
					}
				}
				else
				{
					if (c == null)
					{
						MapSlotCardData mapSlotCardData2 = new MapSlotCardData();
						ProtoReader.NoteObject(mapSlotCardData2, d);
						c = mapSlotCardData2;
					}
					MapSlotCardData mapSlotCardData3 = c;
					// The current CardData is handed to ReadCardData, so a card already on a
					// merged object is updated in place. Fields absent from the stream keep their
					// old values.
					CardData cardData = c.CardData;
					SubItemToken token = ProtoReader.StartSubItem(d);
					CardData cardData2 = DomainModelSerializer.ReadCardData(cardData, d);
					ProtoReader.EndSubItem(token, d);
					// ReadCardData never returns null, so after a field-1 entry the member always
					// ends up holding a card.
					if (cardData2 != null)
					{
						mapSlotCardData3.CardData = cardData2;
					}
				}
			}
			if (c == null)
			{
				MapSlotCardData mapSlotCardData4 = new MapSlotCardData();
				ProtoReader.NoteObject(mapSlotCardData4, d);
				c = mapSlotCardData4;
			}
			return c;
		}
		
		/// <summary>
		/// VoiceClipData wire layout: 1 = ClipId (omitted when null), 2 = Index (always written).
		/// </summary>
		private static void WriteVoiceClipData(VoiceClipData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(VoiceClipData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(VoiceClipData), c.GetType());
			}
			string clipId = c.ClipId;
			if (clipId != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				ProtoWriter.WriteString(clipId, d);
			}
			int index = c.Index;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, d);
			ProtoWriter.WriteInt32(index, d);
		}
		
		/// <summary>
		/// Reads a VoiceClipData. Index is read with ReadInt32 to match the Variant encoding used
		/// by the writer.
		/// </summary>
		private static VoiceClipData ReadVoiceClipData(VoiceClipData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (c == null)
						{
							VoiceClipData voiceClipData = new VoiceClipData();
							ProtoReader.NoteObject(voiceClipData, d);
							c = voiceClipData;
						}
						d.SkipField();
					}
					else
					{
						if (c == null)
						{
							VoiceClipData voiceClipData2 = new VoiceClipData();
							ProtoReader.NoteObject(voiceClipData2, d);
							c = voiceClipData2;
						}
						c.Index = d.ReadInt32();
					}
				}
				else
				{
					if (c == null)
					{
						VoiceClipData voiceClipData3 = new VoiceClipData();
						ProtoReader.NoteObject(voiceClipData3, d);
						c = voiceClipData3;
					}
					VoiceClipData voiceClipData4 = c;
					string text = d.ReadString();
					if (text != null)
					{
						voiceClipData4.ClipId = text;
					}
				}
			}
			if (c == null)
			{
				VoiceClipData voiceClipData5 = new VoiceClipData();
				ProtoReader.NoteObject(voiceClipData5, d);
				c = voiceClipData5;
			}
			return c;
		}
		
		/// <summary>
		/// PlayerData wire layout: 1 and 2 are the health floats, 3 to 8 are the int counters, and
		/// 9 is repeated TokenData. Floats use Fixed32, so each costs 5 bytes (1 tag byte plus 4
		/// IEEE bytes) whatever its value. Ints use varints, so Gold = 300 costs 1 tag byte plus 2
		/// bytes (0xAC 0x02).
		/// </summary>
		private static void WritePlayerData(PlayerData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(PlayerData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(PlayerData), c.GetType());
			}
			float maxHealth = c.MaxHealth;
			// The wire type must stay Fixed32 to match ReadSingle in ReadPlayerData. Changing only
			// one side corrupts the stream position.
			ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, d);
			ProtoWriter.WriteSingle(maxHealth, d);
			float health = c.Health;
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, d);
			ProtoWriter.WriteSingle(health, d);
			int food = c.Food;
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, d);
			ProtoWriter.WriteInt32(food, d);
			int gold = c.Gold;
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, d);
			ProtoWriter.WriteInt32(gold, d);
			int totalHealing = c.TotalHealing;
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, d);
			ProtoWriter.WriteInt32(totalHealing, d);
			int totalFood = c.TotalFood;
			ProtoWriter.WriteFieldHeader(6, WireType.Variant, d);
			ProtoWriter.WriteInt32(totalFood, d);
			int totalGold = c.TotalGold;
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, d);
			ProtoWriter.WriteInt32(totalGold, d);
			int encounterCounter = c.EncounterCounter;
			ProtoWriter.WriteFieldHeader(8, WireType.Variant, d);
			ProtoWriter.WriteInt32(encounterCounter, d);
			// Tokens are only written when the list is non-null. An empty list and a null list
			// look the same on the wire.
			List<TokenData> tokenData = c.TokenData;
			if (tokenData != null)
			{
				List<TokenData> list = tokenData;
				using (List<TokenData>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						TokenData tokenData2 = enumerator.Current;
						ProtoWriter.WriteFieldHeader(9, WireType.String, d);
						SubItemToken token = ProtoWriter.StartSubItem(tokenData2, d);
						DomainModelSerializer.WriteTokenData(tokenData2, d);
						ProtoWriter.EndSubItem(token, d);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads a PlayerData. Scalars overwrite; TokenData entries append to any existing list.
		/// </summary>
		private static PlayerData ReadPlayerData(PlayerData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (num != 5)
								{
									if (num != 6)
									{
										if (num != 7)
										{
											if (num != 8)
											{
												if (num != 9)
												{
													if (c == null)
													{
														PlayerData playerData = new PlayerData();
														ProtoReader.NoteObject(playerData, d);
														c = playerData;
													}
													d.SkipField();
												}
												else
												{
													if (c == null)
													{
														PlayerData playerData2 = new PlayerData();
														ProtoReader.NoteObject(playerData2, d);
														c = playerData2;
													}
													// Reusing the existing TokenData list means that
													// reading into a populated PlayerData doubles the
													// token entries.
													PlayerData playerData3 = c;
													List<TokenData> list = playerData3.TokenData;
													List<TokenData> list2 = list;
													if (list == null)
													{
														list = new List<TokenData>();
													}
													int fieldNumber = d.FieldNumber;
													do
													{
														List<TokenData> list3 = list;
														SubItemToken token = ProtoReader.StartSubItem(d);
														// Each token starts from a new TokenData, because
														// null is passed.
														TokenData tokenData = DomainModelSerializer.ReadTokenData(null, d);
														ProtoReader.EndSubItem(token, d);
														list3.Add(tokenData);
													}
													while (d.TryReadFieldHeader(fieldNumber));
													List<TokenData> list4 = ((list == list2) ? null : list);
													if (list4 != null)
													{
														playerData3.TokenData = list4;
													}
												}
											}
											else
											{
												if (c == null)
												{
													PlayerData playerData4 = new PlayerData();
													ProtoReader.NoteObject(playerData4, d);
													c = playerData4;
												}
												c.EncounterCounter = d.ReadInt32();
											}
										}
										else
										{
											if (c == null)
											{
												PlayerData playerData5 = new PlayerData();
												ProtoReader.NoteObject(playerData5, d);
												c = playerData5;
											}
											c.TotalGold = d.ReadInt32();
										}
									}
									else
									{
										if (c == null)
										{
											PlayerData playerData6 = new PlayerData();
											ProtoReader.NoteObject(playerData6, d);
											c = playerData6;
										}
										c.TotalFood = d.ReadInt32();
									}
								}
								else
								{
									if (c == null)
									{
										PlayerData playerData7 = new PlayerData();
										ProtoReader.NoteObject(playerData7, d);
										c = playerData7;
									}
									c.TotalHealing = d.ReadInt32();
								}
							}
							else
							{
								if (c == null)
								{
									PlayerData playerData8 = new PlayerData();
									ProtoReader.NoteObject(playerData8, d);
									c = playerData8;
								}
								c.Gold = d.ReadInt32();
							}
						}
						else
						{
							if (c == null)
							{
								PlayerData playerData9 = new PlayerData();
								ProtoReader.NoteObject(playerData9, d);
								c = playerData9;
							}
							c.Food = d.ReadInt32();
						}
					}
					else
					{
						if (c == null)
						{
							PlayerData playerData10 = new PlayerData();
							ProtoReader.NoteObject(playerData10, d);
							c = playerData10;
						}
						c.Health = d.ReadSingle();
					}
				}
				else
				{
					if (c == null)
					{
						PlayerData playerData11 = new PlayerData();
						ProtoReader.NoteObject(playerData11, d);
						c = playerData11;
					}
					c.MaxHealth = d.ReadSingle();
				}
			}
			// An empty sub-item yields a new default PlayerData.
			if (c == null)
			{
				PlayerData playerData12 = new PlayerData();
				ProtoReader.NoteObject(playerData12, d);
				c = playerData12;
			}
			return c;
		}
		
		/// <summary>
		/// MapData wire layout: 1 = repeated MapSlotData, 2 = ShopRemainder, 3 = MoveCounter, 4 =
		/// CurrentSlotIndex, 5 = PreviousSlotIndex. The four ints are always written, including
		/// zero and negative values. A negative value takes 10 bytes.
		/// </summary>
		private static void WriteMapData(MapData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(MapData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(MapData), c.GetType());
			}
			List<MapSlotData> mapSlotData = c.MapSlotData;
			if (mapSlotData != null)
			{
				List<MapSlotData> list = mapSlotData;
				using (List<MapSlotData>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						MapSlotData mapSlotData2 = enumerator.Current;
						ProtoWriter.WriteFieldHeader(1, WireType.String, d);
						SubItemToken token = ProtoWriter.StartSubItem(mapSlotData2, d);
						DomainModelSerializer.WriteMapSlotData(mapSlotData2, d);
						ProtoWriter.EndSubItem(token, d);
					}
				}
			}
			int shopRemainder = c.ShopRemainder;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, d);
			ProtoWriter.WriteInt32(shopRemainder, d);
			int moveCounter = c.MoveCounter;
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, d);
			ProtoWriter.WriteInt32(moveCounter, d);
			int currentSlotIndex = c.CurrentSlotIndex;
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, d);
			ProtoWriter.WriteInt32(currentSlotIndex, d);
			int previousSlotIndex = c.PreviousSlotIndex;
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, d);
			ProtoWriter.WriteInt32(previousSlotIndex, d);
		}
		
		/// <summary>
		/// Reads a MapData. Slot entries append to an existing list; the index and counter fields
		/// overwrite.
		/// </summary>
		private static MapData ReadMapData(MapData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (num != 5)
								{
									if (c == null)
									{
										MapData o = new MapData();
										ProtoReader.NoteObject(o, d);
										c = o;
									}
									d.SkipField();
								}
								else
								{
									if (c == null)
									{
										MapData mapData = new MapData();
										ProtoReader.NoteObject(mapData, d);
										c = mapData;
									}
									c.PreviousSlotIndex = d.ReadInt32();
								}
							}
							else
							{
								if (c == null)
								{
									MapData mapData2 = new MapData();
									ProtoReader.NoteObject(mapData2, d);
									c = mapData2;
								}
								c.CurrentSlotIndex = d.ReadInt32();
							}
						}
						else
						{
							if (c == null)
							{
								MapData mapData3 = new MapData();
								ProtoReader.NoteObject(mapData3, d);
								c = mapData3;
							}
							c.MoveCounter = d.ReadInt32();
						}
					}
					else
					{
						if (c == null)
						{
							MapData mapData4 = new MapData();
							ProtoReader.NoteObject(mapData4, d);
							c = mapData4;
						}
						c.ShopRemainder = d.ReadInt32();
					}
				}
				else
				{
					if (c == null)
					{
						MapData mapData5 = new MapData();
						ProtoReader.NoteObject(mapData5, d);
						c = mapData5;
					}
					MapData mapData6 = c;
					List<MapSlotData> list = mapData6.MapSlotData;
					List<MapSlotData> list2 = list;
					if (list == null)
					{
						list = new List<MapSlotData>();
					}
					// Slots are read as a run of consecutive field-1 entries. A split run appends
					// to the same list.
					int fieldNumber = d.FieldNumber;
					do
					{
						List<MapSlotData> list3 = list;
						SubItemToken token = ProtoReader.StartSubItem(d);
						MapSlotData mapSlotData = DomainModelSerializer.ReadMapSlotData(null, d);
						ProtoReader.EndSubItem(token, d);
						list3.Add(mapSlotData);
					}
					while (d.TryReadFieldHeader(fieldNumber));
					List<MapSlotData> list4 = ((list == list2) ? null : list);
					if (list4 != null)
					{
						mapData6.MapSlotData = list4;
					}
				}
			}
			// A MapData with no fields still returns a new instance.
			if (c == null)
			{
				MapData mapData7 = new MapData();
				ProtoReader.NoteObject(mapData7, d);
				c = mapData7;
			}
			return c;
		}
		
		/// <summary>
		/// TokenData wire layout: 1 = Id, 2 = Difficulty, 3 = ParentCardId, 4 to 6 = position
		/// X/Y/Z, 7 to 9 = rotation X/Y/Z. The six floats always take 6 × 5 = 30 bytes. The two
		/// strings are omitted when null.
		/// </summary>
		private static void WriteTokenData(TokenData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(TokenData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(TokenData), c.GetType());
			}
			string id = c.Id;
			if (id != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				ProtoWriter.WriteString(id, d);
			}
			int difficulty = c.Difficulty;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, d);
			ProtoWriter.WriteInt32(difficulty, d);
			string parentCardId = c.ParentCardId;
			if (parentCardId != null)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.String, d);
				ProtoWriter.WriteString(parentCardId, d);
			}
			// Position and rotation are stored as separate float fields. Adding a component needs
			// a new field number; reusing one of 4 to 9 would change what old data means.
			float positionX = c.PositionX;
			ProtoWriter.WriteFieldHeader(4, WireType.Fixed32, d);
			ProtoWriter.WriteSingle(positionX, d);
			float positionY = c.PositionY;
			ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, d);
			ProtoWriter.WriteSingle(positionY, d);
			float positionZ = c.PositionZ;
			ProtoWriter.WriteFieldHeader(6, WireType.Fixed32, d);
			ProtoWriter.WriteSingle(positionZ, d);
			float rotationX = c.RotationX;
			ProtoWriter.WriteFieldHeader(7, WireType.Fixed32, d);
			ProtoWriter.WriteSingle(rotationX, d);
			float rotationY = c.RotationY;
			ProtoWriter.WriteFieldHeader(8, WireType.Fixed32, d);
			ProtoWriter.WriteSingle(rotationY, d);
			float rotationZ = c.RotationZ;
			ProtoWriter.WriteFieldHeader(9, WireType.Fixed32, d);
			ProtoWriter.WriteSingle(rotationZ, d);
		}
		
		/// <summary>
		/// Reads a TokenData. Id and ParentCardId are only assigned when the reader returns a
		/// non-null string, so absent strings keep the constructor default.
		/// </summary>
		private static TokenData ReadTokenData(TokenData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (num != 5)
								{
									if (num != 6)
									{
										if (num != 7)
										{
											if (num != 8)
											{
												if (num != 9)
												{
													if (c == null)
													{
														TokenData o = new TokenData();
														ProtoReader.NoteObject(o, d);
														c = o;
													}
													d.SkipField();
												}
												else
												{
													if (c == null)
													{
														TokenData tokenData = new TokenData();
														ProtoReader.NoteObject(tokenData, d);
														c = tokenData;
													}
													c.RotationZ = d.ReadSingle();
												}
											}
											else
											{
												if (c == null)
												{
													TokenData tokenData2 = new TokenData();
													ProtoReader.NoteObject(tokenData2, d);
													c = tokenData2;
												}
												c.RotationY = d.ReadSingle();
											}
										}
										else
										{
											if (c == null)
											{
												TokenData tokenData3 = new TokenData();
												ProtoReader.NoteObject(tokenData3, d);
												c = tokenData3;
											}
											c.RotationX = d.ReadSingle();
										}
									}
									else
									{
										if (c == null)
										{
											TokenData tokenData4 = new TokenData();
											ProtoReader.NoteObject(tokenData4, d);
											c = tokenData4;
										}
										c.PositionZ = d.ReadSingle();
									}
								}
								else
								{
									if (c == null)
									{
										TokenData tokenData5 = new TokenData();
										ProtoReader.NoteObject(tokenData5, d);
										c = tokenData5;
									}
									c.PositionY = d.ReadSingle();
								}
							}
							else
							{
								if (c == null)
								{
									TokenData tokenData6 = new TokenData();
									ProtoReader.NoteObject(tokenData6, d);
									c = tokenData6;
								}
								c.PositionX = d.ReadSingle();
							}
						}
						else
						{
							if (c == null)
							{
								TokenData tokenData7 = new TokenData();
								ProtoReader.NoteObject(tokenData7, d);
								c = tokenData7;
							}
							TokenData tokenData11 = c;
							string text = d.ReadString();
							if (text != null)
							{
								tokenData11.ParentCardId = text;
							}
						}
					}
					else
					{
						if (c == null)
						{
							TokenData tokenData8 = new TokenData();
							ProtoReader.NoteObject(tokenData8, d);
							c = tokenData8;
						}
						c.Difficulty = d.ReadInt32();
					}
				}
				else
				{
					if (c == null)
					{
						TokenData tokenData9 = new TokenData();
						ProtoReader.NoteObject(tokenData9, d);
						c = tokenData9;
					}
					TokenData tokenData12 = c;
					string text2 = d.ReadString();
					if (text2 != null)
					{
						tokenData12.Id = text2;
					}
				}
			}
			// An empty sub-item yields a new default TokenData.
			if (c == null)
			{
				TokenData tokenData10 = new TokenData();
				ProtoReader.NoteObject(tokenData10, d);
				c = tokenData10;
			}
			return c;
		}
		
		/// <summary>
		/// MapSlotData wire layout: 1 = Index (always written), 2 = repeated MapSlotCardData, 3 =
		/// repeated SpiceIds strings. Strings are written directly with no sub-item, because a
		/// string already carries its own length prefix.
		/// </summary>
		private static void WriteMapSlotData(MapSlotData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(MapSlotData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(MapSlotData), c.GetType());
			}
			int index = c.Index;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, d);
			ProtoWriter.WriteInt32(index, d);
			List<MapSlotCardData> mapSlotCardData = c.MapSlotCardData;
			if (mapSlotCardData != null)
			{
				List<MapSlotCardData> list = mapSlotCardData;
				using (List<MapSlotCardData>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						MapSlotCardData mapSlotCardData2 = enumerator.Current;
						ProtoWriter.WriteFieldHeader(2, WireType.String, d);
						SubItemToken token = ProtoWriter.StartSubItem(mapSlotCardData2, d);
						DomainModelSerializer.WriteMapSlotCardData(mapSlotCardData2, d);
						ProtoWriter.EndSubItem(token, d);
					}
				}
			}
			List<string> spiceIds = c.SpiceIds;
			if (spiceIds != null)
			{
				List<string> list2 = spiceIds;
				using (List<string>.Enumerator enumerator2 = list2.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						string text = enumerator2.Current;
						// Each spice id gets its own field-3 header, so element order in the list
						// is the order on the wire.
						ProtoWriter.WriteFieldHeader(3, WireType.String, d);
						ProtoWriter.WriteString(text, d);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads a MapSlotData. Both lists append to existing lists; only newly created lists are
		/// assigned.
		/// </summary>
		private static MapSlotData ReadMapSlotData(MapSlotData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (c == null)
							{
								MapSlotData o = new MapSlotData();
								ProtoReader.NoteObject(o, d);
								c = o;
							}
							d.SkipField();
						}
						else
						{
							if (c == null)
							{
								MapSlotData mapSlotData = new MapSlotData();
								ProtoReader.NoteObject(mapSlotData, d);
								c = mapSlotData;
							}
							MapSlotData mapSlotData2 = c;
							List<string> list = mapSlotData2.SpiceIds;
							List<string> list2 = list;
							if (list == null)
							{
								list = new List<string>();
							}
							// Spice ids are read as a run of consecutive field-3 strings and added
							// as they arrive, with no sub-item bracketing.
							int fieldNumber = d.FieldNumber;
							do
							{
								list.Add(d.ReadString());
							}
							while (d.TryReadFieldHeader(fieldNumber));
							List<string> list3 = ((list == list2) ? null : list);
							if (list3 != null)
							{
								mapSlotData2.SpiceIds = list3;
							}
						}
					}
					else
					{
						if (c == null)
						{
							MapSlotData mapSlotData3 = new MapSlotData();
							ProtoReader.NoteObject(mapSlotData3, d);
							c = mapSlotData3;
						}
						MapSlotData mapSlotData4 = c;
						List<MapSlotCardData> list4 = mapSlotData4.MapSlotCardData;
						List<MapSlotCardData> list5 = list4;
						if (list4 == null)
						{
							list4 = new List<MapSlotCardData>();
						}
						int fieldNumber = d.FieldNumber;
						do
						{
							List<MapSlotCardData> list6 = list4;
							SubItemToken token = ProtoReader.StartSubItem(d);
							// Each slot card is read into a new MapSlotCardData, because null is
							// passed.
							MapSlotCardData mapSlotCardData = DomainModelSerializer.ReadMapSlotCardData(null, d);
							ProtoReader.EndSubItem(token, d);
							list6.Add(mapSlotCardData);
						}
						while (d.TryReadFieldHeader(fieldNumber));
						List<MapSlotCardData> list7 = ((list4 == list5) ? null : list4);
						if (list7 != null)
						{
							mapSlotData4.MapSlotCardData = list7;
						}
					}
				}
				else
				{
					if (c == null)
					{
						MapSlotData mapSlotData5 = new MapSlotData();
						ProtoReader.NoteObject(mapSlotData5, d);
						c = mapSlotData5;
					}
					c.Index = d.ReadInt32();
				}
			}
			// A MapSlotData with no fields still returns a new instance.
			if (c == null)
			{
				MapSlotData mapSlotData6 = new MapSlotData();
				ProtoReader.NoteObject(mapSlotData6, d);
				c = mapSlotData6;
			}
			return c;
		}
		
		/// <summary>
		/// CardData wire layout: 1 = Id, 2 = InstanceId, 3 = Pinned, 4 = Difficulty, 5 = Seen, 6 =
		/// IgnoreTokenDifficulty, 7 = DealersMark, 8 = ParentTokenId. The four bools are always
		/// written, adding 4 × 2 = 8 bytes even when all are false. The three strings are omitted
		/// when null.
		/// </summary>
		private static void WriteCardData(CardData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(CardData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(CardData), c.GetType());
			}
			string id = c.Id;
			if (id != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				ProtoWriter.WriteString(id, d);
			}
			string instanceId = c.InstanceId;
			if (instanceId != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, d);
				ProtoWriter.WriteString(instanceId, d);
			}
			// Bools are written even when false, so a false value on the wire overrides a
			// constructor default of true when read back.
			bool pinned = c.Pinned;
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, d);
			ProtoWriter.WriteBoolean(pinned, d);
			int difficulty = c.Difficulty;
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, d);
			ProtoWriter.WriteInt32(difficulty, d);
			bool seen = c.Seen;
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, d);
			ProtoWriter.WriteBoolean(seen, d);
			bool ignoreTokenDifficulty = c.IgnoreTokenDifficulty;
			ProtoWriter.WriteFieldHeader(6, WireType.Variant, d);
			ProtoWriter.WriteBoolean(ignoreTokenDifficulty, d);
			bool dealersMark = c.DealersMark;
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, d);
			ProtoWriter.WriteBoolean(dealersMark, d);
			string parentTokenId = c.ParentTokenId;
			if (parentTokenId != null)
			{
				ProtoWriter.WriteFieldHeader(8, WireType.String, d);
				ProtoWriter.WriteString(parentTokenId, d);
			}
		}
		
		/// <summary>
		/// Reads a CardData. It is called with null for list elements and with the existing card
		/// for single nested members, in which case fields merge into that card.
		/// </summary>
		private static CardData ReadCardData(CardData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (num != 5)
								{
									if (num != 6)
									{
										if (num != 7)
										{
											if (num != 8)
											{
												if (c == null)
												{
													CardData o = new CardData();
													ProtoReader.NoteObject(o, d);
													c = o;
												}
												d.SkipField();
											}
											else
											{
												if (c == null)
												{
													CardData cardData = new CardData();
													ProtoReader.NoteObject(cardData, d);
													c = cardData;
												}
												CardData cardData2 = c;
												string text = d.ReadString();
												if (text != null)
												{
													cardData2.ParentTokenId = text;
												}
											}
										}
										else
										{
											if (c == null)
											{
												CardData cardData3 = new CardData();
												ProtoReader.NoteObject(cardData3, d);
												c = cardData3;
											}
											c.DealersMark = d.ReadBoolean();
										}
									}
									else
									{
										if (c == null)
										{
											CardData cardData4 = new CardData();
											ProtoReader.NoteObject(cardData4, d);
											c = cardData4;
										}
										c.IgnoreTokenDifficulty = d.ReadBoolean();
									}
								}
								else
								{
									if (c == null)
									{
										CardData cardData5 = new CardData();
										ProtoReader.NoteObject(cardData5, d);
										c = cardData5;
									}
									c.Seen = d.ReadBoolean();
								}
							}
							else
							{
								if (c == null)
								{
									CardData cardData6 = new CardData();
									ProtoReader.NoteObject(cardData6, d);
									c = cardData6;
								}
								c.Difficulty = d.ReadInt32();
							}
						}
						else
						{
							if (c == null)
							{
								CardData cardData7 = new CardData();
								ProtoReader.NoteObject(cardData7, d);
								c = cardData7;
							}
							c.Pinned = d.ReadBoolean();
						}
					}
					else
					{
						if (c == null)
						{
							CardData cardData8 = new CardData();
							ProtoReader.NoteObject(cardData8, d);
							c = cardData8;
						}
						CardData cardData9 = c;
						string text2 = d.ReadString();
						if (text2 != null)
						{
							cardData9.InstanceId = text2;
						}
					}
				}
				else
				{
					if (c == null)
					{
						CardData cardData10 = new CardData();
						ProtoReader.NoteObject(cardData10, d);
						c = cardData10;
					}
					CardData cardData11 = c;
					string text3 = d.ReadString();
					if (text3 != null)
					{
						cardData11.Id = text3;
					}
				}
			}
			// A zero-length card sub-item returns a new default CardData, never null.
			if (c == null)
			{
				CardData cardData12 = new CardData();
				ProtoReader.NoteObject(cardData12, d);
				c = cardData12;
			}
			return c;
		}
		
		/// <summary>
		/// CardSetData holds one repeated CardData on field 1. Null or empty writes nothing.
		/// </summary>
		private static void WriteCardSetData(CardSetData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(CardSetData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(CardSetData), c.GetType());
			}
			List<CardData> cardData = c.CardData;
			if (cardData != null)
			{
				List<CardData> list = cardData;
				using (List<CardData>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData2 = enumerator.Current;
						ProtoWriter.WriteFieldHeader(1, WireType.String, d);
						SubItemToken token = ProtoWriter.StartSubItem(cardData2, d);
						DomainModelSerializer.WriteCardData(cardData2, d);
						ProtoWriter.EndSubItem(token, d);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads a CardSetData. Cards append to an existing list; only a newly created list is
		/// assigned.
		/// </summary>
		private static CardSetData ReadCardSetData(CardSetData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (c == null)
					{
						CardSetData o = new CardSetData();
						ProtoReader.NoteObject(o, d);
						c = o;
					}
					d.SkipField();
				}
				else
				{
					if (c == null)
					{
						CardSetData cardSetData = new CardSetData();
						ProtoReader.NoteObject(cardSetData, d);
						c = cardSetData;
					}
					CardSetData cardSetData2 = c;
					List<CardData> list = cardSetData2.CardData;
					List<CardData> list2 = list;
					if (list == null)
					{
						list = new List<CardData>();
					}
					int fieldNumber = d.FieldNumber;
					do
					{
						List<CardData> list3 = list;
						SubItemToken token = ProtoReader.StartSubItem(d);
						CardData cardData = DomainModelSerializer.ReadCardData(null, d);
						ProtoReader.EndSubItem(token, d);
						list3.Add(cardData);
					}
					while (d.TryReadFieldHeader(fieldNumber));
					List<CardData> list4 = ((list == list2) ? null : list);
					if (list4 != null)
					{
						cardSetData2.CardData = list4;
					}
				}
			}
			// An empty CardSetData sub-item yields a new instance.
			if (c == null)
			{
				CardSetData cardSetData3 = new CardSetData();
				ProtoReader.NoteObject(cardSetData3, d);
				c = cardSetData3;
			}
			return c;
		}
		
		/// <summary>
		/// ProfileData wire layout: 1 = CardSetData, 2 = encounter deck, 3 = equipment deck, 4 =
		/// court cards, 6 = upgrade cards, 7 = Level, 8 to 10 = creation version, date and build,
		/// 11 to 13 = last-save version, date and build, 14 = Tokens strings, 15 = voice clip map,
		/// 16 = LevelAttempts, 17 = SaveData. Number 5 is neither written nor read. Fields 16 and
		/// 17 use two-byte tags.
		/// </summary>
		private static void WriteProfileData(ProfileData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(ProfileData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(ProfileData), c.GetType());
			}
			CardSetData cardSetData = c.CardSetData;
			if (cardSetData != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				SubItemToken token = ProtoWriter.StartSubItem(cardSetData, d);
				DomainModelSerializer.WriteCardSetData(cardSetData, d);
				ProtoWriter.EndSubItem(token, d);
			}
			List<CardData> encounterDeckCardData = c.EncounterDeckCardData;
			if (encounterDeckCardData != null)
			{
				List<CardData> list = encounterDeckCardData;
				using (List<CardData>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(2, WireType.String, d);
						SubItemToken token2 = ProtoWriter.StartSubItem(cardData, d);
						DomainModelSerializer.WriteCardData(cardData, d);
						ProtoWriter.EndSubItem(token2, d);
					}
				}
			}
			List<CardData> equipmentDeckData = c.EquipmentDeckData;
			if (equipmentDeckData != null)
			{
				List<CardData> list2 = equipmentDeckData;
				using (List<CardData>.Enumerator enumerator2 = list2.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						CardData cardData2 = enumerator2.Current;
						ProtoWriter.WriteFieldHeader(3, WireType.String, d);
						SubItemToken token3 = ProtoWriter.StartSubItem(cardData2, d);
						DomainModelSerializer.WriteCardData(cardData2, d);
						ProtoWriter.EndSubItem(token3, d);
					}
				}
			}
			List<CardData> courtCardData = c.CourtCardData;
			if (courtCardData != null)
			{
				List<CardData> list3 = courtCardData;
				using (List<CardData>.Enumerator enumerator3 = list3.GetEnumerator())
				{
					while (enumerator3.MoveNext())
					{
						CardData cardData3 = enumerator3.Current;
						ProtoWriter.WriteFieldHeader(4, WireType.String, d);
						SubItemToken token4 = ProtoWriter.StartSubItem(cardData3, d);
						DomainModelSerializer.WriteCardData(cardData3, d);
						ProtoWriter.EndSubItem(token4, d);
					}
				}
			}
			List<CardData> upgradeCardData = c.UpgradeCardData;
			if (upgradeCardData != null)
			{
				List<CardData> list4 = upgradeCardData;
				using (List<CardData>.Enumerator enumerator4 = list4.GetEnumerator())
				{
					while (enumerator4.MoveNext())
					{
						CardData cardData4 = enumerator4.Current;
						ProtoWriter.WriteFieldHeader(6, WireType.String, d);
						SubItemToken token5 = ProtoWriter.StartSubItem(cardData4, d);
						DomainModelSerializer.WriteCardData(cardData4, d);
						ProtoWriter.EndSubItem(token5, d);
					}
				}
			}
			int level = c.Level;
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, d);
			ProtoWriter.WriteInt32(level, d);
			int creationDataVersion = c.CreationDataVersion;
			// Unlike most int fields in this file, a zero version or build number is omitted.
			// Reading it back leaves whatever value the ProfileData constructor assigns, not zero.
			if (creationDataVersion != 0)
			{
				ProtoWriter.WriteFieldHeader(8, WireType.Variant, d);
				ProtoWriter.WriteInt32(creationDataVersion, d);
			}
			DateTime creationDateUTC = c.CreationDateUTC;
			// BclHelpers encodes the DateTime as a small nested message, so its header uses the
			// String (length-delimited) wire type, not Variant or Fixed64. The date is always
			// written, even a default DateTime.
			ProtoWriter.WriteFieldHeader(9, WireType.String, d);
			BclHelpers.WriteDateTime(creationDateUTC, d);
			int creationSVNBuild = c.CreationSVNBuild;
			if (creationSVNBuild != 0)
			{
				ProtoWriter.WriteFieldHeader(10, WireType.Variant, d);
				ProtoWriter.WriteInt32(creationSVNBuild, d);
			}
			int lastSaveDataVersion = c.LastSaveDataVersion;
			if (lastSaveDataVersion != 0)
			{
				ProtoWriter.WriteFieldHeader(11, WireType.Variant, d);
				ProtoWriter.WriteInt32(lastSaveDataVersion, d);
			}
			DateTime lastSaveDateUTC = c.LastSaveDateUTC;
			ProtoWriter.WriteFieldHeader(12, WireType.String, d);
			BclHelpers.WriteDateTime(lastSaveDateUTC, d);
			int lastSaveSVNBuild = c.LastSaveSVNBuild;
			if (lastSaveSVNBuild != 0)
			{
				ProtoWriter.WriteFieldHeader(13, WireType.Variant, d);
				ProtoWriter.WriteInt32(lastSaveSVNBuild, d);
			}
			// Profile tokens are plain strings, each written under its own field-14 header in list
			// order.
			List<string> tokens = c.Tokens;
			if (tokens != null)
			{
				List<string> list5 = tokens;
				using (List<string>.Enumerator enumerator5 = list5.GetEnumerator())
				{
					while (enumerator5.MoveNext())
					{
						string text = enumerator5.Current;
						ProtoWriter.WriteFieldHeader(14, WireType.String, d);
						ProtoWriter.WriteString(text, d);
					}
				}
			}
			// Each dictionary entry becomes one field-15 sub-message holding key (1) and value
			// (2). Entries are written in the dictionary's enumeration order.
			Dictionary<string, VoiceClipData> voiceClipData = c.VoiceClipData;
			if (voiceClipData != null)
			{
				Dictionary<string, VoiceClipData> dictionary = voiceClipData;
				using (Dictionary<string, VoiceClipData>.Enumerator enumerator6 = dictionary.GetEnumerator())
				{
					while (enumerator6.MoveNext())
					{
						KeyValuePair<string, VoiceClipData> item = enumerator6.Current;
						ProtoWriter.WriteFieldHeader(15, WireType.String, d);
						// null is passed as the tracked object because a KeyValuePair is a struct
						// and has no reference to register.
						SubItemToken token6 = ProtoWriter.StartSubItem(null, d);
						DomainModelSerializer.WriteVoiceClipEntry(item, d);
						ProtoWriter.EndSubItem(token6, d);
					}
				}
			}
			// LevelAttempts is always written, including zero, unlike the version and build fields
			// above.
			int levelAttempts = c.LevelAttempts;
			ProtoWriter.WriteFieldHeader(16, WireType.Variant, d);
			ProtoWriter.WriteInt32(levelAttempts, d);
			// The saved run is nested last. A profile with no SaveData writes nothing for field 17
			// and reads back with the constructor default.
			SaveData saveData = c.SaveData;
			if (saveData != null)
			{
				ProtoWriter.WriteFieldHeader(17, WireType.String, d);
				SubItemToken token7 = ProtoWriter.StartSubItem(saveData, d);
				DomainModelSerializer.WriteSaveData(saveData, d);
				ProtoWriter.EndSubItem(token7, d);
			}
		}
		
		/// <summary>
		/// Reads a ProfileData. Nested CardSetData and SaveData merge into the instances already
		/// present. Card lists, Tokens and the voice clip map append to existing collections.
		/// </summary>
		private static ProfileData ReadProfileData(ProfileData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								// Field 5 is not matched here, so any field-5 data in the input
								// falls through to SkipField below.
								if (num != 6)
								{
									if (num != 7)
									{
										if (num != 8)
										{
											if (num != 9)
											{
												if (num != 10)
												{
													if (num != 11)
													{
														if (num != 12)
														{
															if (num != 13)
															{
																if (num != 14)
																{
																	if (num != 15)
																	{
																		if (num != 16)
																		{
																			if (num != 17)
																			{
																				if (c == null)
																				{
																					ProfileData profileData = new ProfileData();
																					ProtoReader.NoteObject(profileData, d);
																					c = profileData;
																				}
																				d.SkipField();
																			}
																			else
																			{
																				if (c == null)
																				{
																					ProfileData profileData2 = new ProfileData();
																					ProtoReader.NoteObject(profileData2, d);
																					c = profileData2;
																				}
																				ProfileData profileData3 = c;
																				// The existing SaveData is passed in, so loading
																				// into a profile that already has a run merges the
																				// stored deck, dungeon, map and player data into it.
																				SaveData saveData = c.SaveData;
																				SubItemToken token = ProtoReader.StartSubItem(d);
																				SaveData saveData2 = DomainModelSerializer.ReadSaveData(saveData, d);
																				ProtoReader.EndSubItem(token, d);
																				if (saveData2 != null)
																				{
																					profileData3.SaveData = saveData2;
																				}
																			}
																		}
																		else
																		{
																			if (c == null)
																			{
																				ProfileData profileData4 = new ProfileData();
																				ProtoReader.NoteObject(profileData4, d);
																				c = profileData4;
																			}
																			c.LevelAttempts = d.ReadInt32();
																		}
																	}
																	else
																	{
																		if (c == null)
																		{
																			ProfileData profileData5 = new ProfileData();
																			ProtoReader.NoteObject(profileData5, d);
																			c = profileData5;
																		}
																		ProfileData profileData6 = c;
																		Dictionary<string, VoiceClipData> dictionary = profileData6.VoiceClipData;
																		Dictionary<string, VoiceClipData> dictionary2 = dictionary;
																		if (dictionary == null)
																		{
																			dictionary = new Dictionary<string, VoiceClipData>();
																		}
																		// Voice clip entries are read as a run of
																		// consecutive field-15 sub-messages.
																		int fieldNumber = d.FieldNumber;
																		do
																		{
																			// Entries go through ICollection.Add on the
																			// Dictionary, which throws ArgumentException on a
																			// repeated key and ArgumentNullException on a null
																			// key. This makes an entry missing field 1 fail
																			// here, as does a key already present in a merged
																			// dictionary.
																			Dictionary<string, VoiceClipData> dictionary3 = dictionary;
																			// Each entry starts from an empty pair, so a missing
																			// value field leaves the value null.
																			KeyValuePair<string, VoiceClipData> keyValuePair = default(KeyValuePair<string, VoiceClipData>);
																			KeyValuePair<string, VoiceClipData> keyValuePair2 = keyValuePair;
																			SubItemToken token2 = ProtoReader.StartSubItem(d);
																			KeyValuePair<string, VoiceClipData> keyValuePair3 = DomainModelSerializer.ReadVoiceClipEntry(keyValuePair2, d);
																			ProtoReader.EndSubItem(token2, d);
																			((ICollection<KeyValuePair<string, VoiceClipData>>)dictionary3).Add(keyValuePair3);
																		}
																		while (d.TryReadFieldHeader(fieldNumber));
																		// Only a newly created dictionary is assigned; an
																		// existing one was filled in place.
																		Dictionary<string, VoiceClipData> dictionary4 = ((dictionary == dictionary2) ? null : dictionary);
																		if (dictionary4 != null)
																		{
																			profileData6.VoiceClipData = dictionary4;
																		}
																	}
																}
																else
																{
																	if (c == null)
																	{
																		ProfileData profileData7 = new ProfileData();
																		ProtoReader.NoteObject(profileData7, d);
																		c = profileData7;
																	}
																	ProfileData profileData8 = c;
																	List<string> list = profileData8.Tokens;
																	List<string> list2 = list;
																	if (list == null)
																	{
																		list = new List<string>();
																	}
																	int fieldNumber = d.FieldNumber;
																	do
																	{
																		list.Add(d.ReadString());
																	}
																	while (d.TryReadFieldHeader(fieldNumber));
																	List<string> list3 = ((list == list2) ? null : list);
																	if (list3 != null)
																	{
																		profileData8.Tokens = list3;
																	}
																}
															}
															else
															{
																if (c == null)
																{
																	ProfileData profileData9 = new ProfileData();
																	ProtoReader.NoteObject(profileData9, d);
																	c = profileData9;
																}
																c.LastSaveSVNBuild = d.ReadInt32();
															}
														}
														else
														{
															if (c == null)
															{
																ProfileData profileData10 = new ProfileData();
																ProtoReader.NoteObject(profileData10, d);
																c = profileData10;
															}
															// Read through BclHelpers to match the
															// nested-message encoding used by WriteDateTime.
															c.LastSaveDateUTC = BclHelpers.ReadDateTime(d);
														}
													}
													else
													{
														if (c == null)
														{
															ProfileData profileData11 = new ProfileData();
															ProtoReader.NoteObject(profileData11, d);
															c = profileData11;
														}
														c.LastSaveDataVersion = d.ReadInt32();
													}
												}
												else
												{
													if (c == null)
													{
														ProfileData profileData12 = new ProfileData();
														ProtoReader.NoteObject(profileData12, d);
														c = profileData12;
													}
													c.CreationSVNBuild = d.ReadInt32();
												}
											}
											else
											{
												if (c == null)
												{
													ProfileData profileData13 = new ProfileData();
													ProtoReader.NoteObject(profileData13, d);
													c = profileData13;
												}
												c.CreationDateUTC = BclHelpers.ReadDateTime(d);
											}
										}
										else
										{
											if (c == null)
											{
												ProfileData profileData14 = new ProfileData();
												ProtoReader.NoteObject(profileData14, d);
												c = profileData14;
											}
											c.CreationDataVersion = d.ReadInt32();
										}
									}
									else
									{
										if (c == null)
										{
											ProfileData profileData15 = new ProfileData();
											ProtoReader.NoteObject(profileData15, d);
											c = profileData15;
										}
										c.Level = d.ReadInt32();
									}
								}
								else
								{
									if (c == null)
									{
										ProfileData profileData16 = new ProfileData();
										ProtoReader.NoteObject(profileData16, d);
										c = profileData16;
									}
									ProfileData profileData17 = c;
									List<CardData> list4 = profileData17.UpgradeCardData;
									List<CardData> list5 = list4;
									if (list4 == null)
									{
										list4 = new List<CardData>();
									}
									int fieldNumber = d.FieldNumber;
									do
									{
										List<CardData> list6 = list4;
										SubItemToken token = ProtoReader.StartSubItem(d);
										CardData cardData = DomainModelSerializer.ReadCardData(null, d);
										ProtoReader.EndSubItem(token, d);
										list6.Add(cardData);
									}
									while (d.TryReadFieldHeader(fieldNumber));
									List<CardData> list7 = ((list4 == list5) ? null : list4);
									if (list7 != null)
									{
										profileData17.UpgradeCardData = list7;
									}
								}
							}
							else
							{
								if (c == null)
								{
									ProfileData profileData18 = new ProfileData();
									ProtoReader.NoteObject(profileData18, d);
									c = profileData18;
								}
								ProfileData profileData19 = c;
								List<CardData> list8 = profileData19.CourtCardData;
								List<CardData> list9 = list8;
								if (list8 == null)
								{
									list8 = new List<CardData>();
								}
								int fieldNumber = d.FieldNumber;
								do
								{
									List<CardData> list10 = list8;
									SubItemToken token = ProtoReader.StartSubItem(d);
									CardData cardData2 = DomainModelSerializer.ReadCardData(null, d);
									ProtoReader.EndSubItem(token, d);
									list10.Add(cardData2);
								}
								while (d.TryReadFieldHeader(fieldNumber));
								List<CardData> list11 = ((list8 == list9) ? null : list8);
								if (list11 != null)
								{
									profileData19.CourtCardData = list11;
								}
							}
						}
						else
						{
							if (c == null)
							{
								ProfileData profileData20 = new ProfileData();
								ProtoReader.NoteObject(profileData20, d);
								c = profileData20;
							}
							ProfileData profileData21 = c;
							List<CardData> list12 = profileData21.EquipmentDeckData;
							List<CardData> list13 = list12;
							if (list12 == null)
							{
								list12 = new List<CardData>();
							}
							int fieldNumber = d.FieldNumber;
							do
							{
								List<CardData> list14 = list12;
								SubItemToken token = ProtoReader.StartSubItem(d);
								CardData cardData3 = DomainModelSerializer.ReadCardData(null, d);
								ProtoReader.EndSubItem(token, d);
								list14.Add(cardData3);
							}
							while (d.TryReadFieldHeader(fieldNumber));
							List<CardData> list15 = ((list12 == list13) ? null : list12);
							if (list15 != null)
							{
								profileData21.EquipmentDeckData = list15;
							}
						}
					}
					else
					{
						if (c == null)
						{
							ProfileData profileData22 = new ProfileData();
							ProtoReader.NoteObject(profileData22, d);
							c = profileData22;
						}
						ProfileData profileData23 = c;
						List<CardData> list16 = profileData23.EncounterDeckCardData;
						List<CardData> list17 = list16;
						if (list16 == null)
						{
							list16 = new List<CardData>();
						}
						int fieldNumber = d.FieldNumber;
						do
						{
							List<CardData> list18 = list16;
							SubItemToken token = ProtoReader.StartSubItem(d);
							CardData cardData4 = DomainModelSerializer.ReadCardData(null, d);
							ProtoReader.EndSubItem(token, d);
							list18.Add(cardData4);
						}
						while (d.TryReadFieldHeader(fieldNumber));
						List<CardData> list19 = ((list16 == list17) ? null : list16);
						if (list19 != null)
						{
							profileData23.EncounterDeckCardData = list19;
						}
					}
				}
				else
				{
					if (c == null)
					{
						ProfileData profileData24 = new ProfileData();
						ProtoReader.NoteObject(profileData24, d);
						c = profileData24;
					}
					ProfileData profileData25 = c;
					CardSetData cardSetData = c.CardSetData;
					SubItemToken token = ProtoReader.StartSubItem(d);
					CardSetData cardSetData2 = DomainModelSerializer.ReadCardSetData(cardSetData, d);
					ProtoReader.EndSubItem(token, d);
					if (cardSetData2 != null)
					{
						profileData25.CardSetData = cardSetData2;
					}
				}
			}
			// A ProfileData with no fields still returns a new instance.
			if (c == null)
			{
				ProfileData profileData26 = new ProfileData();
				ProtoReader.NoteObject(profileData26, d);
				c = profileData26;
			}
			return c;
		}
		
		/// <summary>
		/// EncounterHistoryData wire layout: 1 = Id (omitted when null), 2 = Count (always written,
		/// including zero).
		/// </summary>
		private static void WriteEncounterHistoryData(EncounterHistoryData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(EncounterHistoryData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(EncounterHistoryData), c.GetType());
			}
			string id = c.Id;
			if (id != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				ProtoWriter.WriteString(id, d);
			}
			int count = c.Count;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, d);
			ProtoWriter.WriteInt32(count, d);
		}
		
		/// <summary>
		/// Reads an EncounterHistoryData. An empty sub-item yields a default instance.
		/// </summary>
		private static EncounterHistoryData ReadEncounterHistoryData(EncounterHistoryData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (c == null)
						{
							EncounterHistoryData o = new EncounterHistoryData();
							ProtoReader.NoteObject(o, d);
							c = o;
						}
						d.SkipField();
					}
					else
					{
						if (c == null)
						{
							EncounterHistoryData encounterHistoryData = new EncounterHistoryData();
							ProtoReader.NoteObject(encounterHistoryData, d);
							c = encounterHistoryData;
						}
						c.Count = d.ReadInt32();
					}
				}
				else
				{
					if (c == null)
					{
						EncounterHistoryData encounterHistoryData2 = new EncounterHistoryData();
						ProtoReader.NoteObject(encounterHistoryData2, d);
						c = encounterHistoryData2;
					}
					EncounterHistoryData encounterHistoryData3 = c;
					string text = d.ReadString();
					if (text != null)
					{
						encounterHistoryData3.Id = text;
					}
				}
			}
			if (c == null)
			{
				EncounterHistoryData encounterHistoryData4 = new EncounterHistoryData();
				ProtoReader.NoteObject(encounterHistoryData4, d);
				c = encounterHistoryData4;
			}
			return c;
		}
		
		/// <summary>
		/// SuitData wire layout: 1 = CardData (optional nested message), 2 = CreatureType. No other
		/// type in this model nests a SuitData, so it is only reached as a top-level object through
		/// key 13.
		/// </summary>
		private static void WriteSuitData(SuitData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(SuitData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(SuitData), c.GetType());
			}
			CardData cardData = c.CardData;
			if (cardData != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				SubItemToken token = ProtoWriter.StartSubItem(cardData, d);
				DomainModelSerializer.WriteCardData(cardData, d);
				ProtoWriter.EndSubItem(token, d);
			}
			int creatureType = c.CreatureType;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, d);
			ProtoWriter.WriteInt32(creatureType, d);
		}
		
		/// <summary>
		/// Reads a SuitData. Field 1 merges into any CardData already on the object.
		/// </summary>
		private static SuitData ReadSuitData(SuitData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (c == null)
						{
							SuitData o = new SuitData();
							ProtoReader.NoteObject(o, d);
							c = o;
						}
						d.SkipField();
					}
					else
					{
						if (c == null)
						{
							SuitData suitData = new SuitData();
							ProtoReader.NoteObject(suitData, d);
							c = suitData;
						}
						c.CreatureType = d.ReadInt32();
					}
				}
				else
				{
					if (c == null)
					{
						SuitData suitData2 = new SuitData();
						ProtoReader.NoteObject(suitData2, d);
						c = suitData2;
					}
					SuitData suitData3 = c;
					// The current card is handed to ReadCardData for an in-place update; fields
					// absent from the stream keep their old values.
					CardData cardData = c.CardData;
					SubItemToken token = ProtoReader.StartSubItem(d);
					CardData cardData2 = DomainModelSerializer.ReadCardData(cardData, d);
					ProtoReader.EndSubItem(token, d);
					if (cardData2 != null)
					{
						suitData3.CardData = cardData2;
					}
				}
			}
			if (c == null)
			{
				SuitData suitData4 = new SuitData();
				ProtoReader.NoteObject(suitData4, d);
				c = suitData4;
			}
			return c;
		}
		
		/// <summary>
		/// SaveData wire layout: 1 = DeckData, 2 = DungeonData, 3 = MapData, 4 = PlayerData. Each
		/// is an optional nested message, and a null part is simply omitted.
		/// </summary>
		private static void WriteSaveData(SaveData c, ProtoWriter d)
		{
			if (c.GetType() != typeof(SaveData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(SaveData), c.GetType());
			}
			DeckData deckData = c.DeckData;
			if (deckData != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				SubItemToken token = ProtoWriter.StartSubItem(deckData, d);
				DomainModelSerializer.WriteDeckData(deckData, d);
				ProtoWriter.EndSubItem(token, d);
			}
			DungeonData dungeonData = c.DungeonData;
			if (dungeonData != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, d);
				SubItemToken token2 = ProtoWriter.StartSubItem(dungeonData, d);
				DomainModelSerializer.WriteDungeonData(dungeonData, d);
				ProtoWriter.EndSubItem(token2, d);
			}
			MapData mapData = c.MapData;
			if (mapData != null)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.String, d);
				SubItemToken token3 = ProtoWriter.StartSubItem(mapData, d);
				DomainModelSerializer.WriteMapData(mapData, d);
				ProtoWriter.EndSubItem(token3, d);
			}
			PlayerData playerData = c.PlayerData;
			if (playerData != null)
			{
				ProtoWriter.WriteFieldHeader(4, WireType.String, d);
				SubItemToken token4 = ProtoWriter.StartSubItem(playerData, d);
				DomainModelSerializer.WritePlayerData(playerData, d);
				ProtoWriter.EndSubItem(token4, d);
			}
		}
		
		/// <summary>
		/// Reads a SaveData. Each nested part is read into the instance already present, when there
		/// is one, so parts missing from the stream keep their previous contents.
		/// </summary>
		private static SaveData ReadSaveData(SaveData c, ProtoReader d)
		{
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (c == null)
								{
									SaveData o = new SaveData();
									ProtoReader.NoteObject(o, d);
									c = o;
								}
								d.SkipField();
							}
							else
							{
								if (c == null)
								{
									SaveData saveData = new SaveData();
									ProtoReader.NoteObject(saveData, d);
									c = saveData;
								}
								SaveData saveData2 = c;
								// The existing PlayerData is passed in for merging. Scalars get
								// overwritten, but its TokenData list is appended to.
								PlayerData playerData = c.PlayerData;
								SubItemToken token = ProtoReader.StartSubItem(d);
								PlayerData playerData2 = DomainModelSerializer.ReadPlayerData(playerData, d);
								ProtoReader.EndSubItem(token, d);
								if (playerData2 != null)
								{
									saveData2.PlayerData = playerData2;
								}
							}
						}
						else
						{
							if (c == null)
							{
								SaveData saveData3 = new SaveData();
								ProtoReader.NoteObject(saveData3, d);
								c = saveData3;
							}
							SaveData saveData4 = c;
							MapData mapData = c.MapData;
							SubItemToken token2 = ProtoReader.StartSubItem(d);
							MapData mapData2 = DomainModelSerializer.ReadMapData(mapData, d);
							ProtoReader.EndSubItem(token2, d);
							if (mapData2 != null)
							{
								saveData4.MapData = mapData2;
							}
						}
					}
					else
					{
						if (c == null)
						{
							SaveData saveData5 = new SaveData();
							ProtoReader.NoteObject(saveData5, d);
							c = saveData5;
						}
						SaveData saveData6 = c;
						DungeonData dungeonData = c.DungeonData;
						SubItemToken token3 = ProtoReader.StartSubItem(d);
						DungeonData dungeonData2 = DomainModelSerializer.ReadDungeonData(dungeonData, d);
						ProtoReader.EndSubItem(token3, d);
						if (dungeonData2 != null)
						{
							saveData6.DungeonData = dungeonData2;
						}
					}
				}
				else
				{
					if (c == null)
					{
						SaveData saveData7 = new SaveData();
						ProtoReader.NoteObject(saveData7, d);
						c = saveData7;
					}
					SaveData saveData8 = c;
					DeckData deckData = c.DeckData;
					SubItemToken token4 = ProtoReader.StartSubItem(d);
					DeckData deckData2 = DomainModelSerializer.ReadDeckData(deckData, d);
					ProtoReader.EndSubItem(token4, d);
					if (deckData2 != null)
					{
						saveData8.DeckData = deckData2;
					}
				}
			}
			// An empty SaveData sub-item yields a new instance with all four parts at their
			// constructor defaults.
			if (c == null)
			{
				SaveData saveData9 = new SaveData();
				ProtoReader.NoteObject(saveData9, d);
				c = saveData9;
			}
			return c;
		}
		
		/// <summary>
		/// One dictionary entry: 1 = key string, 2 = VoiceClipData sub-message. A null key or value
		/// is omitted. A keyless entry written here cannot be added to the dictionary on read.
		/// </summary>
		private static void WriteVoiceClipEntry(KeyValuePair<string, VoiceClipData> c, ProtoWriter d)
		{
			string key = c.Key;
			if (key != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, d);
				ProtoWriter.WriteString(key, d);
			}
			VoiceClipData value = c.Value;
			if (value != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, d);
				SubItemToken token = ProtoWriter.StartSubItem(value, d);
				DomainModelSerializer.WriteVoiceClipData(value, d);
				ProtoWriter.EndSubItem(token, d);
			}
		}
		
		/// <summary>
		/// Starts from the key and value of c, so fields present in the stream override them and
		/// missing ones keep them. A repeated field 1 keeps the last key; a repeated field 2 merges
		/// into the same VoiceClipData.
		/// </summary>
		private static KeyValuePair<string, VoiceClipData> ReadVoiceClipEntry(KeyValuePair<string, VoiceClipData> c, ProtoReader d)
		{
			string key = c.Key;
			VoiceClipData value = c.Value;
			int num;
			while ((num = d.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						d.SkipField();
					}
					else
					{
						// The current value is passed to ReadVoiceClipData, so a second field-2
						// block updates the first instead of replacing it.
						VoiceClipData value2 = value;
						SubItemToken token = ProtoReader.StartSubItem(d);
						VoiceClipData voiceClipData = DomainModelSerializer.ReadVoiceClipData(value2, d);
						ProtoReader.EndSubItem(token, d);
						if (voiceClipData != null)
						{
							value = voiceClipData;
						}
					}
				}
				else
				{
					string text = d.ReadString();
					if (text != null)
					{
						key = text;
					}
				}
			}
			// KeyValuePair is immutable, so the result has to be a new pair built from the
			// collected key and value.
			c = new KeyValuePair<string, VoiceClipData>(key, value);
			return c;
		}
		
		/// <summary>
		/// Returns -1 for any type not in knownTypes; otherwise it returns the key used by
		/// Serialize and Deserialize.
		/// </summary>
		protected override int GetKeyImpl(Type type)
		{
			return Array.IndexOf<Type>(knownTypes, type);
		}

		/// <summary>
		/// Each case number must equal the index of the same type in knownTypes. A mismatch casts
		/// value to the wrong type and throws InvalidCastException.
		/// </summary>
		protected override void Serialize(int key, object value, ProtoWriter dest)
		{
			switch (key)
			{
			case 0:
				DomainModelSerializer.WriteDungeonData((DungeonData)value, dest);
				return;
			case 1:
				DomainModelSerializer.WriteDeckData((DeckData)value, dest);
				return;
			case 2:
				DomainModelSerializer.WriteDungeonLevelData((DungeonLevelData)value, dest);
				return;
			case 3:
				DomainModelSerializer.WriteMapSlotCardData((MapSlotCardData)value, dest);
				return;
			case 4:
				DomainModelSerializer.WriteVoiceClipData((VoiceClipData)value, dest);
				return;
			case 5:
				DomainModelSerializer.WritePlayerData((PlayerData)value, dest);
				return;
			case 6:
				DomainModelSerializer.WriteMapData((MapData)value, dest);
				return;
			case 7:
				DomainModelSerializer.WriteTokenData((TokenData)value, dest);
				return;
			case 8:
				DomainModelSerializer.WriteMapSlotData((MapSlotData)value, dest);
				return;
			case 9:
				DomainModelSerializer.WriteCardData((CardData)value, dest);
				return;
			case 10:
				DomainModelSerializer.WriteCardSetData((CardSetData)value, dest);
				return;
			case 11:
				DomainModelSerializer.WriteProfileData((ProfileData)value, dest);
				return;
			case 12:
				DomainModelSerializer.WriteEncounterHistoryData((EncounterHistoryData)value, dest);
				return;
			case 13:
				DomainModelSerializer.WriteSuitData((SuitData)value, dest);
				return;
			case 14:
				DomainModelSerializer.WriteSaveData((SaveData)value, dest);
				return;
			case 15:
				// The boxed pair is unboxed here. Value is expected to be a non-null
				// KeyValuePair<string, VoiceClipData> for key 15.
				DomainModelSerializer.WriteVoiceClipEntry((KeyValuePair<string, VoiceClipData>)value, dest);
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// value is the existing instance to merge into, or null to create one. Each case mirrors
		/// the same index in knownTypes and in Serialize.
		/// </summary>
		protected override object Deserialize(int key, object value, ProtoReader source)
		{
			switch (key)
			{
			case 0:
				return DomainModelSerializer.ReadDungeonData((DungeonData)value, source);
			case 1:
				return DomainModelSerializer.ReadDeckData((DeckData)value, source);
			case 2:
				return DomainModelSerializer.ReadDungeonLevelData((DungeonLevelData)value, source);
			case 3:
				return DomainModelSerializer.ReadMapSlotCardData((MapSlotCardData)value, source);
			case 4:
				return DomainModelSerializer.ReadVoiceClipData((VoiceClipData)value, source);
			case 5:
				return DomainModelSerializer.ReadPlayerData((PlayerData)value, source);
			case 6:
				return DomainModelSerializer.ReadMapData((MapData)value, source);
			case 7:
				return DomainModelSerializer.ReadTokenData((TokenData)value, source);
			case 8:
				return DomainModelSerializer.ReadMapSlotData((MapSlotData)value, source);
			case 9:
				return DomainModelSerializer.ReadCardData((CardData)value, source);
			case 10:
				return DomainModelSerializer.ReadCardSetData((CardSetData)value, source);
			case 11:
				return DomainModelSerializer.ReadProfileData((ProfileData)value, source);
			case 12:
				return DomainModelSerializer.ReadEncounterHistoryData((EncounterHistoryData)value, source);
			case 13:
				return DomainModelSerializer.ReadSuitData((SuitData)value, source);
			case 14:
				return DomainModelSerializer.ReadSaveData((SaveData)value, source);
			case 15:
				// Routed through a helper because a null object cannot be unboxed to the
				// KeyValuePair struct.
				return DomainModelSerializer.ReadVoiceClipEntryObject(value, source);
			default:
				return null;
			}
		}

		/// <summary>
		/// Unboxes an existing pair to merge into, or starts from an empty pair (null key, null
		/// value) when value is null.
		/// </summary>
		internal static object ReadVoiceClipEntryObject(object value, ProtoReader source)
		{
			if (value == null)
			{
				return DomainModelSerializer.ReadVoiceClipEntry(default(KeyValuePair<string, VoiceClipData>), source);
			}
			return DomainModelSerializer.ReadVoiceClipEntry((KeyValuePair<string, VoiceClipData>)value, source);
		}

		/// <summary>
		/// The array order defines the type keys 0 to 15. It must stay in step with the case
		/// numbers in Serialize and Deserialize.
		/// </summary>
		public DomainModelSerializer()
		{
			this.knownTypes = new Type[]
			{
				typeof(DungeonData),
				typeof(DeckData),
				typeof(DungeonLevelData),
				typeof(MapSlotCardData),
				typeof(VoiceClipData),
				typeof(PlayerData),
				typeof(MapData),
				typeof(TokenData),
				typeof(MapSlotData),
				typeof(CardData),
				typeof(CardSetData),
				typeof(ProfileData),
				typeof(EncounterHistoryData),
				typeof(SuitData),
				typeof(SaveData),
				typeof(KeyValuePair<string, VoiceClipData>)
			};
		}
	}
}
