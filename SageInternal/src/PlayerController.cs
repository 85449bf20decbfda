/*
 * Drives the player in combat and is reachable through a static Instance set in Awake. The
 * player's health is owned by Player. Damage and healing taken by the Destroyable are passed on to
 * Player.Health, and Player's health updates are fed back into the Destroyable. A coroutine does
 * one more sync a frame after Start. Combat sources map to the equipped weapon and shield.
 * ProjectileToReflect picks the projectile predicted to hit soonest.
 */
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
			// Looked up on every read. If the object has no Targetable, null is passed to each
			// projectile test.
			Targetable targetable = GetComponent<Targetable>();
			CombatProxyProjectile projectile = null;
			float bestTime = float.MaxValue;

			foreach( CombatProxyProjectile p in CombatManager.Instance.Projectiles )
			{
				float? time = p.TestForFutureHit( targetable );

				// Projectiles with no predicted hit or a negative time are skipped. Example: times
				// 2.0, none and 0.5 give the 0.5 one; equal times keep the first found.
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
		// Instance is already set while base.Awake runs.
		m_instance = this;
		base.Awake();
	}

	/// <summary>
	/// The player's health lives on Player: the destroyable mirrors it, and hands the damage and
	/// healing it takes in combat back to Player.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		Destroyable destroyable = GetComponent<Destroyable>();
		// The Destroyable takes Player's maximum health when Start runs.
		destroyable.MaxHealth = Player.Instance.MaxHealth;
		destroyable.OnDamaged += OnDamaged;
		destroyable.OnHealed += OnHealed;
		// Removed again in OnDestroy, so a destroyed controller stops receiving Player's updates.
		Player.Instance.OnHealthUpdated += destroyable.UpdateHealthFromPlayer;
		StartCoroutine(TakeHealthFromPlayer(destroyable));
	}

	private System.Collections.IEnumerator TakeHealthFromPlayer(Destroyable a_destroyable)
	{
		// One frame on, so the destroyable has started and filled its health first.
		yield return null;
		// A change of 0 only makes the Destroyable read Player's current health.
		a_destroyable.UpdateHealthFromPlayer(0);
	}

	private void OnDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
	{
		// Going through the setter runs Player's Adjusted handlers and clamping. The resulting
		// Updated event then reaches the Destroyable through UpdateHealthFromPlayer.
		Player.Instance.Health -= a_damage.Amount;
	}

	private void OnHealed(Destroyable a_destroyable, Destroyable.Heal a_heal)
	{
		Player.Instance.Health += a_heal.Amount;
	}

	protected override void OnDestroy()
	{
		m_instance = null;
		Destroyable destroyable = GetComponent<Destroyable>();
		// Player may already be gone, or the Destroyable missing, when this object is destroyed.
		if (Player.Instance != null && destroyable != null)
		{
			Player.Instance.OnHealthUpdated -= destroyable.UpdateHealthFromPlayer;
		}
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
				// Any combat source other than Primary or Secondary throws.
				throw new NotSupportedException();
		}
	}
}
