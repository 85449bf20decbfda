// Stand-in for InControl (Gallant Games' gamepad library): one control of a gamepad; no gamepad is read, so it is never pressed and reads 0.
namespace InControl
{
	public class InputControl
	{
		public bool IsPressed { get { return false; } }
		public bool WasPressed { get { return false; } }

		public static implicit operator float(InputControl a_control)
		{
			return 0f;
		}
	}
}
