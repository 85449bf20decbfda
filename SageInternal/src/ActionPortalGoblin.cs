/*
 * Opens a spawn portal for a thief-controlled actor: Begin borrows a portal location from the
 * ActionPortalSummonGoblin running on the same actor, instantiates the controller's portal prefab
 * there and makes that portal the controller's destination. Complete stops the portal and drops
 * the reference before finishing the base action.
 */
using UnityEngine;

//=================================================================================================
public class ActionPortalGoblin : Action
{
	//-----------------------------------------------------------------------------------
	// Types:
	//-----------------------------------------------------------------------------------

	//-----------------------------------------------------------------------------------
	// Data:
	//-----------------------------------------------------------------------------------
	private Portal m_portal;

	//-----------------------------------------------------------------------------------
	// Public:
	//-----------------------------------------------------------------------------------

	public Portal Portal
	{
		get
		{
			return m_portal;
		}
	}

	//-----------------------------------------------------------------------------------
	public override bool Begin()
	{
		if(!base.Begin())
		{
			return false;
		}

		// Requires ActionPortalSummonGoblin to be running on this actor; each read of
		// PortalTransform picks a random portal within that action's range.
		ActionPortalSummonGoblin action1 = Actor.GetRunningAction<ActionPortalSummonGoblin>();
		Transform portalTransform = action1.PortalTransform;

		// Spawn from portal
		m_portal = ObjectUtils.Instantiate<Portal>(Controller.PortalPrefab, portalTransform);
		Controller.Destination = m_portal.transform;

		return true;
	}
	
	public override void Complete()
	{
		// Complete expects Begin to have created the portal.
		m_portal.Stop();
		m_portal = null;

		// Continue
		base.Complete();
	}

	//-----------------------------------------------------------------------------------
	// Private:
	//-----------------------------------------------------------------------------------
	private ThiefController Controller
	{
		get
		{
			return Actor.GetComponent<ThiefController>();
		}
	}

	private Targetable Targetable
	{
		get
		{
			return Actor.GetComponent<Targetable>();
		}
	}
}
