using UnityEngine;

/// <summary>
/// 
/// This script is used to describe the Game Controller logic for the Base model.
/// 
/// </summary>
[AddComponentMenu( "Sage/Game/MageRanged_GameController" )]
public class MageRanged_GameController : MageRanged_BaseController
{
}
