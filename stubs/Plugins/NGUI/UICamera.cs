// Stand-in for NGUI (Tasharen's UI library): the UI event camera; keeps the selected object, the generic event handler and the control scheme in use.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme
	{
		Mouse,
		Controller
	}

	public static ControlScheme currentScheme = ControlScheme.Mouse;
	public static GameObject selectedObject;
	public static GameObject genericEventHandler;
}
