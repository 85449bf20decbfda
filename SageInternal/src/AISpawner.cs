/*
 * Base for components that create AI from prefab templates and report when they finish. Spawn
 * instantiates a template at its Source transform, links the AI back to this spawner, posts a
 * spawn stimulus to its Actor and raises OnAISpawned. Complete stores a final object and effect
 * container, then destroys the spawner's GameObject. OnDestroy then hands those values to
 * OnAISpawnerDestroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AISpawner : MonoBehaviour
{
	#region Serialized private variables
	[SerializeField]
	protected Template[] m_templates;
	#endregion

	#region Public variables
	public Template[] Templates
	{
		get
		{
			return m_templates;
		}
	}

	public bool IsSpecial
	{
		get
		{
			return m_isSpecial;
		}
		set
		{
			m_isSpecial = value;
		}
	}

	public abstract IEnumerable<AI> AI { get; }
	#endregion

	#region Public delegates
	public delegate void OnAISpawnerDestroyedHandler( AISpawner a_aiSpawner, GameObject a_finalObject, ICombatEffectContainer a_finalEffectContainer );
	public OnAISpawnerDestroyedHandler OnAISpawnerDestroyed;

	public delegate void OnAISpawnedHandler( AI a_ai );
	public OnAISpawnedHandler OnAISpawned;
	#endregion

	#region Private variables
	GameObject m_finalObject;
	ICombatEffectContainer m_finalEffectController;
	bool m_isSpecial;
	#endregion

	#region Unity methods
	/// <summary>
	/// Also runs when the spawner is destroyed without Complete, and then passes null for the final
	/// object and container.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if ( OnAISpawnerDestroyed != null )
		{
			OnAISpawnerDestroyed( this, m_finalObject, m_finalEffectController );
		}
	}
	#endregion

	#region Protected methods
	protected void Complete( GameObject a_finalObject, ICombatEffectContainer a_finalEffectContainer )
	{
		m_finalObject = a_finalObject;
		m_finalEffectController = a_finalEffectContainer;
		Destroy( gameObject );
	}

	protected AI Spawn( Template a_template )
	{
		AI ai = Instantiate( a_template.Prefab, a_template.Source.position, a_template.Source.rotation ) as AI;
		ai.Spawner = this;

		Actor actor = ai.GetComponent<Actor>();
		if ( actor != null )
		{
			actor.PostStimulus( new StimulusSpawn( null ) );
		}

		if ( OnAISpawned != null )
		{
			OnAISpawned( ai );
		}

		return ai;
	}
	#endregion

	[System.Serializable]
	public class Template
	{
		public AI Prefab;
		public Transform Source;
	}
}
