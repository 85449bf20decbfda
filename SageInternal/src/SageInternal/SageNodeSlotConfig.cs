using UnityEngine;
using SageInternal;
using System;
using System.Collections.Generic;

namespace SageInternal
{
//-----------------------------------------------------------------------------
// Sage Node Slot Config
//
// Wrapper class for a node slot's configuration dictionary along with 
// all the slot's input and output ports.
//-----------------------------------------------------------------------------
[Serializable]
public class SageNodeSlotConfig
{	
	public SageConfigDictionary				NodeSlotConfig = new SageConfigDictionary();
	public List<SageNodePortConfig>			NodePortInputs = new List<SageNodePortConfig>();
	public List<SageNodePortConfig>			NodePortOutputs = new List<SageNodePortConfig>();
	
	//-----------------------------------------------------------------------------
	// RegenerateGuids
	//
	// Regenerates new IDs for node slot
	//-----------------------------------------------------------------------------
	public void RegenerateGuids(Dictionary<string, string> guidMappingDict)
	{
		// Rewrites the slot's own ids, then the ids in every input and output port, using the
		// shared mapping.
		NodeSlotConfig.RegenerateGuids(guidMappingDict);
		
		// Inputs and outputs share the same mapping, so both ends of a link refer to the same new
		// id.
		for (int i=0; i<NodePortInputs.Count; ++i) 
			NodePortInputs[i].RegenerateGuids(guidMappingDict);			
		
		for (int i=0; i<NodePortOutputs.Count; ++i) 
			NodePortOutputs[i].RegenerateGuids(guidMappingDict);			
	}
}
}
