// Stand-in for NGUI (Tasharen's UI library): an atlas sprite widget; keeps its sprite name.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] private string m_spriteName;

	public string spriteName { get { return m_spriteName; } set { m_spriteName = value; } }
}
