using UnityEngine;
using SageInternal;
using System;
using System.Collections.Generic;

namespace SageInternal
{
	//-----------------------------------------------------------------------------
	// Sage Graph Config
	//
	// Wrapper class for a graph's configuration dictionary along with all the
	// node's the graph uses.
	//-----------------------------------------------------------------------------
	[Serializable]
	public class SageGraphConfig
	{
		public SageConfigDictionary			GraphConfig = new SageConfigDictionary();
		public List<SageNodeConfig>			NodeConfigs = new List<SageNodeConfig>();

		//-----------------------------------------------------------------------------
		// RegenerateGuids
		//
		// Regenerates new IDs for graph
		//-----------------------------------------------------------------------------
		public void RegenerateGuids(Dictionary<string, string> guidMappingDict)
		{
			// The graph's own ids are mapped first, then every node's ids, all through the same
			// shared dictionary.
			GraphConfig.RegenerateGuids(guidMappingDict);
			
			// Nodes that reference the same old id receive the same new one.
			for (int i=0; i<NodeConfigs.Count; ++i) 
				NodeConfigs[i].RegenerateGuids(guidMappingDict);
		}
	}
}
