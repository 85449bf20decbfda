 
/*
 * Lets the factory build float min nodes: Register binds the FloatMin tag to Create, and Init adds
 * one FloatMin slot after the base node setup.
 */
namespace SageInternal
{
	public class SageFloatMinNode : SageBaseNode
	{
		public SageFloatMinNode ()
		{

		}
	
		/// <summary>
		/// nodeConfig is not read.
		/// </summary>
		new private static SageFloatMinNode Create( SageNodeConfig nodeConfig )
		{
			return new SageFloatMinNode();
		}
	
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.FloatMin, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.FloatMin;
			}
		}	
		
		override public void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.FloatMin );
		}
		
	}
}
