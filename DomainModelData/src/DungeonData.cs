/*
 * Dungeon progress: the level list with an index into it, per-encounter counts, and the shop's
 * cards and prefab index.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Domain.Model.Data
{
    [ProtoContract]
    public class DungeonData
    {
        [ProtoMember( 1, IsRequired = true )]
        public List<DungeonLevelData> DungeonLevelData = new List<DungeonLevelData>();
        /// <summary>
        /// Position in DungeonLevelData; nothing in this class checks it against the list's size.
        /// </summary>
        [ProtoMember( 2, IsRequired = true )]
        public int LevelIndex;
        [ProtoMember( 3, IsRequired = true )]
        public List<EncounterHistoryData> EncounterHistoryData = new List<EncounterHistoryData>();
        [ProtoMember( 4, IsRequired = true )]
        public List<CardData> ShopCardData = new List<CardData>();
        [ProtoMember( 5, IsRequired = true )]
        public int ShopPrefabIndex;
    }
}
