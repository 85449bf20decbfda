/*
 * Limits a behaviour to selected game states. The states are stored as a bit mask, and the active
 * GameState object is tested against each state class in turn. The condition fails only when the
 * active state matches a class whose bit is clear. A state of none of the listed classes, or a
 * null state, passes.
 */
using UnityEngine;

public class ConditionGameState : Condition
{
	/// <summary>
	/// Each value is a distinct bit so several states can be combined; for example Map|Inventory is
	/// 16|32 = 48.
	/// </summary>
	public enum State
	{
		Init			= (1 << 0),
		AlphaSplash		= (1 << 1),
		Attract			= (1 << 2),
		DeckBuilder		= (1 << 3),
		Map				= (1 << 4),
		Inventory		= (1 << 5),
		Level_In		= (1 << 6),
		Level_Play		= (1 << 7),
		Level_Pause		= (1 << 8),
		Level_Out		= (1 << 9),
		Post			= (1 << 10),
		AlphaEnd		= (1 << 11),
	}

	[HideInInspector]
	[SerializeField]
	private State m_states;
	/// <summary>
	/// The mask is hidden from the inspector and reached only through this property.
	/// </summary>
	public State States
	{
		get { return m_states; }
		set { m_states = value; }
	}

	protected override bool Check()
	{
		GameState state = Game.Instance.ActiveGameState;
		// Uses the "is" operator, so subclasses of a state class are gated by that class's bit
		// too.
		if (state is GameState_Init && ((m_states & State.Init) == 0))
			return false;

		if (state is GameState_AlphaSplash && ((m_states & State.AlphaSplash) == 0))
			return false;

		if (state is GameState_Attract && ((m_states & State.Attract) == 0))
			return false;

		if (state is GameState_DeckBuilder && ((m_states & State.DeckBuilder) == 0))
			return false;

		if (state is GameState_Map && ((m_states & State.Map) == 0))
			return false;

		if (state is GameState_Inventory && ((m_states & State.Inventory) == 0))
			return false;

		if (state is GameState_Level_In && ((m_states & State.Level_In) == 0))
			return false;

		if (state is GameState_Level_Play && ((m_states & State.Level_Play) == 0))
			return false;

		if (state is GameState_Level_Pause && ((m_states & State.Level_Pause) == 0))
			return false;

		if (state is GameState_Level_Out && ((m_states & State.Level_Out) == 0))
			return false;

		if (state is GameState_Post && ((m_states & State.Post) == 0))
			return false;

		if (state is GameState_AlphaEnd && ((m_states & State.AlphaEnd) == 0))
			return false;

		return true;
	}
}
