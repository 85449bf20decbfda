 
/*
 * Lets the factory build float max nodes: Register binds the FloatMax tag to Create, and Init adds
 * one FloatMax slot after the base node setup.
 */
namespace SageInternal
{
	public class SageFloatMaxNode : SageBaseNode
	{
		public SageFloatMaxNode ()
		{

		}
	
		/// <summary>
		/// nodeConfig is not read.
		/// </summary>
		new private static SageFloatMaxNode Create( SageNodeConfig nodeConfig )
		{
			return new SageFloatMaxNode();
		}
	
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.FloatMax, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.FloatMax;
			}
		}	
		
		override public void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.FloatMax );
		}
		
	}
}
