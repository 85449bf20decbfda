// Stand-in for NGUI (Tasharen's UI library): the string table. None is loaded, so no language is current and every key is answered with itself.
public class Localization
{
	private static Localization m_instance;

	private string m_currentLanguage;

	public static Localization instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new Localization();
			}
			return m_instance;
		}
	}

	public string currentLanguage { get { return m_currentLanguage; } }

	public static string Localize(string a_key)
	{
		return instance.Get(a_key);
	}

	public string Get(string a_key)
	{
		return a_key;
	}
}
