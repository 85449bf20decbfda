/*
 * One map slot: its own Index, the cards placed in it and a list of spice ids, both lists empty by
 * default.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class MapSlotData
	{
		[ProtoMember( 1, IsRequired = true )]
		public int Index;
		[ProtoMember( 2, IsRequired = true )]
		public List<MapSlotCardData> MapSlotCardData = new List<MapSlotCardData>();
		[ProtoMember( 3, IsRequired = true )]
		public List<string> SpiceIds = new List<string>();
	}
}
