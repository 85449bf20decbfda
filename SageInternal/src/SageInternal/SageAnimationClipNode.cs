 
/*
 * Lets the factory build animation clip nodes: Register binds the AnimationClip tag to the private
 * Create, so the factory's delegate is the only way to reach it, and Init adds the clip slot after
 * the base node's setup.
 */
namespace SageInternal
{
	//*****************************************************************************
	//
	// SageAnimationClipNode: Encapsulates an animation clip and provides properties
	//
	//*****************************************************************************
	public class SageAnimationClipNode : SageBaseNode
	{
		public SageAnimationClipNode ()
		{

		}
	
		new private static SageAnimationClipNode Create( SageNodeConfig nodeConfig )
		{
			return new SageAnimationClipNode();
		}
	
		new public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.AnimationClip, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}
		
		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.AnimationClip;
			}
		}	
		
		override public void Init()
		{
			// Runs SageBaseNode's setup before the clip slot is added.
			base.Init();
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.AnimationClip );
		}
		
	}
}
