using UnityEngine;

/// <summary>
/// This class is a refactoring of the OgreMelee_GameController class
/// and allows for arbitrary inheritance heirarchies when designing the
/// custom controller functionality.
/// </summary>
[AddComponentMenu( "Sage/Game/Base/OgreMelee_BaseController" )]
public abstract class OgreMelee_BaseController : SageController
{
	public bool Is_DefaultSM_Active()
	{
		// "Default" must match a state machine name inside the bound library.
		return IsStateMachineActive( "Default" );
	}
	
	public string Get_DefaultSM_CurrentState()
	{
		return GetStateMachineCurrentState( "Default" );
	}
	
	/// <summary>
	/// Starts state machine animations and starts Blending into 
	/// the animations
	/// </summary>
	/// <param name="transitionTime">
	/// The amount of time to blend into animations
	/// </param>
	public void Start_DefaultSM( float transitionTime )
	{
		StartStateMachine( "Default", transitionTime );
	}
	
	/// <summary>
	/// Blend out of state machine animations and stop them
	/// </summary>
	/// <param name="transitionTime">
	/// The amount of time to blend out of animations
	/// </param>
	public void Stop_DefaultSM( float transitionTime )
	{
		StopStateMachine( "Default", transitionTime );
	}
	
	/// <summary>
	/// Subclasses override this; Start registers it as the movement delegate, and false is the
	/// default result.
	/// </summary>
	public virtual bool ApplyMovement( Vector3 movementAmount, Vector3 rotationAmount, GameObject movementTarget )
	{
		// Should never get here, delegate should always be pointed at the child's ApplyMovement
		return false;
	}
	
	public override void Reset()
	{
		base.Reset();
		
		// Unity calls Reset when the component is added or reset in the editor, so the library is
		// bound without manual assignment; this lists every loaded SageLibraryAsset, not only
		// scene objects.
		Object[] resourceArr = Resources.FindObjectsOfTypeAll( typeof(SageLibraryAsset) );
		for ( int i = 0; i < resourceArr.Length; ++i )
		{
			// Matching ignores case under the current culture; if no asset has this name,
			// libraryAsset keeps whatever base.Reset left.
			if ( resourceArr[i].name.Equals( "OgreMeleeAnimStateMachine", System.StringComparison.CurrentCultureIgnoreCase ) )
			{
				libraryAsset = (SageLibraryAsset)resourceArr[i];
				// Only the first match is taken, so duplicate names resolve by load order.
				break;
			}
		}
	}
	/// <summary>
	/// Registration happens at Start, so movement applied before the first frame does not reach
	/// this callback.
	/// </summary>
	protected virtual void Start()
	{
		// Set the ApplyMovement to call the delegate
		this.SetApplyMovementDelegate( ApplyMovement );
	}
}
