/*
 * Enumerations naming the kinds of values, variables, statuses, inputs, graphs, nodes, links,
 * ports and slots used by the graph interfaces.
 */
using System;

namespace SageInternal
{
	public enum SageValueTableType
	{
		Templated,
		Float,
		Int,
		String,
		Bool,
		Vector2,
		Vector3,
		Vector4,
		Color
	}

	/// <summary>
	/// None comes first, so a default-initialized SageVariableType is None.
	/// </summary>
	public enum SageVariableType
	{
		None,
		Integer,
		Float,
		Bool,
		String,
		Vector2,
		Vector3,
		Vector4,
		Color,
		Input
	}

	/// <summary>
	/// Playing is declared after Invalid, so its underlying value is 5, not 1.
	/// </summary>
	public enum SageStatus
	{
		Starting,
		Active,
		Stopping,
		Stopped,
		Invalid,
		Playing
	}

	public enum SageInputType
	{
		Button,
		Axis,
		Stick
	}

	public enum SageGraphType
	{
		Base,
		Blend,
		State
	}

	public enum SageNodeType
	{
		Base,
		FloatVariable,
		AnimationClip,
		FloatBlend,
		BlendGraphState,
		AnimListState,
		FloatMin,
		FloatMax,
		ConditionState,
		Trigger,
		DirectionBlend,
		StateMachineState,
		ParallelStateMachineState
	}

	public enum SageNodeLinkType
	{
		Base,
		None
	}

	public enum SageNodePortType
	{
		Base,
		None
	}

	public enum SageNodePortDirection
	{
		Input,
		Output
	}

	/// <summary>
	/// Slot kinds repeat the node kinds by name and add FloatBlendController, FloatBlendEntry and
	/// AnimListStateCollection.
	/// </summary>
	public enum SageNodeSlotType
	{
		Base,
		FloatVariable,
		AnimationClip,
		FloatBlendController,
		FloatBlendEntry,
		BlendGraphState,
		AnimListState,
		AnimListStateCollection,
		FloatMin,
		FloatMax,
		ConditionState,
		Trigger,
		DirectionBlend,
		StateMachineState,
		ParallelStateMachineState
	}
}
