
/*
 * A named library value with a Guid and a config dictionary. Subclasses override VariableType and
 * report new values through RaiseChanged, which fires OnChanged with the type and the value.
 * Saving writes the Guid, the Name and the type into the dictionary; loading restores the Guid and
 * the Name.
 */
namespace SageInternal
{
	//-----------------------------------------------------------------------------
	// Sage Base Variable
	//
	// A named value of a library that graphs read through variable nodes.
	//-----------------------------------------------------------------------------
	public class SageBaseVariable : ISageVariable
	{
		private string m_szGuid = System.Guid.NewGuid().ToString();
		private string m_szName = string.Empty;
		private SageConfigDictionary m_oConfig = new SageConfigDictionary();
		private ISageEditorVariable m_oEditor;
		private ISageLibrary m_oParent;

		/// <summary>
		/// Fired only through RaiseChanged.
		/// </summary>
		public event OnSageVariableChangedDelegate OnChanged;

		public string Guid { get{ return m_szGuid; } }
		public SageConfigDictionary Config { get{ return m_oConfig; } }
		/// <summary>
		/// The base reports None; subclasses give their own type.
		/// </summary>
		public virtual SageVariableType VariableType { get { return SageVariableType.None; } }
		public string Name { get{ return m_szName; } }
		public ISageEditorVariable Editor { get{ return m_oEditor; } set{ m_oEditor = value; } }
		public ISageLibrary Parent { get{ return m_oParent; } set{ m_oParent = value; } }

		protected void RaiseChanged(object value)
		{
			// With no subscribers, RaiseChanged does nothing.
			if (OnChanged != null) {
				OnChanged(VariableType, value);
			}
		}

		public virtual void Init()
		{
		}

		public virtual void PostInit()
		{
		}

		public virtual void Update(float deltaTime)
		{
		}

		public virtual void ReadFromConfig(SageVariableConfig config)
		{
			m_oConfig = config.VariableConfig;

			m_szGuid = Config.Strings.Get("Guid", m_szGuid);
			// The only place Name is set; it stays empty until a config supplies "Name".
			m_szName = Config.Strings.Get("Name", m_szName);
		}

		public virtual SageVariableConfig WriteToConfig()
		{
			Config.Strings.Set("Guid", m_szGuid);
			Config.Strings.Set("Name", m_szName);
			// ReadFromConfig does not read this key back, so the type always comes from the class.
			Config.Ints.Set("VariableType", (int)VariableType);

			SageVariableConfig config = new SageVariableConfig();
			config.VariableConfig = Config;
			return config;
		}

		public void ClearConfig()
		{
			m_oConfig = new SageConfigDictionary();
		}
	}
}
