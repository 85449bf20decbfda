/*
 * Drives a pause menu made of named states, each pairing a controller, a menu, a pivot target and
 * a button panel. SetState looks a state up by name and fades button panels in or out. It moves
 * the controllers' event subscriptions to the chosen state, tweens a shared pivot to that state's
 * position and pushes or pops menus on the MenuManager. Selection callbacks from the active
 * controller then move a selector object to the selected item. Each running tween is kept in a
 * field, so a new animation destroys the old one before it starts.
 */
using UnityEngine;
using System.Linq;

public class PauseMenuManager : MonoBehaviour
{
    [System.Serializable]
	public class State 
	{	
		public enum StateName { Pause, Controls, Audio, None, ResetProfile }
		public StateName Name;
		public PauseMenuController Controller;
		public Menu Menu;
		public Transform Position;
		public UIPanel ButtonSet;
		
		private GoTween m_buttonSetTween;
		
		/// <summary>
		/// Fades ButtonSet to alpha 1 when a_tf is true, else 0. A zero or negative duration sets
		/// the alpha at once and ignores the delay. Any earlier tween on this panel is destroyed
		/// first, so two fades never fight.
		/// </summary>
		public void ShowButtonSet(bool a_tf, float a_duration, float a_delay)
		{
			if(m_buttonSetTween != null)
			{
				m_buttonSetTween.destroy();
			}
			
			float toAlpha = a_tf ? 1 : 0;
			if(a_duration > 0)
			{
				m_buttonSetTween = Go.to(ButtonSet, a_duration, new GoTweenConfig()
					.floatProp("alpha", toAlpha)
						.setDelay(a_delay));
			}
			else
			{
				ButtonSet.alpha = toAlpha;
			}
		}
	}
	
	[SerializeField]
	private State[] m_states;
	[SerializeField]
	private float m_pivotTweenDuration = 0.3f;
	[SerializeField]
	private Transform m_pivot;
	[SerializeField]
	private GameObject m_selector;
	
	private State m_currentState;
	private GoTween m_pivotTween;
	private GoTween m_selectorTween;
	
	
	
	public State CurrentState
	{
		get { return m_currentState; }
	}
	
	
	private State GetState(Menu a_menu)
	{
		return m_states.FirstOrDefault(s => s.Menu == a_menu);
	}
	
	private State GetState(State.StateName a_stateName)
	{
		return m_states.FirstOrDefault(s => s.Name == a_stateName);
	}	
	
	/// <summary>
	/// When no state has the given name, the current menu's priority is popped and m_currentState
	/// becomes null. Asking for the state already current changes nothing.
	/// </summary>
	public void SetState(State.StateName a_stateName)
	{
		State state = GetState(a_stateName);
		if(state == null)
		{	
			MenuManager.Instance.Pop(m_currentState.Menu.Priority);
		}
		else if(m_currentState != state)
		{	
			// With the default 0.3, each fade lasts 0.15. The old panel is gone at 0.15 and the
			// new one starts fading in at 0.225, after it.
			float delay = m_pivotTweenDuration / 2;
			
			foreach(State s in m_states)
			{	
				if(s == state)
				{
					//show the active button set
					if(m_currentState == null || m_currentState.ButtonSet != s.ButtonSet)
					{
						s.ShowButtonSet(true, delay, delay * 1.5f);
					}
					
					//register the active controllers
					s.Controller.OnPauseMenuItemSelected += OnMenuItemSelected;
					s.Controller.OnControlItemSelected += OnControlSelected;
					
					//pivot to active position
					AnimatePivotTo(s.Position, m_pivotTweenDuration);
				}
				else
				{	
					//hide other button sets
					if(s.ButtonSet != state.ButtonSet)
					{
						s.ShowButtonSet(false, delay, 0f);
					}
					
					//un-register other controllers
					s.Controller.OnPauseMenuItemSelected -= OnMenuItemSelected;
					s.Controller.OnControlItemSelected -= OnControlSelected;
				}
			}
			
			//set the next menu
			if(state.Name == State.StateName.Pause)
			{	
				if(m_currentState == null)
				{
					MenuManager.Instance.Push(state.Menu);
				}
				else
				{
					MenuManager.Instance.PopTo(state.Menu);
				}
			}
			else
			{	
				MenuManager.Instance.Push(state.Menu);
			}
		}
		
		
		// This is stored even when null, so the next SetState after an unknown name pushes Pause
		// again.
		m_currentState = state;
	}
	
	/// <summary>
	/// The tween length comes from m_pivotTweenDuration; a_duration only chooses between tweening
	/// and snapping.
	/// </summary>
	private void AnimatePivotTo(Transform a_transform, float a_duration)
	{
		if(m_pivotTween != null)
		{
			m_pivotTween.destroy();
		}
		
		if(a_duration > 0)
		{
			GoTweenConfig tweenconfig = new GoTweenConfig()
				.localPosition(a_transform.localPosition);
			
			m_pivotTween = Go.to(m_pivot, m_pivotTweenDuration, tweenconfig);
		}
		else
		{
			m_pivot.localPosition = a_transform.localPosition;
		}
	}
	
	/// <summary>
	/// Only selection moves the selector, and it re-enables the selector button that
	/// OnControlSelected disables.
	/// </summary>
	private void OnMenuItemSelected(UISelectable a_selectable, bool a_selected)
	{
		if(a_selected)
		{
			MoveSelector(a_selectable.transform.localPosition);
			m_selector.GetComponent<UIButton>().isEnabled = true;
		}
	}
	
	private void OnControlSelected(UISelectable a_selectable, bool a_selected)
	{
		if(a_selected)
		{
			m_selector.GetComponent<UIButton>().isEnabled = false;
		}
	}
	
	/// <summary>
	/// Any unfinished selector tween is destroyed, so repeated selections restart the 0.3 second
	/// BackOut move from the current spot.
	/// </summary>
	private void MoveSelector(Vector3 a_position)
	{
		if(m_selectorTween != null)
		{
			m_selectorTween.destroy();
		}	
		
		GoTweenConfig tweenconfig = new GoTweenConfig()
			.localPosition(a_position)
			.setEaseType(GoEaseType.BackOut);
			
		m_selectorTween = Go.to(m_selector.transform, 0.3f, tweenconfig);
	}
}
