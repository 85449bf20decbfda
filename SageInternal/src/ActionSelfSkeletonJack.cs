using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Action for turning re-animated skeletons to Jacks-o-Lantern temporarily.
/// </summary>
#if UNITY_EDITOR
[AddComponentMenu("Bluefen Studio/Action/AI/Self/Skeleton Jack")]
#endif
public class ActionSelfSkeletonJack : Action, IActionCondition
{
	[SerializeField] private float m_cooldown = default(float);
	[SerializeField] private int m_hits = 3;
	[SerializeField] private string m_animation = "Jack";
	[SerializeField] private string m_animationOut = "JackEnd";
	[SerializeField] private string m_animationVariable = "Jack";
	[SerializeField] private float m_reanimateDuration = 5.0f;
	[SerializeField] private float m_reanimateHitOffset = 0.5f;
	[SerializeField] private AnimationCurve m_reanimateCurve = AnimationCurve.EaseInOut( 0, 0, 1, 1 );

	private List<ActionDead> m_targetActions = new List<ActionDead>();
	private List<ActionDead> m_targetActionsQuery = new List<ActionDead>();
	private float? m_reanimateTime;
	private float m_nextAvailableTime;
	private int m_hitCount;

	private AIController Controller { get { return Actor.GetComponent<AIController>() as AIController; } }
	private SageController Animator { get { return Controller.Animator; } }
	private Targetable Targetable { get { return Actor.GetComponent<Targetable>() as Targetable; } }
	private bool IsCoolingDown { get { return m_nextAvailableTime > Time.time; } }
	private float Cooldown { get { return m_cooldown * Controller.CooldownMultiplier; } }

	public override bool Begin()
	{
		if( !base.Begin() ) {
			return false;
		}

		m_targetActions.AddRange( m_targetActionsQuery );

		m_nextAvailableTime = Time.time + Cooldown;

		SageController animator = Animator;
		if( animator != null ) {
			animator.SendMessage( "Trigger", m_animation );
			animator.SetStateExitedDelegate( "Default", m_animation, OnAnimationExit );
			animator.SetStateExitedDelegate( "Default", m_animationOut, OnAnimationOutExit );
			animator.SetFloat( m_animationVariable, 0.0f );
		}

		AIController controller = Controller;
		controller.ForceBlock = true;
		controller.OnHitBy += OnHitBy;

		EffectSet effectSet = controller.EffectSet;
		Model model = controller.Model;
		for( int i = 0; i < m_hits; i++ ) {
			effectSet.Trigger( "jack" + ( i + 1 ) + "_start", model );
		}

		return true;
	}

	public override bool Process()
	{
		if( !base.Process() ) {
			return false;
		}

		if( m_reanimateTime != null ) {
			float progress = Mathf.Clamp01( ( ( Time.time - m_reanimateTime.Value ) / m_reanimateDuration ) );
			Animator.SetFloat( m_animationVariable, progress );

			ProcessReanimate( progress );

			if( progress == 1.0f ) {
				m_reanimateTime = null;
				CompleteReanimate();
			}
		}

		return true;
	}

	public override void Complete()
	{
		SageController animator = Animator;
		if( animator != null ) {
			animator.SetStateExitedDelegate( "Default", m_animation, null );
			animator.SetStateExitedDelegate( "Default", m_animationOut, null );
		}
		if( m_reanimateTime != null ) {
			CancelReanimate();
			m_reanimateTime = null;
		}

		AIController controller = Controller;
		controller.ForceBlock = false;
		controller.OnHitBy -= OnHitBy;

		EffectSet effectSet = controller.EffectSet;
		Model model = controller.Model;
		for( int i = m_hitCount; i < m_hits; i++ ) {
			effectSet.Trigger( "jack" + ( i + 1 ) + "_stop", model );
		}

		m_targetActions.Clear();
		m_hitCount = 0;

		base.Complete();
	}

	private void OnAnimationExit()
	{
		m_reanimateTime = Time.time;
		BeginReanimate();
	}

	private void OnAnimationOutExit()
	{
		Complete();
	}

	private void OnHitBy( ICombatEffectContainer container, Targetable target, bool blocked, bool blockBreaker )
	{
		if( container != null ) {
			if( ( container.Category & ( CombatCategory.Melee | CombatCategory.Projectile | CombatCategory.SpellDamage ) ) != 0 ) {
				AIController controller = Controller;

				if( ++m_hitCount >= m_hits - 1 ) {
					controller.ForceBlock = false;
				}

				if( m_reanimateTime != null ) {
					m_reanimateTime = m_reanimateTime != null ? ( m_reanimateTime.Value + m_reanimateHitOffset ) : (float?)null;
				}

				EffectSet effectSet = controller.EffectSet;
				Model model = controller.Model;
				effectSet.Trigger( "jack" + m_hitCount + "_stop", model );
			}
		}
	}

	private void BeginReanimate()
	{
		foreach( ActionDead target in m_targetActions ) {
			if( target.IsRunning ) {
				target.BeginManualReanimate();
			}
		}
	}

	private void ProcessReanimate( float a_progress )
	{
		a_progress = Mathf.Clamp01( m_reanimateCurve.Evaluate( a_progress ) );
		foreach( ActionDead target in m_targetActions ) {
			if( target.IsRunning ) {
				target.ProcessManualReanimate( a_progress );
			}
		}
	}

	private void CompleteReanimate()
	{
		foreach( ActionDead target in m_targetActions ) {
			if( target.IsRunning ) {
				target.CompleteManualReanimate();
			}
		}
	}

	private void CancelReanimate()
	{
		foreach( ActionDead target in m_targetActions ) {
			if( target.IsRunning ) {
				target.CancelManualReanimate();
			}
		}
	}

	private void UpdateTargetActionsQuery()
	{
		m_targetActionsQuery.Clear();

		Targetable controller = Targetable;
		List<Targetable> combatants = controller.EnumerateAll( controller.Team );
		foreach( Targetable combatant in combatants ) {
			AIController c = combatant.GetComponent<AIController>() as AIController;
			if( c != null && c.CreatureType == CreatureType.Skeleton ) {
				Actor actor = combatant.GetComponent<Actor>() as Actor;
				if( actor != null ) {
					ActionDead actionDead = actor.GetRunningAction<ActionDead>();
					if( actionDead != null ) {
						if( actionDead.IsRagdollActive ) {
							m_targetActionsQuery.Add( actionDead );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Query method used by <c>ActionComponent</c> to determine
	/// if the action is valid to run.
	/// </summary>
	public bool Check()
	{
		if( IsCoolingDown ) {
			return false;
		}

		UpdateTargetActionsQuery();
		if( m_targetActionsQuery.Count == 0 ) {
			return false;
		}

		return true;
	}
}
