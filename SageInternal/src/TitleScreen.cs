/*
 * Shows the title screen with a random background and one selectable item. When that item is
 * clicked, the item is disabled, the fade-out is awaited, and the game switches to the
 * deck-builder state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Title screen.
/// </summary>
public class TitleScreen : MonoBehaviour
{
	[SerializeField] private UITexture m_uiTexture;
	[SerializeField] private Material[] materials;
	[SerializeField] private UISelectableItem m_selectable;
	[SerializeField] private FadeUITexture m_fade;
	private bool m_fading;
	
	public UISelectableItem Selectable{ get { return m_selectable; } }

	private UISelectableGroup SelectableGroup
	{
		get
		{
			return GetComponent<UISelectableGroup>();
		}
	}
	
	private void Awake()
	{
		m_selectable.ClickAction = (UISelectable s) =>
		{
			OnTitleClick();
		};
	}

	private void OnEnable()
	{
		// Randomise background.
		m_uiTexture.material = materials[Random.Range(0, materials.Length)];
	}

	public void ShowTitle()
	{
		// Opacity is restored to 1 and the item is made selectable and clickable again, so the
		// title can be shown again after an earlier click turned them off.
		Color c = m_uiTexture.color;
		c.a = 1.0f;
		m_uiTexture.color = c;
		
		gameObject.SetActive(true);

		m_selectable.IsSelectable = true;
		m_selectable.collider.enabled = true;

		UISelectionManager.Instance.SetSelectableGroup(SelectableGroup, true, true);
	}
	
	private void OnTitleClick()
	{
		// wait for fader
		if (!m_fade.IsFading)
		{
			StartCoroutine(DoOnTitleClick());
		}
	}
	
	private IEnumerator DoOnTitleClick()
	{
		// Selection and the collider are turned off before the fade, so further clicks cannot
		// start a second coroutine.
		m_selectable.IsSelectable = false;
		m_selectable.collider.enabled = false;

		UISelectionManager.Instance.SetUICameraSelectedObject(null);

		yield return StartCoroutine(m_fade.Fade(false));
		
		// This runs only after the Fade(false) coroutine has finished.
		Game.Instance.SetActiveGameState<GameState_DeckBuilder>();
	}
}
