/*
 * Protobuf record naming, by id, the map layout one dungeon level uses.
 */
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class DungeonLevelData
	{
		[ProtoMember( 1, IsRequired = true )]
		public string MapLayoutId;
	}
}
