/*
 * Static access point for the three UISelection channels (Primary, Secondary and Dialogue). It is
 * backed by a single instance that is set in Awake and cleared in OnDestroy. It maps categories to
 * selections and back, and finds which selection owns the object that UICamera currently has
 * selected.
 */
using UnityEngine;
using System;

/// <summary>
/// UISelectionManager. This manages the currently selected element the UIcamera.
/// Each selectionManager represents a channel by which object can be activated.
/// </summary>
public class UISelectionManager : MonoBehaviour 
{
	[SerializeField] private UISelection m_primary;
	[SerializeField] private UISelection m_secondary;
	[SerializeField] private UISelection m_dialogue;
	
	private static UISelectionManager m_instance;
	
	/// <summary>
	/// Instance is another name for Primary. Like the other accessors except GetSelection, it
	/// requires a live manager.
	/// </summary>
	public static UISelection Instance{ get { return m_instance.m_primary; } }
	
	public static UISelection Primary{ get { return m_instance.m_primary; } }
	public static UISelection Secondary{ get { return m_instance.m_secondary; } }
	public static UISelection Dialogue{ get { return m_instance.m_dialogue; } }

	public static UISelection CurrentSelection
	{
		get
		{
			UISelectable selectable = null;
			// Whatever UICamera has selected must carry a UISelectable; the owning selection is
			// read from that component.
			GameObject obj = UICamera.selectedObject;
			
			if (obj != null)
			{
				selectable = obj.GetComponent<UISelectable>();
				
				return selectable.Selection;
			}

			return null;
		}
	}
	
	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	public static UISelection GetSelection(UISelection.Category a_selectionCategory)
	{
		if (m_instance == null)
		{
			// This is the only accessor that returns null, rather than failing, when no manager
			// exists.
			return null;
		}

		switch(a_selectionCategory)
		{
		case UISelection.Category.Primary:
			return m_instance.m_primary;
		case UISelection.Category.Secondary:
			return m_instance.m_secondary;
		case UISelection.Category.Dialogue:
			return m_instance.m_dialogue;
		default:
			throw new NotSupportedException();
		}
	}
	
	public static UISelection.Category GetCategory(UISelection a_selection)
	{
		// Matching is by reference. A UISelection that is not one of the three assigned here
		// causes NotSupportedException; UISelection.IsValid relies on this through the Primary,
		// Secondary, Dialogue order.
		if (a_selection == m_instance.m_primary)
		{
			return UISelection.Category.Primary;
		}
		else if (a_selection == m_instance.m_secondary)
		{
			return UISelection.Category.Secondary;
		}
		else if (a_selection == m_instance.m_dialogue)
		{
			return UISelection.Category.Dialogue;
		}
		
		throw new NotSupportedException();
	}
}
