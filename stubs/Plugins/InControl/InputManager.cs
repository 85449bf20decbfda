// Stand-in for InControl (Gallant Games' gamepad library): the device manager; its active device has nothing pressed.
namespace InControl
{
	public static class InputManager
	{
		private static readonly InputDevice s_activeDevice = new InputDevice();

		public static InputDevice ActiveDevice { get { return s_activeDevice; } }
	}
}
