using UnityEngine;

/// <summary>
/// 
/// This script is used to describe the Game Controller logic for the Base model.
/// 
/// </summary>
[AddComponentMenu( "Sage/Game/OrcMelee_GameController" )]
public class OrcMelee_GameController : OrcMelee_BaseController
{
}
