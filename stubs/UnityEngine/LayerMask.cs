// Stand-in for the Unity engine (UnityEngine.dll): layer names and numbers; a new name gets the next free layer from 8.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int> { { "Default", 0 }, { "Water", 4 } };
		private static int s_nextLayer = 8;

		public static int NameToLayer(string a_layerName)
		{
			int layer;
			if (!s_layers.TryGetValue(a_layerName, out layer))
			{
				layer = s_nextLayer++;
				s_layers[a_layerName] = layer;
			}
			return layer;
		}
	}
}
