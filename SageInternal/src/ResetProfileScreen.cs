/*
 * Confirmation screen for a profile reset: Reset restarts the game, and Cancel goes through the
 * settings base class's OnControlCancel.
 */
using UnityEngine;

public class ResetProfileScreen : SettingsScreen 
{
	[SerializeField]
	private UISelectableItem m_resetSelectable;
	[SerializeField]
	private UISelectableItem m_cancelSelectable;
	
	protected override void Awake()
	{	
		base.Awake();
		
		//clicks
		m_resetSelectable.ClickAction = (UISelectable s) => OnReset();
		m_cancelSelectable.ClickAction = (UISelectable s) => OnCancel();
	}

	private void OnReset()
	{
		Game.Instance.Restart();
	}
	
	private void OnCancel()
	{
		OnControlCancel();
	}
}
