/*
 * Pairs a card with a creature type stored as a plain int.
 */
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class SuitData
	{
		[ProtoMember( 1, IsRequired = true )]
		public CardData CardData;
		[ProtoMember( 2, IsRequired = true )]
		public int CreatureType;
	}
}
