/*
 * One card placed in a map slot, with a flag saying whether it is complete.
 */
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class MapSlotCardData
	{
		[ProtoMember( 1, IsRequired = true )]
		public CardData CardData;
		[ProtoMember( 2, IsRequired = true )]
		public bool Complete;
	}
}
