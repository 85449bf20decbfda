/*
 * Animates a shop item each frame around the local position and rotation captured in Awake. It
 * adds an eased ping-pong bob along m_hoverDelta, eased swings about the up and right axes, and a
 * tilt from the active controller's right stick. Real time since startup drives it, so
 * Time.timeScale has no effect.
 */
using UnityEngine;

public class ShopItemHover : MonoBehaviour
{
	private Vector3 m_initialPosition;
	private Quaternion m_initialRotation;

	[SerializeField]
	private Vector3 m_hoverDelta;
	[SerializeField]
	private float m_hoverPeriod;
	[SerializeField]
	private GoEaseType m_hoverEasing;

	[SerializeField]
	private float m_rotateYPeriod;
	[SerializeField]
	private float m_rotateYAngle;
	[SerializeField]
	private float m_rotateZPeriod;
	[SerializeField]
	private float m_rotateZAngle;

	private void Awake()
	{
		m_initialRotation = transform.localRotation;
		m_initialPosition = transform.localPosition;
	}

	private void Update()
	{
		System.Func<float, float, float, float, float> easeFunction = GoTweenUtils.easeFunctionForType(m_hoverEasing);
		// PingPong runs 0 to period and back, and easing over a duration of period maps that to
		// about 0 to 1 and back. With period 2, the offset reaches the full delta in 2 s and
		// returns in another 2 s.
		float easingHover = easeFunction(Mathf.PingPong(Time.realtimeSinceStartup, m_hoverPeriod), 
		                                 0f, 
		                                 1f, 
		                                 m_hoverPeriod
		                                 );

		transform.localPosition = m_initialPosition + easingHover * m_hoverDelta;

		// Subtracting 0.5 centres the swing, so the angle spans minus half to plus half of
		// m_rotateYAngle, for example ±15° for 30.
		float easingRotateY = easeFunction(Mathf.PingPong(Time.realtimeSinceStartup, m_rotateYPeriod), 
		                                   0f, 
		                                   1f, 
		                                   m_rotateYPeriod) - 0.5f;
		float easingRotateZ = easeFunction(Mathf.PingPong(Time.realtimeSinceStartup, m_rotateZPeriod),
		                                   0f,
		                                   1f,
		                                   m_rotateZPeriod) - 0.5f;


		Quaternion hoverRotation = Quaternion.AngleAxis(easingRotateY * m_rotateYAngle, Vector3.up) *
			Quaternion.AngleAxis(easingRotateZ * m_rotateZAngle, Vector3.right);


		InControl.InputDevice device = InControl.InputManager.ActiveDevice;
		// Full stick deflection adds up to 10 degrees about each axis, applied after the hover
		// rotation.
		Quaternion rightStickRotation = Quaternion.AngleAxis(device.RightStickX * 10f, Vector3.up) *
			Quaternion.AngleAxis(device.RightStickY * 10f, Vector3.right);

		transform.localRotation = m_initialRotation * hoverRotation * rightStickRotation;
	}
}
