using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// The player's run stats, collection and equipment records. Gold, food and health changes pass
/// through the Adjusted handlers, each given the previous handler's result, before they are
/// applied; the Updated handlers then get the change that was applied. A resumed run's saved
/// values are restored as they are, with no handler run.
/// </summary>
public class Player : MonoBehaviour
{
	[Serializable]
	public class Variable
	{
		public float value;
		public PlayerStatMetaModifier.PlayerStatEnum playerStat;
	}

	public delegate int StatAdjustedHandler(int a_diff);
	public delegate void StatUpdatedHandler(int a_diff);
	public delegate void ModifyHealthHandler(ref float a_health);

	[SerializeField]
	private CardSet m_initialCardSet;
	[SerializeField]
	private Card[] m_defaultEquipment;
	[SerializeField]
	private CardSet[] m_startingEquipment;
	[SerializeField]
	private Card[] m_startingReserve;
	[SerializeField]
	private Card[] m_startingModifiers;
	[SerializeField]
	private PlayerLevelSettings m_playerLevelSettings;
	[SerializeField]
	private int m_startingGold;
	[SerializeField]
	private int m_startingFood;
	[SerializeField]
	private float m_startingHealth = 10.0f;
	[SerializeField]
	private float m_healthFromEating = 1.0f;
	[SerializeField]
	private float m_healthFromStarving = 1.0f;

	private static Player m_instance;

	private CardSet m_cardSet;
	private PlayerDeckData m_playerDeckData = new PlayerDeckData();
	private Inventory.Data m_inventoryData = new Inventory.Data();
	private Modifiers.Data m_modifiersData = new Modifiers.Data();
	private List<Token> m_tokens = new List<Token>();
	private int m_gold;
	private int m_food;
	private float m_health;
	private ModifiableFloat m_maxHealth = new ModifiableFloat(0.0f);
	private int m_level;
	private int m_levelAttempts;
	private int m_startingEquipmentIndex;
	private Choice.ChoiceTag m_choiceFilter = (Choice.ChoiceTag)int.MaxValue;
	private PlayerDeathType m_deathType;

	public event StatAdjustedHandler OnGoldAdjusted;
	public event StatAdjustedHandler OnFoodAdjusted;
	public event StatAdjustedHandler OnHealthAdjusted;
	public event StatUpdatedHandler OnGoldUpdated;
	public event StatUpdatedHandler OnFoodUpdated;
	public event StatUpdatedHandler OnHealthUpdated;
	public event StatUpdatedHandler OnMaxHealthUpdated;
	public event ModifyHealthHandler OnModifyHealthFromEating;
	public event ModifyHealthHandler OnModifyHealthFromStarving;

	public static Player Instance { get { return m_instance; } }

	public CardSet CardSet { get { return m_cardSet; } }
	public CardSet InitialCardSet { get { return m_initialCardSet; } }
	public PlayerDeckData PlayerDeckData { get { return m_playerDeckData; } }
	public Card[] DefaultEquipment { get { return m_defaultEquipment; } }
	public Card[] StartingReserve { get { return m_startingReserve; } }
	public Card[] StartingModifiers { get { return m_startingModifiers; } }
	public PlayerLevelSettings PlayerLevelSettings { get { return m_playerLevelSettings; } }
	public PlayerLevelSettings.PlayerLevelInfo LevelInfo { get { return m_playerLevelSettings.GetLevelInfo(m_level); } }
	public List<Token> Tokens { get { return m_tokens; } }

	/// <summary>
	/// Modifiers move the index through the starting equipment sets; it is kept within the sets
	/// there are.
	/// </summary>
	public Card[] StartingEquipment
	{
		get { return m_startingEquipment[Mathf.Clamp(m_startingEquipmentIndex, 0, m_startingEquipment.Length - 1)].Cards.ToArray(); }
	}

	public int StartingEquipmentIndex
	{
		get { return m_startingEquipmentIndex; }
		set { m_startingEquipmentIndex = value; }
	}

	public int StartingFood
	{
		get { return m_startingFood; }
		set { m_startingFood = value; }
	}

	public Inventory.Data InventoryData
	{
		get { return m_inventoryData; }
		set { m_inventoryData = value; }
	}

	public Modifiers.Data ModifiersData
	{
		get { return m_modifiersData; }
		set { m_modifiersData = value; }
	}

	/// <summary>
	/// Every upgrade of every upgrade card the profile holds.
	/// </summary>
	public IEnumerable<Upgrade> Upgrades
	{
		get { return ProfileManager.Instance.Profile.UpgradeCardData.SelectMany(d => (CardManager.Instance.GetCardById(d.Id) as UpgradeCard).Upgrades); }
	}

	public int Gold
	{
		get { return m_gold; }
		set
		{
			if (Restore(ref m_gold, value))
			{
				return;
			}
			int diff = Adjust(OnGoldAdjusted, value - m_gold);
			m_gold += diff;
			if (diff > 0)
			{
				TotalGold += diff;
			}
			if (OnGoldUpdated != null)
			{
				OnGoldUpdated(diff);
			}
		}
	}

	public int Food
	{
		get { return m_food; }
		set
		{
			if (Restore(ref m_food, value))
			{
				return;
			}
			int diff = Adjust(OnFoodAdjusted, value - m_food);
			m_food += diff;
			if (diff > 0)
			{
				TotalFood += diff;
			}
			if (OnFoodUpdated != null)
			{
				OnFoodUpdated(diff);
			}
		}
	}

	/// <summary>
	/// Kept between 0 and MaxHealth. The Adjusted handlers see the whole part of the change, and
	/// whatever they add to it is added to the fractional change.
	/// </summary>
	public float Health
	{
		get { return m_health; }
		set
		{
			if (Restore(ref m_health, value))
			{
				return;
			}
			float diff = value - m_health;
			diff += Adjust(OnHealthAdjusted, (int)diff) - (int)diff;
			float health = m_health;
			m_health = Mathf.Clamp(m_health + diff, 0.0f, m_maxHealth);
			int healed = (int)(m_health - health);
			if (healed > 0)
			{
				TotalHealing += healed;
			}
			if (OnHealthUpdated != null)
			{
				OnHealthUpdated(healed);
			}
		}
	}

	/// <summary>
	/// Setting replaces the whole value, offsets and multipliers included; health above the new
	/// maximum is lowered to it.
	/// </summary>
	public ModifiableFloat MaxHealth
	{
		get { return m_maxHealth; }
		set
		{
			float diff = value - m_maxHealth;
			m_maxHealth = value;
			if (OnMaxHealthUpdated != null)
			{
				OnMaxHealthUpdated((int)diff);
			}
			if (m_health > m_maxHealth)
			{
				Health = m_maxHealth;
			}
		}
	}

	public int TotalGold { get; set; }
	public int TotalFood { get; set; }
	public int TotalHealing { get; set; }
	public int EncounterCounter { get; set; }
	public bool Forfeit { get; set; }
	public PlayerDeathType DeathType { get { return m_deathType; } }

	public Choice.ChoiceTag ChoiceFilter
	{
		get { return m_choiceFilter; }
		set { m_choiceFilter = value; }
	}

	public int Level
	{
		get { return m_level; }
		set
		{
			m_level = value;
			ProfileManager.Instance.Profile.Level = value;
		}
	}

	public int LevelAttempts
	{
		get { return m_levelAttempts; }
		set
		{
			m_levelAttempts = value;
			ProfileManager.Instance.Profile.LevelAttempts = value;
		}
	}

	private void Awake()
	{
		m_instance = this;
		Encounter.OnEncounterStarted += OnEncounterStarted;
	}

	private void OnDestroy()
	{
		m_instance = null;
		Encounter.OnEncounterStarted -= OnEncounterStarted;
	}

	/// <summary>
	/// Gives a new profile the initial card set, each card with its own instance id.
	/// </summary>
	public void InitNewPlayer()
	{
		ProfileData profile = ProfileManager.Instance.Profile;
		foreach (CardData cardData in m_initialCardSet.GetCardSetData().CardData)
		{
			cardData.InstanceId = Guid.NewGuid().ToString();
			profile.CardSetData.CardData.Add(cardData);
		}
	}

	/// <summary>
	/// Rebuilds the card set from the profile, takes the level from it and starts a fresh run.
	/// </summary>
	public void Init()
	{
		ProfileData profile = ProfileManager.Instance.Profile;
		m_level = profile.Level;
		m_levelAttempts = profile.LevelAttempts;

		if (m_cardSet != null)
		{
			Destroy(m_cardSet.gameObject);
		}
		m_cardSet = new GameObject("CardSet").AddComponent<CardSet>();
		m_cardSet.transform.parent = transform;
		m_cardSet.Init(profile.CardSetData);
		m_cardSet.OnCardSetModified = OnCardSetModified;

		Reset();
	}

	/// <summary>
	/// Starting stats, no tokens, equipment or modifiers, no death.
	/// </summary>
	public void Reset()
	{
		m_gold = m_startingGold;
		m_food = m_startingFood;
		m_maxHealth = new ModifiableFloat(m_startingHealth);
		m_health = m_maxHealth;
		TotalGold = 0;
		TotalFood = 0;
		TotalHealing = 0;
		EncounterCounter = 0;
		m_tokens.Clear();
		m_inventoryData = new Inventory.Data();
		m_modifiersData = new Modifiers.Data();
		m_choiceFilter = (Choice.ChoiceTag)int.MaxValue;
		m_deathType = PlayerDeathType.None;
		Forfeit = false;
	}

	public void Eat()
	{
		float health = m_healthFromEating;
		if (OnModifyHealthFromEating != null)
		{
			OnModifyHealthFromEating(ref health);
		}
		Health += health;
	}

	public void Starve()
	{
		float health = m_healthFromStarving;
		if (OnModifyHealthFromStarving != null)
		{
			OnModifyHealthFromStarving(ref health);
		}
		Health -= health;
	}

	/// <summary>
	/// Ends the run: the post-game state reads the death type.
	/// </summary>
	public void Die(PlayerDeathType a_deathType)
	{
		m_deathType = a_deathType;
		Game.Instance.SetActiveGameState<GameState_Post>();
	}

	/// <summary>
	/// The token leaves the card table's bone for the player's side, which keeps it through level
	/// loads; its id goes into the profile when the token is activated.
	/// </summary>
	public void CollectToken(Token a_token)
	{
		a_token.transform.parent = transform;
		m_tokens.Add(a_token);
		a_token.OnActivate += OnTokenActivated;
	}

	public float GetVariableValue(Player.Variable a_variable)
	{
		switch (a_variable.playerStat)
		{
			case PlayerStatMetaModifier.PlayerStatEnum.Food:
				return Food;
			case PlayerStatMetaModifier.PlayerStatEnum.Gold:
				return Gold;
			case PlayerStatMetaModifier.PlayerStatEnum.Health:
				return Health;
			case PlayerStatMetaModifier.PlayerStatEnum.MaxHealth:
				return MaxHealth;
			case PlayerStatMetaModifier.PlayerStatEnum.AttackDamage:
				return m_inventoryData.Weapon.Prefab.m_equipmentStat;
			case PlayerStatMetaModifier.PlayerStatEnum.Armour:
				return (float)m_inventoryData.Armour.Prefab.m_armourCategory;
		}
		return a_variable.value;
	}

	private void OnTokenActivated(Token a_token)
	{
		a_token.OnActivate -= OnTokenActivated;
		List<string> tokens = ProfileManager.Instance.Profile.Tokens;
		if (!tokens.Contains(a_token.Id))
		{
			tokens.Add(a_token.Id);
		}
	}

	/// <summary>
	/// Each encounter entered in the run counts once; the run's save keeps the count.
	/// </summary>
	private void OnEncounterStarted(Encounter a_encounter)
	{
		EncounterCounter += 1;
	}

	private void OnCardSetModified(CardSet a_cardSet)
	{
		ProfileManager.Instance.Profile.CardSetData = a_cardSet.GetCardSetData();
		if (a_cardSet.AutoSave)
		{
			ProfileManager.Instance.Save();
		}
	}

	/// <summary>
	/// ProfileManager.LoadProgress sets the saved stats after the modifier hand has applied its
	/// modifiers, in one of the states that resume a saved run. A stat set in those states is the
	/// saved value: it is taken as it is, with no Adjusted or Updated handler run.
	/// </summary>
	private static bool Restore<T>(ref T a_stat, T a_value)
	{
		GameState state = Game.Instance.ActiveGameState;
		if (state is GameState_Init || state is GameState_AlphaSplash || state is GameState_AlphaEnd)
		{
			a_stat = a_value;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs the handlers in turn, each on the amount the previous one returned.
	/// </summary>
	private static int Adjust(StatAdjustedHandler a_handlers, int a_diff)
	{
		if (a_handlers != null)
		{
			foreach (StatAdjustedHandler handler in a_handlers.GetInvocationList())
			{
				a_diff = handler(a_diff);
			}
		}
		return a_diff;
	}
}
