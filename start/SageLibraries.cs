using System.Collections.Generic;
using SageInternal;

/// <summary>
/// The Sage library assets the scene's controllers use, in their plainest form: state graphs active
/// from the start, each of whose first state is left for each of its other states by a trigger of
/// the same name and comes back when that state's clip ends, and the float variables the game sets.
/// </summary>
public static class SageLibraries
{
	/// <summary>
	/// A library of a state graph for each entry of a_graphs (its name, then its states, the first
	/// of which it starts in) and of a float variable for each of a_variables.
	/// </summary>
	public static SageLibraryAsset Build(string a_name, IDictionary<string, List<string>> a_graphs, IEnumerable<string> a_variables)
	{
		ISageLibrary library = SageFactory.CreateLibrary(false);
		foreach (KeyValuePair<string, List<string>> states in a_graphs)
		{
			SageStateGraph graph = (SageStateGraph)SageFactory.CreateGraph(library, SageGraphType.State);
			graph.Name = states.Key;
			graph.StartActive = true;
			graph.InitialState = states.Value[0];
			ISageNodeSlot initial = null;
			foreach (string animation in states.Value)
			{
				ISageNodeSlot state = State(graph, animation);
				if (initial == null)
				{
					initial = state;
				}
				else
				{
					SageFactory.CreateNodeLink(SageNodeLinkType.Base, state.Outputs[0], initial.Inputs[0]);
				}
				SageTriggerNodeSlot trigger = (SageTriggerNodeSlot)SageFactory.CreateNode(graph, SageNodeType.Trigger).Slots[0];
				trigger.TriggerName = animation;
				SageFactory.CreateNodeLink(SageNodeLinkType.Base, trigger.Outputs[0], state.Inputs[0]);
			}
		}

		SageLibraryAsset asset = new SageLibraryAsset();
		asset.name = a_name;
		SageLibraryConfig config = library.WriteToConfig();
		asset.Config.LibraryConfig = config.LibraryConfig;
		asset.Config.StateGraphConfigs.AddRange(config.StateGraphConfigs);
		foreach (string variable in a_variables)
		{
			SageVariableConfig variableConfig = new SageVariableConfig();
			variableConfig.VariableConfig.Ints.Set("VariableType", (int)SageVariableType.Float);
			variableConfig.VariableConfig.Strings.Set("Name", variable);
			asset.Config.VariableConfigs.Add(variableConfig);
		}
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
