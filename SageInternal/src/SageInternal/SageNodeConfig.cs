using UnityEngine;
using SageInternal;
using System;
using System.Collections.Generic;

namespace SageInternal
{
//-----------------------------------------------------------------------------
// Sage Node Config
//
// Wrapper class for a node's configuration dictionary along with all the
// node's slots.
//-----------------------------------------------------------------------------
[Serializable]
public class SageNodeConfig
{
	public SageConfigDictionary				NodeConfig = new SageConfigDictionary();
	public List<SageNodeSlotConfig>			NodeSlotConfigs = new List<SageNodeSlotConfig>();
	
	//-----------------------------------------------------------------------------
	// RegenerateGuids
	//
	// Regenerates new IDs for node
	//-----------------------------------------------------------------------------
	public void RegenerateGuids(Dictionary<string, string> guidMappingDict)
	{
		NodeConfig.RegenerateGuids(guidMappingDict);
		
		for (int i=0; i<NodeSlotConfigs.Count; ++i) 
			NodeSlotConfigs[i].RegenerateGuids(guidMappingDict);			
	}
}
}
