
namespace SageInternal
{
	//*****************************************************************************
	//
	// SageTriggerNode: sends its state graph to the linked states when triggered by name
	//
	//*****************************************************************************
	public class SageTriggerNode : SageBaseNode
	{
		public SageTriggerNode ()
		{

		}

		new private static SageTriggerNode Create( SageNodeConfig nodeConfig )
		{
			return new SageTriggerNode();
		}

		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.Trigger, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}

		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.Trigger;
			}
		}

		override public void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.Trigger );
		}

		/// <summary>
		/// Offers the trigger to every trigger slot; true if any of them fired.
		/// </summary>
		public bool Trigger( string triggerName )
		{
			bool bTriggered = false;

			for ( int i = 0; i < Slots.Count; ++i )
			{
				if ( Slots[i] is SageTriggerNodeSlot && (Slots[i] as SageTriggerNodeSlot).Trigger( triggerName ) )
				{
					bTriggered = true;
				}
			}

			return bTriggered;
		}
	}
}
