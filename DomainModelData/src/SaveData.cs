/*
 * Groups the four parts of saved state (decks, dungeon, map, player), each created empty so a new
 * SaveData has no null part.
 */
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class SaveData
	{
		[ProtoMember( 1, IsRequired = true )]
		public DeckData DeckData = new DeckData();
		[ProtoMember( 2, IsRequired = true )]
		public DungeonData DungeonData = new DungeonData();
		[ProtoMember( 3, IsRequired = true )]
		public MapData MapData = new MapData();
		[ProtoMember( 4, IsRequired = true )]
		public PlayerData PlayerData = new PlayerData();
	}
}
