/*
 * Handles one step of an encounter. When a choice is picked, it starts preloading the first scene
 * requested by that choice's results, copies those results into a queue and announces the chance
 * type. ApplyNextResult applies the head of the queue. Each result's applied callback
 * unsubscribes, removes that result and applies the next one. When the queue is empty the event
 * marks itself complete and raises OnComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EncounterEvent : MonoBehaviour
{
	public delegate void OnChoiceChosenHandler(ChanceType a_chanceType);
	public delegate void OnEventCompleteHandler(EncounterEvent a_event);
	
	[SerializeField] private string m_text = string.Empty;
	[SerializeField] private bool m_automatic = false;
	[SerializeField] private List<Choice> m_choices = new List<Choice>();
	/// <summary>
	/// Copied from each result just before it applies, so it reflects the result applied last.
	/// </summary>
	private bool m_skipContinue = false;
	private bool m_hadCombat = false;
	private List<EncounterEventResult> m_queuedResults = new List<EncounterEventResult>();
	private EncounterEventResult m_currentEventResult = null;
	private bool m_complete = false;
	
	public static OnChoiceChosenHandler OnChoiceChosenEvent { get; set; }
	
	public OnEventCompleteHandler OnComplete { get; set; }
	
	public List<Choice> Choices
	{
		get { return m_choices; }
	}
	
	public bool Automatic
	{
		get { return m_automatic; }
		set { m_automatic = value; }
	}
	
	public bool SkipContinue
	{
		get { return m_skipContinue; }
	}
	
	public bool HadCombat
	{
		get { return m_hadCombat; }
		set { m_hadCombat = value; }
	}
	
	public string Text
	{
		get { return m_text; }
		set { m_text = value; }
	}
	
	public List<EncounterEventResult> QueuedEventResults
	{
		get { return m_queuedResults; }
	}
	
	public bool Complete
	{
		get { return m_complete; }
	}
	
	public EncounterEventResult CurrentEventResult
	{
		get { return m_currentEventResult; }
		private set
		{
			// Subscribing here is what moves the queue forward when the result reports it was
			// applied.
			m_currentEventResult = value;
			if (m_currentEventResult != null)
				m_currentEventResult.OnResultApplied += OnResultApplied;
		}
	}
	
	public void Reset()
	{
		// Clears only the flags; the queued results are left as they are.
		m_hadCombat = false;
		m_complete = false;
	}
	
	public void OnChoiceChosen(Choice a_choice)
	{
		Debug.Log("Readying "+a_choice.ChanceType+" results for "+gameObject.name+" -> "+a_choice.gameObject.name);

		Analytics.CacheEncounterChoice(this, a_choice);

		// Only the first result that implements IPreloadScene is preloaded.
		IPreloadScene preloadResult = FindNextSceneToPreload(a_choice);
		if (preloadResult != null)
		{
			Scene scene = preloadResult.TargetScene;
			if (scene != null)
			{
				StartCoroutine(LevelManager.Instance.PreLoadLevelAsync(scene));
			}
			else
				Debug.LogError("Encounter asked to preload invalid scene for "+((preloadResult as EncounterEventResult).name)+" in encounter "+base.name);
		}

		Choice.ChoiceResult choiceResult = a_choice.Result;
		// A copy, so removing applied results leaves the choice's own list untouched.
		m_queuedResults = new List<EncounterEventResult>(choiceResult.EncounterEventResults);
		if (m_queuedResults.Count > 0)
			CurrentEventResult = m_queuedResults[0];

		if (OnChoiceChosenEvent != null)
			OnChoiceChosenEvent(choiceResult.ChanceType);
	}
	
	public bool ApplyNextResult()
	{
		// Returns true when a result was applied, and false when the queue was empty and the event
		// completed.
		if (CurrentEventResult != null)
		{
			m_skipContinue = CurrentEventResult.SkipContinue;
			CurrentEventResult.Apply();
			return true;
		}
		else
			CompleteEvent();
		
		return false;
	}
	
	private void OnResultApplied(EncounterEventResult a_result)
	{
		// Unsubscribes before moving on, so this result cannot advance the queue a second time.
		a_result.OnResultApplied -= OnResultApplied;
		
		m_queuedResults.Remove(a_result);
		CurrentEventResult = m_queuedResults.Count > 0 ? m_queuedResults[0] : null;
		// If results apply at once, this nests calls until the queue is empty and CompleteEvent
		// runs.
		ApplyNextResult();
	}
	
	private void CompleteEvent()
	{
		m_complete = true;
		if (OnComplete != null)
			OnComplete(this);
	}
	
	public IPreloadScene FindNextSceneToPreload(Choice a_choice)
	{
		foreach (EncounterEventResult result in a_choice.Result.EncounterEventResults)
		{
			if (result is IPreloadScene)
				return result as IPreloadScene;
		}

		return null;
	}
	
	public override string ToString()
	{
		return this.gameObject.name;
	}
}
