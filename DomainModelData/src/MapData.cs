/*
 * Saved map state: its slots, a shop remainder, a move counter, and the current and previous slot
 * indexes.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class MapData
	{
		[ProtoMember( 1, IsRequired = true )]
		public List<MapSlotData> MapSlotData = new List<MapSlotData>();
		[ProtoMember( 2, IsRequired = true )]
		public int ShopRemainder;
		[ProtoMember( 3, IsRequired = true )]
		public int MoveCounter;
		[ProtoMember( 4, IsRequired = true )]
		public int CurrentSlotIndex;
		[ProtoMember( 5, IsRequired = true )]
		public int PreviousSlotIndex;
	}
}
