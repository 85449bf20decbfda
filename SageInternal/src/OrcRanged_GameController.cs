using UnityEngine;

/// <summary>
/// 
/// This script is used to describe the Game Controller logic for the Base model.
/// 
/// </summary>
[AddComponentMenu( "Sage/Game/OrcRanged_GameController" )]
public class OrcRanged_GameController : OrcRanged_BaseController
{
}
