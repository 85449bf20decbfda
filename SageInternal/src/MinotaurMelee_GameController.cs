using UnityEngine;

/// <summary>
/// 
/// This script is used to describe the Game Controller logic for the Base model.
/// 
/// </summary>
[AddComponentMenu( "Sage/Game/MinotaurMelee_GameController" )]
public class MinotaurMelee_GameController : MinotaurMelee_BaseController
{
}
