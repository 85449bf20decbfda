// Stand-in for NGUI (Tasharen's UI library): the UI root at a fixed height in UI units, scaled to the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	[SerializeField] private int m_manualHeight = 720;

	public int activeHeight { get { return m_manualHeight; } }
	public float pixelSizeAdjustment { get { return (float)activeHeight / Screen.height; } }
}
