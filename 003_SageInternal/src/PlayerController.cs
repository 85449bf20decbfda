using System;
using UnityEngine;

public class PlayerController : Controller
{
	// Signature: OnAbilityUse( a_ability, a_target )
	public delegate void AbilityUseDelegate( Ability a_ability, Targetable a_target );

	private static PlayerController m_instance;

	[SerializeField] private PlayerCombat m_combat;
	[SerializeField] private Inventory m_inventory;
	[SerializeField] private Modifiers m_modifiers;

	public int DisableWeaponAbility;
	public int DisableArtifactAbility;

	public ModifiableFloat EquipmentSuitIncomingPostitive = 0f;
	public ModifiableFloat EquipmentSuitIncomingNegative = 0f;
	public ModifiableFloat EquipmentSuitOutgoingPostitive = 0f;
	public ModifiableFloat EquipmentSuitOutgoingNegative = 0f;

	private AbilityUseDelegate m_onAbilityUse;

	public static PlayerController Instance { get { return m_instance; } }
	public PlayerCombat Combat { get { return m_combat; } }
	public Inventory Inventory { get { return m_inventory; } }
	public Modifiers Modifiers { get { return m_modifiers; } }
	public AbilityUseDelegate OnAbilityUse { get { return m_onAbilityUse; } set { m_onAbilityUse = value; } }

	/// <summary>
	/// The projectile that will reach the player soonest, or null when none is on course.
	/// </summary>
	public CombatProxyProjectile ProjectileToReflect
	{
		get
		{
			Targetable targetable = GetComponent<Targetable>();
			CombatProxyProjectile projectile = null;
			float bestTime = float.MaxValue;

			foreach( CombatProxyProjectile p in CombatManager.Instance.Projectiles )
			{
				float? time = p.TestForFutureHit( targetable );

				if( time.HasValue && time.Value >= 0f && time.Value < bestTime )
				{
					projectile = p;
					bestTime = time.Value;
				}
			}

			return projectile;
		}
	}

	protected override void Awake()
	{
		m_instance = this;
		base.Awake();
	}

	protected override void OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}

	public override CombatSourceInfo GetCombatSourceInfo( CombatSource a_combatSource )
	{
		switch( a_combatSource )
		{
			case CombatSource.Primary:
				return m_inventory.Weapon.CombatSourceInfo;

			case CombatSource.Secondary:
				return m_inventory.Shield.CombatSourceInfo;

			default:
				throw new NotSupportedException();
		}
	}
}
