
/*
 * Node type for a state that runs a nested state graph. Register puts Create in the factory under
 * StateMachineState. Init, once the base setup is done, asks the factory for a StateMachineState
 * slot, and that slot holds the nested graph's behaviour.
 */
namespace SageInternal
{
	//*****************************************************************************
	//
	// SageStateMachineStateNode: a state that runs a nested state graph
	//
	//*****************************************************************************
	public class SageStateMachineStateNode : SageBaseStateNode
	{
		public SageStateMachineStateNode ()
		{

		}

		new private static SageStateMachineStateNode Create( SageNodeConfig nodeConfig )
		{
			return new SageStateMachineStateNode();
		}

		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.StateMachineState, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}

		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.StateMachineState;
			}
		}

		override public void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.StateMachineState );
		}
	}
}
