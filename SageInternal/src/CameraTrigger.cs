using UnityEngine;

/// <summary>
/// Listens for trigger events and executes a camera action... when things contact it
/// </summary>
public class CameraTrigger : MonoBehaviour 
{
	public delegate void TriggerDelegate();
	private TriggerDelegate m_onEnter; //Action to action when targetable enters the trigger volume
	/// <summary>
	/// Setting this replaces any earlier action.
	/// </summary>
	public TriggerDelegate OnEnter
	{
		get { return m_onEnter; }
		set { m_onEnter = value; }
	}

	private TriggerDelegate m_onExit; //Action to action when targetable leaves the trigger volume
	public TriggerDelegate OnExit
	{
		get { return m_onExit; }
		set { m_onExit = value; }
	}

	/// <summary>
	/// Unity method that is called when a collider actually enters the collider of this trigger volume
	/// </summary>
	private void OnTriggerEnter(Collider a_other)
	{
		Targetable targetable = TargetUtils.GetTargetable(a_other);
		// The enter action runs only for the player, and the null check lets the trigger sit
		// unconfigured.
		if ((IsTargetableValid(targetable)) && (m_onEnter != null))
		{
			m_onEnter();
		}
	}

	/// <summary>
	/// Unity method that is called when a collider actually exits the collider of this trigger volume
	/// </summary>
	private void OnTriggerExit(Collider a_other)
	{
		Targetable targetable = TargetUtils.GetTargetable(a_other);
		// Exit uses the same player test as enter, so companions or enemies leaving never fire the
		// exit action.
		if ((IsTargetableValid(targetable)) && (m_onExit != null))
		{
			m_onExit();
		}
	}

	private bool IsTargetableValid(Targetable a_targetable)
	{
		// Only a targetable carrying a PlayerController passes; a collider with no targetable
		// gives null and is ignored.
		if((a_targetable != null) 
		   && (a_targetable.GetComponent<PlayerController>() != null))
			return true;
		else
			return false;
	}
}
