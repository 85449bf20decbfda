/*
 * Runs one battle. Init reads the encounter Data, starts the optional duration timer, may steal an
 * equipment card and part of the player's food and gold, and applies upgrades to the player.
 * CreateSpawner places each configured spawner and subscribes to it, so every spawned AI gets the
 * same upgrades. The battle succeeds when the last spawner is destroyed, or, with a trap exit
 * present, when that exit completes. It fails when the player dies. Both outcomes record a
 * CompleteContext and either notify a delegate or, in a dev run, go straight to the level-out
 * state. Init must come before CreateSpawner.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------
//	Contains all the AISpawners in an encounter
//--------------------------------------------------------
public class CombatEncounter : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null outside this component's
	/// lifetime. The most recently awakened encounter replaces any earlier one.
	/// </summary>
	private static CombatEncounter m_instance;

	/// <summary>
	/// Holds the live spawners made by CreateSpawner. Each entry is removed when its spawner
	/// reports destruction. With no trap exit, an empty list means the encounter is complete.
	/// </summary>
	private List<AISpawner> m_spawners = new List<AISpawner>();

	private OnCombatSpawnerCompleteHandler m_onCombatSpawnerComplete;	
	private OnCombatEndedCompleteHandler m_onCombatEncounterComplete;
	private OnCombatEndedCompleteHandler m_onCombatEncounterFailed;

	/// <summary>
	/// Supplied by Init. CreateSpawner indexes its Spawners list, so this must be set first.
	/// </summary>
	private Data m_data;
	/// <summary>
	/// Holds the instantiated upgrade copies. They are applied to the player in Init and to each AI
	/// as it spawns.
	/// </summary>
	private List<CombatUpgrade> m_upgrades = new List<CombatUpgrade>();

	/// <summary>
	/// The stolen card. The next field holds the default equipment built to replace it until
	/// RecoverEquipmentCard runs.
	/// </summary>
	private EquipmentCard m_stolenEquipmentCard;
	private EquipmentCard m_replacementEquipmentCard;
	/// <summary>
	/// Non-null once Complete or Fail has run. OnSpawnerDestroyed checks this so that path builds
	/// only one success context.
	/// </summary>
	private CompleteContext m_completeContext;

	/// <summary>
	/// Found in Start. When a trap exit is present, completion follows the exit instead of the
	/// spawner count.
	/// </summary>
	private TrapExit m_trapExit;

	/// <summary>
	/// Counts spawned AI that carry an Actor component, not spawners.
	/// </summary>
	private int m_spawnedActors;
	/// <summary>
	/// Holds per-thief amounts worked out in Init, not the totals taken from the player.
	/// </summary>
	private int m_stolenFood;
	private int m_stolenGold;
	/// <summary>
	/// Set instead of taking a real card when the game runs in dev mode.
	/// </summary>
	private bool m_devStealEquipment;
	private bool m_hasSentComplete;
	/// <summary>
	/// Becomes true when the Data duration runs out, or straight away in Init if that duration is
	/// zero or less.
	/// </summary>
	private bool m_hasDurationElapsed;
	private bool m_hasStolenEquipmentBeenAssigned;
	private bool m_hasRecoveredEquipment;

	//--------------------------------------------------------
	//--------------------------------------------------------
	public static CombatEncounter Instance
	{
		get { return m_instance; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public List<AISpawner> Spawners
	{
		get { return m_spawners; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public bool IsComplete
	{
		// && binds tighter than ||. With no trap exit, the encounter is complete when no spawners
		// remain. With a trap exit, only the exit's state counts, so all spawners being gone still
		// gives false until the exit completes.
		get { return m_trapExit == null && m_spawners.Count == 0 || m_trapExit != null && m_trapExit.IsComplete; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public OnCombatSpawnerCompleteHandler OnCombatSpawnerComplete
	{
		get { return m_onCombatSpawnerComplete; }
		set { m_onCombatSpawnerComplete = value; }
	}	
	
	//--------------------------------------------------------
	//--------------------------------------------------------
	public OnCombatEndedCompleteHandler OnCombatEncounterComplete
	{
		get { return m_onCombatEncounterComplete; }
		set { m_onCombatEncounterComplete = value; }
	}	
	
	//--------------------------------------------------------
	//--------------------------------------------------------
	public OnCombatEndedCompleteHandler OnCombatEncounterFailed
	{
		get { return m_onCombatEncounterFailed; }
		set { m_onCombatEncounterFailed = value; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public EquipmentCard StolenEquipmentCard
	{
		get { return m_stolenEquipmentCard; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public CompleteContext EncounterCompleteContext
	{
		get { return m_completeContext; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public int SpawnedActors
	{
		get { return m_spawnedActors; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public int StolenFood
	{
		get { return m_stolenFood; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public int StolenGold
	{
		get { return m_stolenGold; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public bool DevStealEquipment
	{
		get { return m_devStealEquipment; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public bool HasDurationElapsed
	{
		get { return m_hasDurationElapsed; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public bool HasStolenEquipmentBeenAssigned
	{
		get { return m_hasStolenEquipmentBeenAssigned; }
		set { m_hasStolenEquipmentBeenAssigned = value; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public bool HasRecoveredEquipment
	{
		get { return m_hasRecoveredEquipment; }
		set { m_hasRecoveredEquipment = value; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void Awake()
	{
		m_instance = this;
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void Start()
	{
		// Player death is the failure path. PlayerController.Instance and its Destroyable must
		// exist by the time this runs.
		PlayerController.Instance.GetComponent<Destroyable>().OnDestroyed += OnPlayerDeath;

		m_trapExit = FindObjectOfType<TrapExit>();
		if(m_trapExit != null)
		{
			m_trapExit.OnComplete += OnTrapExitComplete;
		}
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void OnDestroy()
	{
		m_instance = null;

		// Detaches from any spawners still alive so they stop calling into this encounter. The
		// truth test skips spawners that Unity has already destroyed.
		for(int spawnerIndex = 0; spawnerIndex < m_spawners.Count; ++spawnerIndex)
		{
			AISpawner spawner = m_spawners[spawnerIndex];
			if(spawner)
			{
				spawner.OnAISpawnerDestroyed -= OnSpawnerDestroyed;
				spawner.OnAISpawned -= OnSpawnerSpawned;
			}
		}
		m_spawners.Clear();

		// The player may be torn down first, so both the controller and its Destroyable are
		// checked before unsubscribing.
		if(PlayerController.Instance && PlayerController.Instance.GetComponent<Destroyable>())
		{
			PlayerController.Instance.GetComponent<Destroyable>().OnDestroyed -= OnPlayerDeath;
		}
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public void Init(Data a_data)
	{
		m_data = a_data;

		if(m_data.Duration > 0.0f)
		{
			// Invoke finds the method by its name string, so renaming OnDurationElapsed silently
			// stops this timer.
			Invoke("OnDurationElapsed", m_data.Duration);
		}
		else
		{
			m_hasDurationElapsed = true;
		}

		// Determine if equipment will be stolen
		if (UnityEngine.Random.value < m_data.EquipmentStolen)
		{
			// Random.value lies in 0..1, so EquipmentStolen works as a probability: 0.3 steals
			// about three times in ten.
			if (Game.IsDevRun)
			{
				m_devStealEquipment = true;
			}
			else
			{
				// Candidates are weapons and shields in the player's equipment hand whose card
				// data Id matches none of the player's default equipment. Default gear is
				// therefore never taken.
				List<EquipmentCard> equipmentCards = DeckManager.Instance.PlayerEquipmentHand.Cards.Cast<EquipmentCard>().Where((c) =>
				{
					return (c.EquipmentType == typeof(Weapon) || c.EquipmentType == typeof(Shield))
								&& !Player.Instance.DefaultEquipment.Any((d) => { return d.CardData.Id == c.CardData.Id; });
				}).ToList();

				if (equipmentCards.Count > 0)
				{
					// The int overload excludes the upper bound, so any list index can be picked.
					// The Count > 0 check keeps an empty list from reaching it.
					int index = UnityEngine.Random.Range(0, equipmentCards.Count);
					EquipmentCard card = equipmentCards[index];
					StealEquipmentCard(card);
				}
			}
		}

		// Determine food and gold if it will be stolen
		if(m_data.ResourcesStolen > 0.0f)
		{
			// Takes a floored fraction of the player's current stock, with a floor of zero. Food
			// 10 at 0.25 takes 2 and leaves 8.
			int totalFoodStolen = Mathf.FloorToInt(m_data.ResourcesStolen * Player.Instance.Food);
			Player.Instance.Food = Mathf.Max(0, Player.Instance.Food - totalFoodStolen);

			int totalGoldStolen = Mathf.FloorToInt(m_data.ResourcesStolen * Player.Instance.Gold);
			Player.Instance.Gold =  Mathf.Max(0, Player.Instance.Gold - totalGoldStolen);

			// Work out total spawned thieves
			int totalThieves = 0;
			// Each template of a thief spawner counts as one thief. Spawners of other types add
			// nothing.
			foreach (AISpawner spawner in m_data.Spawners)
			{
				AISpawnerThief thiefSpawner = spawner as AISpawnerThief;
				if (thiefSpawner != null)
				{
					totalThieves += thiefSpawner.Templates.Length;
				}
			}

			// Remove the stolen equipment card because it doesn't recieve resources
			if(m_stolenEquipmentCard != null)
			{
				totalThieves -= 1;
			}

			// Calculate how much is stolen per spawner
			m_stolenFood = Mathf.Max(m_data.MinFoodStolen, totalFoodStolen/Mathf.Max(1, totalThieves));
			// Integer division spreads the stolen total over the thieves, and the Data minimum
			// overrides anything smaller. Food works the same way on the line above. For example,
			// 2 food over 4 thieves gives 0, so MinFoodStolen is used. Max(1, …) prevents dividing
			// by zero when no thieves remain.
			m_stolenGold = Mathf.Max(m_data.MinGoldStolen, totalGoldStolen/Mathf.Max(1, totalThieves));
		}

		// Apply passive combat upgrades
		Targetable playerTargetable = PlayerController.Instance.GetComponent<Targetable>();
		// Each prefab is instantiated and its copy kept, so the same copy can later be applied to
		// spawned AI in OnSpawnerSpawned.
		foreach (CombatUpgrade prefab in a_data.Upgrades)
		{
			CombatUpgrade upgrade = Instantiate(prefab) as CombatUpgrade;
			upgrade.Apply(playerTargetable);
			m_upgrades.Add(upgrade);
		}
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public AISpawner CreateSpawner(int a_spawnerIndex)
	{
		Transform spawnerTransform = LevelManager.Instance.CurrentLevel.GetAISpawner(a_spawnerIndex);
		// The prefab comes from the Data list and the pose from the level's spawner point at the
		// same index, so both lists must line up.
		AISpawner spawner = ObjectUtils.Instantiate(m_data.Spawners[a_spawnerIndex], transform, spawnerTransform.position, spawnerTransform.rotation);
		spawner.OnAISpawnerDestroyed += OnSpawnerDestroyed;
		spawner.OnAISpawned += OnSpawnerSpawned;

		m_spawners.Add(spawner);

		return spawner;
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void OnSpawnerDestroyed(AISpawner a_spawner, GameObject a_finalObject, ICombatEffectContainer a_finalEffectContainer)
	{
		// Unsubscribes before removing so a destroyed spawner cannot fire again into this
		// encounter.
		a_spawner.OnAISpawnerDestroyed -= OnSpawnerDestroyed;
		a_spawner.OnAISpawned -= OnSpawnerSpawned;
		m_spawners.Remove(a_spawner);

		// Notify delegate
		if (m_onCombatSpawnerComplete != null)
		{
			m_onCombatSpawnerComplete(a_spawner);
		}

		// Check if all the battle is over
		if(IsComplete && m_completeContext == null)
		{
			// The null check lets only the first qualifying destruction build the success context.
			// It carries the last spawner's final object and effect container.
			Complete(new CombatEncounter.CompleteContext { FinalObject = a_finalObject, FinalEffectContainer = a_finalEffectContainer, Success = true });
		}
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void OnSpawnerSpawned(AI a_ai)
	{
		// Upgrades apply only to AI that have a Targetable, and the actor count only rises for AI
		// with an Actor. The two checks are independent.
		Targetable ai = a_ai.GetComponent<Targetable>();
		if(ai != null)
		{
			// Apply passive combat upgrades
			foreach (CombatUpgrade upgrade in m_upgrades)
			{
				upgrade.Apply(ai);
			}
		}

		Actor actor = a_ai.GetComponent<Actor>();
		if(actor != null)
		{
			++m_spawnedActors;
		}
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void OnTrapExitComplete(TrapExit a_exit)
	{
		// Fires only if IsComplete agrees. With a trap exit present, that depends only on the
		// exit's own state.
		if(IsComplete)
		{
			Complete(new CombatEncounter.CompleteContext { Success = true });
		}
	}
	
	//--------------------------------------------------------
	//--------------------------------------------------------
	private void OnDurationElapsed()
	{
		m_hasDurationElapsed = true;
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public void Complete(CompleteContext a_completeContext)
	{
		// The context is stored before notifying, so handlers can read EncounterCompleteContext.
		m_completeContext = a_completeContext;

		// Notify delegate
		if (!Game.IsDevRun)
		{
			if (m_onCombatEncounterComplete != null)
			{
				m_onCombatEncounterComplete();
			}
		}
		else
		{
			Game.Instance.SetActiveGameState<GameState_Level_Out>();
		}
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public void OnLevelOut()
	{
		if (m_hasRecoveredEquipment)
		{
			// Restores the stolen card only when HasRecoveredEquipment was set to true from
			// outside after the theft.
			RecoverEquipmentCard();
		}
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void OnPlayerDeath(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		// The killing container's Source object becomes the final object. Success is left false.
		Fail(new CombatEncounter.CompleteContext() { FinalObject = a_container.Source.gameObject, FinalEffectContainer = a_container });
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public void Fail(CombatEncounter.CompleteContext a_completeContext)
	{
		// Mirrors Complete, but calls the failure delegate.
		m_completeContext = a_completeContext;

		// Notify delegate
		if (!Game.IsDevRun)
		{
			if (m_onCombatEncounterFailed != null)
			{
				m_onCombatEncounterFailed();
			}
		}
		else
		{
			Game.Instance.SetActiveGameState<GameState_Level_Out>();
		}
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void StealEquipmentCard(EquipmentCard a_card)
	{
		// Move card offscreen
		m_stolenEquipmentCard = a_card;
		// Resets the recovery flag so an earlier recovery cannot restore this new theft.
		m_hasRecoveredEquipment = false;

		CardContainer offscreenContainer = DeckManager.Instance.OffscreenHandContainer;
		// Deals the stolen card from its current container into the offscreen hand.
		CardManager.Instance.DealCard(a_card.Container, offscreenContainer, a_card);

		// Find replacement card
		Card replacementCard = Player.Instance.DefaultEquipment.FirstOrDefault((e) => (e as EquipmentCard).EquipmentType.IsAssignableFrom(a_card.EquipmentType));
		// Uses the first default equipment whose type the stolen type can be assigned to, for
		// example a default weapon when a weapon is stolen. It is built offscreen and activated.
		// When nothing matches, no replacement is made.
		if (replacementCard != null)
		{
			m_replacementEquipmentCard = CardManager.Instance.BuildCard(replacementCard, DeckManager.Instance.OffscreenContainer) as EquipmentCard;
			m_replacementEquipmentCard.Activate();
		}
		else
		{
			m_replacementEquipmentCard = null;
		}
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void RecoverEquipmentCard()
	{
		if (m_replacementEquipmentCard != null)
		{
			// Sends the replacement from its current container to its discard deck before the
			// stolen card is reactivated.
			CardManager.Instance.DealCard(m_replacementEquipmentCard.Container, DeckManager.Instance.GetDiscardDeck(m_replacementEquipmentCard), m_replacementEquipmentCard);
			m_replacementEquipmentCard = null;
		}

		m_stolenEquipmentCard.Activate();
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public delegate void OnCombatSpawnerCompleteHandler(AISpawner a_spawner);
	public delegate void OnCombatEndedCompleteHandler();

	//--------------------------------------------------------
	//--------------------------------------------------------
	[Serializable]
	public class Data
	{	
		/// <summary>
		/// A value of zero or less means no time limit; see Init.
		/// </summary>
		public float Duration;
		/// <summary>
		/// A fraction of the player's food and gold. Zero or less skips resource stealing.
		/// </summary>
		public float ResourcesStolen;
		public float EquipmentStolen;
		public int MinFoodStolen;
		public int MinGoldStolen;
		public List<AISpawner> Spawners = new List<AISpawner>();
		public List<CombatUpgrade> Upgrades = new List<CombatUpgrade>();
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	[Serializable]
	public class CompleteContext
	{	
		public GameObject FinalObject;
		public ICombatEffectContainer FinalEffectContainer;
		public bool Success;

		//--------------------------------------------------------
		//--------------------------------------------------------
		public bool IsInCameraFrustum
		{			
			get 
			{
				// No final object means no point to test, so it reports false.
				if(FinalObject == null)
				{
					return false;
				}

				// A zero-size box at the object's position tests that single point against the
				// player camera's frustum.
				Bounds bounds = new Bounds(FinalObject.transform.position, Vector3.zero);
				return PlayerCamera.Instance.IsWithinFrustum(bounds);
			}
		}
	}
}
