using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Encounter card: starts its encounter, places reward tokens as a bet outside combat and shops,
/// and flies into the world with an eased light that must exist before any easing or discard wait.
/// </summary>
public class EncounterCard : Card
{
	/// <summary>
	/// Gets the encounter spawn.
	/// </summary>
	/// <value>The encounter spawn.</value>
	protected virtual Transform EncounterSpawn
	{
		get { return LevelManager.Instance.CurrentLevel.PlayerSpawn; }
	}

	#region Persistent Fields
	[SerializeField]
	private Encounter m_encounterPrefab;
	[SerializeField]
	private Token[] m_tokenPrefabs;
	[SerializeField]
	private int m_tokenDifficulty;
	[SerializeField]
	private bool m_canRepeat;
	[SerializeField]
	private bool m_canRepeatTokens;
	[SerializeField]
	private Material m_tokenSprite;
	#endregion

	#region Transient Fields
	protected Light m_light;
	private float m_lightIntensity;
	private bool m_complete;
	private bool m_hasBeenDiscarded;
	#endregion

	#region Accessors
	/// <summary>
	/// Gets the type.
	/// </summary>
	/// <value>The type.</value>
	public override CardType CardType { get { return CardType.Encounter; } }

	/// <summary>
	/// Gets or sets the encounter prefab.
	/// </summary>
	/// <value>The encounter prefab.</value>
	public Encounter EncounterPrefab { get { return m_encounterPrefab; } set { m_encounterPrefab = value; } }

	/// <summary>
	/// Gets the token prefab.
	/// </summary>
	/// <value>The token prefab.</value>
	public Token[] TokenPrefabs { get { return m_tokenPrefabs; } }

	/// <summary>
	/// Gets the token difficulty.
	/// </summary>
	/// <value>The token difficulty.</value>
	public int TokenDifficulty { get { return m_tokenDifficulty; } }

	/// <summary>
	/// Gets or sets a value indicating whether this instance can repeat.
	/// </summary>
	/// <value><c>true</c> if this instance can repeat; otherwise, <c>false</c>.</value>
	public bool CanRepeat { get { return m_canRepeat; } set { m_canRepeat = value; } }

	/// <summary>
	/// Gets or sets the token sprite.
	/// </summary>
	/// <value>The token sprite.</value>
	public Material TokenSprite { get { return m_tokenSprite; } set { m_tokenSprite = value; } }

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="EncounterCard"/> is complete.
	/// </summary>
	/// <value><c>true</c> if complete; otherwise, <c>false</c>.</value>
	public bool Complete {
		get { return m_complete; }
		set {
			m_complete = value;
			// Once complete, the token icon is cleared only when the tokens can no longer be
			// given, so a card whose tokens are still available keeps showing them.
			if (m_complete && !CanGiveTokens) {
				m_cardTemplate.TokenSprite = null;
			}
		}
	}

	/// <summary>
	/// Gets the description.
	/// </summary>
	/// <value>The description.</value>
	public override string Description {
		get {
			// Special encounter cards use the base text; the encounter prefab's starting event is
			// only read for ordinary cards.
			if (this is SpecialEncounterCard) return base.Description;

			EncounterEvent start = m_encounterPrefab.StartingEvent;
			// Falls back to the last choice's success text when the starting event has no text of
			// its own; this assumes at least one choice exists.
			if (start.Text != string.Empty)
				return start.Text;
			return start.Choices[start.Choices.Count - 1].SuccessResult.ResultText;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="EncounterCard"/> can give tokens.
	/// </summary>
	/// <value><c>true</c> if can give tokens; otherwise, <c>false</c>.</value>
	public bool CanGiveTokens {
		get {
			// Null or empty token lists give nothing, so the card never shows a token icon.
			if (m_tokenPrefabs == null || m_tokenPrefabs.Length == 0) {
				return false;
			}

			foreach (Token token in m_tokenPrefabs) {
				// Null entries are skipped, but any single token that can no longer be given makes
				// the whole card report false.
				if (token && !CanGiveToken(token)) {
					return false;
				}
			}
			
			return true;
		}
	}
	#endregion

	#region Card Implementation
	/// <summary>
	/// Build the specified card.
	/// </summary>
	/// <param name="a_cardData">A card data.</param>
	public override void Build(CardData a_cardData, bool a_use2D)
	{
		base.Build(a_cardData, a_use2D);

		if (CanGiveTokens) {
			m_cardTemplate.TokenSprite = m_tokenSprite;
		}
	}

	/// <summary>
	/// Activate this instance.
	/// </summary>
	public override void Activate()
	{
		// The coroutine starts before base.Activate runs, so the encounter is created
		// synchronously ahead of the base logic; the rest of the coroutine continues over later
		// frames.
		StartCoroutine(DoActivate());

		base.Activate();
	}
	
	/// <summary>
	/// Does the activate.
	/// </summary>
	/// <returns>The activate.</returns>
	private IEnumerator DoActivate()
	{
		CreateEncounter();

		// Moves the card into the encounter container first when it was activated from elsewhere,
		// and waits for that move before placing tokens.
		if (Container != DeckManager.Instance.EncounterContainer) {
			yield return StartCoroutine(DeckManager.Instance.EncounterContainer.AddToEncounter(this, false));
		}

		bool inCombat = CombatEncounter.Instance != null;
		bool inShop = ShopEncounter.Instance != null;
		// Tokens and the event panel only appear outside combat and shops; otherwise those
		// encounters drive their own flow.
		if (!inCombat && !inShop) {
			// Create tokens.
			List<Token> tokens = new List<Token>();
			foreach (Token prefab in m_tokenPrefabs) {
				if (prefab && CanGiveToken(prefab)) {
					Token token = Instantiate(prefab) as Token;
					// Each new token copies this card's difficulty and instance id so it can be
					// traced back to the card that bet it.
					token.Difficulty = m_tokenDifficulty;
					token.ParentCardId = CardData.InstanceId;
					tokens.Add(token);
				}
			}
			if (tokens.Count > 0) {
				yield return StartCoroutine(CardTable.Instance.PlaceBet(tokens));
			}

			UIManager.Instance.EncounterEventPanel.Show();
		}
	}

	#endregion Card Implementation

	#region Public Methods
	/// <summary>
	/// Creates the encounter.
	/// </summary>
	/// <returns>The encounter.</returns>
	public Encounter CreateEncounter()
	{
		// Only one encounter exists at a time, so any previous one is destroyed before the new one
		// is created.
		if (Encounter.Instance != null) {
			Destroy(Encounter.Instance.gameObject);
		}

		Encounter encounter = Instantiate(m_encounterPrefab) as Encounter;
		encounter.Init(this);
		return encounter;
	}

	/// <summary>
	/// Raises the encounter completed event.
	/// </summary>
	/// <param name="a_encounter">Encounter.</param>
	public void OnEncounterCompleted(Encounter a_encounter)
	{
		Flipped = false;
		Complete = true;
	}

	/// <summary>
	/// Deals the into world.
	/// </summary>
	/// <param name="a_transition">Transition.</param>
	public virtual void DealIntoWorld(ITransition a_transition)
	{
		// Resets the discard guard so a card dealt again can be discarded again.
		m_hasBeenDiscarded = false;
		StartCoroutine(DoDealIntoWorld(a_transition));
	}

	/// <summary>
	/// Eases the light.
	/// </summary>
	/// <param name="a_transition">Transition.</param>
	/// <param name="a_time">Time.</param>
	/// <param name="a_lightScale">Light scale.</param>
	/// <param name="a_overTime">Over time.</param>
	public void EaseLight(ITransition a_transition, float a_time, AnimationCurve a_lightScale, float? a_overTime)
	{
		StartCoroutine(DoEaseLight(a_transition, a_time, a_lightScale, a_overTime));
	}

	/// <summary>
	/// Discards from world.
	/// </summary>
	public virtual void DiscardFromWorld()
	{
		// Guards against discarding twice while the first discard coroutine is still running.
		if (!m_hasBeenDiscarded) {
			m_hasBeenDiscarded = true;

			StartCoroutine(DoDiscardFromWorld());
		}
	}

	/// <summary>
	/// Destroys the light.
	/// </summary>
	public void DestroyLight()
	{
		ObjectUtils.Destroy(m_light.gameObject);
		// Clearing the reference releases the wait loop in DoDiscardFromWorld.
		m_light = null;
	}
	#endregion Public Methods
	
	#region Private Methods
	/// <summary>
	/// Does the deal into world.
	/// </summary>
	/// <returns>The deal into world.</returns>
	/// <param name="a_transition">Transition.</param>
	private IEnumerator DoDealIntoWorld(ITransition a_transition)
	{
		m_light = CreateWorldCardLight(LevelManager.Instance.EncounterCardLightPrefab, transform);
		// Stores the light prefab's intensity as the base that every curve value is multiplied by.
		m_lightIntensity = m_light.intensity;
		Transform effects = CreateWorldCardEffects(LevelManager.Instance.EncounterCardEffectsPrefab, transform);

		Transform encounterSpawn = EncounterSpawn;
		float dealTime = LevelManager.Instance.EncounterCardDealTime;
		string flightPath = LevelManager.Instance.EncounterCardFlightPath;
		CardContainerLayout layout = LevelManager.Instance.EncounterCardContainerLayout;
		// A skipped transition deals the card with zero time, so it arrives at once.
		CardContainer encounterCardContainer = CreateWorldCardContainer(DeckManager.Instance.EncounterContainer, encounterSpawn, a_transition.Skip ? 0.0f : dealTime, flightPath, layout);

		CardManager.Instance.DealCard(DeckManager.Instance.EncounterContainer, encounterCardContainer, this);

		yield return StartCoroutine(DoEaseLight(a_transition, dealTime, LevelManager.Instance.EncounterCardDealLightScale, null));

		if (effects) {
			EffectUtils.Stop(effects);
		}
	}

	/// <summary>
	/// Does the ease light.
	/// </summary>
	/// <returns>The ease light.</returns>
	/// <param name="a_transition">Transition.</param>
	/// <param name="a_time">Time.</param>
	/// <param name="a_lightScale">Light scale.</param>
	/// <param name="a_overTime">Over time.</param>
	private IEnumerator DoEaseLight(ITransition a_transition, float a_time, AnimationCurve a_lightScale, float? a_overTime)
	{
		float shadowAdjustment = LevelManager.Instance.CardLightShadowAdjustment;
		
		float time = 0.0f;
		while (!a_transition.Skip && time < a_time) {
			float t = time / a_time;
			float scale = a_lightScale.Evaluate(t);
			m_light.intensity = m_lightIntensity * scale;
			// Shadow strength is rescaled so that the range from -adjustment to 1 maps to 0 to 1;
			// with adjustment 0.2 and scale 0.6 this gives 0.8 / 0.8 = 1.
			m_light.shadowStrength = Mathf.Clamp01(scale + shadowAdjustment) * (1.0f / (1.0f - shadowAdjustment));
			if (a_overTime != null) {
				// When an over-time is given, shadows fade to zero linearly by that fraction of
				// the curve time, e.g. over-time 0.5 removes them halfway through.
				m_light.shadowStrength *= 1.0f - Mathf.Clamp01(t / a_overTime.Value);
			}
			yield return null;
			time += Time.deltaTime;
		}

		// Always applies the curve end value, so a skipped or zero-length ease still leaves the
		// light in its final state.
		float finalScale = a_lightScale.Evaluate(1.0f);
		m_light.intensity = m_lightIntensity * finalScale;
		m_light.shadowStrength = Mathf.Clamp01(finalScale + shadowAdjustment) * (1.0f / (1.0f - shadowAdjustment));
		if (a_overTime != null) {
			m_light.shadowStrength = 0.0f;
		}
	}

	/// <summary>
	/// Does the discard from world.
	/// </summary>
	/// <returns>The discard from world.</returns>
	private IEnumerator DoDiscardFromWorld()
	{
		Hide();
		// Moves the whole hierarchy back to the 3D UI layer before dealing it back to the
		// encounter container.
		int layer = LayerMask.NameToLayer("3DUI");
		ObjectUtils.SetLayerRecursively(gameObject, layer);
		
		CardContainer container = transform.parent.GetComponent<CardContainer>();
		CardManager.Instance.DealCard(container, DeckManager.Instance.EncounterContainer, this);
		yield return new WaitForSeconds(DeckManager.Instance.EncounterContainer.AddCardDuration);

		// The card stays hidden until something else destroys its light through DestroyLight.
		while (m_light != null) {
			yield return null;
		}

		Show();
	}

	/// <summary>
	/// Determines whether this instance can give token the specified a_token.
	/// </summary>
	/// <returns><c>true</c> if this instance can give token the specified a_token; otherwise, <c>false</c>.</returns>
	/// <param name="a_token">Token.</param>
	private bool CanGiveToken(Token a_token)
	{
		// A token is given only if it is repeatable or not yet in the profile, and only if the
		// player is not already holding one with the same id.
		return (m_canRepeatTokens || !ProfileManager.Instance.Profile.Tokens.Contains(a_token.Id)) &&
			!Player.Instance.Tokens.Any(t => t.Id == a_token.Id);
	}
	#endregion Private Methods
}
