using UnityEngine;

/// <summary>
/// This class is a refactoring of the Paperdoll_GameController class
/// and allows for arbitrary inheritance heirarchies when designing the
/// custom controller functionality.
/// </summary>
[AddComponentMenu( "Sage/Game/Base/Paperdoll_BaseController" )]
public abstract class Paperdoll_BaseController : SageController
{
	public virtual bool ApplyMovement( Vector3 movementAmount, Vector3 rotationAmount, GameObject movementTarget )
	{
		// Should never get here, delegate should always be pointed at the child's ApplyMovement
		return false;
	}
	
	public override void Reset()
	{
		base.Reset();
		
		// Runs when the component is added or reset in the editor; this lists every loaded
		// SageLibraryAsset, not only scene objects.
		Object[] resourceArr = Resources.FindObjectsOfTypeAll( typeof(SageLibraryAsset) );
		for ( int i = 0; i < resourceArr.Length; ++i )
		{
			// Matching ignores case; with no match, libraryAsset keeps whatever base.Reset left,
			// and the first match wins.
			if ( resourceArr[i].name.Equals( "PaperdollAnimStateMachine", System.StringComparison.CurrentCultureIgnoreCase ) )
			{
				libraryAsset = (SageLibraryAsset)resourceArr[i];
				break;
			}
		}
	}
	/// <summary>
	/// Registration happens at Start, so movement applied before the first frame does not reach the
	/// override.
	/// </summary>
	protected virtual void Start()
	{
		// Set the ApplyMovement to call the delegate
		this.SetApplyMovementDelegate( ApplyMovement );
	}
}
