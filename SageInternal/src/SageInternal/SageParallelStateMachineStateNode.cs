
/*
 * Lets the factory build parallel state machine state nodes under the ParallelStateMachineState
 * tag. Init is not overridden, so these nodes get the same slots as SageStateMachineStateNode.
 */
namespace SageInternal
{
	//*****************************************************************************
	//
	// AnimStateNodes
	//
	//*****************************************************************************
	public class SageParallelStateMachineStateNode : SageStateMachineStateNode
	{
		public SageParallelStateMachineStateNode ()
		{

		}
	
		new private static SageParallelStateMachineStateNode Create( SageNodeConfig nodeConfig )
		{
			return new SageParallelStateMachineStateNode();
		}
	
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.ParallelStateMachineState, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		/// <summary>
		/// Apart from the static factory members, this tag is the only member that differs from the
		/// parent node.
		/// </summary>
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.ParallelStateMachineState;
			}
		}	
		
	}
}
