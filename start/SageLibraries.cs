using System.Collections.Generic;
using SageInternal;

/// <summary>
/// The Sage library assets the scene's controllers use, in their plainest form: a state graph
/// "Default", active from the start, whose state "Idle" is left for a state per animation by a
/// trigger of the same name and comes back when that state's clip ends.
/// </summary>
public static class SageLibraries
{
	private const string s_idle = "Idle";

	public static SageLibraryAsset Build(string a_name, IEnumerable<string> a_animations)
	{
		ISageLibrary library = SageFactory.CreateLibrary(false);
		SageStateGraph graph = (SageStateGraph)SageFactory.CreateGraph(library, SageGraphType.State);
		graph.Name = "Default";
		graph.StartActive = true;
		graph.InitialState = s_idle;
		ISageNodeSlot idle = State(graph, s_idle);
		foreach (string animation in a_animations)
		{
			ISageNodeSlot state = idle;
			if (animation != s_idle)
			{
				state = State(graph, animation);
				SageFactory.CreateNodeLink(SageNodeLinkType.Base, state.Outputs[0], idle.Inputs[0]);
			}
			SageTriggerNodeSlot trigger = (SageTriggerNodeSlot)SageFactory.CreateNode(graph, SageNodeType.Trigger).Slots[0];
			trigger.TriggerName = animation;
			SageFactory.CreateNodeLink(SageNodeLinkType.Base, trigger.Outputs[0], state.Inputs[0]);
		}

		SageLibraryAsset asset = new SageLibraryAsset();
		asset.name = a_name;
		SageLibraryConfig config = library.WriteToConfig();
		asset.Config.LibraryConfig = config.LibraryConfig;
		asset.Config.StateGraphConfigs.AddRange(config.StateGraphConfigs);
		return asset;
	}

	private static ISageNodeSlot State(SageStateGraph a_graph, string a_animation)
	{
		SageAnimListStateNode node = (SageAnimListStateNode)SageFactory.CreateNode(a_graph, SageNodeType.AnimListState);
		node.Name = a_animation;
		((SageAnimListStateCollectionNodeSlot)node.Slots[1]).Animations.Add(a_animation);
		return node.Slots[0];
	}
}
