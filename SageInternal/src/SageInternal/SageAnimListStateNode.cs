
/*
 * Lets the factory build anim-list state nodes: Register binds the AnimListState tag to Create,
 * and Init adds the node's slots.
 */
namespace SageInternal
{
	//*****************************************************************************
	//
	// AnimStateNodes
	//
	//*****************************************************************************
	public class SageAnimListStateNode : SageBlendGraphStateNode
	{
		public SageAnimListStateNode ()
		{

		}
	
		new private static SageAnimListStateNode Create( SageNodeConfig nodeConfig )
		{
			return new SageAnimListStateNode();
		}
	
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.AnimListState, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.AnimListState;
			}
		}	
		
		override public void Init()
		{
			// base.Init is not called, so the parent's BlendGraphState slot is not added; the node
			// gets only these two slots, in this order.
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.AnimListState );
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.AnimListStateCollection );
		}
		
	}
}
