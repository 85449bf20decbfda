/*
 * Spawns its templates one at a time after a delay, then finishes through a court trigger placed
 * on a fallen actor. Each AI moves between the alive and dead lists through its Destroyable's
 * destroyed and reanimated events. The trigger activates once this is the only spawner left, all
 * templates have spawned and none of its AI is alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISpawnerCourt : AISpawner
{
	#region Serialized private variables
	[SerializeField]
	AICourtTrigger m_courtTriggerPrefab;

	[SerializeField]
	float m_delay;

	[SerializeField]
	float m_interval;
	#endregion

	#region Public methods
	#region Public variables
	public override IEnumerable<AI> AI
	{
		get
		{
			return m_ai;
		}
	}
	#endregion
	#endregion

	#region Unity methods
	/// <summary>
	/// Subscribes to other spawners completing before waiting, then spawns each template with
	/// m_interval seconds between spawns.
	/// </summary>
	IEnumerator Start()
	{
		CombatEncounter.Instance.OnCombatSpawnerComplete += OnOtherSpawnerComplete;

		yield return new WaitForSeconds( m_delay );

		for (int i = 0; i < m_templates.Length; i++ )
		{
			Template template = m_templates[ i ];
			AI ai = Spawn( template );
			ai.IsCourtAI = true;

			Destroyable destroyable = ai.GetComponent<Destroyable>();
			destroyable.OnDestroyed += OnAIDestroyed;

			m_ai.Add( ai );

			yield return new WaitForSeconds( m_interval );
		}
	}

	/// <summary>
	/// Unsubscribes from the encounter and from the reanimation events of dead AI that still exist
	/// before the base raises the destroyed event.
	/// </summary>
	protected override void OnDestroy()
	{
		if ( CombatEncounter.Instance )
		{
			CombatEncounter.Instance.OnCombatSpawnerComplete -= OnOtherSpawnerComplete;
		}

		for ( int i = 0; i < m_deadAI.Count; ++i )
		{
			AI ai = m_deadAI[ i ];
			if ( ai )
			{
				Destroyable destroyable = ai.GetComponent<Destroyable>();
				if ( destroyable != null )
				{
					destroyable.OnReanimated -= OnAIReanimated;
				}
			}
		}
		m_deadAI.Clear();

		base.OnDestroy();
	}
	#endregion

	#region Private methods
	/// <summary>
	/// Swaps the destroyed handler for a reanimation handler, so each AI is heard only for the
	/// event that can come next. Each death of an AI with an Actor re-caches the final object and
	/// places a new trigger on it.
	/// </summary>
	void OnAIDestroyed( Destroyable a_destroyable, ICombatEffectContainer a_container )
	{
		a_destroyable.OnDestroyed -= OnAIDestroyed;
		a_destroyable.OnReanimated += OnAIReanimated;

		AI ai = a_destroyable.GetComponent<AI>();
		m_ai.Remove( ai );
		m_deadAI.Add( ai );

		if ( a_destroyable.GetComponent<Actor>() != null )
		{
			m_cachedFinalObject = a_destroyable.gameObject;
			m_cachedFinalEffectContainer = a_container;

			m_courtTrigger = ObjectUtils.Instantiate( m_courtTriggerPrefab, m_cachedFinalObject.transform );
			m_courtTrigger.OnTriggered += OnCourtTrigger;
		}
		
		// The trigger activates only when this is the last spawner, every template has spawned and no AI of its own is alive.
		if ( CombatEncounter.Instance.Spawners.Count == 1 && m_ai.Count == 0 && m_deadAI.Count == m_templates.Length )
		{
			m_courtTrigger.IsActive = true;
		}
	}

	void OnAIReanimated( Destroyable a_destroyable )
	{
		a_destroyable.OnDestroyed += OnAIDestroyed;
		a_destroyable.OnReanimated -= OnAIReanimated;

		AI ai = a_destroyable.GetComponent<AI>();
		m_ai.Add( ai );
		m_deadAI.Remove( ai );

		if ( CombatEncounter.Instance.Spawners.Count == 1 && m_ai.Count == 1 )
		{
			m_courtTrigger.IsActive = false;
		}

		// The reanimated final actor loses the trigger and the cached final object.
		if ( a_destroyable.gameObject == m_cachedFinalObject )
		{
			ObjectUtils.Destroy( m_courtTrigger.gameObject );
			m_courtTrigger = null;

			m_cachedFinalObject = null;
			m_cachedFinalEffectContainer = null;
		}
	}

	/// <summary>
	/// Rechecks the activation rule, since the encounter's spawner count may now be down to one.
	/// </summary>
	void OnOtherSpawnerComplete( AISpawner a_spawner )
	{
		if ( CombatEncounter.Instance.Spawners.Count == 1 && m_ai.Count == 0 && m_deadAI.Count == m_templates.Length )
		{
			m_courtTrigger.IsActive = true;
		}
	}

	/// <summary>
	/// Finishes the spawner with the final object cached at the last qualifying death.
	/// </summary>
	void OnCourtTrigger( AICourtTrigger a_trigger )
	{
		m_courtTrigger.OnTriggered -= OnCourtTrigger;
		m_courtTrigger = null;

		Complete( m_cachedFinalObject, m_cachedFinalEffectContainer );
	}
	#endregion

	#region Private variables
	GameObject m_cachedFinalObject;
	ICombatEffectContainer m_cachedFinalEffectContainer;

    List<AI> m_ai = new List<AI>();
    List<AI> m_deadAI = new List<AI>();
	AICourtTrigger m_courtTrigger;
	#endregion
}
