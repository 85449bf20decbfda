/*
 * Computes the point on a box or sphere collider closest to a world position. Any other collider
 * type throws NotSupportedException.
 */
using System;
using UnityEngine;

public static class PhysicsUtils
{
	public static Vector3 GetClosestPoint(Vector3 a_worldPosition, Collider a_collider)
	{
		BoxCollider boxCollider = a_collider as BoxCollider;
		if (boxCollider != null)
		{
			return GetClosestPoint(a_worldPosition, boxCollider);
		}

		SphereCollider sphereCollider = a_collider as SphereCollider;
		if (sphereCollider != null)
		{
			return GetClosestPoint(a_worldPosition, sphereCollider);
		}

		throw new NotSupportedException(string.Format("Collider of type ({0}) is not supported!", a_collider.GetType().ToString()));
	}

	private static Vector3 GetClosestPoint(Vector3 a_worldPosition, BoxCollider a_collider)
	{
		Vector3 halfSize = 0.5f * a_collider.size;
		// Clamps in the collider's local space, so the transform's rotation and scale are
		// respected. A point inside the box returns unchanged.
		Vector3 localPosition = a_collider.transform.InverseTransformPoint(a_worldPosition);

		Vector3 closestPoint = localPosition;
		closestPoint = Vector3.Max(closestPoint, a_collider.center - halfSize);
		closestPoint = Vector3.Min(closestPoint, a_collider.center + halfSize);

		return a_collider.transform.TransformPoint(closestPoint);
	}

	private static Vector3 GetClosestPoint(Vector3 a_worldPosition, SphereCollider a_collider)
	{
		// Projects onto the sphere from the transform position, without the collider's center
		// offset or transform scale. Inside points move out to the surface, and a point exactly at
		// the center returns the center because a zero vector normalizes to zero.
		return a_collider.transform.position + (a_worldPosition - a_collider.transform.position).normalized * a_collider.radius;
	}
}
