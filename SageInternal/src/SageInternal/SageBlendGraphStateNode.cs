
/*
 * Lets the factory build blend-graph state nodes and serves as the parent of the anim-list state
 * node. Register binds the BlendGraphState tag to Create; Init runs the base state setup, then
 * adds one BlendGraphState slot.
 */
namespace SageInternal
{
	//*****************************************************************************
	//
	// AnimStateNodes
	//
	//*****************************************************************************
	public class SageBlendGraphStateNode : SageBaseStateNode
	{
		public SageBlendGraphStateNode ()
		{

		}
	
		/// <summary>
		/// nodeConfig is not read, so every node starts the same.
		/// </summary>
		new private static SageBlendGraphStateNode Create( SageNodeConfig nodeConfig )
		{
			return new SageBlendGraphStateNode();
		}
	
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.BlendGraphState, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.BlendGraphState;
			}
		}	
		
		override public void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.BlendGraphState );
		}
		
	}
}
