// Stand-in for InControl (Gallant Games' gamepad library): a gamepad with nothing pressed.
namespace InControl
{
	public class InputDevice
	{
		/// <summary>
		/// Every control here, GetControl included, is this one shared control, never pressed,
		/// unlike InControl, where each control is its own object.
		/// </summary>
		private readonly InputControl m_control = new InputControl();
		private readonly TwoAxisInputControl m_direction = new TwoAxisInputControl();

		public TwoAxisInputControl Direction { get { return m_direction; } }
		public InputControl RightStickX { get { return m_control; } }
		public InputControl RightStickY { get { return m_control; } }
		public InputControl Action3 { get { return m_control; } }
		public InputControl Action4 { get { return m_control; } }
		public InputControl LeftBumper { get { return m_control; } }
		public InputControl RightBumper { get { return m_control; } }

		public InputControl GetControl(InputControlType a_type)
		{
			return m_control;
		}
	}
}
