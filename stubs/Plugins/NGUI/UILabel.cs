// Stand-in for NGUI (Tasharen's UI library): a text widget; keeps its text and font size, and prints its text into its own size.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string m_text = "";
	[SerializeField] private int m_fontSize = 16;

	public string text { get { return m_text; } set { m_text = value; } }
	public int fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
	public Vector2 printedSize { get { return new Vector2(width, height); } }
}
