/*
 * Protobuf wrapper around a single list of cards, empty by default.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class CardSetData
	{
		[ProtoMember( 1, IsRequired = true )]
		public List<CardData> CardData = new List<CardData>();
	}
}
