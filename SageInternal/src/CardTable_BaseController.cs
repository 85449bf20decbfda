/*
 * A pair of SageController classes for the card table's animation: the abstract base wraps the
 * "Default" state machine's query, start and stop calls, and the empty concrete class is the
 * component that gets added. Reset, which Unity calls when the component is added or reset in the
 * editor, binds the first loaded SageLibraryAsset named "CardTableAnimStateMachine", ignoring
 * case. Start registers ApplyMovement, which returns false for no movement applied.
 */
using System;
using UnityEngine;
using SageInternal;



[AddComponentMenu("Sage/Game/Base/CardTable_BaseController")]
public abstract class CardTable_BaseController : SageController
{
    public bool Is_DefaultSM_Active()
    {
        return IsStateMachineActive("Default");
    }
    public string Get_DefaultSM_CurrentState()
    {
        return GetStateMachineCurrentState("Default");
    }
    public void Start_DefaultSM( float transitionTime )
    {
        StartStateMachine("Default", transitionTime);
    }
    public void Stop_DefaultSM( float transitionTime )
    {
        StopStateMachine("Default", transitionTime);
    }
    public virtual bool ApplyMovement( Vector3 movementAmount, Vector3 rotationAmount, GameObject movementTarget)
    {
        //Since no specific script has been linked to this controller we will return false for no movement applied.
        return false;
    }
	override public void Reset()
	{
		base.Reset();
		// If no asset of that name is loaded, libraryAsset stays as base.Reset left it.
		foreach(SageLibraryAsset libAsset in Resources.FindObjectsOfTypeAll(typeof(SageLibraryAsset)))
		{
			if(libAsset.name.Equals("CardTableAnimStateMachine", StringComparison.OrdinalIgnoreCase))
			{
				libraryAsset = libAsset;
				return;
			}
		}
	}

    // Use this for initialization
    virtual protected void Start()
    {
        SetApplyMovementDelegate( new SageApplyMovementDelegate(ApplyMovement) );
    }
}

[AddComponentMenu("Sage/Game/CardTable_GameController")]
public class CardTable_GameController : CardTable_BaseController
{
}
