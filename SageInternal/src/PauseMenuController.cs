/*
 * Abstract pause menu component exposing a selectable group and two settable callbacks, each
 * taking a selectable and a bool.
 */
using UnityEngine;
using System;

public abstract class PauseMenuController : MonoBehaviour 
{
    public abstract UISelectableGroup SelectableGroup { get; }
    public abstract System.Action<UISelectable, bool> OnPauseMenuItemSelected { get; set; }
    public abstract System.Action<UISelectable, bool> OnControlItemSelected { get; set; }
}
