// Stand-in for NGUI (Tasharen's UI library): a progress bar; keeps its value and its foreground widget.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] private UIWidget m_foregroundWidget;
	[SerializeField] private float m_value = 1f;

	public UIWidget foregroundWidget { get { return m_foregroundWidget; } set { m_foregroundWidget = value; } }
	public float value { get { return m_value; } set { m_value = value; } }
}
