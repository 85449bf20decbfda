/*
 * Moves m_transform to the point on a spline closest to the player camera's listener in each
 * LateUpdate. The spline is built once in Awake from the positions of the non-null path
 * transforms, so moving them later does not reshape it. It also runs in edit mode and draws the
 * control points and the curve as gizmos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SoundPath : MonoBehaviour
{
	[SerializeField]
	private Transform m_transform;
	[SerializeField]
	private Transform[] m_pathTransforms;

	private Spline m_spline = new Spline();

	private IEnumerable<Vector3> PathPositions
	{
		get
		{
			if(m_pathTransforms != null)
			{
				foreach(Transform pathTransform in m_pathTransforms)
				{
					if(pathTransform != null)
					{
						yield return pathTransform.position;
					}
				}
			}
		}
	}

	private void Awake()
	{
		m_spline.Build(PathPositions);
	}

	private void LateUpdate()
	{
		if(m_transform != null && m_spline.IsValid && PlayerCamera.Instance != null)
		{
			Vector3 listenerPosition = PlayerCamera.Instance.Listener.transform.position;
			m_transform.transform.position = m_spline.GetClosestPointOnCurve(listenerPosition);
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.color = Color.yellow;
		foreach(Vector3 position in PathPositions)
		{
			Gizmos.DrawWireSphere(position, 0.2f);
		}

		if(m_spline.IsValid)
		{
			Gizmos.color = Color.white;
			const float kStep = 0.01f;
			float time0 = 0f;
			// Draws the curve as about 100 straight segments; the float steps may stop just short
			// of time 1.
			for(float time1 = kStep; time1 <= 1f; time1 += kStep)
			{
				Vector3 position0 = m_spline.GetPointAtTime(time0);
				Vector3 position1 = m_spline.GetPointAtTime(time1);
				Gizmos.DrawLine(position0, position1);

				time0 = time1;
			}
		}
	}
}
