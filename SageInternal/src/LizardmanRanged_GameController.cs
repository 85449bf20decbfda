using UnityEngine;

/// <summary>
/// 
/// This script is used to describe the Game Controller logic for the Base model.
/// 
/// </summary>
[AddComponentMenu( "Sage/Game/LizardmanRanged_GameController" )]
public class LizardmanRanged_GameController : LizardmanRanged_BaseController
{
}
