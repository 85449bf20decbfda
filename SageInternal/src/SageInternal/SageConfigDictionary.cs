using UnityEngine;
using SageInternal;
using System;
using System.Collections.Generic;

namespace SageInternal
{
	//-----------------------------------------------------------------------------
	// Generic value table class
	//
	// Used to store configuration data in a variable/graph/node/node slot.
	// For example:
	//
	// m_szListenStartGuids    Start Guid1    Start Guid2    Start Guid3    Start Guid4
	// m_szListenStepGuids     Step Guid1     Step Guid2     Step Guid3     Step Guid4
	// m_szTimerTimeGuids      Time Guid1     Time Guid2     Time Guid3     Time Guid4
	// m_szCounterValueGuids   Value Guid1    Value Guid2    Value Guid3    Value Guid4 
	//-----------------------------------------------------------------------------
	[Serializable]
	public class SageValueTable<T>
	{
		/// <summary>
		/// Names and Values are parallel lists: the value for Names[i] is Values[i]. Every method
		/// keeps both lists the same length.
		/// </summary>
		[SerializeField]
		protected List<string> Names = new List<string>();
		[SerializeField]
		protected List<T> Values = new List<T>();

		//-----------------------------------------------------------------------------
		// Get
		//
		// Returns the value stored for a given name
		//-----------------------------------------------------------------------------
		public T Get(string name, T defaultValue)
		{
			// A lookup of a missing name inserts it with defaultValue, so Get also mutates the
			// table and later reads return that stored value.
			if (!Names.Contains(name))
				Set(name, defaultValue);

			// Always true after the Set above; the lookup returns the stored value, which for a
			// new key is the default.
			if (Names.Contains(name))
				return Get(Names.IndexOf(name), defaultValue);

			return defaultValue;
		}

		//-----------------------------------------------------------------------------
		// Set
		//
		// Set the value associated with a given name
		//-----------------------------------------------------------------------------
		public void Set(string name, T value)
		{
			// Names are unique: setting an existing name overwrites its value in place and keeps
			// its position.
			if (!Names.Contains(name))
			{
				Names.Add(name);
				Values.Add(value);
			}
			
			else
			{
				int index = Names.IndexOf(name);
				Values[index] = value;
			}
		}
		
		//-----------------------------------------------------------------------------
		// Remove
		//
		// Removes the name and associated value from the table
		//-----------------------------------------------------------------------------
		public bool Remove(string name)
		{
			// Removes from both lists at the same index so they stay aligned. Returns false if the
			// name is absent.
			if (Names.Contains(name))
			{
				int index = Names.IndexOf(name);
				Names.RemoveAt(index);
				Values.RemoveAt(index);
				return true;
			}

			return false;
		}

		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageValueTable<T> Clone()
		{
			// Copies only up to the shorter list, so a mismatched pair of lists still clones
			// without an index error. Elements are copied by assignment, so reference-typed values
			// are shared.
			SageValueTable<T> valueTable = new SageValueTable<T>();	
			
			// An empty table yields an empty clone.
			for (int i = 0; i<Names.Count && i<Values.Count; ++i)
			{
				valueTable.Names.Add( Names[i] );
				valueTable.Values.Add( Values[i] );
			}
			
			return valueTable;
		}

		//-----------------------------------------------------------------------------
		// Get (private)
		//
		// Returns value at the given index
		//-----------------------------------------------------------------------------
		private T Get(int index, T defaultValue)
		{
			// Falls back to defaultValue if the Values list is shorter than Names.
			if (index >= 0 && index < Values.Count)
				return Values[index];

			return defaultValue;
		}
	}

	//-----------------------------------------------------------------------------
	// Value tables for different types
	//-----------------------------------------------------------------------------
	[Serializable]
	public class SageFloatTable
	{
		/// <summary>
		/// Non-generic copy of SageValueTable for float, with the same parallel-list rules and the
		/// same insert-on-read Get.
		/// </summary>
		[SerializeField]
		protected List<string> Names = new List<string>();
		[SerializeField]
		protected List<float> Values = new List<float>();

		//-----------------------------------------------------------------------------
		// Get
		//
		// Returns the value stored for a given name
		//-----------------------------------------------------------------------------
		public float Get(string name, float defaultValue)
		{
			if (!Names.Contains(name))
				Set(name, defaultValue);
			
			if (Names.Contains(name))
				return Get(Names.IndexOf(name), defaultValue);
			
			return defaultValue;
		}
		
		//-----------------------------------------------------------------------------
		// Set
		//
		// Set the value associated with a given name
		//-----------------------------------------------------------------------------
		public void Set(string name, float value)
		{
			if (!Names.Contains(name))
			{
				Names.Add(name);
				Values.Add(value);
			}
			else
			{
				int index = Names.IndexOf(name);
				Values[index] = value;
			}
		}
		
		//-----------------------------------------------------------------------------
		// Remove
		//
		// Removes the name and associated value from the table
		//-----------------------------------------------------------------------------
		public bool Remove(string name)
		{
			if (Names.Contains(name))
			{
				int index = Names.IndexOf(name);
				Names.RemoveAt(index);
				Values.RemoveAt(index);
				return true;
			}

			return false;
		}

		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageFloatTable Clone()
		{
			SageFloatTable valueTable = new SageFloatTable();	
			
			for (int i = 0; i<Names.Count && i<Values.Count; ++i)
			{
				valueTable.Names.Add( Names[i] );
				valueTable.Values.Add( Values[i] );
			}
			
			return valueTable;
		}
		
		//-----------------------------------------------------------------------------
		// Get (private)
		//
		// Returns value at the given index
		//-----------------------------------------------------------------------------
		private float Get(int index, float defaultValue)
		{
			if (index >= 0 && index < Values.Count)
				return Values[index];
			
			return defaultValue;
		}
	}

	/// <summary>
	/// Int version of the value table; it behaves the same way as the float table.
	/// </summary>
	[Serializable]
	public class SageIntTable
	{
		[SerializeField]
		protected List<string> Names = new List<string>();
		[SerializeField]
		protected List<int> Values = new List<int>();
		
		//-----------------------------------------------------------------------------
		// Get
		//
		// Returns the value stored for a given name
		//-----------------------------------------------------------------------------
		public int Get(string name, int defaultValue)
		{
			if (!Names.Contains(name))
				Set(name, defaultValue);

			if (Names.Contains(name))
				return Get(Names.IndexOf(name), defaultValue);

			return defaultValue;
		}
		
		//-----------------------------------------------------------------------------
		// Set
		//
		// Set the value associated with a given name
		//-----------------------------------------------------------------------------
		public void Set(string name, int value)
		{
			if (!Names.Contains(name))
			{
				Names.Add(name);
				Values.Add(value);
			}
			
			else
			{
				int index = Names.IndexOf(name);
				Values[index] = value;
			}
		}
		
		//-----------------------------------------------------------------------------
		// Remove
		//
		// Removes the name and associated value from the table
		//-----------------------------------------------------------------------------
		public bool Remove(string name)
		{
			if (Names.Contains(name))
			{
				int index = Names.IndexOf(name);
				Names.RemoveAt(index);
				Values.RemoveAt(index);
				return true;
			}
			
			return false;
		}

		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageIntTable Clone()
		{
			SageIntTable valueTable = new SageIntTable();	
			
			for (int i = 0; i<Names.Count && i<Values.Count; ++i)
			{
				valueTable.Names.Add( Names[i] );
				valueTable.Values.Add( Values[i] );
			}
			
			return valueTable;
		}
		
		//-----------------------------------------------------------------------------
		// Get (private)
		//
		// Returns value at the given index
		//-----------------------------------------------------------------------------
		private int Get(int index, int defaultValue)
		{
			if (index >= 0 && index < Values.Count)
				return Values[index];
			
			return defaultValue;
		}
	}

	/// <summary>
	/// String version of the value table. It adds GetCount and GetPair so that RegenerateGuids can
	/// walk its entries by index.
	/// </summary>
	[Serializable]
	public class SageStringTable
	{
		[SerializeField]
		protected List<string> Names = new List<string>();
		[SerializeField]
		protected List<string> Values = new List<string>();
		
		//-----------------------------------------------------------------------------
		// Get
		//
		// Returns the value stored for a given name
		//-----------------------------------------------------------------------------
		public string Get(string name, string defaultValue)
		{
			// A missing name is stored with defaultValue, which may be null.
			if (!Names.Contains(name))
				Set(name, defaultValue);
			
			if (Names.Contains(name))
				return GetInternal(Names.IndexOf(name), defaultValue);
			
			return defaultValue;
		}
		
		//-----------------------------------------------------------------------------
		// Set
		//
		// Set the value associated with a given name
		//-----------------------------------------------------------------------------
		public void Set(string name, string value)
		{
			if (!Names.Contains(name))
			{
				Names.Add(name);
				Values.Add(value);
			}
			
			else
			{
				int index = Names.IndexOf(name);
				Values[index] = value;
			}
		}
		
		//-----------------------------------------------------------------------------
		// Remove
		//
		// Removes the name and associated value from the table
		//-----------------------------------------------------------------------------
		public bool Remove(string name)
		{
			if (Names.Contains(name))
			{
				int index = Names.IndexOf(name);
				Names.RemoveAt(index);
				Values.RemoveAt(index);
				return true;
			}
			
			return false;
		}
		
		//-----------------------------------------------------------------------------
		// GetCount
		//
		// Returns the number of items in the table
		//-----------------------------------------------------------------------------
		public int GetCount()
		{
			// Counts Names; GetPair assumes Values is at least this long.
			return Names.Count;
		}
		
		//-----------------------------------------------------------------------------
		// GetPair
		//
		// Returns the pair from the specified index
		//-----------------------------------------------------------------------------
		public KeyValuePair<string,string> GetPair(int i)
		{
			// No bounds check: i must be in 0..GetCount()-1.
			return new KeyValuePair<string, string>(Names[i], Values[i]);
		}
		
		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageStringTable Clone()
		{
			SageStringTable valueTable = new SageStringTable();	
			
			for (int i = 0; i<Names.Count && i<Values.Count; ++i)
			{
				valueTable.Names.Add( Names[i] );
				valueTable.Values.Add( Values[i] );
			}
			
			return valueTable;
		}
		
		//-----------------------------------------------------------------------------
		// GetInternal (private)
		//
		// Returns value at the given index
		//-----------------------------------------------------------------------------
		private string GetInternal(int index, string defaultValue)
		{
			if (index >= 0 && index < Values.Count)
				return Values[index];
			
			return defaultValue;
		}
	}

	/// <summary>
	/// Bool version of the value table, with the same behaviour.
	/// </summary>
	[Serializable]
	public class SageBoolTable
	{
		[SerializeField]
		protected List<string> Names = new List<string>();
		[SerializeField]
		protected List<bool> Values = new List<bool>();
		
		//-----------------------------------------------------------------------------
		// Get
		//
		// Returns the value stored for a given name
		//-----------------------------------------------------------------------------
		public bool Get(string name, bool defaultValue)
		{
			if (!Names.Contains(name))
				Set(name, defaultValue);

			if (Names.Contains(name))
				return Get(Names.IndexOf(name), defaultValue);

			return defaultValue;
		}
		
		//-----------------------------------------------------------------------------
		// Set
		//
		// Set the value associated with a given name
		//-----------------------------------------------------------------------------
		public void Set(string name, bool value)
		{
			if (!Names.Contains(name))
			{
				Names.Add(name);
				Values.Add(value);
			}
			
			else
			{
				int index = Names.IndexOf(name);
				Values[index] = value;
			}
		}
		
		//-----------------------------------------------------------------------------
		// Remove
		//
		// Removes the name and associated value from the table
		//-----------------------------------------------------------------------------
		public bool Remove(string name)
		{
			if (Names.Contains(name))
			{
				int index = Names.IndexOf(name);
				Names.RemoveAt(index);
				Values.RemoveAt(index);
				return true;
			}
			
			return false;
		}
		
		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageBoolTable Clone()
		{
			SageBoolTable valueTable = new SageBoolTable();	
			
			for (int i = 0; i<Names.Count && i<Values.Count; ++i)
			{
				valueTable.Names.Add( Names[i] );
				valueTable.Values.Add( Values[i] );
			}
			
			return valueTable;
		}
		
		//-----------------------------------------------------------------------------
		// Get (private)
		//
		// Returns value at the given index
		//-----------------------------------------------------------------------------
		private bool Get(int index, bool defaultValue)
		{
			if (index >= 0 && index < Values.Count)
				return Values[index];
			
			return defaultValue;
		}
	}
	
	/// <summary>
	/// Vector2 version of the value table, with the same behaviour.
	/// </summary>
	[Serializable]
	public class SageVector2Table
	{
		[SerializeField]
		protected List<string> Names = new List<string>();
		[SerializeField]
		protected List<Vector2> Values = new List<Vector2>();
		
		//-----------------------------------------------------------------------------
		// Get
		//
		// Returns the value stored for a given name
		//-----------------------------------------------------------------------------
		public Vector2 Get(string name, Vector2 defaultValue)
		{
			if (!Names.Contains(name))
				Set(name, defaultValue);

			if (Names.Contains(name))
				return Get(Names.IndexOf(name), defaultValue);

			return defaultValue;
		}
		
		//-----------------------------------------------------------------------------
		// Set
		//
		// Set the value associated with a given name
		//-----------------------------------------------------------------------------
		public void Set(string name, Vector2 value)
		{
			if (!Names.Contains(name))
			{
				Names.Add(name);
				Values.Add(value);
			}
			
			else
			{
				int index = Names.IndexOf(name);
				Values[index] = value;
			}
		}
		
		//-----------------------------------------------------------------------------
		// Remove
		//
		// Removes the name and associated value from the table
		//-----------------------------------------------------------------------------
		public bool Remove(string name)
		{
			if (Names.Contains(name))
			{
				int index = Names.IndexOf(name);
				Names.RemoveAt(index);
				Values.RemoveAt(index);
				return true;
			}
			
			return false;
		}
		
		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageVector2Table Clone()
		{
			SageVector2Table valueTable = new SageVector2Table();	
			
			for (int i = 0; i<Names.Count && i<Values.Count; ++i)
			{
				valueTable.Names.Add( Names[i] );
				valueTable.Values.Add( Values[i] );
			}
			
			return valueTable;
		}
		
		//-----------------------------------------------------------------------------
		// Get (private)
		//
		// Returns value at the given index
		//-----------------------------------------------------------------------------
		private Vector2 Get(int index, Vector2 defaultValue)
		{
			if (index >= 0 && index < Values.Count)
				return Values[index];
			
			return defaultValue;
		}
	}
	
	/// <summary>
	/// Vector3 version of the value table, with the same behaviour.
	/// </summary>
	[Serializable]
	public class SageVector3Table
	{
		[SerializeField]
		protected List<string> Names = new List<string>();
		[SerializeField]
		protected List<Vector3> Values = new List<Vector3>();
		
		//-----------------------------------------------------------------------------
		// Get
		//
		// Returns the value stored for a given name
		//-----------------------------------------------------------------------------
		public Vector3 Get(string name, Vector3 defaultValue)
		{
			if (!Names.Contains(name))
				Set(name, defaultValue);
			
			if (Names.Contains(name))
				return Get(Names.IndexOf(name), defaultValue);
			
			return defaultValue;
		}
		
		//-----------------------------------------------------------------------------
		// Set
		//
		// Set the value associated with a given name
		//-----------------------------------------------------------------------------
		public void Set(string name, Vector3 value)
		{
			if (!Names.Contains(name))
			{
				Names.Add(name);
				Values.Add(value);
			}
			
			else
			{
				int index = Names.IndexOf(name);
				Values[index] = value;
			}
		}
		
		//-----------------------------------------------------------------------------
		// Remove
		//
		// Removes the name and associated value from the table
		//-----------------------------------------------------------------------------
		public bool Remove(string name)
		{
			if (Names.Contains(name))
			{
				int index = Names.IndexOf(name);
				Names.RemoveAt(index);
				Values.RemoveAt(index);
				return true;
			}
			
			return false;
		}
		
		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageVector3Table Clone()
		{
			SageVector3Table valueTable = new SageVector3Table();	
			
			for (int i = 0; i<Names.Count && i<Values.Count; ++i)
			{
				valueTable.Names.Add( Names[i] );
				valueTable.Values.Add( Values[i] );
			}
			
			return valueTable;
		}
		
		//-----------------------------------------------------------------------------
		// Get (private)
		//
		// Returns value at the given index
		//-----------------------------------------------------------------------------
		private Vector3 Get(int index, Vector3 defaultValue)
		{
			if (index >= 0 && index < Values.Count)
				return Values[index];
			
			return defaultValue;
		}
	}
	
	/// <summary>
	/// Vector4 version of the value table, with the same behaviour.
	/// </summary>
	[Serializable]
	public class SageVector4Table
	{
		[SerializeField]
		protected List<string> Names = new List<string>();
		[SerializeField]
		protected List<Vector4> Values = new List<Vector4>();
		
		//-----------------------------------------------------------------------------
		// Get
		//
		// Returns the value stored for a given name
		//-----------------------------------------------------------------------------
		public Vector4 Get(string name, Vector4 defaultValue)
		{
			if (!Names.Contains(name))
				Set(name, defaultValue);

			if (Names.Contains(name))
				return Get(Names.IndexOf(name), defaultValue);

			return defaultValue;
		}
		
		//-----------------------------------------------------------------------------
		// Set
		//
		// Set the value associated with a given name
		//-----------------------------------------------------------------------------
		public void Set(string name, Vector4 value)
		{
			if (!Names.Contains(name))
			{
				Names.Add(name);
				Values.Add(value);
			}
			
			else
			{
				int index = Names.IndexOf(name);
				Values[index] = value;
			}
		}
		
		//-----------------------------------------------------------------------------
		// Remove
		//
		// Removes the name and associated value from the table
		//-----------------------------------------------------------------------------
		public bool Remove(string name)
		{
			if (Names.Contains(name))
			{
				int index = Names.IndexOf(name);
				Names.RemoveAt(index);
				Values.RemoveAt(index);
				return true;
			}
			
			return false;
		}
		
		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageVector4Table Clone()
		{
			SageVector4Table valueTable = new SageVector4Table();	
			
			for (int i = 0; i<Names.Count && i<Values.Count; ++i)
			{
				valueTable.Names.Add( Names[i] );
				valueTable.Values.Add( Values[i] );
			}
			
			return valueTable;
		}
		
		//-----------------------------------------------------------------------------
		// Get (private)
		//
		// Returns value at the given index
		//-----------------------------------------------------------------------------
		private Vector4 Get(int index, Vector4 defaultValue)
		{
			if (index >= 0 && index < Values.Count)
				return Values[index];
			
			return defaultValue;
		}
	}
	
	/// <summary>
	/// Color version of the value table, with the same behaviour.
	/// </summary>
	[Serializable]
	public class SageColorTable
	{
		[SerializeField]
		protected List<string> Names = new List<string>();
		[SerializeField]
		protected List<Color> Values = new List<Color>();
		
		//-----------------------------------------------------------------------------
		// Get
		//
		// Returns the value stored for a given name
		//-----------------------------------------------------------------------------
		public Color Get(string name, Color defaultValue)
		{
			if (!Names.Contains(name))
				Set(name, defaultValue);

			if (Names.Contains(name))
				return Get(Names.IndexOf(name), defaultValue);

			return defaultValue;
		}
		
		//-----------------------------------------------------------------------------
		// Set
		//
		// Set the value associated with a given name
		//-----------------------------------------------------------------------------
		public void Set(string name, Color value)
		{
			if (!Names.Contains(name))
			{
				Names.Add(name);
				Values.Add(value);
			}
			
			else
			{
				int index = Names.IndexOf(name);
				Values[index] = value;
			}
		}
		
		//-----------------------------------------------------------------------------
		// Remove
		//
		// Removes the name and associated value from the table
		//-----------------------------------------------------------------------------
		public bool Remove(string name)
		{
			if (Names.Contains(name))
			{
				int index = Names.IndexOf(name);
				Names.RemoveAt(index);
				Values.RemoveAt(index);
				return true;
			}
			
			return false;
		}
		
		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageColorTable Clone()
		{
			SageColorTable valueTable = new SageColorTable();	
			
			for (int i = 0; i<Names.Count && i<Values.Count; ++i)
			{
				valueTable.Names.Add( Names[i] );
				valueTable.Values.Add( Values[i] );
			}
			
			return valueTable;
		}
		
		//-----------------------------------------------------------------------------
		// Get (private)
		//
		// Returns value at the given index
		//-----------------------------------------------------------------------------
		private Color Get(int index, Color defaultValue)
		{
			if (index >= 0 && index < Values.Count)
				return Values[index];
			
			return defaultValue;
		}
	}
	
	//-----------------------------------------------------------------------------
	// Sage Config Dictionary
	//
	// Stores configuration data for variables, graphs, nodes, and node slots.
	//-----------------------------------------------------------------------------
	[Serializable]
	public class SageConfigDictionary
	{
		[SerializeField]
		protected SageBoolTable m_oBools = new SageBoolTable();
		[SerializeField]
		protected SageFloatTable m_oFloats = new SageFloatTable();
		[SerializeField]
		protected SageIntTable m_oInts = new SageIntTable();
		[SerializeField]
		protected SageStringTable m_oStrings = new SageStringTable();
		[SerializeField]
		protected SageVector2Table m_oVector2s = new SageVector2Table();
		[SerializeField]
		protected SageVector3Table m_oVector3s = new SageVector3Table();
		[SerializeField]
		protected SageVector4Table m_oVector4s = new SageVector4Table();
		[SerializeField]
		protected SageColorTable m_oColors = new SageColorTable();
		
		public SageBoolTable			Bools		    {get {return m_oBools;}}
		public SageFloatTable			Floats			{get {return m_oFloats;}}
		public SageIntTable				Ints			{get {return m_oInts;}}
		public SageStringTable			Strings			{get {return m_oStrings;}}
		public SageVector2Table			Vector2s		{get {return m_oVector2s;}}
		public SageVector3Table			Vector3s		{get {return m_oVector3s;}}
		public SageVector4Table			Vector4s		{get {return m_oVector4s;}}
		public SageColorTable			Colors			{get {return m_oColors;}}
		
		//-----------------------------------------------------------------------------
		// Clone
		//
		// Returns a new instance of itself and its values
		//-----------------------------------------------------------------------------
		public SageConfigDictionary Clone() 
		{
			// Each table is cloned on its own, so edits to the copy do not reach the original's
			// lists.
			return new SageConfigDictionary {
				m_oBools    = m_oBools.Clone(),
				m_oFloats   = m_oFloats.Clone(),
				m_oInts     = m_oInts.Clone(),
				m_oStrings  = m_oStrings.Clone(),
				m_oVector2s = m_oVector2s.Clone(),
				m_oVector3s = m_oVector3s.Clone(),
				m_oVector4s = m_oVector4s.Clone(),
				m_oColors   = m_oColors.Clone()
			};
		}
		
		//-----------------------------------------------------------------------------
		// RegenerateGuids
		//
		// Regenerates new GUIDs from key-value pairs in a given library
		//-----------------------------------------------------------------------------
		public void RegenerateGuids(Dictionary<string, string> guidMappingDict)
		{
			// Set only overwrites existing keys here, so the count does not change during the
			// loop.
			for (int i=0; i<Strings.GetCount(); ++i) 
			{
				KeyValuePair<string,string> pair = Strings.GetPair(i);
				
				// Any string entry whose key contains "guid" (any case) is treated as an
				// identifier. Other string entries are left untouched.
				if ( pair.Key.ToLower().Contains("guid") && pair.Value != null )
				{
					// The shared mapping makes the same old id map to the same new id everywhere
					// in one pass, so cross-references stay consistent. Example: two entries
					// holding "A" both become the same new value.
					if ( !guidMappingDict.ContainsKey( pair.Value ) )
						guidMappingDict[ pair.Value ] = Guid.NewGuid().ToString();
					
					// Overwrites in place, so the key keeps its position in the table.
					Strings.Set(pair.Key, guidMappingDict[ pair.Value ] );
				}
			}
		}	
	}
}
