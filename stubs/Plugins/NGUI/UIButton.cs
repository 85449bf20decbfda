// Stand-in for NGUI (Tasharen's UI library): a button; keeps whether it is enabled.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	[SerializeField] private bool m_isEnabled = true;

	public bool isEnabled { get { return m_isEnabled; } set { m_isEnabled = value; } }
}
