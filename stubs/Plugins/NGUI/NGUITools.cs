// Stand-in for NGUI (Tasharen's UI library): helpers for activation, layers, parents, cameras and widget colliders.
using UnityEngine;

/// <summary>
/// SetLayer recurses through all children. FindInParents checks the object itself before its
/// parents. FindCameraForLayer gives the first camera whose culling mask has the layer.
/// AddWidgetCollider fits a flat box around the active child widgets, with each widget's corners
/// taken at plus or minus half its size around its transform.
/// </summary>
public static class NGUITools
{
	public static void SetActive(GameObject a_go, bool a_state)
	{
		a_go.SetActive(a_state);
	}

	public static bool GetActive(GameObject a_go)
	{
		return a_go.activeInHierarchy;
	}

	public static void SetLayer(GameObject a_go, int a_layer)
	{
		a_go.layer = a_layer;
		Transform transform = a_go.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			SetLayer(transform.GetChild(i).gameObject, a_layer);
		}
	}

	public static T FindInParents<T>(GameObject a_go) where T : Component
	{
		for (Transform transform = a_go.transform; transform != null; transform = transform.parent)
		{
			T component = transform.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	public static Camera FindCameraForLayer(int a_layer)
	{
		foreach (Camera camera in Object.FindObjectsOfType(typeof(Camera)))
		{
			if ((camera.cullingMask & (1 << a_layer)) != 0)
			{
				return camera;
			}
		}
		return null;
	}

	public static void AddWidgetCollider(GameObject a_go)
	{
		BoxCollider box = a_go.GetComponent<BoxCollider>();
		if (box == null)
		{
			box = a_go.AddComponent<BoxCollider>();
		}
		UIWidget[] widgets = a_go.GetComponentsInChildren<UIWidget>(false);
		if (widgets.Length == 0)
		{
			return;
		}
		Vector3 min = Vector3.one * float.MaxValue;
		Vector3 max = Vector3.one * float.MinValue;
		foreach (UIWidget widget in widgets)
		{
			for (int corner = 0; corner < 4; corner++)
			{
				Vector3 local = new Vector3((corner % 2 - 0.5f) * widget.width, (corner / 2 - 0.5f) * widget.height, 0f);
				Vector3 point = a_go.transform.InverseTransformPoint(widget.transform.TransformPoint(local));
				min = Vector3.Min(min, point);
				max = Vector3.Max(max, point);
			}
		}
		box.center = (min + max) * 0.5f;
		box.size = new Vector3(max.x - min.x, max.y - min.y, 0f);
	}
}
