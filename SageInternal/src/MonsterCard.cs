/*
 * Monster encounter card built from an AI spawner. CacheData reads the spawner's templates into
 * serialized art, icons, title and a creature-type bit mask; Build later renders those onto the
 * monster template, choosing number or face-card headers. In play, DealIntoWorld slides the card
 * out, creates its light and a world container at a level spawner point, then creates the combat
 * spawner, while DiscardFromWorld returns it to a discard deck. m_light and its base intensity are
 * set by the deal coroutine, so EaseLight needs a prior deal.
 */
using System.Collections;
using Domain.Model.Data;
using UnityEngine;

public class MonsterCard : Card
{
	public enum FaceType
	{
		None = 0,
		Jack = 1,
		Queen = 2,
		King = 3,
	}

	[SerializeField]
	[ResourcesLink(typeof(AISpawner))]
	private string m_aiSpawnerPath;

	[SerializeField]
	private Material m_art;

	[SerializeField]
	private string m_cardTitle;

	[SerializeField]
	private Material[] m_icons;

	/// <summary>
	/// Bit mask combining the creature types of every spawner template, filled by CacheData.
	/// </summary>
	[SerializeField]
	private CreatureType m_creatureTypesMask;

	[SerializeField]
	private FaceType m_face;

	[SerializeField]
	private string m_eventText;

	[SerializeField]
	private Material m_specialArt;

	[SerializeField]
	private Material m_suitIcon;

	private Light m_light;

	private float m_lightIntensity;

	private string m_suitName;

	public override CardType CardType
	{
		get
		{
			return global::CardType.Monster;
		}
	}

	public FaceType Face
	{
		get
		{
			return m_face;
		}
		set
		{
			m_face = value;
		}
	}

	public string EventText
	{
		get
		{
			return m_eventText;
		}
		set
		{
			m_eventText = value;
		}
	}

	public int Count
	{
		get
		{
			return m_icons.Length;
		}
	}

	public string CardTitle
	{
		get
		{
			return m_cardTitle;
		}
	}

	public AISpawner AISpawner
	{
		get
		{
			// Loaded from Resources on every access, not cached.
			return Resources.Load(m_aiSpawnerPath, typeof(AISpawner)) as AISpawner;
		}
	}

	public string AISpawnerPath
	{
		get
		{
			return m_aiSpawnerPath;
		}
		set
		{
			m_aiSpawnerPath = value;
		}
	}

	public Material Art
	{
		get
		{
			return m_art;
		}
	}

	public bool ContainsCreatureType(CreatureType a_creatureType)
	{
		// True only when all queried bits are set: with mask 5, querying 4 is true, querying 6 is
		// false, and querying 0 is always true.
		return (m_creatureTypesMask & a_creatureType) == a_creatureType;
	}

	public override void Build(CardData a_cardData, bool a_use2D)
	{
		base.Build(a_cardData, a_use2D);
		MonsterCardTemplate monsterCardTemplate = m_cardTemplate as MonsterCardTemplate;
		if (!(monsterCardTemplate != null))
		{
			return;
		}
		string letterKey = string.Empty;
		string rankKey = string.Empty;
		// Special art takes priority over regular art; with neither, the template keeps its
		// current art.
		if (m_specialArt != null)
		{
			monsterCardTemplate.Art = m_specialArt;
		}
		else if (m_art != null)
		{
			monsterCardTemplate.Art = m_art;
		}
		switch (m_face)
		{
		case FaceType.None:
			// Only number cards without regular art get icons and a count header, e.g. three icons
			// give "MONSTER_CARD_NUMBER_3"; the icons themselves are skipped if special art is
			// set.
			if (m_art == null)
			{
				if (m_specialArt == null)
				{
					SetIcons(monsterCardTemplate);
				}
				monsterCardTemplate.SetSuitIcons(m_suitIcon);
				letterKey = "MONSTER_CARD_NUMBER_" + m_icons.Length;
			}
			break;
		case FaceType.Jack:
			rankKey = "MONSTER_CARD_TITLE_JACK";
			letterKey = "MONSTER_CARD_NUMBER_J";
			break;
		case FaceType.Queen:
			rankKey = "MONSTER_CARD_TITLE_QUEEN";
			letterKey = "MONSTER_CARD_NUMBER_Q";
			break;
		case FaceType.King:
			rankKey = "MONSTER_CARD_TITLE_KING";
			letterKey = "MONSTER_CARD_NUMBER_K";
			break;
		}
		// Number cards pass an empty rank key, and a number card with regular art passes empty
		// keys for both.
		monsterCardTemplate.SetHeaders(letterKey, rankKey, "MONSTER_CARD_TITLE_OF", m_cardTitle);
		monsterCardTemplate.Title = m_cardTitle;
		monsterCardTemplate.SetUpgradeLevel(m_creatureTypesMask);
	}

	/// <summary>
	/// Needs the spawner path to load a spawner with at least one template; the first template
	/// supplies the title, special art, face art and suit icon.
	/// </summary>
	public void CacheData()
	{
		AISpawner aiSpawner = this.AISpawner;
		AI prefab = aiSpawner.Templates[0].Prefab;
		switch (m_face)
		{
		case FaceType.None:
			if (CardArt != null)
			{
				// A card with its own art drops the icon list and uses that art instead.
				m_icons = null;
				m_art = CardArt;
			}
			else
			{
				if (prefab.CardArtSet != null && prefab.CardArtSet.SpecialFaceArt != null)
				{
					m_specialArt = prefab.CardArtSet.SpecialFaceArt;
				}
				// One slot per template; a template without an art set leaves its slot null.
				m_icons = new Material[aiSpawner.Templates.Length];
				for (int i = 0; i < aiSpawner.Templates.Length; i++)
				{
					MonsterCardArtSet cardArtSet = aiSpawner.Templates[i].Prefab.CardArtSet;
					if (cardArtSet != null)
					{
						m_icons[i] = cardArtSet.Icon;
					}
				}
				m_suitIcon = aiSpawner.Templates[0].Prefab.CardArtSet.SuitIcon;
			}
			break;
		case FaceType.Jack:
			if (prefab.CardArtSet != null)
			{
				m_art = prefab.CardArtSet.Jack;
			}
			break;
		case FaceType.Queen:
			if (prefab.CardArtSet != null)
			{
				m_art = prefab.CardArtSet.Queen;
			}
			break;
		case FaceType.King:
			if (prefab.CardArtSet != null)
			{
				m_art = prefab.CardArtSet.King;
			}
			break;
		}
		m_cardTitle = prefab.TitlePlural;
		// The mask is reset before OR-ing, so a second call does not keep types from an earlier
		// spawner.
		m_creatureTypesMask = (CreatureType)0;
		for (int j = 0; j < aiSpawner.Templates.Length; j++)
		{
			m_creatureTypesMask |= aiSpawner.Templates[j].Prefab.GetComponent<Controller>().CreatureType;
		}
	}

	private void CheckCacheDataConsistency(AISpawner a_aiSpawner)
	{
		AI prefab = a_aiSpawner.Templates[0].Prefab;
		switch (m_face)
		{
		case FaceType.None:
			if (m_art == null)
			{
				for (int i = 0; i < a_aiSpawner.Templates.Length; i++)
				{
					MonsterCardArtSet cardArtSet = a_aiSpawner.Templates[i].Prefab.CardArtSet;
					if (cardArtSet != null && m_icons != null && m_icons.Length > i)
					{
					}
				}
			}
			break;
		case FaceType.Jack:
			if (prefab.CardArtSet != null)
			{
			}
			break;
		case FaceType.Queen:
			if (prefab.CardArtSet != null)
			{
			}
			break;
		case FaceType.King:
			if (prefab.CardArtSet != null)
			{
			}
			break;
		}
	}

	public override void Activate()
	{
		CardManager.Instance.DealCard(Container, DeckManager.Instance.EncounterContainer, this);
		base.Activate();
	}

	public void DealIntoWorld(ITransition a_transition, int a_index, int a_offset)
	{
		StartCoroutine(DoDealIntoWorld(a_transition, a_index, a_offset));
	}

	public void EaseLight(ITransition a_transition, float a_time, AnimationCurve a_lightScale, float? a_overTime)
	{
		StartCoroutine(DoEaseLight(a_transition, a_time, a_lightScale, a_overTime));
	}

	public void DiscardFromWorld()
	{
		StartCoroutine(DoDiscardFromWorld());
	}

	private IEnumerator DoDealIntoWorld(ITransition a_transition, int a_index, int a_offset)
	{
		DeckManager.Instance.EncounterContainer.RemoveCard(this);
		// Cards fan out along the camera's right axis at 0.3 plus 0.15 per index; index 2 sits 0.6
		// units to the right.
		Vector3 position = base.transform.position + PlayerCamera.Instance.transform.TransformDirection(Vector3.right) * (0.3f + a_index * 0.15f);
		Quaternion rotation = base.transform.rotation;
		MotionController.SetTarget(null, position, rotation, Vector3.one, base.transform.lossyScale, a_transition.Skip ? 0f : 1f, "world_monster_slide");
		yield return StartCoroutine(a_transition.WaitForSeconds(0.95f));
		m_light = CreateWorldCardLight(LevelManager.Instance.MonsterCardLightPrefab, base.transform);
		m_lightIntensity = m_light.intensity;
		Transform effects = CreateWorldCardEffects(LevelManager.Instance.MonsterCardEffectsPrefab, base.transform);
		Transform aiSpawner = LevelManager.Instance.CurrentLevel.GetAISpawner(a_index + a_offset);
		float overTime = LevelManager.Instance.MonsterCardDealTime;
		string flightPath = LevelManager.Instance.MonsterCardFlightPath;
		CardContainerLayout layout = LevelManager.Instance.MonsterCardContainerLayout;
		// The world container sits at spawner point index plus offset, the same index later passed
		// to CreateSpawner.
		CardContainer aiCardContainer = CreateWorldCardContainer(DeckManager.Instance.EncounterContainer, aiSpawner, a_transition.Skip ? 0f : overTime, flightPath, layout);
		aiCardContainer.AddCard(this);
		yield return StartCoroutine(DoEaseLight(a_transition, overTime, LevelManager.Instance.MonsterCardDealLightScale, null));
		Encounter.Instance.CombatEncounter.CreateSpawner(a_index + a_offset);
		if (effects)
		{
			EffectUtils.Stop(effects);
		}
	}

	private IEnumerator DoEaseLight(ITransition a_transition, float a_time, AnimationCurve a_lightScale, float? a_overTime)
	{
		float shadowAdjustment = LevelManager.Instance.CardLightShadowAdjustment;
		float time = 0f;
		// A zero or negative duration, or a skipped transition, skips the loop and applies the
		// final curve value directly.
		while (!a_transition.Skip && time < a_time)
		{
			float t = time / a_time;
			float scale = a_lightScale.Evaluate(t);
			m_light.intensity = m_lightIntensity * scale;
			// Shadow strength is remapped, e.g. adjustment 0.2 and scale 0.5 give 0.7 / 0.8 =
			// 0.875.
			m_light.shadowStrength = Mathf.Clamp01(scale + shadowAdjustment) * (1f / (1f - shadowAdjustment));
			if (a_overTime.HasValue)
			{
				// With an overall time, shadows fade linearly to zero by that time and finish at
				// zero.
				m_light.shadowStrength *= 1f - Mathf.Clamp01(t / a_overTime.Value);
			}
			yield return null;
			time += Time.deltaTime;
		}
		float finalScale = a_lightScale.Evaluate(1f);
		m_light.intensity = m_lightIntensity * finalScale;
		m_light.shadowStrength = Mathf.Clamp01(finalScale + shadowAdjustment) * (1f / (1f - shadowAdjustment));
		if (a_overTime.HasValue)
		{
			m_light.shadowStrength = 0f;
		}
	}

	private IEnumerator DoDiscardFromWorld()
	{
		Hide();
		// The card is hidden and moved with all its children to the 3DUI layer, dealt from its
		// parent container to its discard deck, and shown again after one second.
		int layer = LayerMask.NameToLayer("3DUI");
		ObjectUtils.SetLayerRecursively(base.gameObject, layer);
		CardContainer container = base.transform.parent.GetComponent<CardContainer>();
		CardManager.Instance.DealCard(container, DeckManager.Instance.GetDiscardDeck(this), this);
		yield return new WaitForSeconds(1f);
		Show();
	}

	private void SetIcons(MonsterCardTemplate a_template)
	{
		if (m_icons.Length > 0)
		{
			// The layout index is the icon count minus one, e.g. three icons use layout 2; an
			// empty array sets nothing.
			a_template.SetIconLayout(m_icons.Length - 1);
			for (int i = 0; i < m_icons.Length; i++)
			{
				a_template.SetIcon(i, m_icons[i]);
			}
		}
	}
}
