 
/*
 * Lets the factory build direction blend nodes: Register binds the DirectionBlend tag to Create,
 * and Init adds a DirectionBlend slot after the base node setup.
 */
namespace SageInternal
{
	public class SageDirectionBlendNode : SageBaseNode
	{
		public SageDirectionBlendNode ()
		{

		}
	
		/// <summary>
		/// nodeConfig is unused; each call returns a fresh node.
		/// </summary>
		new private static SageDirectionBlendNode Create( SageNodeConfig nodeConfig )
		{
			return new SageDirectionBlendNode();
		}
	
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.DirectionBlend, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.DirectionBlend;
			}
		}	
		
		override public void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.DirectionBlend );
		}
		
	}
}
