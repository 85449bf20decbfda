/*
 * A clip id with an int index, stored by key in ProfileData.
 */
using ProtoBuf;

namespace Domain.Model.Data
{
	[ProtoContract]
	public class VoiceClipData
	{
		[ProtoMember( 1, IsRequired = true )]
		public string ClipId;
		[ProtoMember( 2, IsRequired = true )]
		public int Index;
	}
}
