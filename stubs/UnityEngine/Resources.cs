// Stand-in for the Unity engine (UnityEngine.dll): assets the host registered under a path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		public static Object Load(string a_path)
		{
			return Load(a_path, typeof(Object));
		}

		public static Object Load(string a_path, Type a_type)
		{
			Object asset;
			if (!s_assets.TryGetValue(a_path, out asset))
			{
				return null;
			}
			GameObject gameObject = asset as GameObject;
			if (gameObject != null && typeof(Component).IsAssignableFrom(a_type))
			{
				return gameObject.GetComponent(a_type);
			}
			return a_type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T Load<T>(string a_path) where T : Object
		{
			return (T)Load(a_path, typeof(T));
		}

		public static Object[] FindObjectsOfTypeAll(Type a_type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject gameObject in GameObject.s_all)
			{
				gameObject.Collect(a_type, found);
			}
			foreach (Object asset in s_assets.Values)
			{
				if (!(asset is GameObject) && a_type.IsInstanceOfType(asset) && !found.Contains(asset))
				{
					found.Add(asset);
				}
			}
			return Object.ToArray(found, a_type);
		}
	}
}
