/*
 * Saved contents of every card pile as protobuf-tagged lists of CardData, each starting empty.
 * Draw decks, the player's equipment and modifier hands, and a reserve deck sit in tags 1 to 10,
 * and discard piles fill tags 11 to 18.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class DeckData
	{
		/// <summary>
		/// Protobuf matches saved fields by these tag numbers, not by field name or order, so
		/// changing a number stops existing saves from loading into the right list.
		/// </summary>
		[ProtoMember( 1, IsRequired = true )]
		public List<CardData> EncounterDeck = new List<CardData>();
		[ProtoMember( 2, IsRequired = true )]
		public List<CardData> MonsterDeck = new List<CardData>();
		[ProtoMember( 3, IsRequired = true )]
		public List<CardData> EquipmentDeck = new List<CardData>();
		[ProtoMember( 4, IsRequired = true )]
		public List<CardData> BlessingDeck = new List<CardData>();
		[ProtoMember( 5, IsRequired = true )]
		public List<CardData> CurseDeck = new List<CardData>();
		[ProtoMember( 6, IsRequired = true )]
		public List<CardData> PlayerEquipmentHand = new List<CardData>();
		[ProtoMember( 7, IsRequired = true )]
		public List<CardData> PlayerModifierHand = new List<CardData>();
		[ProtoMember( 8, IsRequired = true )]
		public List<CardData> SupplyDeck = new List<CardData>();
		[ProtoMember( 9, IsRequired = true )]
		public List<CardData> PainDeck = new List<CardData>();
		[ProtoMember( 10, IsRequired = true )]
		public List<CardData> ReserveDeck = new List<CardData>();
		/// <summary>
		/// One discard list for each of encounter, monster, equipment, blessing, curse, supply and
		/// pain, plus GenericDiscardDeck; the hands and ReserveDeck have no matching discard list.
		/// </summary>
		[ProtoMember( 11, IsRequired = true )]
		public List<CardData> EncounterDiscardDeck = new List<CardData>();
		[ProtoMember( 12, IsRequired = true )]
		public List<CardData> MonsterDiscardDeck = new List<CardData>();
		[ProtoMember( 13, IsRequired = true )]
		public List<CardData> EquipmentDiscardDeck = new List<CardData>();
		[ProtoMember( 14, IsRequired = true )]
		public List<CardData> BlessingDiscardDeck = new List<CardData>();
		[ProtoMember( 15, IsRequired = true )]
		public List<CardData> CurseDiscardDeck = new List<CardData>();
		[ProtoMember( 16, IsRequired = true )]
		public List<CardData> SupplyDiscardDeck = new List<CardData>();
		[ProtoMember( 17, IsRequired = true )]
		public List<CardData> PainDiscardDeck = new List<CardData>();
		[ProtoMember( 18, IsRequired = true )]
		public List<CardData> GenericDiscardDeck = new List<CardData>();
	}
}
