/*
 * Converts a tree of game data objects to and from protobuf wire format as a TypeModel that
 * protobuf-net drives with an integer key. The constructor fills knownTypes. GetKeyImpl turns a
 * type into its index in that array, and Serialize and Deserialize switch on the index to reach
 * one Write or Read method per type. Each Write method emits that type's fields under fixed
 * numbers and nests child objects as length-delimited records between StartSubItem and EndSubItem.
 * Each Read method loops over field headers, dispatches on the number, and recurses into the child
 * readers the same way. Field numbers and the knownTypes order are shared by both sides, so a
 * change to either must be made on the write side and the read side together.
 */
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
    /// A TypeModel that keeps no per-call state. Its only instance data is the knownTypes array,
    /// which is filled once in the constructor and only read afterwards. Every Write and Read
    /// method is static and takes the writer or reader as a parameter. Protobuf-net reaches this
    /// class through the three overrides at the end, which translate a type or key into a call on
    /// one of those static methods.
    /// </summary>
    public sealed class DomainModelSerializer : TypeModel
    {
        /// <summary>
        /// Position in this array is the integer key for each type. GetKeyImpl returns that
        /// position, and both switches use the same numbers, so the order here and the case labels
        /// must stay in step.
        /// </summary>
        private readonly Type[] knownTypes;
		/// <summary>
		/// Writes a DungeonData in ascending field order, 1 to 5. Lists go out as repeated nested
		/// records, and the two ints go out as varints. The argument must be non-null, because
		/// GetType is called on it before anything is written.
		/// </summary>
		private static void WriteDungeonData(DungeonData a_dungeonData, ProtoWriter a_writer)
		{
			// Only the exact DungeonData type passes. A derived instance is rejected through
			// ThrowUnexpectedSubtype, because this method writes only the fields DungeonData
			// itself declares.
			if (a_dungeonData.GetType() != typeof(DungeonData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(DungeonData), a_dungeonData.GetType());
			}
			// A null list writes nothing, and so does an empty one. On reading, both cases look
			// the same: the target keeps whatever list it already had.
			List<DungeonLevelData> dungeonLevelData = a_dungeonData.DungeonLevelData;
			if (dungeonLevelData != null)
			{
				// Each level becomes its own field-1 record rather than part of one packed block.
				// ReadDungeonData gathers consecutive field-1 records back into one list, in
				// stream order.
				using (List<DungeonLevelData>.Enumerator enumerator = dungeonLevelData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						DungeonLevelData levelData = enumerator.Current;
						// WireType.String marks a length-delimited record. StartSubItem and
						// EndSubItem bracket the nested write so that the element's byte length is
						// recorded with it.
						ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(levelData, a_writer);
						DomainModelSerializer.WriteDungeonLevelData(levelData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// LevelIndex is written even when it is zero. This differs from the nonzero-only ints
			// in WriteProfileData, so a reader merging into an existing DungeonData always has its
			// LevelIndex overwritten.
			int levelIndex = a_dungeonData.LevelIndex;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(levelIndex, a_writer);
			// Encounter history entries are written as nested records under field 3. Each entry
			// holds only an id string and a count.
			List<EncounterHistoryData> encounterHistoryData = a_dungeonData.EncounterHistoryData;
			if (encounterHistoryData != null)
			{
				using (List<EncounterHistoryData>.Enumerator enumerator = encounterHistoryData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						EncounterHistoryData historyData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(3, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(historyData, a_writer);
						DomainModelSerializer.WriteEncounterHistoryData(historyData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Shop cards use the shared CardData record layout under field 4. The same card layout
			// appears under other numbers in decks, profiles and map slots.
			List<CardData> shopCardData = a_dungeonData.ShopCardData;
			if (shopCardData != null)
			{
				using (List<CardData>.Enumerator enumerator = shopCardData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(4, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// ShopPrefabIndex closes the record as field 5. For a value such as 3, it costs one
			// header byte and one varint byte.
			int shopPrefabIndex = a_dungeonData.ShopPrefabIndex;
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(shopPrefabIndex, a_writer);
		}
		
		/// <summary>
		/// Reads a DungeonData. When a_dungeonData is non-null, fields merge into that existing instance; when
		/// it is null, a new one is created on the first field. Fields may arrive in any order. The
		/// loop stops when ReadFieldHeader returns 0, which marks the end of the enclosing sub-item
		/// or of the stream.
		/// </summary>
		private static DungeonData ReadDungeonData(DungeonData a_dungeonData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				// The nested ifs dispatch on field number: 1 is the level list, 2 LevelIndex, 3
				// encounter history, 4 shop cards and 5 ShopPrefabIndex. Any other number reaches
				// the innermost branch and is skipped.
				if (field != 1)
				{
					if (field != 2)
					{
						if (field != 3)
						{
							if (field != 4)
							{
								if (field != 5)
								{
									// Unknown field. Even here the instance is created first, so a
									// record holding only unrecognised fields still yields a fresh
									// DungeonData rather than null.
									if (a_dungeonData == null)
									{
										DungeonData dungeonData = new DungeonData();
										// NoteObject records the new instance with the reader at
										// the moment of construction, before any of its fields are
										// filled.
										ProtoReader.NoteObject(dungeonData, a_reader);
										a_dungeonData = dungeonData;
									}
									// SkipField discards the payload according to its wire type.
									// This lets data that carries extra field numbers still load;
									// those values are dropped.
									a_reader.SkipField();
								}
								else
								{
									// Field 5: ShopPrefabIndex. A repeated field 5 simply
									// overwrites, so the last value in the stream wins.
									if (a_dungeonData == null)
									{
										DungeonData dungeonData = new DungeonData();
										ProtoReader.NoteObject(dungeonData, a_reader);
										a_dungeonData = dungeonData;
									}
									a_dungeonData.ShopPrefabIndex = a_reader.ReadInt32();
								}
							}
							else
							{
								// Field 4: shop cards. They are appended to the existing list when
								// there is one. For example, a target already holding 2 cards and
								// a stream with 3 field-4 records ends with 5 cards.
								if (a_dungeonData == null)
								{
									DungeonData dungeonData = new DungeonData();
									ProtoReader.NoteObject(dungeonData, a_reader);
									a_dungeonData = dungeonData;
								}
								List<CardData> list = a_dungeonData.ShopCardData;
								List<CardData> existingList = list;
								if (list == null)
								{
									list = new List<CardData>();
								}
								// FieldNumber is captured so that TryReadFieldHeader below
								// consumes only further headers with this same number. A different
								// header is left for the outer while loop to dispatch.
								int fieldNumber = a_reader.FieldNumber;
								do
								{
									SubItemToken token = ProtoReader.StartSubItem(a_reader);
									// Each element is read into a fresh CardData, because the
									// target passed is null. Elements are never merged with cards
									// already in the list.
									CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
									ProtoReader.EndSubItem(token, a_reader);
									list.Add(cardData);
								}
								while (a_reader.TryReadFieldHeader(fieldNumber));
								// Only a list created in this branch needs storing. An existing
								// list was appended to in place and is already on the object.
								List<CardData> newList = ((list == existingList) ? null : list);
								if (newList != null)
								{
									// Once stored, the list is on the object. If more field-4
									// records arrive later, separated by other fields, this branch
									// runs again and keeps appending to that same list.
									a_dungeonData.ShopCardData = newList;
								}
							}
						}
						else
						{
							// Field 3: encounter history. It uses the same append-or-create
							// handling as the shop cards, with one fresh EncounterHistoryData per
							// record.
							if (a_dungeonData == null)
							{
								DungeonData dungeonData = new DungeonData();
								ProtoReader.NoteObject(dungeonData, a_reader);
								a_dungeonData = dungeonData;
							}
							List<EncounterHistoryData> list = a_dungeonData.EncounterHistoryData;
							List<EncounterHistoryData> existingList = list;
							if (list == null)
							{
								list = new List<EncounterHistoryData>();
							}
							int fieldNumber = a_reader.FieldNumber;
							do
							{
								SubItemToken token = ProtoReader.StartSubItem(a_reader);
								// Each history element is read with a null target, so every record
								// creates its own EncounterHistoryData.
								EncounterHistoryData encounterHistoryData = DomainModelSerializer.ReadEncounterHistoryData(null, a_reader);
								ProtoReader.EndSubItem(token, a_reader);
								list.Add(encounterHistoryData);
							}
							while (a_reader.TryReadFieldHeader(fieldNumber));
							List<EncounterHistoryData> newList = ((list == existingList) ? null : list);
							if (newList != null)
							{
								a_dungeonData.EncounterHistoryData = newList;
							}
						}
					}
					else
					{
						// Field 2: LevelIndex. The last value read wins if the field is repeated.
						if (a_dungeonData == null)
						{
							DungeonData dungeonData = new DungeonData();
							ProtoReader.NoteObject(dungeonData, a_reader);
							a_dungeonData = dungeonData;
						}
						a_dungeonData.LevelIndex = a_reader.ReadInt32();
					}
				}
				else
				{
					// Field 1: dungeon levels. Consecutive field-1 records are drained by the
					// do-while below, and each becomes a new DungeonLevelData.
					if (a_dungeonData == null)
					{
						DungeonData dungeonData = new DungeonData();
						ProtoReader.NoteObject(dungeonData, a_reader);
						a_dungeonData = dungeonData;
					}
					List<DungeonLevelData> list = a_dungeonData.DungeonLevelData;
					List<DungeonLevelData> existingList = list;
					if (list == null)
					{
						list = new List<DungeonLevelData>();
					}
					int fieldNumber = a_reader.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(a_reader);
						// Each level carries only its MapLayoutId, so an element missing field 1
						// comes back with whatever a new DungeonLevelData holds.
						DungeonLevelData dungeonLevelData = DomainModelSerializer.ReadDungeonLevelData(null, a_reader);
						ProtoReader.EndSubItem(token, a_reader);
						list.Add(dungeonLevelData);
					}
					while (a_reader.TryReadFieldHeader(fieldNumber));
					List<DungeonLevelData> newList = ((list == existingList) ? null : list);
					if (newList != null)
					{
						a_dungeonData.DungeonLevelData = newList;
					}
				}
			}
			// This is reached only when no field at all was read and no target was passed in. An
			// empty record still produces an instance, so the method never returns null.
			if (a_dungeonData == null)
			{
				DungeonData dungeonData = new DungeonData();
				ProtoReader.NoteObject(dungeonData, a_reader);
				a_dungeonData = dungeonData;
			}
			return a_dungeonData;
		}
		
		/// <summary>
		/// Writes all eighteen card lists of a DeckData, under field numbers 1 through 18. Each
		/// non-empty list becomes a run of nested CardData records, and null or empty lists emit
		/// nothing. The argument must be non-null.
		/// </summary>
		private static void WriteDeckData(DeckData a_deckData, ProtoWriter a_writer)
		{
			// Subtypes of DeckData are refused, as in every other writer here, because only
			// DeckData's own lists are written.
			if (a_deckData.GetType() != typeof(DeckData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(DeckData), a_deckData.GetType());
			}
			// Field 1. Card order inside each list is preserved: the enumerator walks front to
			// back, and the reader appends in stream order.
			List<CardData> encounterDeck = a_deckData.EncounterDeck;
			if (encounterDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = encounterDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 2. A card object that appears in two lists is written once under each field
			// number. On reading it becomes two separate CardData instances.
			List<CardData> monsterDeck = a_deckData.MonsterDeck;
			if (monsterDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = monsterDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(2, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 3. The per-card cost is one header byte, a length prefix and the CardData
			// body, whatever list the card belongs to.
			List<CardData> equipmentDeck = a_deckData.EquipmentDeck;
			if (equipmentDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = equipmentDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(3, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 4. Blessing cards use the same CardData layout as every other list, so only
			// the field number distinguishes them on the wire.
			List<CardData> blessingDeck = a_deckData.BlessingDeck;
			if (blessingDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = blessingDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(4, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 5. An empty curse deck and a null one serialize identically, as no bytes at
			// all.
			List<CardData> curseDeck = a_deckData.CurseDeck;
			if (curseDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = curseDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(5, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 6. Hands share the CardData record layout with decks; the number alone tells
			// the reader which property to fill.
			List<CardData> playerEquipmentHand = a_deckData.PlayerEquipmentHand;
			if (playerEquipmentHand != null)
			{
				using (List<CardData>.Enumerator enumerator = playerEquipmentHand.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(6, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 7. Like every other list, it is emitted only when it has at least one card.
			List<CardData> playerModifierHand = a_deckData.PlayerModifierHand;
			if (playerModifierHand != null)
			{
				using (List<CardData>.Enumerator enumerator = playerModifierHand.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(7, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 8. The supply deck is the last list numbered below the pain and reserve decks.
			List<CardData> supplyDeck = a_deckData.SupplyDeck;
			if (supplyDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = supplyDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(8, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 9. It is written the same way as the other lists; ReadDeckData maps field 9
			// back to PainDeck.
			List<CardData> painDeck = a_deckData.PainDeck;
			if (painDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = painDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(9, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 10 is ReserveDeck. The discard decks then continue the numbering from 11.
			List<CardData> reserveDeck = a_deckData.ReserveDeck;
			if (reserveDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = reserveDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(10, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 11. A card moved from a deck to its discard pile changes only the field number
			// it is written under, not its bytes.
			List<CardData> encounterDiscardDeck = a_deckData.EncounterDiscardDeck;
			if (encounterDiscardDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = encounterDiscardDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(11, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 12. It follows the same repeated-record rule as the other lists.
			List<CardData> monsterDiscardDeck = a_deckData.MonsterDiscardDeck;
			if (monsterDiscardDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = monsterDiscardDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(12, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 13. It is written only when the list is non-empty.
			List<CardData> equipmentDiscardDeck = a_deckData.EquipmentDiscardDeck;
			if (equipmentDiscardDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = equipmentDiscardDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(13, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 14. It is handled like the others.
			List<CardData> blessingDiscardDeck = a_deckData.BlessingDiscardDeck;
			if (blessingDiscardDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = blessingDiscardDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(14, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 15.
			List<CardData> curseDiscardDeck = a_deckData.CurseDiscardDeck;
			if (curseDiscardDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = curseDiscardDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(15, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 16.
			List<CardData> supplyDiscardDeck = a_deckData.SupplyDiscardDeck;
			if (supplyDiscardDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = supplyDiscardDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(16, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 17.
			List<CardData> painDiscardDeck = a_deckData.PainDiscardDeck;
			if (painDiscardDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = painDiscardDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(17, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Field 18, the highest number. ReadDeckData handles it in its innermost branch, and
			// anything above it is skipped.
			List<CardData> genericDiscardDeck = a_deckData.GenericDiscardDeck;
			if (genericDiscardDeck != null)
			{
				using (List<CardData>.Enumerator enumerator = genericDiscardDeck.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(18, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads a DeckData by testing the field number against 1, 2 and so on up to 18 through
		/// nested ifs. A field numbered n therefore passes n-1 tests before its branch runs.
		/// Because each branch drains a whole run of same-numbered records with TryReadFieldHeader,
		/// that cost is paid once per run, not once per card. Lists merge into those already on the
		/// target, and a null target gets a new DeckData on the first field.
		/// </summary>
		private static DeckData ReadDeckData(DeckData a_deckData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						if (field != 3)
						{
							if (field != 4)
							{
								if (field != 5)
								{
									if (field != 6)
									{
										if (field != 7)
										{
											if (field != 8)
											{
												if (field != 9)
												{
													if (field != 10)
													{
														if (field != 11)
														{
															if (field != 12)
															{
																if (field != 13)
																{
																	if (field != 14)
																	{
																		if (field != 15)
																		{
																			if (field != 16)
																			{
																				if (field != 17)
																				{
																					if (field != 18)
																					{
																						// Unknown field, numbered above 18 or 0-free but not
																						// matched. The instance is created if needed and the
																						// payload is skipped.
																						if (a_deckData == null)
																						{
																							DeckData deckData = new DeckData();
																							ProtoReader.NoteObject(deckData, a_reader);
																							a_deckData = deckData;
																						}
																						a_reader.SkipField();
																					}
																					else
																					{
																						// Field 18: GenericDiscardDeck. Cards are appended
																						// to the existing list, or to a new list that is
																						// then stored.
																						if (a_deckData == null)
																						{
																							DeckData deckData = new DeckData();
																							ProtoReader.NoteObject(deckData, a_reader);
																							a_deckData = deckData;
																						}
																						List<CardData> list = a_deckData.GenericDiscardDeck;
																						List<CardData> existingList = list;
																						if (list == null)
																						{
																							list = new List<CardData>();
																						}
																						// The number is captured so the do-while keeps
																						// reading only while the next header is also 18.
																						int fieldNumber = a_reader.FieldNumber;
																						do
																						{
																							SubItemToken token = ProtoReader.StartSubItem(a_reader);
																							CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
																							ProtoReader.EndSubItem(token, a_reader);
																							list.Add(cardData);
																						}
																						while (a_reader.TryReadFieldHeader(fieldNumber));
																						// A null result here means the existing list was
																						// used and already holds the new cards.
																						List<CardData> newList = ((list == existingList) ? null : list);
																						if (newList != null)
																						{
																							a_deckData.GenericDiscardDeck = newList;
																						}
																					}
																				}
																				else
																				{
																					// Field 17: PainDiscardDeck. It uses the same
																					// append-or-create handling.
																					if (a_deckData == null)
																					{
																						DeckData deckData = new DeckData();
																						ProtoReader.NoteObject(deckData, a_reader);
																						a_deckData = deckData;
																					}
																					List<CardData> list = a_deckData.PainDiscardDeck;
																					List<CardData> existingList = list;
																					if (list == null)
																					{
																						list = new List<CardData>();
																					}
																					int fieldNumber = a_reader.FieldNumber;
																					do
																					{
																						SubItemToken token = ProtoReader.StartSubItem(a_reader);
																						// Every element starts from a null target, so each
																						// record becomes a new CardData.
																						CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
																						ProtoReader.EndSubItem(token, a_reader);
																						list.Add(cardData);
																					}
																					while (a_reader.TryReadFieldHeader(fieldNumber));
																					List<CardData> newList = ((list == existingList) ? null : list);
																					if (newList != null)
																					{
																						a_deckData.PainDiscardDeck = newList;
																					}
																				}
																			}
																			else
																			{
																				// Field 16: SupplyDiscardDeck.
																				if (a_deckData == null)
																				{
																					DeckData deckData = new DeckData();
																					ProtoReader.NoteObject(deckData, a_reader);
																					a_deckData = deckData;
																				}
																				List<CardData> list = a_deckData.SupplyDiscardDeck;
																				List<CardData> existingList = list;
																				if (list == null)
																				{
																					list = new List<CardData>();
																				}
																				int fieldNumber = a_reader.FieldNumber;
																				do
																				{
																					SubItemToken token = ProtoReader.StartSubItem(a_reader);
																					CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
																					ProtoReader.EndSubItem(token, a_reader);
																					list.Add(cardData);
																				}
																				while (a_reader.TryReadFieldHeader(fieldNumber));
																				List<CardData> newList = ((list == existingList) ? null : list);
																				if (newList != null)
																				{
																					a_deckData.SupplyDiscardDeck = newList;
																				}
																			}
																		}
																		else
																		{
																			// Field 15: CurseDiscardDeck.
																			if (a_deckData == null)
																			{
																				DeckData deckData = new DeckData();
																				ProtoReader.NoteObject(deckData, a_reader);
																				a_deckData = deckData;
																			}
																			List<CardData> list = a_deckData.CurseDiscardDeck;
																			List<CardData> existingList = list;
																			if (list == null)
																			{
																				list = new List<CardData>();
																			}
																			int fieldNumber = a_reader.FieldNumber;
																			do
																			{
																				SubItemToken token = ProtoReader.StartSubItem(a_reader);
																				CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
																				ProtoReader.EndSubItem(token, a_reader);
																				list.Add(cardData);
																			}
																			while (a_reader.TryReadFieldHeader(fieldNumber));
																			List<CardData> newList = ((list == existingList) ? null : list);
																			if (newList != null)
																			{
																				a_deckData.CurseDiscardDeck = newList;
																			}
																		}
																	}
																	else
																	{
																		// Field 14: BlessingDiscardDeck.
																		if (a_deckData == null)
																		{
																			DeckData deckData = new DeckData();
																			ProtoReader.NoteObject(deckData, a_reader);
																			a_deckData = deckData;
																		}
																		List<CardData> list = a_deckData.BlessingDiscardDeck;
																		List<CardData> existingList = list;
																		if (list == null)
																		{
																			list = new List<CardData>();
																		}
																		int fieldNumber = a_reader.FieldNumber;
																		do
																		{
																			SubItemToken token = ProtoReader.StartSubItem(a_reader);
																			CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
																			ProtoReader.EndSubItem(token, a_reader);
																			list.Add(cardData);
																		}
																		while (a_reader.TryReadFieldHeader(fieldNumber));
																		List<CardData> newList = ((list == existingList) ? null : list);
																		if (newList != null)
																		{
																			a_deckData.BlessingDiscardDeck = newList;
																		}
																	}
																}
																else
																{
																	// Field 13: EquipmentDiscardDeck.
																	if (a_deckData == null)
																	{
																		DeckData deckData = new DeckData();
																		ProtoReader.NoteObject(deckData, a_reader);
																		a_deckData = deckData;
																	}
																	List<CardData> list = a_deckData.EquipmentDiscardDeck;
																	List<CardData> existingList = list;
																	if (list == null)
																	{
																		list = new List<CardData>();
																	}
																	int fieldNumber = a_reader.FieldNumber;
																	do
																	{
																		SubItemToken token = ProtoReader.StartSubItem(a_reader);
																		CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
																		ProtoReader.EndSubItem(token, a_reader);
																		list.Add(cardData);
																	}
																	while (a_reader.TryReadFieldHeader(fieldNumber));
																	List<CardData> newList = ((list == existingList) ? null : list);
																	if (newList != null)
																	{
																		a_deckData.EquipmentDiscardDeck = newList;
																	}
																}
															}
															else
															{
																// Field 12: MonsterDiscardDeck.
																if (a_deckData == null)
																{
																	DeckData deckData = new DeckData();
																	ProtoReader.NoteObject(deckData, a_reader);
																	a_deckData = deckData;
																}
																List<CardData> list = a_deckData.MonsterDiscardDeck;
																List<CardData> existingList = list;
																if (list == null)
																{
																	list = new List<CardData>();
																}
																int fieldNumber = a_reader.FieldNumber;
																do
																{
																	SubItemToken token = ProtoReader.StartSubItem(a_reader);
																	CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
																	ProtoReader.EndSubItem(token, a_reader);
																	list.Add(cardData);
																}
																while (a_reader.TryReadFieldHeader(fieldNumber));
																List<CardData> newList = ((list == existingList) ? null : list);
																if (newList != null)
																{
																	a_deckData.MonsterDiscardDeck = newList;
																}
															}
														}
														else
														{
															// Field 11: EncounterDiscardDeck, the first of the
															// discard lists.
															if (a_deckData == null)
															{
																DeckData deckData = new DeckData();
																ProtoReader.NoteObject(deckData, a_reader);
																a_deckData = deckData;
															}
															List<CardData> list = a_deckData.EncounterDiscardDeck;
															List<CardData> existingList = list;
															if (list == null)
															{
																list = new List<CardData>();
															}
															int fieldNumber = a_reader.FieldNumber;
															do
															{
																SubItemToken token = ProtoReader.StartSubItem(a_reader);
																CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
																ProtoReader.EndSubItem(token, a_reader);
																list.Add(cardData);
															}
															while (a_reader.TryReadFieldHeader(fieldNumber));
															List<CardData> newList = ((list == existingList) ? null : list);
															if (newList != null)
															{
																a_deckData.EncounterDiscardDeck = newList;
															}
														}
													}
													else
													{
														// Field 10: ReserveDeck.
														if (a_deckData == null)
														{
															DeckData deckData = new DeckData();
															ProtoReader.NoteObject(deckData, a_reader);
															a_deckData = deckData;
														}
														List<CardData> list = a_deckData.ReserveDeck;
														List<CardData> existingList = list;
														if (list == null)
														{
															list = new List<CardData>();
														}
														int fieldNumber = a_reader.FieldNumber;
														do
														{
															SubItemToken token = ProtoReader.StartSubItem(a_reader);
															CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
															ProtoReader.EndSubItem(token, a_reader);
															list.Add(cardData);
														}
														while (a_reader.TryReadFieldHeader(fieldNumber));
														List<CardData> newList = ((list == existingList) ? null : list);
														if (newList != null)
														{
															a_deckData.ReserveDeck = newList;
														}
													}
												}
												else
												{
													// Field 9: PainDeck.
													if (a_deckData == null)
													{
														DeckData deckData = new DeckData();
														ProtoReader.NoteObject(deckData, a_reader);
														a_deckData = deckData;
													}
													List<CardData> list = a_deckData.PainDeck;
													List<CardData> existingList = list;
													if (list == null)
													{
														list = new List<CardData>();
													}
													int fieldNumber = a_reader.FieldNumber;
													do
													{
														SubItemToken token = ProtoReader.StartSubItem(a_reader);
														CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
														ProtoReader.EndSubItem(token, a_reader);
														list.Add(cardData);
													}
													while (a_reader.TryReadFieldHeader(fieldNumber));
													List<CardData> newList = ((list == existingList) ? null : list);
													if (newList != null)
													{
														a_deckData.PainDeck = newList;
													}
												}
											}
											else
											{
												// Field 8: SupplyDeck.
												if (a_deckData == null)
												{
													DeckData deckData = new DeckData();
													ProtoReader.NoteObject(deckData, a_reader);
													a_deckData = deckData;
												}
												List<CardData> list = a_deckData.SupplyDeck;
												List<CardData> existingList = list;
												if (list == null)
												{
													list = new List<CardData>();
												}
												int fieldNumber = a_reader.FieldNumber;
												do
												{
													SubItemToken token = ProtoReader.StartSubItem(a_reader);
													CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
													ProtoReader.EndSubItem(token, a_reader);
													list.Add(cardData);
												}
												while (a_reader.TryReadFieldHeader(fieldNumber));
												List<CardData> newList = ((list == existingList) ? null : list);
												if (newList != null)
												{
													a_deckData.SupplyDeck = newList;
												}
											}
										}
										else
										{
											// Field 7: PlayerModifierHand.
											if (a_deckData == null)
											{
												DeckData deckData = new DeckData();
												ProtoReader.NoteObject(deckData, a_reader);
												a_deckData = deckData;
											}
											List<CardData> list = a_deckData.PlayerModifierHand;
											List<CardData> existingList = list;
											if (list == null)
											{
												list = new List<CardData>();
											}
											int fieldNumber = a_reader.FieldNumber;
											do
											{
												SubItemToken token = ProtoReader.StartSubItem(a_reader);
												CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
												ProtoReader.EndSubItem(token, a_reader);
												list.Add(cardData);
											}
											while (a_reader.TryReadFieldHeader(fieldNumber));
											List<CardData> newList = ((list == existingList) ? null : list);
											if (newList != null)
											{
												a_deckData.PlayerModifierHand = newList;
											}
										}
									}
									else
									{
										// Field 6: PlayerEquipmentHand.
										if (a_deckData == null)
										{
											DeckData deckData = new DeckData();
											ProtoReader.NoteObject(deckData, a_reader);
											a_deckData = deckData;
										}
										List<CardData> list = a_deckData.PlayerEquipmentHand;
										List<CardData> existingList = list;
										if (list == null)
										{
											list = new List<CardData>();
										}
										int fieldNumber = a_reader.FieldNumber;
										do
										{
											SubItemToken token = ProtoReader.StartSubItem(a_reader);
											CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
											ProtoReader.EndSubItem(token, a_reader);
											list.Add(cardData);
										}
										while (a_reader.TryReadFieldHeader(fieldNumber));
										List<CardData> newList = ((list == existingList) ? null : list);
										if (newList != null)
										{
											a_deckData.PlayerEquipmentHand = newList;
										}
									}
								}
								else
								{
									// Field 5: CurseDeck.
									if (a_deckData == null)
									{
										DeckData deckData = new DeckData();
										ProtoReader.NoteObject(deckData, a_reader);
										a_deckData = deckData;
									}
									List<CardData> list = a_deckData.CurseDeck;
									List<CardData> existingList = list;
									if (list == null)
									{
										list = new List<CardData>();
									}
									int fieldNumber = a_reader.FieldNumber;
									do
									{
										SubItemToken token = ProtoReader.StartSubItem(a_reader);
										CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
										ProtoReader.EndSubItem(token, a_reader);
										list.Add(cardData);
									}
									while (a_reader.TryReadFieldHeader(fieldNumber));
									List<CardData> newList = ((list == existingList) ? null : list);
									if (newList != null)
									{
										a_deckData.CurseDeck = newList;
									}
								}
							}
							else
							{
								// Field 4: BlessingDeck.
								if (a_deckData == null)
								{
									DeckData deckData = new DeckData();
									ProtoReader.NoteObject(deckData, a_reader);
									a_deckData = deckData;
								}
								List<CardData> list = a_deckData.BlessingDeck;
								List<CardData> existingList = list;
								if (list == null)
								{
									list = new List<CardData>();
								}
								int fieldNumber = a_reader.FieldNumber;
								do
								{
									SubItemToken token = ProtoReader.StartSubItem(a_reader);
									CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
									ProtoReader.EndSubItem(token, a_reader);
									list.Add(cardData);
								}
								while (a_reader.TryReadFieldHeader(fieldNumber));
								List<CardData> newList = ((list == existingList) ? null : list);
								if (newList != null)
								{
									a_deckData.BlessingDeck = newList;
								}
							}
						}
						else
						{
							// Field 3: EquipmentDeck.
							if (a_deckData == null)
							{
								DeckData deckData = new DeckData();
								ProtoReader.NoteObject(deckData, a_reader);
								a_deckData = deckData;
							}
							List<CardData> list = a_deckData.EquipmentDeck;
							List<CardData> existingList = list;
							if (list == null)
							{
								list = new List<CardData>();
							}
							int fieldNumber = a_reader.FieldNumber;
							do
							{
								SubItemToken token = ProtoReader.StartSubItem(a_reader);
								CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
								ProtoReader.EndSubItem(token, a_reader);
								list.Add(cardData);
							}
							while (a_reader.TryReadFieldHeader(fieldNumber));
							List<CardData> newList = ((list == existingList) ? null : list);
							if (newList != null)
							{
								a_deckData.EquipmentDeck = newList;
							}
						}
					}
					else
					{
						// Field 2: MonsterDeck.
						if (a_deckData == null)
						{
							DeckData deckData = new DeckData();
							ProtoReader.NoteObject(deckData, a_reader);
							a_deckData = deckData;
						}
						List<CardData> list = a_deckData.MonsterDeck;
						List<CardData> existingList = list;
						if (list == null)
						{
							list = new List<CardData>();
						}
						int fieldNumber = a_reader.FieldNumber;
						do
						{
							SubItemToken token = ProtoReader.StartSubItem(a_reader);
							CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
							ProtoReader.EndSubItem(token, a_reader);
							list.Add(cardData);
						}
						while (a_reader.TryReadFieldHeader(fieldNumber));
						List<CardData> newList = ((list == existingList) ? null : list);
						if (newList != null)
						{
							a_deckData.MonsterDeck = newList;
						}
					}
				}
				else
				{
					// Field 1: EncounterDeck. Merging into a DeckData that already holds 10
					// encounter cards, with 10 more in the stream, leaves 20, because nothing here
					// clears a list first.
					if (a_deckData == null)
					{
						DeckData deckData = new DeckData();
						ProtoReader.NoteObject(deckData, a_reader);
						a_deckData = deckData;
					}
					List<CardData> list = a_deckData.EncounterDeck;
					List<CardData> existingList = list;
					if (list == null)
					{
						list = new List<CardData>();
					}
					int fieldNumber = a_reader.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(a_reader);
						CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
						ProtoReader.EndSubItem(token, a_reader);
						list.Add(cardData);
					}
					while (a_reader.TryReadFieldHeader(fieldNumber));
					List<CardData> newList = ((list == existingList) ? null : list);
					if (newList != null)
					{
						a_deckData.EncounterDeck = newList;
					}
				}
			}
			// An empty record with a null target still yields a new DeckData, registered with
			// NoteObject like the others.
			if (a_deckData == null)
			{
				DeckData deckData = new DeckData();
				ProtoReader.NoteObject(deckData, a_reader);
				a_deckData = deckData;
			}
			return a_deckData;
		}
		
		/// <summary>
		/// Writes a DungeonLevelData with its single string field. When MapLayoutId is null nothing
		/// is emitted, leaving a zero-length nested record.
		/// </summary>
		private static void WriteDungeonLevelData(DungeonLevelData a_dungeonLevelData, ProtoWriter a_writer)
		{
			// The exact-type check makes a derived level type fail instead of losing its extra
			// fields.
			if (a_dungeonLevelData.GetType() != typeof(DungeonLevelData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(DungeonLevelData), a_dungeonLevelData.GetType());
			}
			string mapLayoutId = a_dungeonLevelData.MapLayoutId;
			if (mapLayoutId != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				ProtoWriter.WriteString(mapLayoutId, a_writer);
			}
		}
		
		/// <summary>
		/// Reads a DungeonLevelData. Field 1 sets MapLayoutId, and every other number is skipped.
		/// Like the other readers, it merges into a passed instance or creates one on the first
		/// field.
		/// </summary>
		private static DungeonLevelData ReadDungeonLevelData(DungeonLevelData a_dungeonLevelData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					// Unknown field: skipped after making sure an instance exists.
					if (a_dungeonLevelData == null)
					{
						DungeonLevelData dungeonLevelData = new DungeonLevelData();
						ProtoReader.NoteObject(dungeonLevelData, a_reader);
						a_dungeonLevelData = dungeonLevelData;
					}
					a_reader.SkipField();
				}
				else
				{
					if (a_dungeonLevelData == null)
					{
						DungeonLevelData dungeonLevelData = new DungeonLevelData();
						ProtoReader.NoteObject(dungeonLevelData, a_reader);
						a_dungeonLevelData = dungeonLevelData;
					}
					// A non-null string overwrites MapLayoutId. If field 1 repeats, the last
					// string read wins.
					string mapLayoutId = a_reader.ReadString();
					if (mapLayoutId != null)
					{
						a_dungeonLevelData.MapLayoutId = mapLayoutId;
					}
				}
			}
			// A level written with a null MapLayoutId arrives as an empty record. It reaches this
			// point with no fields read and comes back as a new DungeonLevelData.
			if (a_dungeonLevelData == null)
			{
				DungeonLevelData dungeonLevelData = new DungeonLevelData();
				ProtoReader.NoteObject(dungeonLevelData, a_reader);
				a_dungeonLevelData = dungeonLevelData;
			}
			return a_dungeonLevelData;
		}
		
		/// <summary>
		/// Writes a MapSlotCardData: its card as a nested CardData (field 1, omitted when null),
		/// then Complete as a varint boolean (field 2, always written).
		/// </summary>
		private static void WriteMapSlotCardData(MapSlotCardData a_mapSlotCardData, ProtoWriter a_writer)
		{
			if (a_mapSlotCardData.GetType() != typeof(MapSlotCardData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(MapSlotCardData), a_mapSlotCardData.GetType());
			}
			// A null card writes no field 1. The reader then leaves the target's CardData as it
			// was.
			CardData cardData = a_mapSlotCardData.CardData;
			if (cardData != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
				DomainModelSerializer.WriteCardData(cardData, a_writer);
				ProtoWriter.EndSubItem(token, a_writer);
			}
			// Complete is written even when false, taking one header byte and one byte holding 0
			// or 1. A reader merging into an existing slot card therefore always has the flag
			// overwritten.
			bool complete = a_mapSlotCardData.Complete;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, a_writer);
			ProtoWriter.WriteBoolean(complete, a_writer);
		}
		
		/// <summary>
		/// Reads a MapSlotCardData. Field 1 merges into the existing card, field 2 sets Complete,
		/// and others are skipped.
		/// </summary>
		private static MapSlotCardData ReadMapSlotCardData(MapSlotCardData a_mapSlotCardData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						// Unknown field: skipped.
						if (a_mapSlotCardData == null)
						{
							MapSlotCardData mapSlotCardData = new MapSlotCardData();
							ProtoReader.NoteObject(mapSlotCardData, a_reader);
							a_mapSlotCardData = mapSlotCardData;
						}
						a_reader.SkipField();
					}
					else
					{
						// Field 2: Complete. The last value wins.
						if (a_mapSlotCardData == null)
						{
							MapSlotCardData mapSlotCardData = new MapSlotCardData();
							ProtoReader.NoteObject(mapSlotCardData, a_reader);
							a_mapSlotCardData = mapSlotCardData;
						}
						a_mapSlotCardData.Complete = a_reader.ReadBoolean();
					}
				}
				else
				{
					// Field 1: the nested card.
					if (a_mapSlotCardData == null)
					{
						MapSlotCardData mapSlotCardData = new MapSlotCardData();
						ProtoReader.NoteObject(mapSlotCardData, a_reader);
						a_mapSlotCardData = mapSlotCardData;
					}
					// Unlike list elements, this single CardData is read into the card already on
					// the instance. Fields missing from the stream keep that card's current
					// values.
					CardData cardData = a_mapSlotCardData.CardData;
					SubItemToken token = ProtoReader.StartSubItem(a_reader);
					CardData loadedCardData = DomainModelSerializer.ReadCardData(cardData, a_reader);
					ProtoReader.EndSubItem(token, a_reader);
					// When an existing card was passed in, ReadCardData returns that same
					// instance, so this assignment stores the reference the slot already held.
					if (loadedCardData != null)
					{
						a_mapSlotCardData.CardData = loadedCardData;
					}
				}
			}
			if (a_mapSlotCardData == null)
			{
				MapSlotCardData mapSlotCardData = new MapSlotCardData();
				ProtoReader.NoteObject(mapSlotCardData, a_reader);
				a_mapSlotCardData = mapSlotCardData;
			}
			return a_mapSlotCardData;
		}
		
		/// <summary>
		/// Writes a VoiceClipData as ClipId (field 1, omitted when null) and Index (field 2, always
		/// written).
		/// </summary>
		private static void WriteVoiceClipData(VoiceClipData a_voiceClipData, ProtoWriter a_writer)
		{
			if (a_voiceClipData.GetType() != typeof(VoiceClipData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(VoiceClipData), a_voiceClipData.GetType());
			}
			string clipId = a_voiceClipData.ClipId;
			if (clipId != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				ProtoWriter.WriteString(clipId, a_writer);
			}
			// Index is written even when zero, so a reader always gets an explicit value for it.
			int index = a_voiceClipData.Index;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(index, a_writer);
		}
		
		/// <summary>
		/// Reads a VoiceClipData into the given instance or a new one. It is called from
		/// ReadVoiceClipEntry, which passes the value already held by the entry being rebuilt.
		/// </summary>
		private static VoiceClipData ReadVoiceClipData(VoiceClipData a_voiceClipData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						// Unknown field: skipped.
						if (a_voiceClipData == null)
						{
							VoiceClipData voiceClipData = new VoiceClipData();
							ProtoReader.NoteObject(voiceClipData, a_reader);
							a_voiceClipData = voiceClipData;
						}
						a_reader.SkipField();
					}
					else
					{
						// Field 2: Index. A repeated field overwrites.
						if (a_voiceClipData == null)
						{
							VoiceClipData voiceClipData = new VoiceClipData();
							ProtoReader.NoteObject(voiceClipData, a_reader);
							a_voiceClipData = voiceClipData;
						}
						a_voiceClipData.Index = a_reader.ReadInt32();
					}
				}
				else
				{
					// Field 1: ClipId. Only a non-null string replaces the current value.
					if (a_voiceClipData == null)
					{
						VoiceClipData voiceClipData = new VoiceClipData();
						ProtoReader.NoteObject(voiceClipData, a_reader);
						a_voiceClipData = voiceClipData;
					}
					string clipId = a_reader.ReadString();
					if (clipId != null)
					{
						a_voiceClipData.ClipId = clipId;
					}
				}
			}
			// A clip record with no fields still yields a new VoiceClipData, so the entry reader
			// never gets null back from here.
			if (a_voiceClipData == null)
			{
				VoiceClipData voiceClipData = new VoiceClipData();
				ProtoReader.NoteObject(voiceClipData, a_reader);
				a_voiceClipData = voiceClipData;
			}
			return a_voiceClipData;
		}
		
		/// <summary>
		/// Writes a PlayerData: eight scalar stats as fields 1 to 8, always written, then the token
		/// list as repeated field 9. The health values are floats sent as Fixed32; the counters are
		/// int32 varints.
		/// </summary>
		private static void WritePlayerData(PlayerData a_playerData, ProtoWriter a_writer)
		{
			if (a_playerData.GetType() != typeof(PlayerData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(PlayerData), a_playerData.GetType());
			}
			// Fixed32 always takes four bytes after a one-byte header, whatever the float's value.
			// MaxHealth and Health therefore cost 10 bytes together.
			float maxHealth = a_playerData.MaxHealth;
			ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, a_writer);
			ProtoWriter.WriteSingle(maxHealth, a_writer);
			float health = a_playerData.Health;
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, a_writer);
			ProtoWriter.WriteSingle(health, a_writer);
			// Varints grow with the value. A Gold of 300 takes two bytes after its one-byte
			// header. A negative int32 such as -1 takes ten, because protobuf's int32 varint
			// sign-extends it to 64 bits.
			int food = a_playerData.Food;
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(food, a_writer);
			int gold = a_playerData.Gold;
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(gold, a_writer);
			int totalHealing = a_playerData.TotalHealing;
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(totalHealing, a_writer);
			int totalFood = a_playerData.TotalFood;
			ProtoWriter.WriteFieldHeader(6, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(totalFood, a_writer);
			int totalGold = a_playerData.TotalGold;
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(totalGold, a_writer);
			// EncounterCounter is the last scalar. Everything from field 1 to 8 is written
			// unconditionally, even zero.
			int encounterCounter = a_playerData.EncounterCounter;
			ProtoWriter.WriteFieldHeader(8, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(encounterCounter, a_writer);
			// Tokens are nested TokenData records under field 9. A null or empty list writes none.
			List<TokenData> tokenData = a_playerData.TokenData;
			if (tokenData != null)
			{
				using (List<TokenData>.Enumerator enumerator = tokenData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						TokenData playerToken = enumerator.Current;
						ProtoWriter.WriteFieldHeader(9, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(playerToken, a_writer);
						DomainModelSerializer.WriteTokenData(playerToken, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads a PlayerData through a nested-if chain on field numbers 1 to 9. Scalars overwrite,
		/// and tokens append to any existing list. A null target is created on the first field.
		/// </summary>
		private static PlayerData ReadPlayerData(PlayerData a_playerData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						if (field != 3)
						{
							if (field != 4)
							{
								if (field != 5)
								{
									if (field != 6)
									{
										if (field != 7)
										{
											if (field != 8)
											{
												if (field != 9)
												{
													// Unknown field: skipped after ensuring an instance.
													if (a_playerData == null)
													{
														PlayerData playerData = new PlayerData();
														ProtoReader.NoteObject(playerData, a_reader);
														a_playerData = playerData;
													}
													a_reader.SkipField();
												}
												else
												{
													// Field 9: tokens. Each record becomes a new
													// TokenData appended to the list.
													if (a_playerData == null)
													{
														PlayerData playerData = new PlayerData();
														ProtoReader.NoteObject(playerData, a_reader);
														a_playerData = playerData;
													}
													List<TokenData> list = a_playerData.TokenData;
													List<TokenData> existingList = list;
													if (list == null)
													{
														list = new List<TokenData>();
													}
													// Only consecutive field-9 headers are drained here.
													// A later run of field 9 after other fields
													// re-enters this branch and appends again.
													int fieldNumber = a_reader.FieldNumber;
													do
													{
														SubItemToken token = ProtoReader.StartSubItem(a_reader);
														TokenData tokenData = DomainModelSerializer.ReadTokenData(null, a_reader);
														ProtoReader.EndSubItem(token, a_reader);
														list.Add(tokenData);
													}
													while (a_reader.TryReadFieldHeader(fieldNumber));
													List<TokenData> newList = ((list == existingList) ? null : list);
													if (newList != null)
													{
														a_playerData.TokenData = newList;
													}
												}
											}
											else
											{
												// Field 8: EncounterCounter.
												if (a_playerData == null)
												{
													PlayerData playerData = new PlayerData();
													ProtoReader.NoteObject(playerData, a_reader);
													a_playerData = playerData;
												}
												a_playerData.EncounterCounter = a_reader.ReadInt32();
											}
										}
										else
										{
											// Field 7: TotalGold.
											if (a_playerData == null)
											{
												PlayerData playerData = new PlayerData();
												ProtoReader.NoteObject(playerData, a_reader);
												a_playerData = playerData;
											}
											a_playerData.TotalGold = a_reader.ReadInt32();
										}
									}
									else
									{
										// Field 6: TotalFood.
										if (a_playerData == null)
										{
											PlayerData playerData = new PlayerData();
											ProtoReader.NoteObject(playerData, a_reader);
											a_playerData = playerData;
										}
										a_playerData.TotalFood = a_reader.ReadInt32();
									}
								}
								else
								{
									// Field 5: TotalHealing.
									if (a_playerData == null)
									{
										PlayerData playerData = new PlayerData();
										ProtoReader.NoteObject(playerData, a_reader);
										a_playerData = playerData;
									}
									a_playerData.TotalHealing = a_reader.ReadInt32();
								}
							}
							else
							{
								// Field 4: Gold.
								if (a_playerData == null)
								{
									PlayerData playerData = new PlayerData();
									ProtoReader.NoteObject(playerData, a_reader);
									a_playerData = playerData;
								}
								a_playerData.Gold = a_reader.ReadInt32();
							}
						}
						else
						{
							// Field 3: Food.
							if (a_playerData == null)
							{
								PlayerData playerData = new PlayerData();
								ProtoReader.NoteObject(playerData, a_reader);
								a_playerData = playerData;
							}
							a_playerData.Food = a_reader.ReadInt32();
						}
					}
					else
					{
						// Field 2: Health, read back as the Fixed32 float that WritePlayerData
						// emits.
						if (a_playerData == null)
						{
							PlayerData playerData = new PlayerData();
							ProtoReader.NoteObject(playerData, a_reader);
							a_playerData = playerData;
						}
						a_playerData.Health = a_reader.ReadSingle();
					}
				}
				else
				{
					// Field 1: MaxHealth, also a Fixed32 float.
					if (a_playerData == null)
					{
						PlayerData playerData = new PlayerData();
						ProtoReader.NoteObject(playerData, a_reader);
						a_playerData = playerData;
					}
					a_playerData.MaxHealth = a_reader.ReadSingle();
				}
			}
			// With no fields read and no target passed in, a new PlayerData is returned, never
			// null.
			if (a_playerData == null)
			{
				PlayerData playerData = new PlayerData();
				ProtoReader.NoteObject(playerData, a_reader);
				a_playerData = playerData;
			}
			return a_playerData;
		}
		
		/// <summary>
		/// Writes a MapData: its slot list as repeated nested records under field 1, then four int
		/// values under fields 2 to 5, all written even when zero.
		/// </summary>
		private static void WriteMapData(MapData a_mapData, ProtoWriter a_writer)
		{
			if (a_mapData.GetType() != typeof(MapData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(MapData), a_mapData.GetType());
			}
			// Slots are written in list order. ReadMapData appends them in the same order, so list
			// positions survive a round trip onto an empty target.
			List<MapSlotData> mapSlotData = a_mapData.MapSlotData;
			if (mapSlotData != null)
			{
				using (List<MapSlotData>.Enumerator enumerator = mapSlotData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						MapSlotData slotData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(slotData, a_writer);
						DomainModelSerializer.WriteMapSlotData(slotData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			int shopRemainder = a_mapData.ShopRemainder;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(shopRemainder, a_writer);
			int moveCounter = a_mapData.MoveCounter;
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(moveCounter, a_writer);
			// The slot indices are plain ints with no range check on either side. Whatever is
			// held, including a negative value, is written and read back unchanged.
			int currentSlotIndex = a_mapData.CurrentSlotIndex;
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(currentSlotIndex, a_writer);
			int previousSlotIndex = a_mapData.PreviousSlotIndex;
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(previousSlotIndex, a_writer);
		}
		
		/// <summary>
		/// Reads a MapData: field 1 appends slots, fields 2 to 5 overwrite the ints, and other
		/// numbers are skipped.
		/// </summary>
		private static MapData ReadMapData(MapData a_mapData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						if (field != 3)
						{
							if (field != 4)
							{
								if (field != 5)
								{
									// Unknown field: skipped.
									if (a_mapData == null)
									{
										MapData mapData = new MapData();
										ProtoReader.NoteObject(mapData, a_reader);
										a_mapData = mapData;
									}
									a_reader.SkipField();
								}
								else
								{
									// Field 5: PreviousSlotIndex.
									if (a_mapData == null)
									{
										MapData mapData = new MapData();
										ProtoReader.NoteObject(mapData, a_reader);
										a_mapData = mapData;
									}
									a_mapData.PreviousSlotIndex = a_reader.ReadInt32();
								}
							}
							else
							{
								// Field 4: CurrentSlotIndex.
								if (a_mapData == null)
								{
									MapData mapData = new MapData();
									ProtoReader.NoteObject(mapData, a_reader);
									a_mapData = mapData;
								}
								a_mapData.CurrentSlotIndex = a_reader.ReadInt32();
							}
						}
						else
						{
							// Field 3: MoveCounter.
							if (a_mapData == null)
							{
								MapData mapData = new MapData();
								ProtoReader.NoteObject(mapData, a_reader);
								a_mapData = mapData;
							}
							a_mapData.MoveCounter = a_reader.ReadInt32();
						}
					}
					else
					{
						// Field 2: ShopRemainder.
						if (a_mapData == null)
						{
							MapData mapData = new MapData();
							ProtoReader.NoteObject(mapData, a_reader);
							a_mapData = mapData;
						}
						a_mapData.ShopRemainder = a_reader.ReadInt32();
					}
				}
				else
				{
					// Field 1: map slots. Merging onto a MapData that already has slots appends
					// after them. The stored indices, which are not adjusted here, then refer to
					// positions counted from the old slots.
					if (a_mapData == null)
					{
						MapData mapData = new MapData();
						ProtoReader.NoteObject(mapData, a_reader);
						a_mapData = mapData;
					}
					List<MapSlotData> list = a_mapData.MapSlotData;
					List<MapSlotData> existingList = list;
					if (list == null)
					{
						list = new List<MapSlotData>();
					}
					int fieldNumber = a_reader.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(a_reader);
						// Every slot is read with a null target, so each record produces its own
						// MapSlotData.
						MapSlotData mapSlotData = DomainModelSerializer.ReadMapSlotData(null, a_reader);
						ProtoReader.EndSubItem(token, a_reader);
						list.Add(mapSlotData);
					}
					while (a_reader.TryReadFieldHeader(fieldNumber));
					List<MapSlotData> newList = ((list == existingList) ? null : list);
					if (newList != null)
					{
						a_mapData.MapSlotData = newList;
					}
				}
			}
			if (a_mapData == null)
			{
				MapData mapData = new MapData();
				ProtoReader.NoteObject(mapData, a_reader);
				a_mapData = mapData;
			}
			return a_mapData;
		}
		
		/// <summary>
		/// Writes a TokenData: two optional strings, an int difficulty and six float coordinates.
		/// The strings are omitted when null; everything else is always written.
		/// </summary>
		private static void WriteTokenData(TokenData a_tokenData, ProtoWriter a_writer)
		{
			if (a_tokenData.GetType() != typeof(TokenData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(TokenData), a_tokenData.GetType());
			}
			// Id is field 1, and it is written only when non-null.
			string id = a_tokenData.Id;
			if (id != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				ProtoWriter.WriteString(id, a_writer);
			}
			int difficulty = a_tokenData.Difficulty;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(difficulty, a_writer);
			// ParentCardId, field 3, is also written only when non-null. The reader then leaves
			// the target's value untouched.
			string parentCardId = a_tokenData.ParentCardId;
			if (parentCardId != null)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.String, a_writer);
				ProtoWriter.WriteString(parentCardId, a_writer);
			}
			// Position and rotation are six Fixed32 floats under fields 4 to 9. At one header byte
			// plus four payload bytes each, every token spends 30 bytes on them, whatever the
			// values.
			float positionX = a_tokenData.PositionX;
			ProtoWriter.WriteFieldHeader(4, WireType.Fixed32, a_writer);
			ProtoWriter.WriteSingle(positionX, a_writer);
			float positionY = a_tokenData.PositionY;
			ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, a_writer);
			ProtoWriter.WriteSingle(positionY, a_writer);
			float positionZ = a_tokenData.PositionZ;
			ProtoWriter.WriteFieldHeader(6, WireType.Fixed32, a_writer);
			ProtoWriter.WriteSingle(positionZ, a_writer);
			float rotationX = a_tokenData.RotationX;
			ProtoWriter.WriteFieldHeader(7, WireType.Fixed32, a_writer);
			ProtoWriter.WriteSingle(rotationX, a_writer);
			float rotationY = a_tokenData.RotationY;
			ProtoWriter.WriteFieldHeader(8, WireType.Fixed32, a_writer);
			ProtoWriter.WriteSingle(rotationY, a_writer);
			float rotationZ = a_tokenData.RotationZ;
			ProtoWriter.WriteFieldHeader(9, WireType.Fixed32, a_writer);
			ProtoWriter.WriteSingle(rotationZ, a_writer);
		}
		
		/// <summary>
		/// Reads a TokenData by field number 1 to 9, overwriting each property it meets and
		/// skipping unknown numbers.
		/// </summary>
		private static TokenData ReadTokenData(TokenData a_tokenData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						if (field != 3)
						{
							if (field != 4)
							{
								if (field != 5)
								{
									if (field != 6)
									{
										if (field != 7)
										{
											if (field != 8)
											{
												if (field != 9)
												{
													// Unknown field: skipped.
													if (a_tokenData == null)
													{
														TokenData tokenData = new TokenData();
														ProtoReader.NoteObject(tokenData, a_reader);
														a_tokenData = tokenData;
													}
													a_reader.SkipField();
												}
												else
												{
													// Field 9: RotationZ.
													if (a_tokenData == null)
													{
														TokenData tokenData = new TokenData();
														ProtoReader.NoteObject(tokenData, a_reader);
														a_tokenData = tokenData;
													}
													a_tokenData.RotationZ = a_reader.ReadSingle();
												}
											}
											else
											{
												// Field 8: RotationY.
												if (a_tokenData == null)
												{
													TokenData tokenData = new TokenData();
													ProtoReader.NoteObject(tokenData, a_reader);
													a_tokenData = tokenData;
												}
												a_tokenData.RotationY = a_reader.ReadSingle();
											}
										}
										else
										{
											// Field 7: RotationX.
											if (a_tokenData == null)
											{
												TokenData tokenData = new TokenData();
												ProtoReader.NoteObject(tokenData, a_reader);
												a_tokenData = tokenData;
											}
											a_tokenData.RotationX = a_reader.ReadSingle();
										}
									}
									else
									{
										// Field 6: PositionZ.
										if (a_tokenData == null)
										{
											TokenData tokenData = new TokenData();
											ProtoReader.NoteObject(tokenData, a_reader);
											a_tokenData = tokenData;
										}
										a_tokenData.PositionZ = a_reader.ReadSingle();
									}
								}
								else
								{
									// Field 5: PositionY.
									if (a_tokenData == null)
									{
										TokenData tokenData = new TokenData();
										ProtoReader.NoteObject(tokenData, a_reader);
										a_tokenData = tokenData;
									}
									a_tokenData.PositionY = a_reader.ReadSingle();
								}
							}
							else
							{
								// Field 4: PositionX.
								if (a_tokenData == null)
								{
									TokenData tokenData = new TokenData();
									ProtoReader.NoteObject(tokenData, a_reader);
									a_tokenData = tokenData;
								}
								a_tokenData.PositionX = a_reader.ReadSingle();
							}
						}
						else
						{
							// Field 3: ParentCardId. It is replaced only by a non-null string.
							if (a_tokenData == null)
							{
								TokenData tokenData = new TokenData();
								ProtoReader.NoteObject(tokenData, a_reader);
								a_tokenData = tokenData;
							}
							string parentCardId = a_reader.ReadString();
							if (parentCardId != null)
							{
								a_tokenData.ParentCardId = parentCardId;
							}
						}
					}
					else
					{
						// Field 2: Difficulty.
						if (a_tokenData == null)
						{
							TokenData tokenData = new TokenData();
							ProtoReader.NoteObject(tokenData, a_reader);
							a_tokenData = tokenData;
						}
						a_tokenData.Difficulty = a_reader.ReadInt32();
					}
				}
				else
				{
					// Field 1: Id.
					if (a_tokenData == null)
					{
						TokenData tokenData = new TokenData();
						ProtoReader.NoteObject(tokenData, a_reader);
						a_tokenData = tokenData;
					}
					string id = a_reader.ReadString();
					if (id != null)
					{
						a_tokenData.Id = id;
					}
				}
			}
			// A token record with no fields yields a default TokenData.
			if (a_tokenData == null)
			{
				TokenData tokenData = new TokenData();
				ProtoReader.NoteObject(tokenData, a_reader);
				a_tokenData = tokenData;
			}
			return a_tokenData;
		}
		
		/// <summary>
		/// Writes a MapSlotData: Index as field 1, always; the slot's cards as nested records under
		/// field 2; and spice ids as plain repeated strings under field 3.
		/// </summary>
		private static void WriteMapSlotData(MapSlotData a_mapSlotData, ProtoWriter a_writer)
		{
			if (a_mapSlotData.GetType() != typeof(MapSlotData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(MapSlotData), a_mapSlotData.GetType());
			}
			int index = a_mapSlotData.Index;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(index, a_writer);
			// Each MapSlotCardData is itself a nested record that may contain a further nested
			// CardData. A card on the map therefore sits two length prefixes deep inside the slot.
			List<MapSlotCardData> mapSlotCardData = a_mapSlotData.MapSlotCardData;
			if (mapSlotCardData != null)
			{
				using (List<MapSlotCardData>.Enumerator enumerator = mapSlotCardData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						MapSlotCardData slotCardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(2, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(slotCardData, a_writer);
						DomainModelSerializer.WriteMapSlotCardData(slotCardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Spice ids are written as plain length-delimited strings, not nested records. Each
			// costs only a header, a length and its UTF-8 bytes.
			List<string> spiceIds = a_mapSlotData.SpiceIds;
			if (spiceIds != null)
			{
				using (List<string>.Enumerator enumerator = spiceIds.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						string spiceId = enumerator.Current;
						ProtoWriter.WriteFieldHeader(3, WireType.String, a_writer);
						ProtoWriter.WriteString(spiceId, a_writer);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads a MapSlotData: field 1 sets Index, field 2 appends slot cards, field 3 appends
		/// spice ids, and others are skipped.
		/// </summary>
		private static MapSlotData ReadMapSlotData(MapSlotData a_mapSlotData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						if (field != 3)
						{
							// Unknown field: skipped.
							if (a_mapSlotData == null)
							{
								MapSlotData mapSlotData = new MapSlotData();
								ProtoReader.NoteObject(mapSlotData, a_reader);
								a_mapSlotData = mapSlotData;
							}
							a_reader.SkipField();
						}
						else
						{
							// Field 3: spice ids. Merging appends to an existing list, so ids
							// already present are kept, and a repeated id is stored twice.
							if (a_mapSlotData == null)
							{
								MapSlotData mapSlotData = new MapSlotData();
								ProtoReader.NoteObject(mapSlotData, a_reader);
								a_mapSlotData = mapSlotData;
							}
							List<string> list = a_mapSlotData.SpiceIds;
							List<string> existingList = list;
							if (list == null)
							{
								list = new List<string>();
							}
							int fieldNumber = a_reader.FieldNumber;
							do
							{
								// Strings are appended straight from the reader with no sub-item,
								// matching the plain-string write in WriteMapSlotData.
								list.Add(a_reader.ReadString());
							}
							while (a_reader.TryReadFieldHeader(fieldNumber));
							List<string> newList = ((list == existingList) ? null : list);
							if (newList != null)
							{
								a_mapSlotData.SpiceIds = newList;
							}
						}
					}
					else
					{
						// Field 2: slot cards. Each is read into a new MapSlotCardData.
						if (a_mapSlotData == null)
						{
							MapSlotData mapSlotData = new MapSlotData();
							ProtoReader.NoteObject(mapSlotData, a_reader);
							a_mapSlotData = mapSlotData;
						}
						List<MapSlotCardData> list = a_mapSlotData.MapSlotCardData;
						List<MapSlotCardData> existingList = list;
						if (list == null)
						{
							list = new List<MapSlotCardData>();
						}
						int fieldNumber = a_reader.FieldNumber;
						do
						{
							SubItemToken token = ProtoReader.StartSubItem(a_reader);
							MapSlotCardData mapSlotCardData = DomainModelSerializer.ReadMapSlotCardData(null, a_reader);
							ProtoReader.EndSubItem(token, a_reader);
							list.Add(mapSlotCardData);
						}
						while (a_reader.TryReadFieldHeader(fieldNumber));
						List<MapSlotCardData> newList = ((list == existingList) ? null : list);
						if (newList != null)
						{
							a_mapSlotData.MapSlotCardData = newList;
						}
					}
				}
				else
				{
					// Field 1: Index.
					if (a_mapSlotData == null)
					{
						MapSlotData mapSlotData = new MapSlotData();
						ProtoReader.NoteObject(mapSlotData, a_reader);
						a_mapSlotData = mapSlotData;
					}
					a_mapSlotData.Index = a_reader.ReadInt32();
				}
			}
			if (a_mapSlotData == null)
			{
				MapSlotData mapSlotData = new MapSlotData();
				ProtoReader.NoteObject(mapSlotData, a_reader);
				a_mapSlotData = mapSlotData;
			}
			return a_mapSlotData;
		}
		
		/// <summary>
		/// Writes a CardData: two optional id strings, four booleans, an int difficulty and an
		/// optional parent token id, under fields 1 to 8. This layout is shared by every card list
		/// in decks, profiles, shops and map slots.
		/// </summary>
		private static void WriteCardData(CardData a_cardData, ProtoWriter a_writer)
		{
			if (a_cardData.GetType() != typeof(CardData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(CardData), a_cardData.GetType());
			}
			// Id is omitted when null. On reading, a missing field 1 leaves the target's Id as it
			// was.
			string id = a_cardData.Id;
			if (id != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				ProtoWriter.WriteString(id, a_writer);
			}
			string instanceId = a_cardData.InstanceId;
			if (instanceId != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, a_writer);
				ProtoWriter.WriteString(instanceId, a_writer);
			}
			// The four booleans go out every time as varints of 0 or 1, at two bytes each
			// including the header. A card always spends at least 8 bytes on them.
			bool pinned = a_cardData.Pinned;
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, a_writer);
			ProtoWriter.WriteBoolean(pinned, a_writer);
			// Difficulty sits between Pinned and Seen in field order, as field 4.
			int difficulty = a_cardData.Difficulty;
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(difficulty, a_writer);
			bool seen = a_cardData.Seen;
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, a_writer);
			ProtoWriter.WriteBoolean(seen, a_writer);
			bool ignoreTokenDifficulty = a_cardData.IgnoreTokenDifficulty;
			ProtoWriter.WriteFieldHeader(6, WireType.Variant, a_writer);
			ProtoWriter.WriteBoolean(ignoreTokenDifficulty, a_writer);
			bool dealersMark = a_cardData.DealersMark;
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, a_writer);
			ProtoWriter.WriteBoolean(dealersMark, a_writer);
			// ParentTokenId is the last field, 8, and is written only when non-null.
			string parentTokenId = a_cardData.ParentTokenId;
			if (parentTokenId != null)
			{
				ProtoWriter.WriteFieldHeader(8, WireType.String, a_writer);
				ProtoWriter.WriteString(parentTokenId, a_writer);
			}
		}
		
		/// <summary>
		/// Reads a CardData into the given card, or into a new one created on the first field. List
		/// readers always pass null; single-card holders pass their current card so it is merged.
		/// </summary>
		private static CardData ReadCardData(CardData a_cardData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						if (field != 3)
						{
							if (field != 4)
							{
								if (field != 5)
								{
									if (field != 6)
									{
										if (field != 7)
										{
											if (field != 8)
											{
												// Unknown field: skipped.
												if (a_cardData == null)
												{
													CardData cardData = new CardData();
													ProtoReader.NoteObject(cardData, a_reader);
													a_cardData = cardData;
												}
												a_reader.SkipField();
											}
											else
											{
												// Field 8: ParentTokenId.
												if (a_cardData == null)
												{
													CardData cardData = new CardData();
													ProtoReader.NoteObject(cardData, a_reader);
													a_cardData = cardData;
												}
												string parentTokenId = a_reader.ReadString();
												if (parentTokenId != null)
												{
													a_cardData.ParentTokenId = parentTokenId;
												}
											}
										}
										else
										{
											// Field 7: DealersMark.
											if (a_cardData == null)
											{
												CardData cardData = new CardData();
												ProtoReader.NoteObject(cardData, a_reader);
												a_cardData = cardData;
											}
											a_cardData.DealersMark = a_reader.ReadBoolean();
										}
									}
									else
									{
										// Field 6: IgnoreTokenDifficulty.
										if (a_cardData == null)
										{
											CardData cardData = new CardData();
											ProtoReader.NoteObject(cardData, a_reader);
											a_cardData = cardData;
										}
										a_cardData.IgnoreTokenDifficulty = a_reader.ReadBoolean();
									}
								}
								else
								{
									// Field 5: Seen.
									if (a_cardData == null)
									{
										CardData cardData = new CardData();
										ProtoReader.NoteObject(cardData, a_reader);
										a_cardData = cardData;
									}
									a_cardData.Seen = a_reader.ReadBoolean();
								}
							}
							else
							{
								// Field 4: Difficulty.
								if (a_cardData == null)
								{
									CardData cardData = new CardData();
									ProtoReader.NoteObject(cardData, a_reader);
									a_cardData = cardData;
								}
								a_cardData.Difficulty = a_reader.ReadInt32();
							}
						}
						else
						{
							// Field 3: Pinned.
							if (a_cardData == null)
							{
								CardData cardData = new CardData();
								ProtoReader.NoteObject(cardData, a_reader);
								a_cardData = cardData;
							}
							a_cardData.Pinned = a_reader.ReadBoolean();
						}
					}
					else
					{
						// Field 2: InstanceId. A non-null string replaces it.
						if (a_cardData == null)
						{
							CardData cardData = new CardData();
							ProtoReader.NoteObject(cardData, a_reader);
							a_cardData = cardData;
						}
						string instanceId = a_reader.ReadString();
						if (instanceId != null)
						{
							a_cardData.InstanceId = instanceId;
						}
					}
				}
				else
				{
					// Field 1: Id.
					if (a_cardData == null)
					{
						CardData cardData = new CardData();
						ProtoReader.NoteObject(cardData, a_reader);
						a_cardData = cardData;
					}
					string id = a_reader.ReadString();
					if (id != null)
					{
						a_cardData.Id = id;
					}
				}
			}
			// A card record with no fields, for example one written with null ids, still comes
			// back as a new CardData.
			if (a_cardData == null)
			{
				CardData cardData = new CardData();
				ProtoReader.NoteObject(cardData, a_reader);
				a_cardData = cardData;
			}
			return a_cardData;
		}
		
		/// <summary>
		/// Writes a CardSetData's card list as repeated nested CardData records under field 1.
		/// Nothing is written when the list is null or empty.
		/// </summary>
		private static void WriteCardSetData(CardSetData a_cardSetData, ProtoWriter a_writer)
		{
			if (a_cardSetData.GetType() != typeof(CardSetData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(CardSetData), a_cardSetData.GetType());
			}
			List<CardData> cardData = a_cardSetData.CardData;
			if (cardData != null)
			{
				using (List<CardData>.Enumerator enumerator = cardData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData card = enumerator.Current;
						ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(card, a_writer);
						DomainModelSerializer.WriteCardData(card, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads a CardSetData. Field 1 records append new cards, and anything else is skipped.
		/// </summary>
		private static CardSetData ReadCardSetData(CardSetData a_cardSetData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					// Unknown field: skipped.
					if (a_cardSetData == null)
					{
						CardSetData cardSetData = new CardSetData();
						ProtoReader.NoteObject(cardSetData, a_reader);
						a_cardSetData = cardSetData;
					}
					a_reader.SkipField();
				}
				else
				{
					// Field 1: cards. Because ReadProfileData passes its existing CardSetData,
					// cards loaded here are added after any already in that set.
					if (a_cardSetData == null)
					{
						CardSetData cardSetData = new CardSetData();
						ProtoReader.NoteObject(cardSetData, a_reader);
						a_cardSetData = cardSetData;
					}
					List<CardData> list = a_cardSetData.CardData;
					List<CardData> existingList = list;
					if (list == null)
					{
						list = new List<CardData>();
					}
					int fieldNumber = a_reader.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(a_reader);
						CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
						ProtoReader.EndSubItem(token, a_reader);
						list.Add(cardData);
					}
					while (a_reader.TryReadFieldHeader(fieldNumber));
					List<CardData> newList = ((list == existingList) ? null : list);
					if (newList != null)
					{
						a_cardSetData.CardData = newList;
					}
				}
			}
			// An empty card-set record with a null target gives a new CardSetData.
			if (a_cardSetData == null)
			{
				CardSetData cardSetData = new CardSetData();
				ProtoReader.NoteObject(cardSetData, a_reader);
				a_cardSetData = cardSetData;
			}
			return a_cardSetData;
		}
		
		/// <summary>
		/// Writes a ProfileData, the outermost record here. It holds a CardSetData, four card
		/// lists, level and attempt counters, version and build numbers, two timestamps, string
		/// tokens, voice-clip map entries and a nested SaveData. Field 5 is never written; the
		/// numbers jump from 4 to 6.
		/// </summary>
		private static void WriteProfileData(ProfileData a_profileData, ProtoWriter a_writer)
		{
			if (a_profileData.GetType() != typeof(ProfileData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(ProfileData), a_profileData.GetType());
			}
			// The card set is a single nested record under field 1, omitted when null.
			CardSetData cardSetData = a_profileData.CardSetData;
			if (cardSetData != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				SubItemToken token = ProtoWriter.StartSubItem(cardSetData, a_writer);
				DomainModelSerializer.WriteCardSetData(cardSetData, a_writer);
				ProtoWriter.EndSubItem(token, a_writer);
			}
			List<CardData> encounterDeckCardData = a_profileData.EncounterDeckCardData;
			if (encounterDeckCardData != null)
			{
				using (List<CardData>.Enumerator enumerator = encounterDeckCardData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(2, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			List<CardData> equipmentDeckData = a_profileData.EquipmentDeckData;
			if (equipmentDeckData != null)
			{
				using (List<CardData>.Enumerator enumerator = equipmentDeckData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(3, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			List<CardData> courtCardData = a_profileData.CourtCardData;
			if (courtCardData != null)
			{
				using (List<CardData>.Enumerator enumerator = courtCardData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(4, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// UpgradeCardData goes out as field 6. ReadProfileData has no branch for 5 either, so
			// a field 5 in the input would be skipped.
			List<CardData> upgradeCardData = a_profileData.UpgradeCardData;
			if (upgradeCardData != null)
			{
				using (List<CardData>.Enumerator enumerator = upgradeCardData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardData cardData = enumerator.Current;
						ProtoWriter.WriteFieldHeader(6, WireType.String, a_writer);
						SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
						DomainModelSerializer.WriteCardData(cardData, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// Level is written even when zero.
			int level = a_profileData.Level;
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(level, a_writer);
			// The version and build counters are written only when nonzero. On reading, an absent
			// field leaves the target's value, so zero survives a round trip only onto an instance
			// whose value is already zero.
			int creationDataVersion = a_profileData.CreationDataVersion;
			if (creationDataVersion != 0)
			{
				ProtoWriter.WriteFieldHeader(8, WireType.Variant, a_writer);
				ProtoWriter.WriteInt32(creationDataVersion, a_writer);
			}
			// The timestamp is always written, through BclHelpers, as a nested length-delimited
			// record under field 9. BclHelpers.ReadDateTime reads it back.
			DateTime creationDateUTC = a_profileData.CreationDateUTC;
			ProtoWriter.WriteFieldHeader(9, WireType.String, a_writer);
			BclHelpers.WriteDateTime(creationDateUTC, a_writer);
			// CreationSVNBuild follows the same nonzero-only rule, as field 10.
			int creationSVNBuild = a_profileData.CreationSVNBuild;
			if (creationSVNBuild != 0)
			{
				ProtoWriter.WriteFieldHeader(10, WireType.Variant, a_writer);
				ProtoWriter.WriteInt32(creationSVNBuild, a_writer);
			}
			// LastSaveDataVersion follows the same rule, as field 11.
			int lastSaveDataVersion = a_profileData.LastSaveDataVersion;
			if (lastSaveDataVersion != 0)
			{
				ProtoWriter.WriteFieldHeader(11, WireType.Variant, a_writer);
				ProtoWriter.WriteInt32(lastSaveDataVersion, a_writer);
			}
			// LastSaveDateUTC is always written, as field 12, like the creation date.
			DateTime lastSaveDateUTC = a_profileData.LastSaveDateUTC;
			ProtoWriter.WriteFieldHeader(12, WireType.String, a_writer);
			BclHelpers.WriteDateTime(lastSaveDateUTC, a_writer);
			// LastSaveSVNBuild follows the nonzero-only rule, as field 13.
			int lastSaveSVNBuild = a_profileData.LastSaveSVNBuild;
			if (lastSaveSVNBuild != 0)
			{
				ProtoWriter.WriteFieldHeader(13, WireType.Variant, a_writer);
				ProtoWriter.WriteInt32(lastSaveSVNBuild, a_writer);
			}
			// Tokens are plain repeated strings under field 14, with no nested record around each
			// one.
			List<string> tokens = a_profileData.Tokens;
			if (tokens != null)
			{
				using (List<string>.Enumerator enumerator = tokens.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						string profileToken = enumerator.Current;
						ProtoWriter.WriteFieldHeader(14, WireType.String, a_writer);
						ProtoWriter.WriteString(profileToken, a_writer);
					}
				}
			}
			// Each dictionary entry becomes a field-15 record holding the key as field 1 and the
			// value as field 2, which is protobuf's usual map layout. Records follow the
			// Dictionary's enumeration order.
			Dictionary<string, VoiceClipData> voiceClipData = a_profileData.VoiceClipData;
			if (voiceClipData != null)
			{
				using (Dictionary<string, VoiceClipData>.Enumerator enumerator = voiceClipData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, VoiceClipData> item = enumerator.Current;
						ProtoWriter.WriteFieldHeader(15, WireType.String, a_writer);
						// The entry is a KeyValuePair struct, so null is passed as the instance
						// when opening its sub-item.
						SubItemToken token = ProtoWriter.StartSubItem(null, a_writer);
						DomainModelSerializer.WriteVoiceClipEntry(item, a_writer);
						ProtoWriter.EndSubItem(token, a_writer);
					}
				}
			}
			// LevelAttempts is always written, even when zero.
			int levelAttempts = a_profileData.LevelAttempts;
			ProtoWriter.WriteFieldHeader(16, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(levelAttempts, a_writer);
			// The nested SaveData, field 17, is written last and only when present. It carries the
			// deck, dungeon, map and player records.
			SaveData saveData = a_profileData.SaveData;
			if (saveData != null)
			{
				ProtoWriter.WriteFieldHeader(17, WireType.String, a_writer);
				SubItemToken token = ProtoWriter.StartSubItem(saveData, a_writer);
				DomainModelSerializer.WriteSaveData(saveData, a_writer);
				ProtoWriter.EndSubItem(token, a_writer);
			}
		}
		
		/// <summary>
		/// Reads a ProfileData by field number. Lists, tokens and map entries append to what the
		/// target holds. Nested CardSetData and SaveData merge into the instances already present.
		/// Scalars and dates overwrite.
		/// </summary>
		private static ProfileData ReadProfileData(ProfileData a_profileData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						if (field != 3)
						{
							if (field != 4)
							{
								// The chain skips from 4 to 6 with no test for 5, so a field 5
								// falls through every check to SkipField.
								if (field != 6)
								{
									if (field != 7)
									{
										if (field != 8)
										{
											if (field != 9)
											{
												if (field != 10)
												{
													if (field != 11)
													{
														if (field != 12)
														{
															if (field != 13)
															{
																if (field != 14)
																{
																	if (field != 15)
																	{
																		if (field != 16)
																		{
																			if (field != 17)
																			{
																				// Unknown field, including 5: skipped.
																				if (a_profileData == null)
																				{
																					ProfileData profileData = new ProfileData();
																					ProtoReader.NoteObject(profileData, a_reader);
																					a_profileData = profileData;
																				}
																				a_reader.SkipField();
																			}
																			else
																			{
																				// Field 17: SaveData, merged into the save already
																				// on the profile. When one exists, its decks gain
																				// cards rather than being replaced.
																				if (a_profileData == null)
																				{
																					ProfileData profileData = new ProfileData();
																					ProtoReader.NoteObject(profileData, a_reader);
																					a_profileData = profileData;
																				}
																				SaveData saveData = a_profileData.SaveData;
																				SubItemToken token = ProtoReader.StartSubItem(a_reader);
																				SaveData loadedSaveData = DomainModelSerializer.ReadSaveData(saveData, a_reader);
																				ProtoReader.EndSubItem(token, a_reader);
																				if (loadedSaveData != null)
																				{
																					a_profileData.SaveData = loadedSaveData;
																				}
																			}
																		}
																		else
																		{
																			// Field 16: LevelAttempts.
																			if (a_profileData == null)
																			{
																				ProfileData profileData = new ProfileData();
																				ProtoReader.NoteObject(profileData, a_reader);
																				a_profileData = profileData;
																			}
																			a_profileData.LevelAttempts = a_reader.ReadInt32();
																		}
																	}
																	else
																	{
																		// Field 15: voice-clip map entries, added to the
																		// existing dictionary or to a new one that is stored
																		// afterwards.
																		if (a_profileData == null)
																		{
																			ProfileData profileData = new ProfileData();
																			ProtoReader.NoteObject(profileData, a_reader);
																			a_profileData = profileData;
																		}
																		Dictionary<string, VoiceClipData> dictionary = a_profileData.VoiceClipData;
																		Dictionary<string, VoiceClipData> existingDictionary = dictionary;
																		if (dictionary == null)
																		{
																			dictionary = new Dictionary<string, VoiceClipData>();
																		}
																		// Consecutive field-15 records are drained by this
																		// loop. A later run after other fields re-enters the
																		// branch and adds to the same dictionary.
																		int fieldNumber = a_reader.FieldNumber;
																		do
																		{
																			// Entries go through ICollection.Add on the
																			// Dictionary, which throws ArgumentException on a
																			// repeated key and ArgumentNullException on a null
																			// key. This makes an entry missing field 1 fail
																			// here, as does a key already present in a merged
																			// dictionary.
																			// Each entry starts from an empty pair, so a missing
																			// value field leaves the value null.
																			KeyValuePair<string, VoiceClipData> keyValuePair = default(KeyValuePair<string, VoiceClipData>);
																			SubItemToken token = ProtoReader.StartSubItem(a_reader);
																			// The entry is fully read before Add runs, so the
																			// dictionary never receives a pair built from a
																			// partial record.
																			KeyValuePair<string, VoiceClipData> entry = DomainModelSerializer.ReadVoiceClipEntry(keyValuePair, a_reader);
																			ProtoReader.EndSubItem(token, a_reader);
																			((ICollection<KeyValuePair<string, VoiceClipData>>)dictionary).Add(entry);
																		}
																		while (a_reader.TryReadFieldHeader(fieldNumber));
																		// As with the lists, only a dictionary created here
																		// is assigned back.
																		Dictionary<string, VoiceClipData> newDictionary = ((dictionary == existingDictionary) ? null : dictionary);
																		if (newDictionary != null)
																		{
																			a_profileData.VoiceClipData = newDictionary;
																		}
																	}
																}
																else
																{
																	// Field 14: tokens, read as plain strings and
																	// appended.
																	if (a_profileData == null)
																	{
																		ProfileData profileData = new ProfileData();
																		ProtoReader.NoteObject(profileData, a_reader);
																		a_profileData = profileData;
																	}
																	List<string> list = a_profileData.Tokens;
																	List<string> existingList = list;
																	if (list == null)
																	{
																		list = new List<string>();
																	}
																	int fieldNumber = a_reader.FieldNumber;
																	do
																	{
																		list.Add(a_reader.ReadString());
																	}
																	while (a_reader.TryReadFieldHeader(fieldNumber));
																	List<string> newList = ((list == existingList) ? null : list);
																	if (newList != null)
																	{
																		a_profileData.Tokens = newList;
																	}
																}
															}
															else
															{
																// Field 13: LastSaveSVNBuild.
																if (a_profileData == null)
																{
																	ProfileData profileData = new ProfileData();
																	ProtoReader.NoteObject(profileData, a_reader);
																	a_profileData = profileData;
																}
																a_profileData.LastSaveSVNBuild = a_reader.ReadInt32();
															}
														}
														else
														{
															// Field 12: LastSaveDateUTC, decoded from its nested
															// BclHelpers record.
															if (a_profileData == null)
															{
																ProfileData profileData = new ProfileData();
																ProtoReader.NoteObject(profileData, a_reader);
																a_profileData = profileData;
															}
															a_profileData.LastSaveDateUTC = BclHelpers.ReadDateTime(a_reader);
														}
													}
													else
													{
														// Field 11: LastSaveDataVersion.
														if (a_profileData == null)
														{
															ProfileData profileData = new ProfileData();
															ProtoReader.NoteObject(profileData, a_reader);
															a_profileData = profileData;
														}
														a_profileData.LastSaveDataVersion = a_reader.ReadInt32();
													}
												}
												else
												{
													// Field 10: CreationSVNBuild.
													if (a_profileData == null)
													{
														ProfileData profileData = new ProfileData();
														ProtoReader.NoteObject(profileData, a_reader);
														a_profileData = profileData;
													}
													a_profileData.CreationSVNBuild = a_reader.ReadInt32();
												}
											}
											else
											{
												// Field 9: CreationDateUTC.
												if (a_profileData == null)
												{
													ProfileData profileData = new ProfileData();
													ProtoReader.NoteObject(profileData, a_reader);
													a_profileData = profileData;
												}
												a_profileData.CreationDateUTC = BclHelpers.ReadDateTime(a_reader);
											}
										}
										else
										{
											// Field 8: CreationDataVersion.
											if (a_profileData == null)
											{
												ProfileData profileData = new ProfileData();
												ProtoReader.NoteObject(profileData, a_reader);
												a_profileData = profileData;
											}
											a_profileData.CreationDataVersion = a_reader.ReadInt32();
										}
									}
									else
									{
										// Field 7: Level.
										if (a_profileData == null)
										{
											ProfileData profileData = new ProfileData();
											ProtoReader.NoteObject(profileData, a_reader);
											a_profileData = profileData;
										}
										a_profileData.Level = a_reader.ReadInt32();
									}
								}
								else
								{
									// Field 6: upgrade cards, appended as new CardData instances.
									if (a_profileData == null)
									{
										ProfileData profileData = new ProfileData();
										ProtoReader.NoteObject(profileData, a_reader);
										a_profileData = profileData;
									}
									List<CardData> list = a_profileData.UpgradeCardData;
									List<CardData> existingList = list;
									if (list == null)
									{
										list = new List<CardData>();
									}
									int fieldNumber = a_reader.FieldNumber;
									do
									{
										SubItemToken token = ProtoReader.StartSubItem(a_reader);
										CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
										ProtoReader.EndSubItem(token, a_reader);
										list.Add(cardData);
									}
									while (a_reader.TryReadFieldHeader(fieldNumber));
									List<CardData> newList = ((list == existingList) ? null : list);
									if (newList != null)
									{
										a_profileData.UpgradeCardData = newList;
									}
								}
							}
							else
							{
								// Field 4: court cards.
								if (a_profileData == null)
								{
									ProfileData profileData = new ProfileData();
									ProtoReader.NoteObject(profileData, a_reader);
									a_profileData = profileData;
								}
								List<CardData> list = a_profileData.CourtCardData;
								List<CardData> existingList = list;
								if (list == null)
								{
									list = new List<CardData>();
								}
								int fieldNumber = a_reader.FieldNumber;
								do
								{
									SubItemToken token = ProtoReader.StartSubItem(a_reader);
									CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
									ProtoReader.EndSubItem(token, a_reader);
									list.Add(cardData);
								}
								while (a_reader.TryReadFieldHeader(fieldNumber));
								List<CardData> newList = ((list == existingList) ? null : list);
								if (newList != null)
								{
									a_profileData.CourtCardData = newList;
								}
							}
						}
						else
						{
							// Field 3: equipment deck cards.
							if (a_profileData == null)
							{
								ProfileData profileData = new ProfileData();
								ProtoReader.NoteObject(profileData, a_reader);
								a_profileData = profileData;
							}
							List<CardData> list = a_profileData.EquipmentDeckData;
							List<CardData> existingList = list;
							if (list == null)
							{
								list = new List<CardData>();
							}
							int fieldNumber = a_reader.FieldNumber;
							do
							{
								SubItemToken token = ProtoReader.StartSubItem(a_reader);
								CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
								ProtoReader.EndSubItem(token, a_reader);
								list.Add(cardData);
							}
							while (a_reader.TryReadFieldHeader(fieldNumber));
							List<CardData> newList = ((list == existingList) ? null : list);
							if (newList != null)
							{
								a_profileData.EquipmentDeckData = newList;
							}
						}
					}
					else
					{
						// Field 2: encounter deck cards.
						if (a_profileData == null)
						{
							ProfileData profileData = new ProfileData();
							ProtoReader.NoteObject(profileData, a_reader);
							a_profileData = profileData;
						}
						List<CardData> list = a_profileData.EncounterDeckCardData;
						List<CardData> existingList = list;
						if (list == null)
						{
							list = new List<CardData>();
						}
						int fieldNumber = a_reader.FieldNumber;
						do
						{
							SubItemToken token = ProtoReader.StartSubItem(a_reader);
							CardData cardData = DomainModelSerializer.ReadCardData(null, a_reader);
							ProtoReader.EndSubItem(token, a_reader);
							list.Add(cardData);
						}
						while (a_reader.TryReadFieldHeader(fieldNumber));
						List<CardData> newList = ((list == existingList) ? null : list);
						if (newList != null)
						{
							a_profileData.EncounterDeckCardData = newList;
						}
					}
				}
				else
				{
					// Field 1: the card set, merged into the existing CardSetData when there is
					// one.
					if (a_profileData == null)
					{
						ProfileData profileData = new ProfileData();
						ProtoReader.NoteObject(profileData, a_reader);
						a_profileData = profileData;
					}
					CardSetData cardSetData = a_profileData.CardSetData;
					SubItemToken token = ProtoReader.StartSubItem(a_reader);
					CardSetData loadedCardSetData = DomainModelSerializer.ReadCardSetData(cardSetData, a_reader);
					ProtoReader.EndSubItem(token, a_reader);
					if (loadedCardSetData != null)
					{
						a_profileData.CardSetData = loadedCardSetData;
					}
				}
			}
			// A profile record with no fields still yields a new ProfileData.
			if (a_profileData == null)
			{
				ProfileData profileData = new ProfileData();
				ProtoReader.NoteObject(profileData, a_reader);
				a_profileData = profileData;
			}
			return a_profileData;
		}
		
		/// <summary>
		/// Writes an EncounterHistoryData: Id as field 1 (omitted when null) and Count as field 2
		/// (always written).
		/// </summary>
		private static void WriteEncounterHistoryData(EncounterHistoryData a_encounterHistoryData, ProtoWriter a_writer)
		{
			if (a_encounterHistoryData.GetType() != typeof(EncounterHistoryData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(EncounterHistoryData), a_encounterHistoryData.GetType());
			}
			string id = a_encounterHistoryData.Id;
			if (id != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				ProtoWriter.WriteString(id, a_writer);
			}
			// Count is written even when zero, so it always overwrites on reading.
			int count = a_encounterHistoryData.Count;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(count, a_writer);
		}
		
		/// <summary>
		/// Reads an EncounterHistoryData. Field 1 sets Id, field 2 sets Count, and others are
		/// skipped.
		/// </summary>
		private static EncounterHistoryData ReadEncounterHistoryData(EncounterHistoryData a_encounterHistoryData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						// Unknown field: skipped.
						if (a_encounterHistoryData == null)
						{
							EncounterHistoryData encounterHistoryData = new EncounterHistoryData();
							ProtoReader.NoteObject(encounterHistoryData, a_reader);
							a_encounterHistoryData = encounterHistoryData;
						}
						a_reader.SkipField();
					}
					else
					{
						// Field 2: Count.
						if (a_encounterHistoryData == null)
						{
							EncounterHistoryData encounterHistoryData = new EncounterHistoryData();
							ProtoReader.NoteObject(encounterHistoryData, a_reader);
							a_encounterHistoryData = encounterHistoryData;
						}
						a_encounterHistoryData.Count = a_reader.ReadInt32();
					}
				}
				else
				{
					// Field 1: Id, replaced only by a non-null string.
					if (a_encounterHistoryData == null)
					{
						EncounterHistoryData encounterHistoryData = new EncounterHistoryData();
						ProtoReader.NoteObject(encounterHistoryData, a_reader);
						a_encounterHistoryData = encounterHistoryData;
					}
					string id = a_reader.ReadString();
					if (id != null)
					{
						a_encounterHistoryData.Id = id;
					}
				}
			}
			if (a_encounterHistoryData == null)
			{
				EncounterHistoryData encounterHistoryData = new EncounterHistoryData();
				ProtoReader.NoteObject(encounterHistoryData, a_reader);
				a_encounterHistoryData = encounterHistoryData;
			}
			return a_encounterHistoryData;
		}
		
		/// <summary>
		/// Writes a SuitData: its card as a nested CardData (field 1, omitted when null) and
		/// CreatureType as an int varint (field 2, always written).
		/// </summary>
		private static void WriteSuitData(SuitData a_suitData, ProtoWriter a_writer)
		{
			if (a_suitData.GetType() != typeof(SuitData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(SuitData), a_suitData.GetType());
			}
			CardData cardData = a_suitData.CardData;
			if (cardData != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				SubItemToken token = ProtoWriter.StartSubItem(cardData, a_writer);
				DomainModelSerializer.WriteCardData(cardData, a_writer);
				ProtoWriter.EndSubItem(token, a_writer);
			}
			// CreatureType is stored as a plain int; no value check is made on either side.
			int creatureType = a_suitData.CreatureType;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, a_writer);
			ProtoWriter.WriteInt32(creatureType, a_writer);
		}
		
		/// <summary>
		/// Reads a SuitData. Its card merges into the one already present, CreatureType overwrites,
		/// and other fields are skipped.
		/// </summary>
		private static SuitData ReadSuitData(SuitData a_suitData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						// Unknown field: skipped.
						if (a_suitData == null)
						{
							SuitData suitData = new SuitData();
							ProtoReader.NoteObject(suitData, a_reader);
							a_suitData = suitData;
						}
						a_reader.SkipField();
					}
					else
					{
						// Field 2: CreatureType.
						if (a_suitData == null)
						{
							SuitData suitData = new SuitData();
							ProtoReader.NoteObject(suitData, a_reader);
							a_suitData = suitData;
						}
						a_suitData.CreatureType = a_reader.ReadInt32();
					}
				}
				else
				{
					// Field 1: the suit's card. The existing CardData is passed in, so fields
					// missing from the stream keep its current values.
					if (a_suitData == null)
					{
						SuitData suitData = new SuitData();
						ProtoReader.NoteObject(suitData, a_reader);
						a_suitData = suitData;
					}
					CardData cardData = a_suitData.CardData;
					SubItemToken token = ProtoReader.StartSubItem(a_reader);
					CardData loadedCardData = DomainModelSerializer.ReadCardData(cardData, a_reader);
					ProtoReader.EndSubItem(token, a_reader);
					if (loadedCardData != null)
					{
						a_suitData.CardData = loadedCardData;
					}
				}
			}
			if (a_suitData == null)
			{
				SuitData suitData = new SuitData();
				ProtoReader.NoteObject(suitData, a_reader);
				a_suitData = suitData;
			}
			return a_suitData;
		}
		
		/// <summary>
		/// Writes a SaveData as up to four nested records: deck (1), dungeon (2), map (3) and
		/// player (4). Each is omitted when its reference is null.
		/// </summary>
		private static void WriteSaveData(SaveData a_saveData, ProtoWriter a_writer)
		{
			if (a_saveData.GetType() != typeof(SaveData))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(SaveData), a_saveData.GetType());
			}
			// A null DeckData writes nothing under field 1. On reading, the target's DeckData is
			// then left as it was.
			DeckData deckData = a_saveData.DeckData;
			if (deckData != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				SubItemToken token = ProtoWriter.StartSubItem(deckData, a_writer);
				DomainModelSerializer.WriteDeckData(deckData, a_writer);
				ProtoWriter.EndSubItem(token, a_writer);
			}
			// The dungeon record nests its own level, history and shop lists.
			DungeonData dungeonData = a_saveData.DungeonData;
			if (dungeonData != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, a_writer);
				SubItemToken token = ProtoWriter.StartSubItem(dungeonData, a_writer);
				DomainModelSerializer.WriteDungeonData(dungeonData, a_writer);
				ProtoWriter.EndSubItem(token, a_writer);
			}
			// The map record nests slots, which nest slot cards, which nest cards.
			MapData mapData = a_saveData.MapData;
			if (mapData != null)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.String, a_writer);
				SubItemToken token = ProtoWriter.StartSubItem(mapData, a_writer);
				DomainModelSerializer.WriteMapData(mapData, a_writer);
				ProtoWriter.EndSubItem(token, a_writer);
			}
			// The player record is last, as field 4.
			PlayerData playerData = a_saveData.PlayerData;
			if (playerData != null)
			{
				ProtoWriter.WriteFieldHeader(4, WireType.String, a_writer);
				SubItemToken token = ProtoWriter.StartSubItem(playerData, a_writer);
				DomainModelSerializer.WritePlayerData(playerData, a_writer);
				ProtoWriter.EndSubItem(token, a_writer);
			}
		}
		
		/// <summary>
		/// Reads a SaveData. Each of the four sub-objects is read into the one already on the
		/// SaveData, so a populated save is merged into rather than replaced. Unknown fields are
		/// skipped.
		/// </summary>
		private static SaveData ReadSaveData(SaveData a_saveData, ProtoReader a_reader)
		{
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						if (field != 3)
						{
							if (field != 4)
							{
								// Unknown field: skipped.
								if (a_saveData == null)
								{
									SaveData saveData = new SaveData();
									ProtoReader.NoteObject(saveData, a_reader);
									a_saveData = saveData;
								}
								a_reader.SkipField();
							}
							else
							{
								// Field 4: PlayerData, merged into the existing player. Scalar
								// stats overwrite and tokens append.
								if (a_saveData == null)
								{
									SaveData saveData = new SaveData();
									ProtoReader.NoteObject(saveData, a_reader);
									a_saveData = saveData;
								}
								PlayerData playerData = a_saveData.PlayerData;
								SubItemToken token = ProtoReader.StartSubItem(a_reader);
								PlayerData loadedPlayerData = DomainModelSerializer.ReadPlayerData(playerData, a_reader);
								ProtoReader.EndSubItem(token, a_reader);
								if (loadedPlayerData != null)
								{
									a_saveData.PlayerData = loadedPlayerData;
								}
							}
						}
						else
						{
							// Field 3: MapData, merged into the existing map. Slots append after
							// those already there.
							if (a_saveData == null)
							{
								SaveData saveData = new SaveData();
								ProtoReader.NoteObject(saveData, a_reader);
								a_saveData = saveData;
							}
							MapData mapData = a_saveData.MapData;
							SubItemToken token = ProtoReader.StartSubItem(a_reader);
							MapData loadedMapData = DomainModelSerializer.ReadMapData(mapData, a_reader);
							ProtoReader.EndSubItem(token, a_reader);
							if (loadedMapData != null)
							{
								a_saveData.MapData = loadedMapData;
							}
						}
					}
					else
					{
						// Field 2: DungeonData, merged into the existing dungeon.
						if (a_saveData == null)
						{
							SaveData saveData = new SaveData();
							ProtoReader.NoteObject(saveData, a_reader);
							a_saveData = saveData;
						}
						DungeonData dungeonData = a_saveData.DungeonData;
						SubItemToken token = ProtoReader.StartSubItem(a_reader);
						DungeonData loadedDungeonData = DomainModelSerializer.ReadDungeonData(dungeonData, a_reader);
						ProtoReader.EndSubItem(token, a_reader);
						if (loadedDungeonData != null)
						{
							a_saveData.DungeonData = loadedDungeonData;
						}
					}
				}
				else
				{
					// Field 1: DeckData, merged into the existing deck. Every card list gains the
					// stream's cards after its own.
					if (a_saveData == null)
					{
						SaveData saveData = new SaveData();
						ProtoReader.NoteObject(saveData, a_reader);
						a_saveData = saveData;
					}
					DeckData deckData = a_saveData.DeckData;
					SubItemToken token = ProtoReader.StartSubItem(a_reader);
					DeckData loadedDeckData = DomainModelSerializer.ReadDeckData(deckData, a_reader);
					ProtoReader.EndSubItem(token, a_reader);
					if (loadedDeckData != null)
					{
						a_saveData.DeckData = loadedDeckData;
					}
				}
			}
			// An empty save record with a null target produces a new SaveData.
			if (a_saveData == null)
			{
				SaveData saveData = new SaveData();
				ProtoReader.NoteObject(saveData, a_reader);
				a_saveData = saveData;
			}
			return a_saveData;
		}
		
		/// <summary>
		/// Writes one dictionary entry as a two-field record: the key string as field 1 and the
		/// VoiceClipData as a nested record under field 2. Either field is left out when it is
		/// null.
		/// </summary>
		private static void WriteVoiceClipEntry(KeyValuePair<string, VoiceClipData> a_entry, ProtoWriter a_writer)
		{
			string key = a_entry.Key;
			if (key != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, a_writer);
				ProtoWriter.WriteString(key, a_writer);
			}
			// The value is nested one level deeper than the key, so a clip costs its own length
			// prefix inside the entry's prefix.
			VoiceClipData value = a_entry.Value;
			if (value != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, a_writer);
				SubItemToken token = ProtoWriter.StartSubItem(value, a_writer);
				DomainModelSerializer.WriteVoiceClipData(value, a_writer);
				ProtoWriter.EndSubItem(token, a_writer);
			}
		}
		
		/// <summary>
		/// Starts from the key and value of a_entry, so fields present in the stream override them and
		/// missing ones keep them. A repeated field 1 keeps the last key; a repeated field 2 merges
		/// into the same VoiceClipData.
		/// </summary>
		private static KeyValuePair<string, VoiceClipData> ReadVoiceClipEntry(KeyValuePair<string, VoiceClipData> a_entry, ProtoReader a_reader)
		{
			string key = a_entry.Key;
			VoiceClipData value = a_entry.Value;
			int field;
			while ((field = a_reader.ReadFieldHeader()) > 0)
			{
				if (field != 1)
				{
					if (field != 2)
					{
						// Fields other than 1 and 2 are skipped. No instance creation or
						// NoteObject call appears here, because the pair is a value type.
						a_reader.SkipField();
					}
					else
					{
						SubItemToken token = ProtoReader.StartSubItem(a_reader);
						// ReadVoiceClipData returns a non-null clip, creating one when value was
						// null. An entry with a field 2 therefore always ends up with a value.
						VoiceClipData voiceClipData = DomainModelSerializer.ReadVoiceClipData(value, a_reader);
						ProtoReader.EndSubItem(token, a_reader);
						if (voiceClipData != null)
						{
							value = voiceClipData;
						}
					}
				}
				else
				{
					// A null string from the reader leaves the previous key in place.
					string newKey = a_reader.ReadString();
					if (newKey != null)
					{
						key = newKey;
					}
				}
			}
			// A new pair is built because a KeyValuePair cannot be changed after construction.
			// Assigning it to the parameter only changes the local copy; the caller receives the
			// result through the return value.
			a_entry = new KeyValuePair<string, VoiceClipData>(key, value);
			return a_entry;
		}
		
		/// <summary>
		/// Returns the type's position in knownTypes, which is the key Serialize and Deserialize
		/// switch on. The match is on the exact Type, so a derived or unlisted type gets -1.
		/// </summary>
		protected override int GetKeyImpl(Type type)
		{
			return Array.IndexOf<Type>(knownTypes, type);
		}

		/// <summary>
		/// Dispatches a write by key, casting value to the type at that position in knownTypes. A
		/// value of the wrong type for its key throws InvalidCastException at the cast.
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
			// Key 15 unboxes the KeyValuePair that protobuf-net hands over as an object.
			case 15:
				DomainModelSerializer.WriteVoiceClipEntry((KeyValuePair<string, VoiceClipData>)value, dest);
				return;
			// A key outside 0 to 15 writes nothing and raises no error.
			default:
				return;
			}
		}

		/// <summary>
		/// Dispatches a read by key. value is the existing object to merge into, or null to create
		/// a new one, and the result is returned boxed as object.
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
			// Key 15 goes through a helper because a direct cast of a null object to the
			// KeyValuePair struct would throw.
			case 15:
				return DomainModelSerializer.ReadVoiceClipEntryObject(value, source);
			// An unrecognised key returns null instead of throwing.
			default:
				return null;
			}
		}

		/// <summary>
		/// Turns a boxed pair, or null, into a KeyValuePair before reading. Null becomes the
		/// default pair, whose key and value are both null, so the fields read decide the result.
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
		/// Fills knownTypes so that each type's index equals its case label in Serialize and
		/// Deserialize. Inserting a type anywhere but the end would shift every later key and break
		/// both switches unless they were renumbered together.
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
