using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The actions below this object in hierarchy order. An action's priority is its place in that
/// order, so earlier actions win.
/// </summary>
public class ActionTree : MonoBehaviour
{
	private List<Action> m_actions = new List<Action>();

	private void Awake()
	{
		foreach (Action action in GetComponentsInChildren<Action>(true))
		{
			if (ObjectUtils.GetParent<ActionTree>(action.transform.parent) == this)
			{
				m_actions.Add(action);
			}
		}
	}

	public int GetPriority(Action a_action)
	{
		return m_actions.IndexOf(a_action);
	}

	public void Evaluate(bool a_stimulus)
	{
		for (int i = 0; i < m_actions.Count; i++)
		{
			Action action = m_actions[i];

			if (action.enabled && action.gameObject.activeInHierarchy)
			{
				action.Evaluate(a_stimulus);
			}
		}
	}
}
