// Stand-in for NGUI (Tasharen's UI library): a widget; keeps its colour, alpha and size, and draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] private Color m_color = Color.white;
	[SerializeField] private int m_width = 100;
	[SerializeField] private int m_height = 100;

	public Color color { get { return m_color; } set { m_color = value; } }
	public float alpha { get { return m_color.a; } set { m_color.a = value; } }
	public int width { get { return m_width; } set { m_width = value; } }
	public int height { get { return m_height; } set { m_height = value; } }
}
