using UnityEngine;
using SageInternal;
using System;
using System.Collections.Generic;

namespace SageInternal
{
//-----------------------------------------------------------------------------
// Sage Node Port Config
//
// Wrapper class for a node port's data along with all it's connections.
//-----------------------------------------------------------------------------
[Serializable]
public class SageNodePortConfig
{
	public SageConfigDictionary				NodePortConfig = new SageConfigDictionary();
	public List<string>						NodePortLinkGuids = new List<string>();
	
	
	//-----------------------------------------------------------------------------
	// RegenerateGuids
	//
	// Regenerates new IDs for node port
	//-----------------------------------------------------------------------------
	public void RegenerateGuids(Dictionary<string, string> guidMappingDict)
	{
		NodePortConfig.RegenerateGuids(guidMappingDict);
		
		for (int i=0; i<NodePortLinkGuids.Count; ++i) 
		{
			// Link ids use the same table as config ids, so a link keeps pointing at its target
			// after the target is renamed.
			if (guidMappingDict.ContainsKey( NodePortLinkGuids[i] ) == false)
				guidMappingDict[ NodePortLinkGuids[i] ] = Guid.NewGuid().ToString();
			
			// The link id is replaced in place; the list length and order stay the same.
			NodePortLinkGuids[i] = guidMappingDict[ NodePortLinkGuids[i] ];
		}	
	}
}

}
