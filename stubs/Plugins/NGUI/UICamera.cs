// Stand-in for NGUI (Tasharen's UI library): the UI event camera; keeps the selected object (telling it OnSelect), the generic event handler and the control scheme in use, and sends the object selected when the frame began OnKey for the cancel and arrow keys pressed.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme
	{
		Mouse,
		Controller
	}

	public static ControlScheme currentScheme = ControlScheme.Mouse;
	private static GameObject s_selectedObject;
	public static GameObject genericEventHandler;
	private static readonly KeyCode[] s_keys = { KeyCode.Escape, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow };
	private GameObject m_keyTarget;

	/// <summary>
	/// Changing the selection tells the old object OnSelect(false) and the new one OnSelect(true).
	/// </summary>
	public static GameObject selectedObject
	{
		get { return s_selectedObject; }
		set
		{
			if (s_selectedObject == value)
			{
				return;
			}
			GameObject old = s_selectedObject;
			s_selectedObject = value;
			if (old != null && old.activeInHierarchy)
			{
				old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			}
			if (value != null && value.activeInHierarchy)
			{
				value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// A key pressed this frame goes to the object that was selected when the frame began.
	/// </summary>
	private void Update()
	{
		foreach (KeyCode key in s_keys)
		{
			if (m_keyTarget != null && Input.GetKeyDown(key))
			{
				m_keyTarget.SendMessage("OnKey", key, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void LateUpdate()
	{
		m_keyTarget = s_selectedObject;
	}
}
