/*
 * Protobuf-serializable state of one card, also marked [Serializable]; the empty constructor
 * leaves every field at its default for the serializer to fill.
 */
using System;
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract, Serializable]
	public class CardData
	{
		public CardData()
		{
		}
		
		public CardData( string id )
		{
			Id = id;
			// Each call makes a new random GUID, so two cards built from the same Id still get
			// different InstanceIds.
			InstanceId = Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Copies all eight fields, InstanceId included, so the copy keeps the source's identity
		/// instead of getting a new one.
		/// </summary>
		public CardData( CardData a_cardData )
		{
			Id = a_cardData.Id;
			InstanceId = a_cardData.InstanceId;
			Pinned = a_cardData.Pinned;
			Difficulty = a_cardData.Difficulty;
			Seen = a_cardData.Seen;
			IgnoreTokenDifficulty = a_cardData.IgnoreTokenDifficulty;
			DealersMark = a_cardData.DealersMark;
			ParentTokenId = a_cardData.ParentTokenId; 
		}


		[ProtoMember( 1, IsRequired = true )]
		public string Id;
		[ProtoMember( 2, IsRequired = true )]
		public string InstanceId;
		[ProtoMember( 3, IsRequired = true )]
		public bool Pinned;
		[ProtoMember( 4, IsRequired = true )]
		public int Difficulty;
		[ProtoMember( 5, IsRequired = true )]
		public bool Seen;
		[ProtoMember( 6, IsRequired = true )]
		public bool IgnoreTokenDifficulty;
		[ProtoMember( 7, IsRequired = true )]
		public bool DealersMark;
		[ProtoMember( 8, IsRequired = true )]
		public string ParentTokenId;

	}
}
