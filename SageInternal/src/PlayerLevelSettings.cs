/*
 * Holds Inspector-set card counts and map size limits for each player level, looked up by level
 * index.
 */
using UnityEngine;
using System;

public class PlayerLevelSettings : MonoBehaviour
{
	#region Types
	[ Serializable ]
	public class PlayerLevelInfo
	{
		public int EncounterCardCount;
		public int EquipmentCardCount;
		public int MaxMapSize;		
	}
	#endregion

	#region Variables
	[ SerializeField ] private PlayerLevelInfo[ ] m_levelInfo;
	#endregion

	#region Properties
	public int MaxLevel { get { return m_levelInfo.Length - 1; } }
	#endregion

	#region Methods
	public PlayerLevelInfo GetLevelInfo( int a_level )	
	{
		// Out-of-range levels are clamped, so negative levels give entry 0 and levels past the end
		// give the last entry.
		return m_levelInfo[ Mathf.Clamp( a_level, 0, m_levelInfo.Length - 1 ) ];
	}
	#endregion
}
