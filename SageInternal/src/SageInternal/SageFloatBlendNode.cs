 
/*
 * Lets the factory build float blend nodes: Register binds the FloatBlend tag to Create, and Init
 * gives each node one controller slot and two entry slots.
 */
namespace SageInternal
{
	//*****************************************************************************
	//
	// SageFloatBlendNode: Encapsulates an float blend node
	//
	//*****************************************************************************
	public class SageFloatBlendNode : SageBaseNode
	{
		public SageFloatBlendNode ()
		{

		}
	
		new private static SageFloatBlendNode Create( SageNodeConfig nodeConfig )
		{
			return new SageFloatBlendNode();
		}
	
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.FloatBlend, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.FloatBlend;
			}
		}	
		
		override public void Init()
		{
			base.Init();
			// Slot order is fixed: the controller slot is created first, then the two entry slots,
			// both of the same FloatBlendEntry type.
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.FloatBlendController );
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.FloatBlendEntry );
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.FloatBlendEntry );
		}
		
	}
}
