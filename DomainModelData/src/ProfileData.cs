/*
 * Long-lived profile stored as protobuf: card collections, level and attempt counts, owned token
 * ids, voice clip state by key, and an optional SaveData.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class ProfileData
	{
		[ProtoMember( 1, IsRequired = true )]
		public CardSetData CardSetData = new CardSetData();
		[ProtoMember( 2, IsRequired = true )]
		public List<CardData> EncounterDeckCardData = new List<CardData>();
		[ProtoMember( 3, IsRequired = true )]
		public List<CardData> EquipmentDeckData = new List<CardData>();
		[ProtoMember( 4, IsRequired = true )]
		public List<CardData> CourtCardData = new List<CardData>();
		
		/// <summary>
		/// No member uses tag 5; since fields are matched by number, the gap has no effect.
		/// </summary>
		[ProtoMember( 6, IsRequired = true )]
		public List<CardData> UpgradeCardData = new List<CardData>();
		[ProtoMember( 7, IsRequired = true )]
		public int Level = 0;
		/// <summary>
		/// Members 8 to 13 lack IsRequired, so protobuf-net may omit them from the output while
		/// they hold their default values.
		/// </summary>
		[ProtoMember( 8 )]
		public int CreationDataVersion;
		[ProtoMember( 9 )]
		public DateTime CreationDateUTC;
		[ProtoMember( 10 )]
		public int CreationSVNBuild;
		[ProtoMember( 11 )]
		public int LastSaveDataVersion;
		[ProtoMember( 12 )]
		public DateTime LastSaveDateUTC;
		[ProtoMember( 13 )]
		public int LastSaveSVNBuild;
		[ProtoMember( 14, IsRequired = true )]
		public List<string> Tokens = new List<string>();
		[ProtoMember( 15, IsRequired = true )]
		public Dictionary<string, VoiceClipData> VoiceClipData = new Dictionary<string, VoiceClipData>();
		[ProtoMember( 16, IsRequired = true )]
		public int LevelAttempts = 0;
		/// <summary>
		/// Unlike the other reference members this starts null, so readers must check it before
		/// use.
		/// </summary>
		[ProtoMember( 17, IsRequired = true )]
		public SaveData SaveData = null;
	}
}
