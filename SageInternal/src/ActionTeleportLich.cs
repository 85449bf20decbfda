using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Teleport action for Liches.
/// </summary>
#if UNITY_EDITOR
[AddComponentMenu( "Bluefen Studio/Action/AI/Self/Teleport Lich" )]
#endif
public class ActionTeleportLich : Action, IActionCondition
{
	[SerializeField] private CombatEffectContainer m_preEffects;
	[SerializeField] private CombatEffectContainer m_postEffects;
	[SerializeField] private float m_cooldown;
	[SerializeField] private Vector2 m_distanceFromAttacker;

	private float m_nextAvailableTime;
	[SerializeField] private string m_animation = "Teleport";

	public AIController Controller { get { return Actor.GetComponent<AIController>() as AIController; } }
	public Targetable Targetable { get { return Actor.GetComponent<Targetable>() as Targetable; } }
	private SageController Animator { get { return Controller.Animator; } }

	private bool IsCoolingDown { get { return m_nextAvailableTime > Time.time; } }
	private float Cooldown { get { return m_cooldown * Controller.CooldownMultiplier; } }

	public override bool Begin()
	{
		if( !base.Begin() ) {
			return false;
		}

		AIController controller = Controller;
		Targetable targetable = Targetable;

		StimulusHit stimulus = Actor.ActiveStimulus as StimulusHit;

		m_nextAvailableTime = Time.time + Cooldown;

		if( m_preEffects != null ) {
			m_preEffects.Apply( new CombatTarget( targetable ), controller.transform );
		}

		// Find appropriate teleport location
		List<Vector3> navPoints = LevelManager.Instance.CurrentLevel.GetNavPointsInRange( stimulus.Effect.Source.transform.position, m_distanceFromAttacker );
		List<Vector3> offscreenNavPoints = new List<Vector3>();
		for( int i = 0; i < navPoints.Count; i++ ) {
			Vector3 point = navPoints[i];
			Bounds bounds = new Bounds( point, Vector3.zero );
			if( PlayerCamera.Instance.IsWithinFrustum( bounds ) ) {
				offscreenNavPoints.Add( point );
			}
		}

		// Pick random point if there are no points within the camera frustum
		if( offscreenNavPoints.Count == 0 && navPoints.Count > 0 ) {
			int random = Random.Range( 0, navPoints.Count );
			offscreenNavPoints.Add( navPoints[random] );
		}

		// teleport to one of the candidate locations
		if( offscreenNavPoints.Count > 0 ) {
			int pointIndex = Random.Range( 0, offscreenNavPoints.Count );
			Vector3 teleportPoint = offscreenNavPoints[pointIndex];

			// NB: w/o lookDirection, would turn instantly facing away from attacker
			Vector3 lookDirection = ( stimulus.Effect.Source.transform.position - teleportPoint );
			lookDirection.y = 0.0f;
			lookDirection.Normalize();

			Controller.Teleport( null, teleportPoint, Quaternion.LookRotation( lookDirection ) );
		}

		if( m_postEffects != null ) {
			m_postEffects.Apply( new CombatTarget( targetable ), controller.transform );
		}

		SageController animator = Animator;
		animator.SendMessage( "Trigger", m_animation );
		animator.SetStateExitedDelegate( "Default", m_animation, OnAnimationExit );

		return true;
	}

	public override void Complete()
	{
		Animator.SetStateExitedDelegate( "Default", m_animation, null );
		base.Complete();
	}

	private void OnAnimationExit()
	{
		Complete();
	}

	public bool Check()
	{
		if( IsCoolingDown ) {
			return false;
		}

		// Cannot teleport when dead
		Destroyable destroyable = Actor.GetComponent<Destroyable>() as Destroyable;
		if( destroyable != null && destroyable.IsDead ) {
			return false;
		}

		return true;
	}
}
