/*
 * Enums for gamepad button state, dead-zone handling and the player index.
 */
namespace XInputDotNetPure
{
	public enum ButtonState
	{
		Pressed,
		Released
	}

	public enum GamePadDeadZone
	{
		Circular,
		IndependentAxes,
		None
	}

	public enum PlayerIndex
	{
		One,
		Two,
		Three,
		Four
	}
}
