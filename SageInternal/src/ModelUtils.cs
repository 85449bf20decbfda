/*
 * Finds a component's Model by trying its Controller, then a ModelProxy, then a Model on the same
 * GameObject. Returns null if none is found.
 */
using UnityEngine;

public static class ModelUtils
{
	public static Model GetModel<T>(this T a_component) where T : Component
	{
		Controller controller = a_component.GetComponent<Controller>();
		if (controller != null)
		{
			return controller.Model;
		}

		ModelProxy modelProxy = a_component.GetComponent<ModelProxy>();
		if (modelProxy != null)
		{
			return modelProxy.Model;
		}

		return a_component.GetComponent<Model>();
	}
}
