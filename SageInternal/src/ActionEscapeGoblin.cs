/*
 * Lets a thief actor escape once it stands near its destination. Check tests the distance. Begin
 * plays the escape animation, stops and disables navigation, makes the actor untargetable and
 * invulnerable, and turns it to face the destination. When the escape state exits, the portal of
 * the running ActionPortalGoblin is stopped and the controller's Escape is called.
 */
using UnityEngine;

public class ActionEscapeGoblin : Action, IActionCondition
{
	[SerializeField]
	private string m_animation = "Escape";

	[SerializeField]
	private float m_distance = 1.0f;

	ThiefController Controller { get { return Actor.GetComponent<ThiefController>(); } }

	SageController Animator { get { return Controller.Animator; } }

	NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }

	Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	Destroyable Destroyable { get { return Actor.GetComponent<Destroyable>(); } }

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		var animator = Animator;
		animator.SendMessage("Trigger", m_animation);
		animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);

		var agent = NavMeshAgent;
		if (agent != null)
		{
			agent.Stop();
			agent.enabled = false;
		}

		Targetable.enabled = false;
		// Invulnerable is a counter, and this adds one to it.
		++Destroyable.Invulnerable;

		var transform = Actor.transform;
		var toGoal = Controller.Destination.position - transform.position;
		// Flattening the offset keeps the actor upright while it turns toward the destination.
		toGoal.y = 0.0f;
		transform.rotation = Quaternion.LookRotation(toGoal);

		return true;
	}

	void OnAnimationExit()
	{
		var portalAction = Actor.GetRunningAction<ActionPortalGoblin>();
		portalAction.Portal.Stop();

		Controller.Escape();
	}

	public bool Check()
	{
		ThiefController controller = Controller;
		if (controller.Destination == null)
		{
			return false;
		}

		float distanceToLoots = Vector3.Distance(controller.transform.position, controller.Destination.position);
		// With m_distance 1.0, a thief 0.8 units from the destination passes and one 1.2 units
		// away fails.
		if (distanceToLoots > m_distance)
		{
			return false;
		}

		return true;
	}
}
