/*
 * Applies a list of encounter results and waits for each one to report completion. Then it
 * notifies the OnSpiceComplete handler and destroys its own GameObject. Each result's callback
 * unsubscribes it and removes it from the queue, and the spice finishes when the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spice : MonoBehaviour
{
	public delegate void OnSpiceCompletedHandler( Spice a_spice );

	[SerializeField]
	private List<EncounterEventResult> m_results = new List<EncounterEventResult>();

	private List<EncounterEventResult> m_queuedResults;

	private OnSpiceCompletedHandler m_onSpiceComplete = null;
	private Spice m_prefab = null;

	public OnSpiceCompletedHandler OnSpiceComplete
	{
		get { return m_onSpiceComplete; }
		set { m_onSpiceComplete = value; }
	}

	public Spice Prefab
	{
		get { return m_prefab; }
		set { m_prefab = value; }
	}

	public void Apply()
	{
		// The copy is filled before any Apply call, so a result that completes at once cannot
		// empty the queue early.
		m_queuedResults = new List<EncounterEventResult>(m_results);

		foreach (EncounterEventResult result in m_results)
		{
			result.OnResultApplied += OnResultApplied;
			result.Apply();
		}
	}

	private void OnResultApplied(EncounterEventResult a_result)
	{
		a_result.OnResultApplied -= OnResultApplied;
		m_queuedResults.Remove(a_result);

		if(m_queuedResults.Count == 0)
		{
			CompleteSpice();
		}
	}

	private void CompleteSpice()
	{
		if (m_onSpiceComplete != null)
		{
			m_onSpiceComplete(this);
		}
	
		Object.Destroy(gameObject);
	}
}
