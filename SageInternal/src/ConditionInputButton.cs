/*
 * Tests a button's recent state through InputManager time-since queries during level play. A state
 * counts as true if its event happened within m_timeToConsider seconds. Pressed and Released can
 * register the owning action as consumer of that event. A failed check with a UI prompt sets this
 * condition as InputManager's interact input. ConditionGroup puts prompt-showing button conditions
 * last among its children.
 */
using System;

using UnityEngine;

public class ConditionInputButton : Condition
{
	public enum ButtonState
	{
		Up,
		Down,
		Pressed,
		Released,
	}

	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private InputButton m_button;
	[SerializeField]
	private ButtonState m_state;
	[SerializeField]
	private bool m_showUIPrompt;
	/// <summary>
	/// Window in seconds: with 0.5, a press 0.3 seconds ago counts and one 0.6 seconds ago does
	/// not.
	/// </summary>
	[SerializeField]
	private float m_timeToConsider = 0.5f;
	[SerializeField]
	private bool m_consumeEvents = true;

	public InputButton Button { get { return m_button; } }

	/// <summary>
	/// ConditionGroup reads this to move prompt conditions to the end of its list.
	/// </summary>
	public bool ShowUIPrompt { get { return m_showUIPrompt; } }

	protected override bool Check()
	{
		if (!(Game.Instance.ActiveGameState is GameState_Level_Play))
			return false;

		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		PlayerController controller = context.GetComponent<PlayerController>();
		if (controller == null)
			return false;

		bool predicate;
		switch (m_state)
		{
			case ButtonState.Up:
				predicate = InputManager.Instance.GetTimeSinceButtonUp(m_button) <= m_timeToConsider;
				break;

			case ButtonState.Down:
				predicate = InputManager.Instance.GetTimeSinceButtonDown(m_button) <= m_timeToConsider;
				break;

			case ButtonState.Pressed:
				predicate = InputManager.Instance.GetTimeSinceButtonPressed(m_button) <= m_timeToConsider;
				// The consumer is registered whether or not the press fell inside the window.
				if (m_consumeEvents)
					InputManager.Instance.ButtonConsumer.SetObjectToConsumeButtonPress(m_button, BehaviourUtils.GetAction(this));
				break;
			
			case ButtonState.Released:
				// Released reads the time since the release event, as Pressed reads the press event.
				predicate = InputManager.Instance.GetTimeSinceButtonReleased(m_button) <= m_timeToConsider;
				if (m_consumeEvents)
					InputManager.Instance.ButtonConsumer.SetObjectToConsumeButtonRelease(m_button, BehaviourUtils.GetAction(this));
				break;

			default: throw new NotSupportedException();
		}

		// The prompt is published only while the input is still missing, so the UI can ask the
		// player for it.
		if (!predicate && m_showUIPrompt)
			InputManager.Instance.InteractInput = this;
		return predicate;
	}
}
