/*
 * Delegate signatures for building the graph model's runtime and editor objects and for reporting
 * changes to it. Each Create delegate for a runtime object takes its config object, and each one
 * for an editor object takes the runtime object; both return the matching interface. The Added and
 * Removed delegates pass the affected object and return nothing.
 */
namespace SageInternal
{
	public delegate ISageEditorGraph CreateEditorGraphDelegate( ISageGraph graph );

	/// <summary>
	/// The id is passed alongside the runtime node, and ISageEditorNode exposes a settable Id.
	/// </summary>
	public delegate ISageEditorNode CreateEditorNodeDelegate( ISageNode node, int id );

	public delegate ISageEditorNodeSlot CreateEditorNodeSlotDelegate( ISageNodeSlot nodeSlot );

	public delegate ISageGraph CreateGraphDelegate( SageGraphConfig graphConfig );

	public delegate ISageNode CreateNodeDelegate( SageNodeConfig nodeConfig );

	public delegate ISageNodeSlot CreateNodeSlotDelegate( SageNodeSlotConfig nodeSlotConfig );

	/// <summary>
	/// The forceActiveGraph flag travels with the added graph to every subscribed handler.
	/// </summary>
	public delegate void GraphAddedDelegate( ISageGraph graph, bool forceActiveGraph );

	public delegate void GraphRemovedDelegate( ISageGraph graph );

	public delegate void LibraryAddedDelegate( ISageLibrary library );

	public delegate void LibraryRemovedDelegate( ISageLibrary library );

	public delegate void NodeAddedDelegate( ISageNode node );

	public delegate void NodeLinkAddedDelegate( ISageNodeLink nodeLink );

	public delegate void NodeLinkRemovedDelegate( ISageNodeLink nodeLink );

	public delegate void NodePortAddedDelegate( ISageNodePort nodePort );

	public delegate void NodePortRemovedDelegate( ISageNodePort nodePort );

	public delegate void NodeRemovedDelegate( ISageNode node );

	public delegate void NodeSlotAddedDelegate( ISageNodeSlot nodeSlot );

	public delegate void NodeSlotRemovedDelegate( ISageNodeSlot nodeSlot );

	/// <summary>
	/// The value is typed object, so value types arrive boxed, and variableType is passed next to
	/// it.
	/// </summary>
	public delegate void OnSageVariableChangedDelegate( SageVariableType variableType, object value );

	/// <summary>
	/// Both debug requests take the library asset and a library instance. Start returns an
	/// ISageLibrary and stop returns a bool.
	/// </summary>
	public delegate ISageLibrary RequestLibraryDebugStartDelegate( SageLibraryAsset libraryAsset, ISageLibrary library );

	public delegate bool RequestLibraryDebugStopDelegate( SageLibraryAsset libraryAsset, ISageLibrary library );

	public delegate void VariableAddedDelegate( ISageVariable variable );

	public delegate void VariableRemovedDelegate( ISageVariable variable );
}
