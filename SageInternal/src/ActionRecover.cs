/*
 * Plays one recovery animation and ends the action when that state exits, clearing the exit
 * callback on Complete so it cannot fire again.
 */
using UnityEngine;

public class ActionRecover : Action
{
	[SerializeField] private string m_animation;

	private Controller Controller
	{
		get { return this.Actor.GetComponent<Controller>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Animator; }
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		this.Animator.SendMessage("Trigger", m_animation);
		this.Animator.SetStateExitedDelegate("Default", m_animation, this.OnAnimationExit);

		return true;
	}

	public override void Complete()
	{
		this.Animator.SetStateExitedDelegate("Default", m_animation, null);

		base.Complete();
	}

	private void OnAnimationExit()
	{
		this.Complete();
	}
}
