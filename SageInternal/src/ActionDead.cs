/*
 * Handles an actor's death and later reanimation. When the controller's AnimateDeath is set, Begin
 * plays the death animation and waits for its die and ragdoll events; otherwise it switches
 * straight to the ragdoll, pushed by the last hit, and fires the die effect. Either way the
 * NavMeshAgent is stopped and disabled and Destroyable is told the actor died. Complete reverses
 * this, re-enabling the agent and calling OnActorResurrect; it is reached through OnReanimated,
 * from Reanimate or from the manual reanimate sequence.
 */
using UnityEngine;

public class ActionDead : Action
{
	[SerializeField] string m_animation = "Death";		
	[SerializeField] float m_animationRagdollImpulseStrength = 400.0f;

	/// <summary>
	/// Cached at Start from the model's children and may be null; Begin and OnRagdoll check for
	/// that.
	/// </summary>
	Ragdoll m_ragdoll;
	
	public bool IsRagdollActive { get { return m_ragdoll.IsActive; } }
	
	private Controller	Controller 	{ get { return Actor.GetComponent<Controller>(); } }
	
	private SageController Animator { get { return Controller.Animator; } }
		
	private Targetable Targetable 	{ get { return Actor.GetComponent<Targetable>(); } }
	
	private Destroyable Destroyable { get { return Actor.GetComponent<Destroyable>(); } }
	
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }
	
	private Ragdoll	Ragdoll { get { return m_ragdoll; } }
	
	protected override void Start()
	{
		base.Start();
		
		m_ragdoll = Controller.Model.GetComponentInChildren<Ragdoll>();
	}
	
	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		
		Controller controller = Controller;
		if (controller != null)
		{		
			if (controller.AnimateDeath)
			{	
				SageController animator = controller.Animator;
				if (animator != null && !string.IsNullOrEmpty(m_animation))
				{
					animator.SendMessage("Trigger", m_animation); 
					
					AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);	
					animatorEvents.OnAnimationEvent += OnAnimationEvent;					
				}
			}
			else
			{
				// apply ragdoll
				Vector3 impulse = Vector3.zero;
				
				Hit lastHitBy = controller.LastHitBy;
				// With no effect on the last hit, the ragdoll gets a zero impulse.
				if (lastHitBy.Effect != null)
				{
					HitImpulse hitImpulse = lastHitBy.Effect.Impulse;
					Quaternion rotation = Quaternion.Euler(hitImpulse.Pitch, hitImpulse.Yaw, hitImpulse.Roll);
						
					// The hit direction is rotated by the effect's pitch, yaw and roll and scaled
					// by its strength; with all angles zero it is just the direction times the
					// strength.
					impulse = rotation * lastHitBy.Direction * hitImpulse.Strength;
				}
				
				Ragdoll ragdoll = Ragdoll;
				if (ragdoll != null)
				{
					ragdoll.SwitchToRagdoll(lastHitBy.Position, impulse, false);
				}
				
				OnDie();					
			}
		}
		
		NavMeshAgent navMeshAgent = NavMeshAgent;
		if (navMeshAgent != null)
		{
			navMeshAgent.Stop();
			// Complete enables the agent again.
			navMeshAgent.enabled = false;
		}
		
		Destroyable.OnActorDie();
		
		return true;
	}
	
	public override void Complete()
	{
		NavMeshAgent navMeshAgent = NavMeshAgent;
		if (navMeshAgent != null)
		{
			navMeshAgent.enabled = true;		
		}
		
		Controller controller = Controller;
		// Unsubscribes under the same conditions Begin used to subscribe.
		if (controller != null && controller.AnimateDeath)
		{	
			SageController animator = controller.Animator;
			if (animator != null && !string.IsNullOrEmpty(m_animation))
			{					
				AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);	
				animatorEvents.OnAnimationEvent -= OnAnimationEvent;					
			}
		}
		
		Destroyable.OnActorResurrect();
		
		CancelInvoke();
		
		base.Complete();
	}
	
	public void Reanimate()
	{
		Controller controller = Controller;
		controller.EffectSet.Trigger("reanimate", controller.Model);
		Ragdoll.ReanimateFromRagdoll(OnReanimated);
	}
	
	public void BeginManualReanimate()
	{
		// Manual reanimation: call this once, then ProcessManualReanimate with the progress, then
		// CompleteManualReanimate to revive or CancelManualReanimate to abort.
		Controller controller = Controller;
		controller.EffectSet.Trigger("reanimate", controller.Model);	
		Ragdoll.BeginReanimate();
	}
	
	public void ProcessManualReanimate(float a_progress)
	{
		Ragdoll.ProcessReanimate(a_progress);
	}
	
	public void CompleteManualReanimate()
	{
		Ragdoll.CompleteReanimate();
		OnReanimated();
	}
	
	public void CancelManualReanimate()
	{
		Ragdoll.CancelReanimate();
	}
	
	private void OnReanimated()
	{
		// Health is restored to full before Complete calls OnActorResurrect.
		Destroyable.HealthRatio = 1.0f;
		
		Complete();
	}
	
	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			return;
		}
		
		switch (a_animationEvent.stringParameter)
		{
		case "die": OnDie(); break;
		case "ragdoll": OnRagdoll(); break;
		}				
	}
	
	private void OnDie()
	{
		Controller controller = Controller;
		controller.EffectSet.Trigger("die", controller.Model);		
	}
	
	private void OnRagdoll()
	{
		Ragdoll ragdoll = Ragdoll;
		if (ragdoll != null)
		{
			// Vector3.forward is world +Z, so the push ignores the actor's facing.
			ragdoll.SwitchToRagdoll(Targetable.AimTransform.position, Vector3.forward * m_animationRagdollImpulseStrength, true);
		}
		
		OnDie();
	}
}
