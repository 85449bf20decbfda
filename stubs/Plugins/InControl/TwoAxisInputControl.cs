// Stand-in for InControl (Gallant Games' gamepad library): a stick or pad direction; no gamepad is read, so it stays centred.
using UnityEngine;

namespace InControl
{
	public class TwoAxisInputControl
	{
		public float X { get { return 0f; } }
		public float Y { get { return 0f; } }

		public static implicit operator Vector2(TwoAxisInputControl a_control)
		{
			return new Vector2(a_control.X, a_control.Y);
		}
	}
}
