using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hierarchy helpers, callable as ObjectUtils.X(transform) or transform.X().
/// </summary>
public static class ObjectUtils
{
	/// <summary>
	/// The first T on the transform or above it; null when there is none.
	/// </summary>
	public static T GetParent<T>(this Transform a_transform) where T : class
	{
		for (Transform t = a_transform; t != null; t = t.parent)
		{
			T component = t.GetComponent(typeof(T)) as T;
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// The T on each direct child, in child order; the transform itself is not included.
	/// </summary>
	public static List<T> GetChildren<T>(this Transform a_transform) where T : Component
	{
		List<T> children = new List<T>();
		foreach (Transform child in a_transform)
		{
			T component = child.GetComponent<T>();
			if (component != null)
			{
				children.Add(component);
			}
		}
		return children;
	}

	public static T GetChild<T>(Transform a_transform) where T : Component
	{
		foreach (Transform child in a_transform)
		{
			T component = child.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// Depth-first search of the transform and everything below it for the first of that name.
	/// </summary>
	public static Transform FindChild(Transform a_transform, string a_name)
	{
		if (a_transform.name == a_name)
		{
			return a_transform;
		}
		foreach (Transform child in a_transform)
		{
			Transform found = FindChild(child, a_name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// True when a_parent is the transform itself or one of its parents.
	/// </summary>
	public static bool HasParent(Transform a_transform, Transform a_parent)
	{
		for (Transform t = a_transform; t != null; t = t.parent)
		{
			if (t == a_parent)
			{
				return true;
			}
		}
		return false;
	}

	public static void SetParent(Component a_child, Transform a_parent)
	{
		a_child.transform.parent = a_parent;
	}

	public static void SetLayerRecursively(this GameObject a_gameObject, int a_layer)
	{
		a_gameObject.layer = a_layer;
		foreach (Transform child in a_gameObject.transform)
		{
			SetLayerRecursively(child.gameObject, a_layer);
		}
	}

	/// <summary>
	/// Moves only the objects that are on a_fromLayer to a_toLayer.
	/// </summary>
	public static void SetLayerRecursively(this GameObject a_gameObject, int a_fromLayer, int a_toLayer)
	{
		if (a_gameObject.layer == a_fromLayer)
		{
			a_gameObject.layer = a_toLayer;
		}
		foreach (Transform child in a_gameObject.transform)
		{
			SetLayerRecursively(child.gameObject, a_fromLayer, a_toLayer);
		}
	}

	/// <summary>
	/// The clone keeps the prefab's local position, rotation and scale under the new parent.
	/// </summary>
	public static T Instantiate<T>(T a_prefab, Transform a_parent) where T : Component
	{
		T instance = (T)Object.Instantiate(a_prefab);
		Transform prefabTransform = a_prefab.transform;
		instance.transform.parent = a_parent;
		instance.transform.localPosition = prefabTransform.localPosition;
		instance.transform.localRotation = prefabTransform.localRotation;
		instance.transform.localScale = prefabTransform.localScale;
		return instance;
	}

	/// <summary>
	/// The clone is placed at the world position and rotation given, then parented.
	/// </summary>
	public static T Instantiate<T>(T a_prefab, Transform a_parent, Vector3 a_position, Quaternion a_rotation) where T : Component
	{
		T instance = (T)Object.Instantiate(a_prefab, a_position, a_rotation);
		instance.transform.parent = a_parent;
		return instance;
	}

	public static void Destroy(GameObject a_gameObject)
	{
		Object.Destroy(a_gameObject);
	}
}
