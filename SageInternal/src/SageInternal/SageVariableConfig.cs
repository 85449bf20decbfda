using UnityEngine;
using SageInternal;
using System;
using System.Collections.Generic;

namespace SageInternal
{
	//-----------------------------------------------------------------------------
	// Sage Variable Config
	//
	// Wrapper class for a Configuration Dictionary for a particular variable.
	//-----------------------------------------------------------------------------
	[Serializable]
	public class SageVariableConfig
	{
		public SageConfigDictionary VariableConfig = new SageConfigDictionary();
		
		//-----------------------------------------------------------------------------
		// RegenerateGuids
		//
		// Regenerates new IDs for variable
		//-----------------------------------------------------------------------------
		public void RegenerateGuids(Dictionary<string, string> guidMappingDict)
		{
			// Delegates to the dictionary, which rewrites only the string entries whose keys
			// contain "guid".
			VariableConfig.RegenerateGuids(guidMappingDict);
		}
	}
}
