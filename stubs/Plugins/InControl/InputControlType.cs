// Stand-in for InControl (Gallant Games' gamepad library): the controls of a gamepad.
namespace InControl
{
	public enum InputControlType
	{
		LeftBumper,
		RightBumper,
		LeftTrigger,
		Action1,
		Action2,
		Action3,
		Action4,
		Start,
		Select,
		Back
	}
}
