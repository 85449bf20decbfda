using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Boss encounter card: plays an animated camera reveal at the first AI spawner and shows a title
/// on the "title" animation event.
/// </summary>
public class SpecialEncounterCard : EncounterCard
{
	#region Persistent Fields
	[SerializeField]
	private int m_spawnSet;
	[ResourcesLink(typeof(AISpawner))]
	[SerializeField]
	private string m_aiSpawnerPath;
	[SerializeField]
	private int m_creaturePower;
	[SerializeField]
	private CreatureType m_creatureType;
	[SerializeField]
	private AnimatedCamera m_camera;
	[SerializeField]
	private MonsterCard[] m_monsterCards;
	[SerializeField]
	private CardSet m_deckChanges;
	#endregion

	#region Transient Fields
	private Transform m_specialTitle;

	private bool m_isPlayingSpecialReveal;
	#endregion

	#region Accessors
	/// <summary>
	/// Gets the spawn set.
	/// </summary>
	/// <value>The spawn set.</value>
	public int SpawnSet { get { return m_spawnSet; } set { m_spawnSet = value; } }

	/// <summary>
	/// Gets the deck changes.
	/// </summary>
	/// <value>The deck changes.</value>
	public CardSet DeckChanges { get { return m_deckChanges; } }

	/// <summary>
	/// Gets the AI spawner.
	/// </summary>
	/// <value>The AI spawner.</value>
	public AISpawner AISpawner { get { return Resources.Load(m_aiSpawnerPath, typeof(AISpawner)) as AISpawner; } }

	/// <summary>
	/// Gets the power.
	/// </summary>
	/// <value>The power.</value>
	public int CreaturePower { get { return m_creaturePower; } }

	/// <summary>
	/// Gets the type of the creature.
	/// </summary>
	/// <value>The type of the creature.</value>
	public CreatureType CreatureType { get { return m_creatureType; } }

	/// <summary>
	/// Gets or sets the camera.
	/// </summary>
	/// <value>The camera.</value>
	public AnimatedCamera Camera { get { return m_camera; } set { m_camera = value; } }

	/// <summary>
	/// Gets the monster prefabs.
	/// </summary>
	/// <value>The monster prefabs.</value>
	public MonsterCard[] MonsterCards { get { return m_monsterCards; } }

	/// <summary>
	/// Gets a value indicating whether this <see cref="SpecialEncounterCard"/> is playing special reveal.
	/// </summary>
	/// <value><c>true</c> if is playing special reveal; otherwise, <c>false</c>.</value>
	public bool IsPlayingSpecialReveal { get { return m_isPlayingSpecialReveal; } }

	/// <summary>
	/// Gets the special AI prefab.
	/// </summary>
	/// <value>The special AI prefab.</value>
	private AI SpecialAIPrefab {
		get {
			AISpawner spawner = AISpawner;

			AISpawnerGoalCourt goalCourt = spawner as AISpawnerGoalCourt;
			if (goalCourt != null) {
				// Goal-court spawners take the first initial template with an AIController; if
				// none matches, FirstOrDefault returns null and reading Prefab throws.
				AISpawner.Template initialTemplate = goalCourt.Initial.FirstOrDefault(t => t.Prefab.GetComponent<AIController>());
				return initialTemplate.Prefab;
			}

			// Other spawners accept the first template with either an AIController or a
			// BossController.
			AISpawner.Template template = spawner.Templates.FirstOrDefault(t => t.Prefab.GetComponent<AIController>() ||
				t.Prefab.GetComponent<BossController>());
			return template.Prefab;
		}
	}
	
	/// <summary>
	/// Gets the encounter spawn.
	/// </summary>
	/// <value>The encounter spawn.</value>
	protected override Transform EncounterSpawn
	{
		// Special encounters fly to the first AI spawner instead of the player spawn.
		get { return LevelManager.Instance.CurrentLevel.GetAISpawner(0); }
	}
	#endregion Accessors

	#region Public Methods
	/// <summary>
	/// Specials the reveal.
	/// </summary>
	/// <param name="a_transition">Transition.</param>
	public void SpecialReveal(ITransition a_transition)
	{
		StartCoroutine(DoSpecialReveal(a_transition));
	}
	
	/// <summary>
	/// Courts the death.
	/// </summary>
	public void CourtDeath()
	{
		// Reactivated first because coroutines cannot start on an inactive object.
		gameObject.SetActive(true);
		StartCoroutine(DoCourtDeath());
	}

	/// <summary>
	/// Discards from world.
	/// </summary>
	public override void DiscardFromWorld()
	{
		// The title is owned by this card and is destroyed along with the discard.
		base.DiscardFromWorld();

		// Destroy the special title
		if (m_specialTitle != null) {
			ObjectUtils.Destroy(m_specialTitle.gameObject);
			m_specialTitle = null;
		}
	}
	#endregion Public Methods

	#region Private Methods
	/// <summary>
	/// Does the special reveal.
	/// </summary>
	/// <returns>The special reveal.</returns>
	/// <param name="a_transition">Transition.</param>
	private IEnumerator DoSpecialReveal(ITransition a_transition)
	{
		m_isPlayingSpecialReveal = true;
		AISpawner spawner = Encounter.Instance.CombatEncounter.CreateSpawner(0);
		spawner.IsSpecial = true;
		AnimatedCamera camera = ObjectUtils.Instantiate(m_camera, spawner.transform);
		// The handler is attached only for the duration of the camera animation, so title events
		// outside the reveal are ignored.
		camera.OnAnimationEvent += OnSpecialRevealAnimationEvent;
		yield return StartCoroutine(camera.Play(a_transition));
		camera.OnAnimationEvent -= OnSpecialRevealAnimationEvent;
		m_isPlayingSpecialReveal = false;

		// When the reveal is skipped, spawn actions are skipped as well and all coroutines are
		// stopped, including any running title motion, so nothing keeps animating after the skip.
		if (a_transition.Skip) {
			IEnumerable<AI> allAI = spawner.AI;
			foreach (AI ai in allAI) {
				Actor actor = ai.GetComponent<Actor>();
				if (actor != null) {
					ActionSpawnAI action = actor.GetRunningAction<ActionSpawnAI>();
					if (action != null) {
						action.Skip();
					}
				}
			}
			StopAllCoroutines();
		}

		// Runs after StopAllCoroutines, so the discard coroutine it starts is unaffected by the
		// stop.
		DiscardFromWorld();
	}

	/// <summary>
	/// Does the court death.
	/// </summary>
	/// <returns>The court death.</returns>
	private IEnumerator DoCourtDeath()
	{
		CardManager.Instance.DealCard(Container, DeckManager.Instance.CourtContainer, this);
		yield return StartCoroutine(DeckManager.Instance.CourtContainer.WaitForCardTransitions());
	}

	/// <summary>
	/// Raises the special reveal animation event event.
	/// </summary>
	/// <param name="a_event">Animation event</param>
	private void OnSpecialRevealAnimationEvent(AnimationEvent a_event)
	{
		switch (a_event.stringParameter) {
		case "title":
			StartCoroutine(OnTitle());
			break;
		}
	}

	/// <summary>
	/// Ons the title.
	/// </summary>
	/// <returns>The title.</returns>
	private IEnumerator OnTitle()
	{
		// Re-parents the light so it stays in place while the card moves toward its title layout.
		m_light.transform.parent = transform.parent;

		m_specialTitle = ObjectUtils.Instantiate(LevelManager.Instance.SpecialEncounterCardTitlePrefab, transform.parent);
		MotionController titleMotionController = m_specialTitle.GetComponent<MotionController>();
		UILabel titleLabel = ObjectUtils.GetChild<UILabel>(m_specialTitle);
		UIUtils.SetLabelText(titleLabel, Title);

		AI specialAI = SpecialAIPrefab;
		UnityEngine.NavMeshAgent navMeshAgent = specialAI.GetComponent<UnityEngine.NavMeshAgent>();
		float radius = navMeshAgent.radius;
		float height = navMeshAgent.height;

		Vector3 position = transform.position;
		Quaternion rotation = transform.rotation;
		Vector3 forward = transform.forward;
		Vector3 right = transform.right;
		Vector3 up = transform.up;
		Vector3 scale = transform.lossyScale;

		// Move the card and title to the centre.
		Vector3 cardPosition = position + (forward * (radius * 3.0f)) - (up * (height * 0.5f));
		Quaternion cardRotation = rotation * Quaternion.Euler(90.0f, 0.0f, 0.0f);
		Vector3 cardScale = Vector3.one * 2.0f;
		MotionController.SetTarget(null, cardPosition, cardRotation, cardScale, scale, 0.5f);

		Vector3 titlePosition = position + (forward * (radius * 3.0f)) - (up * (height * 0.5f));
		Quaternion titleRotation = rotation * Quaternion.Euler(90.0f, 0.0f, 0.0f);
		Vector3 titleScale = Vector3.one * 2.0f;
		titleMotionController.SetTarget(null, titlePosition, titleRotation, titleScale, scale, 0.5f);
		
		// Matches the 0.5 second motion time so the second move starts only after the first has
		// finished.
		yield return new WaitForSeconds(0.5f);

		// Move the card and title to the right and left respectively
		cardPosition = position + (forward * (radius * 1.5f)) - (up * (height * 0.5f)) + (right * (radius * 3.0f));
		cardRotation = rotation * Quaternion.Euler(90.0f, 20.0f, 180.0f);
		cardScale = Vector3.one * 2.0f;
		MotionController.SetTarget(null, cardPosition, cardRotation, cardScale, scale, 0.5f);

		titlePosition = position + (forward * (radius * 1.5f)) - (up * (height * 0.5f)) - (right * (radius * 3.0f));
		titleRotation = rotation * Quaternion.Euler(90.0f, -20.0f, 180.0f);
		titleScale = Vector3.one * 2.0f;
		titleMotionController.SetTarget(null, titlePosition, titleRotation, titleScale, scale, 0.5f);
	}

	/// <summary>
	/// Caches the data.
	/// </summary>
	public void CacheData()
	{
		Controller prefab = SpecialAIPrefab.GetComponent<Controller>();
		// Reset before reading, so non-AIController prefabs such as bosses cache a power of zero.
		m_creaturePower = 0;
		m_creatureType = prefab.CreatureType;

		AIController aiController = prefab as AIController;
		if (aiController != null) {
			m_creaturePower = aiController.Power;
		}
	}

	/// <summary>
	/// Checks the cache data consistency.
	/// </summary>
	private void CheckCacheDataConsistency()
	{
		Controller prefab = SpecialAIPrefab.GetComponent<Controller>();

		AIController aiController = prefab as AIController;
		if (aiController != null) {
		}
	}
	#endregion Private Methods
}
