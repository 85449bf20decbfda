/*
 * Shows a slot's icon and toggles a selection sprite as its selectable item is selected or
 * deselected.
 */
using UnityEngine;

public class PaperdollNode : MonoBehaviour {
	[SerializeField]
	private UISprite m_icon;
	[SerializeField]
	private UISprite m_selectedSprite;
	[SerializeField]
	private UISelectableItem m_selectable;

	public string Icon {
		set { m_icon.spriteName = value;    }
	}

	public UISelectableItem Selectable {
		get { return m_selectable; }
	}

	private void Start() {
		m_selectable.OnSelectEvent += OnSelected;
		// Hides the selection sprite at start, before any select event arrives.
		OnSelected(null, false);
	}

	private void OnSelected(UISelectable a_selectable, bool a_selected) {
		m_selectedSprite.enabled = a_selected;
	}
}
