using UnityEngine;

/// <summary>
/// Placed on a fallen court creature. Once active, the player walking into it fires OnTriggered.
/// </summary>
public class AICourtTrigger : MonoBehaviour
{
	public delegate void TriggerDelegate(AICourtTrigger a_trigger);

	private bool m_isActive;
	private TriggerDelegate m_onTriggered;

	public bool IsActive { get { return m_isActive; } set { m_isActive = value; } }
	public TriggerDelegate OnTriggered { get { return m_onTriggered; } set { m_onTriggered = value; } }

	private void OnTriggerStay(Collider a_collider)
	{
		if (m_isActive && m_onTriggered != null && ObjectUtils.GetParent<PlayerController>(a_collider.transform) != null)
		{
			m_onTriggered(this);
		}
	}
}
