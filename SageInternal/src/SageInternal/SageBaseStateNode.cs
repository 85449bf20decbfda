
/*
 * Stores a node name in its config under the "Name" key, on top of the base node's own config
 * handling.
 */
namespace SageInternal
{
	//*****************************************************************************
	//
	// SageBaseStateNode: a node of a state graph that the graph finds by its name
	//
	//*****************************************************************************
	public class SageBaseStateNode : SageBaseNode
	{
		private string m_szName = string.Empty;

		public SageBaseStateNode ()
		{

		}

		public string Name
		{
			get { return m_szName; }
			set { m_szName = value; }
		}

		public override void ReadFromConfig( SageNodeConfig config )
		{
			base.ReadFromConfig( config );

			// The current name is passed as the fallback value, which starts empty.
			m_szName = Config.Strings.Get( "Name", m_szName );
		}

		public override SageNodeConfig WriteToConfig()
		{
			// Set before the base call so that the returned config already holds the name.
			Config.Strings.Set( "Name", m_szName );

			return base.WriteToConfig();
		}
	}
}
