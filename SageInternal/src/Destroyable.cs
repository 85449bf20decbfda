/*
 * Tracks health for an object and turns damage and heal requests into health changes, callbacks
 * and death. Start copies MaxHealth to m_maxHealth and fills health; Update recomputes the maximum
 * through ModifyMaxHealth every frame and keeps the health ratio when it changes. ApplyDamage and
 * ApplyHeal pass the amount through their modify delegate, clamp health between MinHealth and the
 * cached maximum, and report the change that actually happened. Die notifies OnDestroyed and the
 * source's Controller, spawns the destroy prefab, then either posts a death stimulus to an Actor
 * or toggles the activate and deactivate lists directly.
 */
using UnityEngine;

public class Destroyable : MonoBehaviour
{
	public struct Damage
	{
		public ICombatEffectContainer Container;

		public float Amount;
	}

	public struct Heal
	{
		public ICombatEffectContainer Container;

		public float Amount;
	}

	public delegate void ModifyDamageDelegate(ref float a_damage);

	public delegate void ModifyHealDelegate(ref float a_heal);

	public delegate void ModifyHealthDelegate(Destroyable a_destroyable, ref float a_health);

	public delegate void DamageDelegate(Destroyable a_destroyable, Damage a_damage);

	public delegate void HealDelegate(Destroyable a_destroyable, Heal a_heal);

	public delegate void DestroyDelegate(Destroyable a_destroyable, ICombatEffectContainer a_container);

	public delegate void ReanimateDelegate(Destroyable a_destroyable);

	[SerializeField]
	private Transform m_onDestroyPrefab;

	[SerializeField]
	private Transform[] m_onDestroyActivate;

	[SerializeField]
	private Transform[] m_onDestroyDeactivate;

	[SerializeField]
	private bool m_hideModelOnDestroy;

	/// <summary>
	/// A count rather than a flag: any value above zero blocks ApplyDamage, though not ForceKill.
	/// </summary>
	public int Invulnerable;

	public ModifiableFloat MaxHealth = 100f;

	public ModifiableFloat MinHealth = 0f;

	private ModifyDamageDelegate m_modifyDamage;

	private ModifyHealDelegate m_modifyHeal;

	private ModifyHealthDelegate m_modifyMaxHealth;

	private DamageDelegate m_onDamaged;

	private HealDelegate m_onHealed;

	private DestroyDelegate m_onDestroyed;

	private ReanimateDelegate m_onReanimated;

	private float m_currentHealth;

	/// <summary>
	/// Effective maximum after modifiers. HealthRatio and both clamps use this value, not
	/// MaxHealth.
	/// </summary>
	private float m_maxHealth;

	private bool m_started;

	public ModifyDamageDelegate ModifyDamage
	{
		get
		{
			return m_modifyDamage;
		}
		set
		{
			// The delegate fields behind these properties are replaced on assignment; use += on
			// the property to add handlers without dropping existing ones.
			m_modifyDamage = value;
		}
	}

	public ModifyHealDelegate ModifyHeal
	{
		get
		{
			return m_modifyHeal;
		}
		set
		{
			m_modifyHeal = value;
		}
	}

	public ModifyHealthDelegate ModifyMaxHealth
	{
		get
		{
			return m_modifyMaxHealth;
		}
		set
		{
			m_modifyMaxHealth = value;
		}
	}

	public DamageDelegate OnDamaged
	{
		get
		{
			return m_onDamaged;
		}
		set
		{
			m_onDamaged = value;
		}
	}

	public HealDelegate OnHealed
	{
		get
		{
			return m_onHealed;
		}
		set
		{
			m_onHealed = value;
		}
	}

	public DestroyDelegate OnDestroyed
	{
		get
		{
			return m_onDestroyed;
		}
		set
		{
			m_onDestroyed = value;
		}
	}

	public ReanimateDelegate OnReanimated
	{
		get
		{
			return m_onReanimated;
		}
		set
		{
			m_onReanimated = value;
		}
	}

	public float CurrentHealth
	{
		get
		{
			return m_currentHealth;
		}
	}

	public float HealthRatio
	{
		get
		{
			// Negative health counts as 0, and a maximum of 0 gives a ratio of 0. The setter does
			// not clamp.
			return (m_maxHealth > 0f) ? (Mathf.Max(0f, m_currentHealth) / m_maxHealth) : 0f;
		}
		set
		{
			m_currentHealth = m_maxHealth * value;
		}
	}

	public bool IsDead
	{
		get
		{
			// Health starts at 0, so without m_started every object would read as dead before
			// Start runs.
			return m_started && m_currentHealth <= 0f;
		}
	}

	private void Start()
	{
		m_maxHealth = MaxHealth;
		// m_maxHealth must be assigned first, since the setter scales it. Modifiers are not
		// applied here; the first Update applies them and keeps the ratio at 1.
		HealthRatio = 1f;
		m_started = true;
	}

	private void Update()
	{
		float newMaxHealth = CalculateMaxHealth();
		if (newMaxHealth != m_maxHealth)
		{
			// Example: at 50 of 100, a new maximum of 200 keeps the ratio at 0.5 and sets health
			// to 100.
			float healthRatio = HealthRatio;
			m_maxHealth = newMaxHealth;
			HealthRatio = healthRatio;
		}
	}

	public void UpdateHealthFromPlayer(int a_diff)
	{
		// Overwrites health with the player's value, without clamping or callbacks.
		m_currentHealth = Player.Instance.Health;
	}

	public float CalculateMaxHealth()
	{
		float health = MaxHealth;
		if (m_modifyMaxHealth != null)
		{
			// Each handler in a multicast delegate receives the value left by the previous one.
			m_modifyMaxHealth(this, ref health);
		}
		return health;
	}

	public void ApplyDamage(Damage a_damage)
	{
		if (Invulnerable > 0 || IsDead)
		{
			return;
		}
		if (m_modifyDamage != null)
		{
			m_modifyDamage(ref a_damage.Amount);
		}
		float currentHealth = m_currentHealth;
		// Example: at 30 health with MinHealth 0, a 50 damage hit leaves 0 health and reports 30.
		// Because of the upper clamp, negative damage can only heal up to the maximum.
		m_currentHealth = Mathf.Clamp(m_currentHealth - a_damage.Amount, MinHealth, m_maxHealth);
		a_damage.Amount = currentHealth - m_currentHealth;
		if (m_onDamaged != null)
		{
			m_onDamaged(this, a_damage);
		}
		// The death check uses zero, not MinHealth, so a MinHealth above zero means damage can
		// never kill. OnDamaged always fires before Die.
		if (m_currentHealth <= 0f)
		{
			Die(a_damage.Container);
		}
	}

	public void ApplyHeal(Heal a_heal)
	{
		if (!IsDead)
		{
			if (m_modifyHeal != null)
			{
				m_modifyHeal(ref a_heal.Amount);
			}
			float currentHealth = m_currentHealth;
			m_currentHealth = Mathf.Clamp(m_currentHealth + a_heal.Amount, MinHealth, m_maxHealth);
			// Example: at 90 of 100, a 25 heal reports 10.
			a_heal.Amount = m_currentHealth - currentHealth;
			if (m_onHealed != null)
			{
				m_onHealed(this, a_heal);
			}
		}
	}

	public void ForceKill()
	{
		// Skips the invulnerability and IsDead checks and passes no container, so no Controller
		// gets credit for the kill.
		m_currentHealth = 0f;
		Die(null);
	}

	public void OnActorDie()
	{
		foreach (Transform activateOnDestroy in m_onDestroyActivate)
		{
			activateOnDestroy.gameObject.SetActive(true);
		}
		foreach (Transform deactivateOnDestroy in m_onDestroyDeactivate)
		{
			deactivateOnDestroy.gameObject.SetActive(false);
		}
	}

	public void OnActorResurrect()
	{
		foreach (Transform activateOnDestroy in m_onDestroyActivate)
		{
			activateOnDestroy.gameObject.SetActive(false);
		}
		foreach (Transform deactivateOnDestroy in m_onDestroyDeactivate)
		{
			deactivateOnDestroy.gameObject.SetActive(true);
		}
	}

	public void Reanimate(float a_delay)
	{
		// Invoke calls a method by name and needs it to take no parameters; here that is the
		// private Reanimate below.
		Invoke("Reanimate", a_delay);
	}

	private void Die(ICombatEffectContainer a_container)
	{
		if (m_onDestroyed != null)
		{
			m_onDestroyed(this, a_container);
		}
		if (a_container != null)
		{
			// The source object's Controller, if it has one, is told about the kill.
			Controller controller = a_container.Source.GetComponent<Controller>();
			if (controller != null)
			{
				controller.Killed(a_container, this);
			}
		}
		if (m_onDestroyPrefab != null)
		{
			Object.Instantiate(m_onDestroyPrefab, base.transform.position, base.transform.rotation);
		}
		// Actors handle death through the stimulus; objects without an Actor get the activate and
		// deactivate toggles straight away.
		Actor actor = GetComponent<Actor>();
		if (actor != null)
		{
			actor.PostStimulus(new StimulusDeath());
		}
		else
		{
			OnActorDie();
		}
	}

	/// <summary>
	/// The reanimation is dropped if the encounter is complete, if the level is not in the play or
	/// pause state, or if the object is an AI with no Spawner. It only runs when a dead action with
	/// an active ragdoll is running, and health is not restored here.
	/// </summary>
	private void Reanimate()
	{
		if (CombatEncounter.Instance.IsComplete)
		{
			return;
		}
		GameState activeGameState = Game.Instance.ActiveGameState;
		if (!(activeGameState is GameState_Level_Play) && !(activeGameState is GameState_Level_Pause))
		{
			return;
		}
		AI ai = GetComponent<AI>();
		if (ai != null && !ai.Spawner)
		{
			return;
		}
		Actor actor = GetComponent<Actor>();
		if (actor != null)
		{
			ActionDead deadAction = actor.GetRunningAction<ActionDead>();
			if (deadAction != null && deadAction.IsRagdollActive)
			{
				deadAction.Reanimate();
				if (m_onReanimated != null)
				{
					m_onReanimated(this);
				}
			}
		}
	}
}
