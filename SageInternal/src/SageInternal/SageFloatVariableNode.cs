 
/*
 * Lets the factory build float variable nodes: Register binds the FloatVariable tag to Create, and
 * Init adds one FloatVariable slot after the base node setup.
 */
namespace SageInternal
{
	public class SageFloatVariableNode : SageBaseNode
	{
		public SageFloatVariableNode ()
		{

		}
	
		/// <summary>
		/// nodeConfig is not read.
		/// </summary>
		new private static SageFloatVariableNode Create( SageNodeConfig nodeConfig )
		{
			return new SageFloatVariableNode();
		}
	
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.FloatVariable, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.FloatVariable;
			}
		}	
		
		override public void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.FloatVariable );
		}
		
	}
}
