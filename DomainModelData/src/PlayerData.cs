/*
 * Saved player stats: health, food and gold, running totals, an encounter counter, and the
 * player's tokens.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class PlayerData
	{
		/// <summary>
		/// Health and MaxHealth are floats while the other stats are ints; this class does not keep
		/// Health within MaxHealth.
		/// </summary>
		[ProtoMember( 1, IsRequired = true )]
		public float MaxHealth;
		[ProtoMember( 2, IsRequired = true )]
		public float Health;
		[ProtoMember( 3, IsRequired = true )]
		public int Food;
		[ProtoMember( 4, IsRequired = true )]
		public int Gold;
		[ProtoMember( 5, IsRequired = true )]
		public int TotalHealing;
		[ProtoMember( 6, IsRequired = true )]
		public int TotalFood;
		[ProtoMember( 7, IsRequired = true )]
		public int TotalGold;
		[ProtoMember( 8, IsRequired = true )]
		public int EncounterCounter;
		[ProtoMember( 9, IsRequired = true )]
		public List<TokenData> TokenData = new List<TokenData>();
	}
}
