using UnityEngine;

/// <summary>
/// Action for spawning a player character.
/// </summary>
#if UNITY_EDITOR
[AddComponentMenu( "Bluefen Studio/Action/AI/Spawn" )]
#endif
public class ActionSpawn : Action
{
	public enum State
	{
		Armour,
		Gloves,
		Helm,
		Shield,
		Weapon
	}

	[SerializeField] private string m_armourAnimation = "SpawnArmour";
	[SerializeField] private string m_glovesAnimation = "SpawnGloves";
	[SerializeField] private string m_helmAnimation = "SpawnHelm";
	[SerializeField] private string m_shieldAnimation = "SpawnShield";
	[SerializeField] private string m_weaponAnimation = "SpawnWeapon";

	private string m_currentAnimation;
	private bool m_isWaitingForAnimation;

	public bool IsWaitingForAnimation { get { return m_isWaitingForAnimation; } }
	private PlayerController Controller { get { return Actor.GetComponent<PlayerController>() as PlayerController; } }
	private SageController Animator { get { return Controller.Animator; } }
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>() as NavMeshAgent; } }
	private Inventory Inventory { get { return Controller.Inventory; } }
	private Modifiers Modifiers { get { return Controller.Modifiers; } }

	private string Animation
	{
		set
		{
			SageController animator = Animator;
			if( !string.IsNullOrEmpty( m_currentAnimation ) ) {
				animator.SetStateExitedDelegate( "Default", m_currentAnimation, null );
			}
			m_currentAnimation = value;
			if( !string.IsNullOrEmpty( m_currentAnimation ) ) {
				animator.SendMessage( "Trigger", m_currentAnimation );
				animator.SetStateExitedDelegate( "Default", m_currentAnimation, OnAnimationExit );
				m_isWaitingForAnimation = true;
			} else {
				m_isWaitingForAnimation = false;
			}
		}
	}

	protected override void Start()
	{
		base.Start();

		UnityEngine.Animation animation = Animator.animation;
		foreach( AnimationState state in animation ) {
			if( state.enabled ) {
				animation.Sample();
				state.enabled = false;
				state.weight = 0.0f;
				state.time = 0.0f;
			}
		}

		animation.clip = null;
		animation.playAutomatically = false;
	}

	public override bool Begin()
	{
		if( !base.Begin() ) {
			return false;
		}

		// Stop all regular animations. This action has a persistent "Spawn" animation
		UnityEngine.Animation animation = Animator.animation;
		foreach( AnimationState state in animation ) {
			if( state.enabled ) {
				state.enabled = false;
			}
		}

		Animator.SendMessage( "Trigger", "Spawn" );

		AnimatorEvents animatorEvents = AnimatorEvents.Get( Animator );
		animatorEvents.OnAnimationEvent += OnAnimationEvent;

		return true;
	}

	public override void Complete()
	{
		NavMeshAgent navMeshAgent = NavMeshAgent;
		navMeshAgent.Stop();

		Animation = null;

		AnimatorEvents animatorEvents = AnimatorEvents.Get( Animator );
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;

		base.Complete();
	}

	public void SpawnShop()
	{
		Inventory.CreateArmour();
		Animator.SendMessage( "Trigger", "SpawnShop" );
	}

	public void SpawnEquipment<T>() where T : Equipment
	{
		System.Type type = typeof( T );
		if( type == typeof( Armour ) ) {
			SpawnArmour();
		} else if( type == typeof( Gloves ) ) {
			SpawnGloves();
		} else if( type == typeof( Helm ) ) {
			SpawnHelm();
		} else if( type == typeof( Shield ) ) {
			SpawnShield();
		} else if( type == typeof( Weapon ) ) {
			SpawnWeapon();
		} else {
			throw new System.NotSupportedException();
		}
	}

	public void SpawnNonVisible()
	{
		Inventory.CreateNonVisibleEquipment();

		Modifiers.CreateBlessings();
		Modifiers.CreateCurses();
	}

	private void SpawnArmour()
	{
		Inventory.CreateArmour();
		Animation = m_armourAnimation;
	}

	private void SpawnGloves()
	{
		Inventory.CreateGloves();
		Animation = m_glovesAnimation;
	}

	private void SpawnHelm()
	{
		Inventory.CreateHelm();
		Animation = m_helmAnimation;
	}

	private void SpawnShield()
	{
		Inventory.CreateShield();
		Animation = m_shieldAnimation;
	}

	private void SpawnWeapon()
	{
		Inventory.CreateWeapon();
		Animation = m_weaponAnimation;
	}

	private void OnAnimationExit()
	{
		m_isWaitingForAnimation = false;
	}

	private void OnAnimationEvent( AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent )
	{
		if( !a_animatorEvents.IsEventFromState( m_armourAnimation, a_animationEvent ) &&
			!a_animatorEvents.IsEventFromState( m_glovesAnimation, a_animationEvent ) &&
			!a_animatorEvents.IsEventFromState( m_helmAnimation, a_animationEvent ) &&
			!a_animatorEvents.IsEventFromState( m_shieldAnimation, a_animationEvent ) &&
			!a_animatorEvents.IsEventFromState( m_weaponAnimation, a_animationEvent ) ) {
			return;
		}

		switch( a_animationEvent.stringParameter ) {
			case "spawn": OnSpawn(); break;
			case "spawn_equipment": OnSpawnEquipment(); break;
		}
	}

	private void OnSpawn()
	{
		PlayerController controller = Controller;
		controller.EffectSet.Trigger( "spawn", controller.Model );
	}

	private void OnSpawnEquipment()
	{
		PlayerController controller = Controller;
		controller.EffectSet.Trigger( "spawn_equipment", controller.Model );
	}
}
