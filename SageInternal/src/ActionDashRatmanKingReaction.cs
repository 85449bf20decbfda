/*
 * Plays a player's reaction to being caught by the lunge in ActionDashRatmanKing. Begin clears
 * stun, prone and frozen, resets the attack, triggers the hit animation and turns the player
 * toward the attacker; leaving that state posts a custom stimulus when PostStimulii is set and
 * otherwise completes.
 */
using UnityEngine;

public class ActionDashRatmanKingReaction : Action
{
	[SerializeField] string m_animation = "Hit";
	
	private PlayerController Controller { get { return Actor.GetComponent<PlayerController>(); } }
	
	private SageController Animator { get { return Controller.Animator; } }
	
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }
	
	private Targetable Targetable {	get { return Actor.GetComponent<Targetable>(); } }	
	
	public override bool Begin()
    {
		if (!base.Begin())
		{
			return false;
		}					
		
		// Used below without a null check, so this action must be started by that stimulus.
		StimulusRatmanKingReaction stimulus = Actor.ActiveStimulus as StimulusRatmanKingReaction;
		
		PlayerController controller = Controller;
		
		controller.Stunned = null;
		controller.Prone = null;	
		controller.Frozen = null;
		
		controller.Combat.ResetAttack();
		
		SageController animator = controller.Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);	
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
		}
		
		// Direction points from the attacker to this actor, so its negation faces the attacker.
		Actor.transform.rotation = Quaternion.LookRotation(-stimulus.Action.Direction);
		
		return true;
	}
	
	public override void Complete()
	{
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animation, null);
		}
		
		StopAllCoroutines();
		
		base.Complete();
	}
	
	private void OnAnimationExit()
	{
		if (PostStimulii)
		{
			PostCustomStimulus();			
		}
		else
		{
			Complete();
		}
	}
}
