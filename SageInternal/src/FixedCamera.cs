using UnityEngine;

/// <summary>
/// A camera pose on the card table that the CardCamera eases to. Its own camera gives the view
/// the table will have once the blend ends.
/// </summary>
public class FixedCamera : MonoBehaviour
{
	public Vector3 WorldToViewportPoint(Vector3 a_position)
	{
		return camera.WorldToViewportPoint(a_position);
	}
}
