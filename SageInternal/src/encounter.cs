/*
 * Runs one encounter at a time through a static instance, holding a queue of events that starts
 * with StartingEvent and a static per-id history count. Init replaces any earlier instance, queues
 * the starting event, counts the visit and raises OnEncounterStarted. SetNextEvent makes the head
 * of the queue the current event and rolls a fresh d100. ResolveEvent removes a finished event.
 * Once the queue is empty, it runs the continue handlers, activates the non-encounter cards on the
 * table, settles the bet by WinTokens, and then completes and destroys the encounter. The combat
 * and shop setters subscribe handlers that switch to the level-out game state and raise the static
 * callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Encounter : MonoBehaviour
{
    public delegate void OnCombatCompleteHandler();
	public delegate void OnEncounterCompleteHandler(Encounter a_encounter);
	public delegate void OnEventCompleteHandler(EncounterEvent a_encounterEvent, Encounter a_encounter);
	public delegate IEnumerator OnEncounterContinueHandler(Encounter a_encounter);
	public delegate void OnEncounterStartedHandler(Encounter a_encounter);
	public delegate void OnShopCompleteHandler();
	
	/// <summary>
	/// Each category is its own bit, so one encounter can carry several at once, e.g. Equipment |
	/// Supply is 6.
	/// </summary>
	[Flags]
	public enum Category
	{
		Token		= (1 << 0),
		Equipment	= (1 << 1),
		Supply		= (1 << 2),
		Health		= (1 << 3),
		Blessing	= (1 << 4),
		Chance		= (1 << 5),
		Combat		= (1 << 6)
	}
	
	[SerializeField] private string m_id = null;
	[HideInInspector, SerializeField] private Category m_categories = 0;
	[SerializeField] private MapLayoutSlot.Category m_mapCategory = MapLayoutSlot.Category.Default;
	[HideInInspector, SerializeField] private List<EncounterEvent> m_childEvents = new List<EncounterEvent>();
	[SerializeField] private EncounterEvent m_startingEvent = null;
	/// <summary>
	/// Pending events; the head becomes current in SetNextEvent and is removed only by
	/// ResolveEvent.
	/// </summary>
	private List<EncounterEvent> m_events = new List<EncounterEvent>();
	
	/// <summary>
	/// Set in Init and cleared in OnDestroy only when this object is still the registered one.
	/// </summary>
	private static Encounter m_instance = null;
	private EncounterCard m_card = null;
	private EncounterEvent m_currentEvent = null;
	private IPreloadScene m_preloadScene = null;
	private CombatEncounter.Data m_combatEncounterData = null;
	private CombatEncounter m_combatEncounter = null;
	private ShopEncounter.Data m_shopEncounterData = null;
	private ShopEncounter m_shopEncounter = null;
	/// <summary>
	/// Chooses between collecting and losing the bet once every event has resolved.
	/// </summary>
	private bool m_winTokens = false;
	private bool m_hadCombat = false;
	/// <summary>
	/// Rerolled to a value from 1 to 100 each time SetNextEvent finds a queued event.
	/// </summary>
	private int m_d100 = 0;
	
	/// <summary>
	/// Static, so visit counts per encounter id outlive each destroyed encounter object.
	/// </summary>
	private static Dictionary<string, int> m_encounterHistory = new Dictionary<string, int>();
	/// <summary>
	/// Run in list order by Continue, each one to its end before the next.
	/// </summary>
	private static List<OnEncounterContinueHandler> m_onEncounterContinue = new List<OnEncounterContinueHandler>();
	
	public static Encounter Instance
	{
		get { return m_instance; }
	}
	
	public static Dictionary<string, int> EncounterHistory
	{
		get { return m_encounterHistory; }
	}
	
	public static List<OnEncounterContinueHandler> OnEncounterContinue
	{
		get { return m_onEncounterContinue; }
		set { m_onEncounterContinue = value; }
	}
	
	public static OnEncounterStartedHandler OnEncounterStarted { get; set; }
	
	public static OnEncounterCompleteHandler OnEncounterComplete { get; set; }
	
	public static OnCombatCompleteHandler OnCombatComplete { get; set; }
	
	public static OnCombatCompleteHandler OnCombatFailed { get; set; }
	
	public string Id
	{
		get { return m_id; }
		set { m_id = value; }
	}
	
	public EncounterCard Card
	{
		get { return m_card; }
	}
	
	public Category Categories
	{
		get { return m_categories; }
		set { m_categories = value; }
	}
	
	public MapLayoutSlot.Category MapCategory
	{
		get { return m_mapCategory; }
		set { m_mapCategory = value; }
	}
	
	public List<EncounterEvent> Events
	{
		get { return m_events; }
	}
	
	public List<EncounterEvent> ChildEvents
	{
		get { return m_childEvents; }
		set { m_childEvents = value; }
	}
	
	public EncounterEvent StartingEvent
	{
		get { return m_startingEvent; }
		set { m_startingEvent = value; }
	}
	
	public EncounterEvent EncounterEvent
	{
		get { return m_currentEvent; }
	}
	
	public CombatEncounter.Data CombatEncounterData
	{
		get { return m_combatEncounterData; }
		set { m_combatEncounterData = value; }
	}

	public bool WinTokens
	{
		set { m_winTokens = value; }
	}
	
	public bool HadCombat
	{
		get { return m_hadCombat; }
	}
	
	public int D100
	{
		get { return m_d100; }
	}
	
	public int HistoryCount
	{
		// An id with no recorded visits reads as 0.
		get { int tmp = 0; m_encounterHistory.TryGetValue(m_id, out tmp); return tmp; }
		set
		{
			// Clamp with min 0 and max equal to the value stores negatives as 0, e.g. -2 becomes
			// 0, and leaves other values unchanged.
			if (m_encounterHistory.ContainsKey(m_id))
				m_encounterHistory[m_id] = Mathf.Clamp(value, 0, value);
			else
				m_encounterHistory.Add(m_id, Mathf.Clamp(value, 0, value));
		}
	}
	
	public CombatEncounter CombatEncounter
	{
		get { return m_combatEncounter; }
		set
		{
			m_combatEncounter = value;
			// This also flags the current event, so it must be set while m_currentEvent is
			// non-null.
			m_combatEncounter.OnCombatEncounterComplete += OnCombatEncounterComplete;
			m_combatEncounter.OnCombatEncounterFailed += OnCombatEncounterFailed;
			m_hadCombat = true;
			m_currentEvent.HadCombat = true;
		}
	}
	
	public ShopEncounter.Data ShopEncounterData
	{
		get { return m_shopEncounterData; }
		set { m_shopEncounterData = value; }
	}
	
	public OnShopCompleteHandler OnShopComplete { get; set; }
	
	public ShopEncounter ShopEncounter
	{
		get { return m_shopEncounter; }
		set
		{
			m_shopEncounter = value;
			m_shopEncounter.OnShopEncounterCompleted += OnShopEncounterCompleted;
		}
	}
	
	/// <summary>
	/// True if any result of any choice of any serialized child event is a CourtCardEventResult.
	/// </summary>
	public bool IsCourtEncounter
	{
		get
		{
			foreach (EncounterEvent eventChild in m_childEvents)
			{
				foreach (Choice choice in eventChild.Choices)
				{
					foreach (EncounterEventResult result in choice.AllResults)
					{
						if (result is CourtCardEventResult)
							return true;
					}
				}
			}
			return false;
		}
	}
	
	public void Init(EncounterCard a_card)
	{	
		Debug.Log("Entered Encounter: "+gameObject.name);
		Analytics.CacheEncounter(this);

		// The old instance is destroyed before m_instance is reassigned, so the old OnDestroy
		// still matches itself, clears the field and logs no error.
		if (Instance != null)
			DestroyImmediate(Instance);
		m_instance = this;
		
		m_card = a_card;
		
		gameObject.AddComponent<DontDestroyOnLoad>();
		
		QueueEvent(m_startingEvent);
		
		// Counts this visit under m_id; the setter clamps the new total at zero.
		HistoryCount += 1;
		
		if (OnEncounterStarted != null)
			OnEncounterStarted(this);
	}
	
	void OnEnable()
	{
		GameState activeGameState = Game.Instance.ActiveGameState;
		// Any enable outside the map game state is logged as an error and the editor is paused.
		if (!(activeGameState is GameState_Map))
		{
			Debug.LogError("Encounters should not be saved in the scene!", this);
			Debug.Break();
		}
	}
	
	void OnDestroy()
	{
		if (m_instance == this)
			m_instance = null;
		else
			Debug.LogError("why is there more than one encounter?", this);
	}
	
	public IEnumerator Continue()
	{
		// Steps each handler's enumerator by hand and passes on what it yields, so callers see one
		// flat sequence.
		foreach (OnEncounterContinueHandler continueHandler in m_onEncounterContinue)
		{
			IEnumerator continueEnum = continueHandler(this);
			while (continueEnum.MoveNext())
				yield return continueEnum.Current;
		}
	}
	
	public void SetNextEvent()
	{
		// The outgoing event's combat and completion flags are cleared; the queue itself is not
		// changed here.
		if (m_currentEvent != null)
			m_currentEvent.Reset();
		if (m_events.Count > 0)
		{
			RollD100();
			m_currentEvent = m_events[0];
			
			Debug.Log("Starting Encounter Event: "+m_currentEvent.gameObject.name);
		}
		else
			m_currentEvent	= null;
	}
	
	public void QueueEvent(EncounterEvent a_encounterEvent)
	{
		m_events.Add(a_encounterEvent);
	}
	
	public IEnumerator ResolveEvent(EncounterEvent a_event)
	{
		// When other events are still queued, removal is all that happens.
		m_events.Remove(a_event);
			
		if (m_events.Count <= 0)
		{
			IEnumerator continueEnum = Continue();
			while (continueEnum.MoveNext())
				yield return continueEnum.Current;
			yield return StartCoroutine(ResolveDeck());
			if (m_winTokens)
				CardTable.Instance.CollectBet();
			else
				yield return StartCoroutine(CardTable.Instance.LoseBet());
			
			CompleteEncounter();
		}
	}

	private IEnumerator ResolveDeck()
	{
		List<Card> cards = DeckManager.Instance.EncounterContainer.Cards;
		// Walks the encounter container from top to bottom, skipping encounter cards and waiting
		// one frame after each activation.
		for (int i = cards.Count - 1; i >= 0; i--)
		{
			if (cards[i] is EncounterCard)
				continue;

			cards[i].Activate();
			yield return null;
		}
	}

	private void OnCombatEncounterComplete()
	{
		// Combat success and failure both return to the level-out state and differ only in which
		// static callback they raise.
		Game.Instance.SetActiveGameState<GameState_Level_Out>();
		
		if (OnCombatComplete != null)
			OnCombatComplete();
	}

	private void OnCombatEncounterFailed()
	{
		Game.Instance.SetActiveGameState<GameState_Level_Out>();
		
		if (OnCombatFailed != null)
			OnCombatFailed();
	}
	
	private void OnShopEncounterCompleted()
	{
		Game.Instance.SetActiveGameState<GameState_Level_Out>();
		
		if (OnShopComplete != null)
			OnShopComplete();
	}
	
	public void CompleteEncounter()
	{
		Debug.Log("Completed Encounter: "+gameObject.name);
		
		// Listeners are told before the GameObject is destroyed.
		if (OnEncounterComplete != null)
			OnEncounterComplete(this);
		
		DestroyEncounter();
	}

	public void DestroyEncounter()
	{
		GameObject.Destroy(this.gameObject);
	}
	
	public bool HasResult<T>()
	{
		// Searches inactive children too and accepts subclasses of T.
		EncounterEventResult[] results = GetComponentsInChildren<EncounterEventResult>(true);
		
		foreach (EncounterEventResult result in results)
		{
			if (typeof(T).IsAssignableFrom(result.GetType()))
				return true;
		}
		
		return false;
	}

	private void RollD100()
	{
		// The upper bound of the integer Random.Range is exclusive, so this gives 1 to 100.
		int rand = UnityEngine.Random.Range(1, 101);
		
		m_d100 = rand;
	}
}
