using UnityEngine;

/// <summary>
/// 
/// This script is used to describe the Game Controller logic for the Base model.
/// 
/// </summary>
[AddComponentMenu( "Sage/Game/LizardmanMelee_GameController" )]
public class LizardmanMelee_GameController : LizardmanMelee_BaseController
{
}
