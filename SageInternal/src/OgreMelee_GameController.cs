using UnityEngine;

/// <summary>
/// 
/// This script is used to describe the Game Controller logic for the Base model.
/// 
/// </summary>
[AddComponentMenu( "Sage/Game/OgreMelee_GameController" )]
public class OgreMelee_GameController : OgreMelee_BaseController
{
}
