using UnityEngine;

/// <summary>
/// 
/// This script is used to describe the Game Controller logic for the Base model.
/// 
/// </summary>
[AddComponentMenu( "Sage/Game/LichRanged_GameController" )]
public class LichRanged_GameController : LichRanged_BaseController
{
}
