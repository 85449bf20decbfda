
/*
 * Lets the factory build condition state nodes: Register binds the ConditionState tag to the
 * private Create, and Init runs the base state setup before adding one ConditionState slot.
 */
namespace SageInternal
{
	//*****************************************************************************
	//
	// AnimStateNodes
	//
	//*****************************************************************************
	public class SageConditionStateNode : SageBaseStateNode
	{
		public SageConditionStateNode ()
		{

		}
	
		new private static SageConditionStateNode Create( SageNodeConfig nodeConfig )
		{
			return new SageConditionStateNode();
		}
	
		/// <summary>
		/// The new modifier hides the parent's static Register, so each class must have its own
		/// Register called.
		/// </summary>
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.ConditionState, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.ConditionState;
			}
		}	
		
		override public void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.ConditionState );
		}
		
	}
}
