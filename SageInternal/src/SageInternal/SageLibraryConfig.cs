/*
 * Holds a library's own config dictionary plus lists of variable, blend graph and state graph
 * configs. RegenerateGuids passes one shared mapping dictionary down through every level. Because
 * of this, an old GUID seen anywhere is replaced by the same new GUID each time it appears, which
 * keeps cross-references between variables, graphs, nodes and ports consistent.
 */
using UnityEngine;
using SageInternal;
using System;
using System.Collections.Generic;

namespace SageInternal
{
//-----------------------------------------------------------------------------
// Sage Library Config
//
// Stores the configuration data for a library and all the variables and graphs
// it contains.
//-----------------------------------------------------------------------------
[Serializable]
public class SageLibraryConfig
{
	public SageConfigDictionary		LibraryConfig = new SageConfigDictionary();
	public List<SageVariableConfig>	VariableConfigs = new List<SageVariableConfig>();
	public List<SageGraphConfig>	BlendGraphConfigs = new List<SageGraphConfig>();
	public List<SageGraphConfig>	StateGraphConfigs = new List<SageGraphConfig>();
	

	//-----------------------------------------------------------------------------
	// RegenerateGuids
	//
	// Regenerates new IDs for library
	//-----------------------------------------------------------------------------
	public void RegenerateGuids(Dictionary<string, string> guidMappingDict)
	{
		// Entries added to the mapping here are reused by every later call that sees the same old
		// value.
		LibraryConfig.RegenerateGuids(guidMappingDict);
		
		for (int i=0; i<VariableConfigs.Count; ++i) 
			VariableConfigs[i].RegenerateGuids(guidMappingDict);
		
		for (int i=0; i<BlendGraphConfigs.Count; ++i) 
			BlendGraphConfigs[i].RegenerateGuids(guidMappingDict);
		
		for (int i=0; i<StateGraphConfigs.Count; ++i) 
			StateGraphConfigs[i].RegenerateGuids(guidMappingDict);			
	}
}
}
