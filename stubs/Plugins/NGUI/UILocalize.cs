// Stand-in for NGUI (Tasharen's UI library): sets the label beside it to the localized text of its key.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	[SerializeField] private string m_key;

	public string key { get { return m_key; } set { m_key = value; } }

	public void Localize()
	{
		GetComponent<UILabel>().text = Localization.instance.Get(m_key);
	}
}
