using UnityEngine;

/// <summary>
/// 
/// This script is used to describe the Game Controller logic for the Base model.
/// 
/// </summary>
[AddComponentMenu( "Sage/Game/Paperdoll_GameController" )]
public class Paperdoll_GameController : Paperdoll_BaseController
{
}
