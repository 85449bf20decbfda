/*
 * Saved token: its id, difficulty, the id of the card it belongs to, and its position and
 * rotation.
 */
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class TokenData
	{
		[ProtoMember( 1, IsRequired = true )]
		public string Id;
		[ProtoMember( 2, IsRequired = true )]
		public int Difficulty;
		[ProtoMember( 3, IsRequired = true )]
		public string ParentCardId;
		/// <summary>
		/// Position and rotation are split into separate float components, one protobuf tag each.
		/// </summary>
		[ProtoMember( 4, IsRequired = true )]
		public float PositionX;
		[ProtoMember( 5, IsRequired = true )]
		public float PositionY;
		[ProtoMember( 6, IsRequired = true )]
		public float PositionZ;
		[ProtoMember( 7, IsRequired = true )]
		public float RotationX;
		[ProtoMember( 8, IsRequired = true )]
		public float RotationY;
		[ProtoMember( 9, IsRequired = true )]
		public float RotationZ;
	}
}
