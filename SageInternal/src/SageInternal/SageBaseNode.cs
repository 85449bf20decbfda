/*
 * A graph node that owns an ordered list of slots and passes its lifecycle calls (PostInit, status
 * changes, Update, IsActive) to each slot in list order. Register puts a creator for
 * SageNodeType.Base into SageFactory. Saving writes the node's Guid and type into its own
 * dictionary and gathers one config per slot. Loading replaces that dictionary, restores the Guid,
 * and matches slot configs to the existing slots by position; it asks SageFactory to create slots
 * for the rest. Graph and Library resolve through the parent graph and are null while there is
 * none.
 */
using System.Collections.Generic;

namespace SageInternal
{
	//*****************************************************************************
	//
	// SageBaseNode: a node of a graph, holding its slots
	//
	//*****************************************************************************
	public class SageBaseNode : ISageNode
	{
		/// <summary>
		/// Each instance starts with a fresh Guid. ReadFromConfig replaces it with the saved one
		/// when the config has a "Guid" entry, so a loaded node keeps its saved identity.
		/// </summary>
		private string m_szGuid = System.Guid.NewGuid().ToString();
		private SageConfigDictionary m_oConfig = new SageConfigDictionary();
		private ISageEditorNode m_oEditor;
		private ISageGraph m_oParent;
		private List<ISageNodeSlot> m_oSlots = new List<ISageNodeSlot>();

		public SageBaseNode ()
		{

		}

		/// <summary>
		/// nodeConfig is ignored, so the returned node has no slots and a new Guid.
		/// </summary>
		protected static SageBaseNode Create( SageNodeConfig nodeConfig )
		{
			return new SageBaseNode();
		}

		public static void Register()
		{
			SageFactory.RegisterNodeType( SageNodeType.Base, new SageNodeDefinition( new CreateNodeDelegate( Create ) ) );
		}

		public string Guid
		{
			get { return m_szGuid; }
		}

		public SageConfigDictionary Config
		{
			get { return m_oConfig; }
		}

		public ISageEditorNode Editor
		{
			get { return m_oEditor; }
			set { m_oEditor = value; }
		}

		public ISageGraph Parent
		{
			get { return m_oParent; }
			set { m_oParent = value; }
		}

		/// <summary>
		/// Returns the same reference as Parent.
		/// </summary>
		public ISageGraph Graph
		{
			get { return m_oParent; }
		}

		public ISageLibrary Library
		{
			get { return (m_oParent != null) ? m_oParent.Library : null; }
		}

		public List<ISageNodeSlot> Slots
		{
			get { return m_oSlots; }
		}

		public virtual SageNodeType NodeType
		{
			get { return SageNodeType.Base; }
		}

		/// <summary>
		/// A slot already in the list gives false and keeps its Parent. Otherwise the slot is
		/// appended and pointed back at this node, so its Graph and Library resolve through here.
		/// </summary>
		public bool AddSlot( ISageNodeSlot slot )
		{
			if ( m_oSlots.Contains( slot ) )
			{
				return false;
			}

			m_oSlots.Add( slot );
			slot.Parent = this;
			return true;
		}

		/// <summary>
		/// Parent is cleared only when the slot was really in the list. An unknown slot keeps its
		/// parent and the call returns false.
		/// </summary>
		public bool RemoveSlot( ISageNodeSlot slot )
		{
			if ( m_oSlots.Remove( slot ) )
			{
				slot.Parent = null;
				return true;
			}

			return false;
		}

		public virtual void Init()
		{
		}

		public virtual void PostInit()
		{
			for ( int i = 0; i < m_oSlots.Count; ++i )
			{
				m_oSlots[i].PostInit();
			}
		}

		public virtual void OnGraphStatusChanged( SageStatus oldStatus, SageStatus newStatus )
		{
			for ( int i = 0; i < m_oSlots.Count; ++i )
			{
				m_oSlots[i].OnGraphStatusChanged( oldStatus, newStatus );
			}
		}

		/// <summary>
		/// Returns true at the first active slot; a node with no slots is inactive.
		/// </summary>
		public virtual bool IsActive()
		{
			for ( int i = 0; i < m_oSlots.Count; ++i )
			{
				if ( m_oSlots[i].IsActive() )
				{
					return true;
				}
			}

			return false;
		}

		public virtual void Update( float deltaTime )
		{
			for ( int i = 0; i < m_oSlots.Count; ++i )
			{
				m_oSlots[i].Update( deltaTime );
			}
		}

		//-----------------------------------------------------------------------------
		// Configuration API

		/// <summary>
		/// Slot configs are applied in order to the slots Init made; any beyond them are created
		/// with the slot type they were written with.
		/// </summary>
		public virtual void ReadFromConfig( SageNodeConfig config )
		{
			// Replaces the whole dictionary, so keys set on the old one before this call no longer
			// apply.
			m_oConfig = config.NodeConfig;
			m_szGuid = Config.Strings.Get( "Guid", m_szGuid );

			// Example: Init made 2 slots and the config holds 3. Configs 0 and 1 go to the
			// existing slots, and config 2 makes a new slot of its saved NodeSlotType (0 if the
			// key is absent). With fewer configs than slots, the extra slots keep their state.
			for ( int i = 0; i < config.NodeSlotConfigs.Count; ++i )
			{
				if ( i < m_oSlots.Count )
				{
					m_oSlots[i].ReadFromConfig( config.NodeSlotConfigs[i] );
				}
				else
				{
					SageFactory.CreateNodeSlot( this, (SageNodeSlotType)config.NodeSlotConfigs[i].NodeSlotConfig.Ints.Get( "NodeSlotType", 0 ), config.NodeSlotConfigs[i] );
				}
			}
		}

		public virtual SageNodeConfig WriteToConfig()
		{
			// Guid and NodeType go into Config first, so the dictionary placed in the result
			// carries them.
			Config.Strings.Set( "Guid", m_szGuid );
			Config.Ints.Set( "NodeType", (int)NodeType );

			SageNodeConfig oConfig = new SageNodeConfig();
			oConfig.NodeConfig = Config;

			for ( int i = 0; i < m_oSlots.Count; ++i )
			{
				oConfig.NodeSlotConfigs.Add( m_oSlots[i].WriteToConfig() );
			}

			return oConfig;
		}

		public void ClearConfig()
		{
			// Only the dictionary is reset; the Guid field stays, and the next WriteToConfig
			// writes Guid and NodeType back.
			m_oConfig = new SageConfigDictionary();
		}
	}
}
