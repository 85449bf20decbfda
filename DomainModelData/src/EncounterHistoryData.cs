/*
 * Pairs an encounter id with a count, saved as protobuf.
 */
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class EncounterHistoryData
	{
		[ProtoMember( 1, IsRequired = true )]
		public string Id;
		[ProtoMember( 2, IsRequired = true )] 
		public int Count;
	}
}
