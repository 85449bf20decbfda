/*
 * Creates, attaches and detaches libraries, variables, graphs, nodes, slots, ports and links, and
 * builds their editor-side counterparts. Graph, node and slot types come from per-type definitions
 * held in static dictionaries, which the static constructor fills by calling RegisterAll. Built-in
 * classes are used when no definition exists or its createFunc returns null. Each Create method
 * attaches the new object to its parent, calls Init and applies any config. It raises the matching
 * Added event only when the owning library is the one stored as the editor library, and during
 * play non-editor objects drop their config once it has been read. Remove methods usually raise
 * the Removed event, clear Editor and detach, with RemoveVariable detaching before its event
 * fires.
 */
using System.Collections.Generic;

using UnityEngine;

using ProtoBuf.Meta;

namespace SageInternal
{
    public static class SageFactory
    {
        /////////////////////////////////////////////////////////////////////////////
        // Member Variables
        private static Dictionary<SageGraphType, SageGraphDefinition> ms_oGraphDefinitions = new Dictionary<SageGraphType, SageGraphDefinition>();
        /// <summary>
        /// Together with the graph dictionary above, these map each runtime type to the single
        /// definition registered for it; CreateGraph, CreateNode and CreateNodeSlot look up its
        /// createFunc here before falling back to a base class.
        /// </summary>
        private static Dictionary<SageNodeType, SageNodeDefinition> ms_oNodeDefinitions = new Dictionary<SageNodeType, SageNodeDefinition>();
        private static Dictionary<SageNodeSlotType, SageNodeSlotDefinition> ms_oNodeSlotDefinitions = new Dictionary<SageNodeSlotType, SageNodeSlotDefinition>();

        /// <summary>
        /// Editor-side definitions, kept apart from the runtime ones and used only by the
        /// CreateEditor methods, which return null for unregistered types instead of falling back
        /// to a base class.
        /// </summary>
        private static Dictionary<SageGraphType, SageEditorGraphDefinition> ms_oEditorGraphDefinitions = new Dictionary<SageGraphType, SageEditorGraphDefinition>();
        private static Dictionary<SageNodeType, SageEditorNodeDefinition> ms_oEditorNodeDefinitions = new Dictionary<SageNodeType, SageEditorNodeDefinition>();
        private static Dictionary<SageNodeSlotType, SageEditorNodeSlotDefinition> ms_oEditorNodeSlotDefinitions = new Dictionary<SageNodeSlotType, SageEditorNodeSlotDefinition>();

        /// <summary>
        /// Plain delegate fields rather than events, so one handler can be assigned and its
        /// returned library or bool handed back to the caller; when unset, the request methods use
        /// their own fallbacks.
        /// </summary>
        public static RequestLibraryDebugStartDelegate OnRequestLibraryDebugStart = null;
        public static RequestLibraryDebugStopDelegate OnRequestLibraryDebugStop = null;

        /// <summary>
        /// The one library whose objects raise the Added/Removed events. CreateLibrary with
        /// editorLibrary true sets it, replacing any earlier one, and RemoveLibrary clears it.
        /// Every event check compares an object's library against this reference.
        /// </summary>
        private static ISageLibrary ms_oEditorLibrary = null;
        /// <summary>
        /// Set true by a handled start request and false by a handled stop request; the fallback
        /// paths leave it unchanged.
        /// </summary>
        private static bool ms_bLibraryDebugActive = false;


        /////////////////////////////////////////////////////////////////////////////
        // Global State Events
        public static event LibraryAddedDelegate OnLibraryAdded;
        /// <summary>
        /// Like each Added/Removed pair below, these fire only for ms_oEditorLibrary and its
        /// contents; objects of any other library are created and removed without notifying anyone.
        /// </summary>
        public static event LibraryRemovedDelegate OnLibraryRemoved;

        public static event VariableAddedDelegate OnVariableAdded;
        public static event VariableRemovedDelegate OnVariableRemoved;

        public static event GraphAddedDelegate OnGraphAdded;
        public static event GraphRemovedDelegate OnGraphRemoved;

        public static event NodeAddedDelegate OnNodeAdded;
        public static event NodeRemovedDelegate OnNodeRemoved;

        public static event NodeSlotAddedDelegate OnNodeSlotAdded;
        public static event NodeSlotRemovedDelegate OnNodeSlotRemoved;

        public static event NodePortAddedDelegate OnNodePortAdded;
        public static event NodePortRemovedDelegate OnNodePortRemoved;

        public static event NodeLinkAddedDelegate OnNodeLinkAdded;
        public static event NodeLinkRemovedDelegate OnNodeLinkRemoved;


        /////////////////////////////////////////////////////////////////////////////
        // Static Constructor
        static SageFactory()
        {
            // Runs once before the first use of any SageFactory member, so RegisterAll has run
            // before any Create call looks up a definition.
            RegisterAll();
        }


        /////////////////////////////////////////////////////////////////////////////
        // RegsiterAll
        //
        // Must to for every type that is writable.
        public static void RegisterAll()
        {
            //
            // Register the types that are creatable and writable
            //

            // #SageNodeRegisterStep1
            ////////////////
            // Graph Nodes
            SageDirectionBlendNode.Register();
            SageStateMachineStateNode.Register();
            SageParallelStateMachineStateNode.Register();

            //
            // Variable Nodes
            SageFloatVariableNode.Register();

            //
            // Logic Nodes
            SageAnimationClipNode.Register();
            SageFloatBlendNode.Register();
            SageBlendGraphStateNode.Register();
            SageAnimListStateNode.Register();
            SageFloatMinNode.Register();
            SageFloatMaxNode.Register();
            SageConditionStateNode.Register();
            SageTriggerNode.Register();


            // #SageNodeRegisterStep2
            ////////////////
            // Graph Nodes
            SageDirectionBlendNodeSlot.Register();
            SageStateMachineStateNodeSlot.Register();
            SageParallelStateMachineStateNodeSlot.Register();

            //
            // Variable Nodes
            SageFloatVariableNodeSlot.Register();

            //
            // Logic Nodes
            SageAnimationClipNodeSlot.Register();
            SageFloatBlendControllerNodeSlot.Register();
            SageFloatBlendEntryNodeSlot.Register();
            SageBlendGraphStateNodeSlot.Register();
            SageAnimListStateNodeSlot.Register();
            SageAnimListStateCollectionNodeSlot.Register();
            SageFloatMinNodeSlot.Register();
            SageFloatMaxNodeSlot.Register();
            SageConditionStateNodeSlot.Register();
            SageTriggerNodeSlot.Register();
        }


        /////////////////////////////////////////////////////////////////////////////
        // Register
        // 
        // Define methods for registering what we want to create
        //
        public static bool RegisterGraphType(SageGraphType type, SageGraphDefinition definition)
        {
            // Registration succeeds only for a new key with a non-null createFunc. The first
            // definition for a type wins and later ones return false, so an existing definition
            // can't be replaced through this method.
            if (!ms_oGraphDefinitions.ContainsKey(type) &&
                definition.createFunc != null)
            {
                ms_oGraphDefinitions.Add(type, definition);
                return true;
            }

            return false;
        }

        public static bool RegisterNodeType(SageNodeType type, SageNodeDefinition definition)
        {
            // Same first-wins rule as RegisterGraphType: a new key and a non-null createFunc,
            // otherwise false.
            if (!ms_oNodeDefinitions.ContainsKey(type) &&
                definition.createFunc != null)
            {
                ms_oNodeDefinitions.Add(type, definition);
                return true;
            }

            return false;
        }

        public static bool RegisterNodeSlotType(SageNodeSlotType type, SageNodeSlotDefinition definition)
        {
            // Same first-wins rule for slot types.
            if (!ms_oNodeSlotDefinitions.ContainsKey(type) &&
                definition.createFunc != null)
            {
                ms_oNodeSlotDefinitions.Add(type, definition);
                return true;
            }

            return false;
        }


        public static bool RegisterEditorGraphType(SageGraphType type, SageEditorGraphDefinition definition)
        {
            // Editor registrations follow the same rule in their own dictionaries, so a type can
            // have a runtime definition without an editor one, and the reverse.
            if (!ms_oEditorGraphDefinitions.ContainsKey(type) &&
                definition.createFunc != null)
            {
                ms_oEditorGraphDefinitions.Add(type, definition);
                return true;
            }

            return false;
        }

        public static bool RegisterEditorNodeType(SageNodeType type, SageEditorNodeDefinition definition)
        {
            if (!ms_oEditorNodeDefinitions.ContainsKey(type) &&
                definition.createFunc != null)
            {
                ms_oEditorNodeDefinitions.Add(type, definition);
                return true;
            }

            return false;
        }

        public static bool RegisterEditorNodeSlotType(SageNodeSlotType type, SageEditorNodeSlotDefinition definition)
        {
            if (!ms_oEditorNodeSlotDefinitions.ContainsKey(type) &&
                definition.createFunc != null)
            {
                ms_oEditorNodeSlotDefinitions.Add(type, definition);
                return true;
            }

            return false;
        }


        /////////////////////////////////////////////////////////////////////////////
        // Debug Library
        public static bool LibraryDebugActive
        {
            get { return ms_bLibraryDebugActive; }
        }

        public static ISageLibrary RequestLibraryDebugStart(SageLibraryAsset libraryAsset, ISageLibrary library)
        {
            // With a handler assigned, the debug flag is set and the handler decides which library
            // is returned.
            if (OnRequestLibraryDebugStart != null)
            {
                ms_bLibraryDebugActive = true;
                return OnRequestLibraryDebugStart(libraryAsset, library);
            }
            else
            {
                // no library asset to duplicate, so default back to returning the same library
                if (library != null)
                {
                    return library;
                }

                // when no active library is provided, create a new temp one from asset
                if (libraryAsset != null)
                {
                    // Passing true makes the new library the editor library, replacing the stored
                    // one and raising OnLibraryAdded if handled. Because it is the editor library,
                    // its config is kept even during play.
                    return CreateLibrary(libraryAsset.Config, true);
                }
            }

            // Reached only when no handler is set and both arguments are null.
            return null;
        }

        public static bool RequestLibraryDebugStop(SageLibraryAsset libraryAsset, ISageLibrary library)
        {
            // Without a stop handler nothing changes: the flag keeps its value and false is
            // returned.
            if (OnRequestLibraryDebugStop != null)
            {
                ms_bLibraryDebugActive = false;
                return OnRequestLibraryDebugStop(libraryAsset, library);
            }

            return false;
        }


        /////////////////////////////////////////////////////////////////////////////
        // Library
        public static ISageLibrary CreateLibrary(bool editorLibrary)
        {
            // Without a config the library is only created, stored if requested, initialised and
            // announced.
            return CreateLibrary(null, editorLibrary);
        }

        public static ISageLibrary CreateLibrary(SageLibraryConfig libraryConfig, bool editorLibrary)
        {
            // Every library is a SageBaseLibrary; unlike graphs, nodes and slots, there is no
            // definition lookup for libraries.
            ISageLibrary library = new SageBaseLibrary();

            // store the editor library
            if (editorLibrary)
            {
                // Stored before the config is read, so the play-mode check and the event check
                // below both treat this library as the editor one.
                ms_oEditorLibrary = library;
            }

            // needs to be deserialized now and not in Init!!
            if (libraryConfig != null)
            {
                library.ReadFromConfig(libraryConfig);

                // During play, a non-editor library drops its config once read, while the editor
                // library keeps it.
                if (Application.isPlaying &&
                    library != ms_oEditorLibrary)
                {
                    library.ClearConfig();
                }
            }

            library.Init(); // all libraries must init like everyone else

            // Only the editor library is announced, and only after Init, so handlers receive it
            // already initialised.
            if (OnLibraryAdded != null &&
                library == ms_oEditorLibrary)
            {
                OnLibraryAdded(library);
            }

            return library;
        }

        public static bool RemoveLibrary(ISageLibrary library)
        {
            // The event fires before the reference is cleared. After that, later Create calls
            // raise no events until another editor library is created. The library itself is not
            // touched, and true is returned for any argument, null included.
            if (OnLibraryRemoved != null && library == ms_oEditorLibrary)
            {
                OnLibraryRemoved(library);
            }

            if (library == ms_oEditorLibrary)
            {
                ms_oEditorLibrary = null;
            }

            return true;
        }


        /////////////////////////////////////////////////////////////////////////////
        // Variables
        public static ISageVariable CreateVariable(ISageLibrary library, SageVariableType variableType)
        {
            return CreateVariable(library, variableType, null);
        }

        public static ISageVariable CreateVariable(ISageLibrary library, SageVariableType variableType, SageVariableConfig variableConfig)
        {
            ISageVariable variable = null;

            // Float and Input get their own classes; None and any unlisted value fall back to
            // SageBaseVariable, so the switch always yields a variable.
            switch(variableType)
            {
                case SageVariableType.Float:    variable = new SageFloatVariable();     break;
                case SageVariableType.Input:    variable = new SageInputVariable();     break;
                case SageVariableType.None:
                default:                        variable = new SageBaseVariable();      break;
            }

            // With a null library the new variable is returned without being added, initialised or
            // configured.
            if (variable != null && library != null)
            {
                library.AddVariable(variable);

                variable.Init();

                // The event fires after Init but before the config is read, so handlers see the
                // variable's initial state rather than its configured one.
                if (OnVariableAdded != null && library == ms_oEditorLibrary)
                {
                    OnVariableAdded(variable);
                }

                if(variableConfig != null)
                {
                    variable.ReadFromConfig(variableConfig);

                    if (Application.isPlaying &&
                        library != ms_oEditorLibrary)
                    {
                        variable.ClearConfig();
                    }
                }
            }

            return variable;
        }

        public static bool AddVariable(ISageLibrary library, ISageVariable variable)
        {
            // Unlike CreateVariable, no Init or config step runs here; the variable is attached as
            // it is.
            if (variable != null && library != null)
            {
                library.AddVariable(variable);

                if (OnVariableAdded != null && library == ms_oEditorLibrary)
                {
                    OnVariableAdded(variable);
                }

                return true;
            }

            return false;
        }

        public static bool RemoveVariable(ISageLibrary library, ISageVariable variable)
        {
            if (variable != null && library != null)
            {
                // Unlike the node, slot, port and link removals, the variable leaves the library
                // before OnVariableRemoved fires.
                library.RemoveVariable(variable);

                if (OnVariableRemoved != null && library == ms_oEditorLibrary)
                {
                    OnVariableRemoved(variable);
                }

                // The variable's Editor is cleared here.
                variable.Editor = null;

                return true;
            }

            return false;
        }


        /////////////////////////////////////////////////////////////////////////////
        // Graphs
        public static ISageGraph CreateGraph(ISageLibrary library, SageGraphType graphType)
        {
            // The shorter overloads default to visualizing immediately and to not forcing the
            // graph active.
            return CreateGraph(library, graphType, null, true, false);
        }

        public static ISageGraph CreateGraph(ISageLibrary library, SageGraphType graphType, SageGraphConfig graphConfig)
        {
            return CreateGraph(library, graphType, graphConfig, true, false);
        }

        public static ISageGraph CreateGraph(ISageLibrary library, SageGraphType graphType, SageGraphConfig graphConfig, bool visualizeImmediately)
        {
            return CreateGraph(library, graphType, graphConfig, visualizeImmediately, false);
        }

        public static ISageGraph CreateGraph(ISageLibrary library, SageGraphType graphType, SageGraphConfig graphConfig, bool visualizeImmediately, bool forceActiveGraph)
        {
            ISageGraph graph = null;

            if (ms_oGraphDefinitions.ContainsKey(graphType))
            {
                // The config is handed to the createFunc here and is also read again through
                // ReadFromConfig further down.
                graph = ms_oGraphDefinitions[graphType].createFunc(graphConfig);
            }

            if(graph == null)
            {
                switch (graphType)
                {
                    case SageGraphType.Blend: graph = new SageBlendGraph(); break;
                    case SageGraphType.State: graph = new SageStateGraph(); break;
                    // Any other type gets a SageBaseGraph tagged with that type; the library step
                    // below then logs an error for it.
                    default: graph = new SageBaseGraph(graphType); break;
                }
            }

            graph.VisualizeImmediately = visualizeImmediately;

            if (graph != null && library != null)
            {
                // Both the requested type and the object's interface must match. For example, a
                // registered Blend createFunc returning an object that does not implement
                // ISageBlendGraph is logged as invalid and not added to the library, yet it is
                // still initialised and announced below.
                if (graphType == SageGraphType.Blend && graph is ISageBlendGraph)
                {
                    library.AddBlendGraph(graph as ISageBlendGraph);
                }
                else if (graphType == SageGraphType.State && graph is ISageStateGraph)
                {
                    library.AddStateGraph(graph as ISageStateGraph);
                }
                else
                {
                    Debug.LogError("[Sage] Attempting to add an invalid graph type!");
                }

                graph.Init();

                if (OnGraphAdded != null && library == ms_oEditorLibrary)
                {
                    OnGraphAdded(graph, forceActiveGraph);
                }

                // Config is read after Init and after the event. ProcessPendingConnections is
                // called once the whole graph config has been read, and before any ClearConfig
                // during play.
                if (graphConfig != null)
                {
                    graph.ReadFromConfig(graphConfig, false);
                    SageBaseNodePort.ProcessPendingConnections(graph);

                    if (Application.isPlaying &&
                        library != ms_oEditorLibrary)
                    {
                        graph.ClearConfig();
                    }
                }
            }

            // With a null library the graph is still returned with VisualizeImmediately set, but
            // it is not added, initialised or configured.
            return graph;
        }

        public static bool AddGraph(ISageLibrary library, ISageGraph graph)
        {
            // Defaults to not forcing the graph active.
            return AddGraph(library, graph, false);
        }

        public static bool AddGraph(ISageLibrary library, ISageGraph graph, bool forceActiveGraph)
        {
            // Unlike CreateGraph, this attaches an existing graph without Init or config, and the
            // type comes from graph.GraphType rather than an argument.
            if (graph != null && library != null)
            {
                if (graph.GraphType == SageGraphType.Blend && graph is ISageBlendGraph)
                {
                    library.AddBlendGraph(graph as ISageBlendGraph);
                }
                else if (graph.GraphType == SageGraphType.State && graph is ISageStateGraph)
                {
                    library.AddStateGraph(graph as ISageStateGraph);
                }
                else
                {
                    Debug.LogError("[Sage] Attempting to add an invalid graph type!");
                }

                if (OnGraphAdded != null && library == ms_oEditorLibrary)
                {
                    OnGraphAdded(graph, forceActiveGraph);
                }

                return true;
            }

            return false;
        }

        public static bool RemoveGraph(ISageLibrary library, ISageGraph graph)
        {
            if (graph != null && library != null)
            {
                if (graph.GraphType == SageGraphType.Blend && graph is ISageBlendGraph)
                {
                    library.RemoveBlendGraph(graph as ISageBlendGraph);
                }
                else if (graph.GraphType == SageGraphType.State && graph is ISageStateGraph)
                {
                    library.RemoveStateGraph(graph as ISageStateGraph);
                }
                else
                {
                    Debug.LogError("[Sage] Attempting to remove an invalid graph type!");
                }

                // The event fires after the graph has left the library but before its Editor
                // reference is cleared.
                if (OnGraphRemoved != null && library == ms_oEditorLibrary)
                {
                    OnGraphRemoved(graph);
                }

                graph.Editor = null;

                return true;
            }

            return false;
        }


        /////////////////////////////////////////////////////////////////////////////
        // Nodes
        public static ISageNode CreateNode(ISageGraph graph, SageNodeType nodeType)
        {
            return CreateNode(graph, nodeType, null);
        }

        public static ISageNode CreateNode(ISageGraph graph, SageNodeType nodeType, SageNodeConfig nodeConfig)
        {
            ISageNode node = null;

            if (graph != null)
            {
                // Computed once from the graph's library, this flag gates both the play-mode
                // ClearConfig and the node and slot events below.
                bool editorGraph = (graph.Library == ms_oEditorLibrary);

                if (ms_oNodeDefinitions.ContainsKey(nodeType))
                {
                    // The config reaches the createFunc here and is read again through
                    // ReadFromConfig after Init.
                    node = ms_oNodeDefinitions[nodeType].createFunc(nodeConfig);
                }

                // Unregistered types, or a createFunc returning null, fall back to SageBaseNode,
                // so a non-null graph always yields a node.
                if (node == null)
                {
                    node = new SageBaseNode();
                }

                if (node != null)
                {
                    graph.AddNode(node);

                    node.Init();

                    // Unlike variables and graphs, the node's config is read before OnNodeAdded,
                    // so handlers see the configured node.
                    if (nodeConfig != null)
                    {
                        node.ReadFromConfig(nodeConfig);

                        if (Application.isPlaying &&
                            !editorGraph)
                        {
                            node.ClearConfig();
                        }
                    }

                    if (editorGraph && OnNodeAdded != null)
                    {
                        OnNodeAdded(node);
                    }

                    // Slots present after Init and config reading are each announced after the
                    // node. For example, a node holding two slots raises OnNodeAdded once and then
                    // OnNodeSlotAdded twice.
                    for (int i = 0; i < node.Slots.Count; ++i)
                    {
                        if (editorGraph && OnNodeSlotAdded != null)
                        {
                            OnNodeSlotAdded(node.Slots[i]);
                        }
                    }
                }
            }

            // Null only when graph is null.
            return node;
        }

        public static bool AddNode(ISageGraph graph, ISageNode node)
        {
            bool result = false;

            if (graph != null && node != null)
            {
                // OnNodeAdded fires whether or not graph.AddNode reports success; that result is
                // returned unchanged.
                result = graph.AddNode(node);

                if (OnNodeAdded != null && graph.Library == ms_oEditorLibrary)
                {
                    OnNodeAdded(node);
                }
            }

            return result;
        }

        public static bool RemoveNode(ISageNode node)
        {
            // A node without a parent is not removed, and false is returned.
            if (node != null && node.Parent != null)
            {
                // The event fires first, while the node is still attached; then Editor is cleared
                // and the node is detached. True is returned whatever the parent's RemoveNode
                // does.
                if (OnNodeRemoved != null && node.Library == ms_oEditorLibrary)
                {
                    OnNodeRemoved(node);
                }

                node.Editor = null;
                node.Parent.RemoveNode(node);

                return true;
            }

            return false;
        }


        /////////////////////////////////////////////////////////////////////////////
        // NodeSlots
        public static ISageNodeSlot CreateNodeSlot(ISageNode node, SageNodeSlotType slotType)
        {
            return CreateNodeSlot(node, slotType, null);
        }


        public static ISageNodeSlot CreateNodeSlot(ISageNode node, SageNodeSlotType slotType, SageNodeSlotConfig nodeSlotConfig)
        {
            ISageNodeSlot nodeSlot = null;

            if (node != null)
            {
                if (ms_oNodeSlotDefinitions.ContainsKey(slotType))
                {
                    nodeSlot = ms_oNodeSlotDefinitions[slotType].createFunc(nodeSlotConfig);
                }

                // Unregistered slot types fall back to SageBaseNodeSlot; if node is null, the slot
                // stays null and null is returned.
                if (nodeSlot == null)
                {
                    nodeSlot = new SageBaseNodeSlot();
                }
            }

            if (nodeSlot != null)
            {
                // The order is attach, Init, read config, then EnsureAllPortsCreated, so ports are
                // ensured against the configured slot. Only after that is the slot announced.
                node.AddSlot(nodeSlot);

                nodeSlot.Init();

                if (nodeSlotConfig != null)
                {
                    nodeSlot.ReadFromConfig(nodeSlotConfig);

                    if (Application.isPlaying && node.Library != ms_oEditorLibrary)
                    {
                        nodeSlot.ClearConfig();
                    }
                }

                nodeSlot.EnsureAllPortsCreated();

                if (OnNodeSlotAdded != null && node.Library == ms_oEditorLibrary)
                {
                    OnNodeSlotAdded(nodeSlot);
                }
            }

            return nodeSlot;
        }

        public static bool AddNodeSlot(ISageNode node, ISageNodeSlot nodeSlot)
        {
            bool result = false;

            if (node != null && nodeSlot != null)
            {
                // EnsureAllPortsCreated and the event both run even when AddSlot returns false.
                result = node.AddSlot(nodeSlot);
                nodeSlot.EnsureAllPortsCreated();

                if (OnNodeSlotAdded != null && node.Library == ms_oEditorLibrary)
                {
                    OnNodeSlotAdded(nodeSlot);
                }                
            }

            return result;
        }

        public static bool RemoveNodeSlot(ISageNodeSlot nodeSlot)
        {
            if (nodeSlot != null && nodeSlot.Parent != null)
            {
                if (OnNodeSlotRemoved != null && nodeSlot.Library == ms_oEditorLibrary)
                {
                    OnNodeSlotRemoved(nodeSlot);
                }

                nodeSlot.Editor = null;

                // Returns the parent's own RemoveSlot result, after the event has fired and Editor
                // has been cleared.
                return nodeSlot.Parent.RemoveSlot(nodeSlot);
            }

            return false;
        }


        /////////////////////////////////////////////////////////////////////////////
        // NodePorts
        public static ISageNodePort CreateNodePort(ISageNodeSlot nodeSlot, SageNodePortType portType, SageVariableType variableType, SageNodePortDirection portDirection)
        {
            // These overloads default singleLink to false and the config to null.
            return CreateNodePort(nodeSlot, portType, variableType, false, portDirection, null);
        }
        
        public static ISageNodePort CreateNodePort(ISageNodeSlot nodeSlot, SageNodePortType portType, SageVariableType variableType, bool singleLink, SageNodePortDirection portDirection)
        {
            return CreateNodePort(nodeSlot, portType, variableType, singleLink, portDirection, null);
        }

        public static ISageNodePort CreateNodePort(ISageNodeSlot nodeSlot, SageNodePortType portType, SageVariableType variableType, SageNodePortDirection portDirection, SageNodePortConfig nodePortConfig)
        {
            return CreateNodePort(nodeSlot, portType, variableType, false, portDirection, nodePortConfig);
        }
        
        public static ISageNodePort CreateNodePort(ISageNodeSlot nodeSlot, SageNodePortType portType, SageVariableType variableType, bool singleLink, SageNodePortDirection portDirection, SageNodePortConfig nodePortConfig)
        {
            ISageNodePort nodePort = null;

            if (nodeSlot != null)
            {
                // Every port type, None included, yields a SageBaseNodePort built from the
                // direction, the variable type and singleLink.
                switch(portType)
                {
                    // Create standard port by default until we add a class for something else
                    case SageNodePortType.None:
                    default:
                    {
                        nodePort = new SageBaseNodePort(portDirection, variableType, singleLink);
                        break;
                    }
                }
            }

            // A null slot leaves nodePort null, so null is returned without further steps.
            if (nodePort != null)
            {
                nodeSlot.AddPort(nodePort);

                nodePort.Init();

                if (nodePortConfig != null)
                {
                    nodePort.ReadFromConfig(nodePortConfig);

                    if (Application.isPlaying &&
                        nodeSlot.Library != ms_oEditorLibrary)
                    {
                        nodePort.ClearConfig();
                    }
                }

                if (OnNodePortAdded != null && nodeSlot.Library == ms_oEditorLibrary)
                {
                    OnNodePortAdded(nodePort);
                }
            }

            return nodePort;
        }

        public static bool AddNodePort(ISageNodeSlot nodeSlot, ISageNodePort nodePort)
        {
            bool result = false;

            if (nodeSlot != null && nodePort != null)
            {
                // The event fires whatever AddPort returns, and that result is passed back.
                result = nodeSlot.AddPort(nodePort);

                if (OnNodePortAdded != null && nodeSlot.Library == ms_oEditorLibrary)
                {
                    OnNodePortAdded(nodePort);
                }            
            }

            return result;
        }

        public static bool RemoveNodePort(ISageNodePort nodePort)
        {
            // The port must have a parent. Its RemovePort result is returned after the event has
            // fired and Editor has been cleared.
            if (nodePort != null && nodePort.Parent != null)
            {
                if (OnNodePortRemoved != null && nodePort.Library == ms_oEditorLibrary)
                {
                    OnNodePortRemoved(nodePort);
                }

                nodePort.Editor = null;

                return nodePort.Parent.RemovePort(nodePort);
            }

            return false;
        }


        /////////////////////////////////////////////////////////////////////////////
        // NodeLinks
        public static ISageNodeLink CreateNodeLink(SageNodeLinkType nodeLinkType, ISageNodePort source, ISageNodePort target)
        {
            // One must be an output, one must be an input
            if (source.PortDirection == target.PortDirection)
            {
                // Two ports with the same direction can't be linked, so null is returned before
                // anything is created.
                return null;
            }

            // Always make sure the script is output -> input for serialization purposes
            if (source.PortDirection == SageNodePortDirection.Input &&
                target.PortDirection == SageNodePortDirection.Output)
            {
                // Swapped so the stored link always runs from output to input. For example, a call
                // with an Input source and an Output target makes the Output port the source.
                ISageNodePort temp = source;
                source = target;
                target = temp;
            }
                
            ISageNodeLink nodeLink = null;

            // CanLink is asked of the output-side port after the swap; if it refuses, no link is
            // created and null is returned.
            if (source.CanLink(target))
            {
                switch (nodeLinkType)
                {
                    case SageNodeLinkType.None:
                    default: nodeLink = new SageBaseNodeLink(source, target); break;
                }
            }

            if (nodeLink != null)
            {
                // The link is added to both ports, target first, before Init. The editor check
                // uses the source port's library.
                target.AddLink(nodeLink);
                source.AddLink(nodeLink);

                nodeLink.Init();

                if (OnNodeLinkAdded != null && source.Library == ms_oEditorLibrary)
                {
                    OnNodeLinkAdded(nodeLink);
                }
            }

            return nodeLink;
        }

        public static bool RemoveNodeLink(ISageNodeLink nodeLink)
        {
            // The link counts as present if either port still holds it. RemoveLink is then called
            // on both ports regardless of which one held it, after the event and after Editor is
            // cleared.
            if (nodeLink.Source.Links.Contains(nodeLink) || 
                nodeLink.Target.Links.Contains(nodeLink))
            {
                if (OnNodeLinkRemoved != null && nodeLink.Library == ms_oEditorLibrary)
                {
                    OnNodeLinkRemoved(nodeLink);
                }

                nodeLink.Editor = null;
                nodeLink.Source.RemoveLink(nodeLink);
                nodeLink.Target.RemoveLink(nodeLink);

                return true;
            }

            return false;
        }


        /////////////////////////////////////////////////////////////////////////////
        // EditorGraphs
        public static ISageEditorGraph CreateEditorGraph(SageGraphType graphType, ISageGraph graph)
        {
            // There is no fallback: an unregistered graph type yields null, and the createFunc
            // receives the graph object itself.
            if (ms_oEditorGraphDefinitions.ContainsKey(graphType))
            {
                return ms_oEditorGraphDefinitions[graphType].createFunc(graph);
            }

            return null;
        }
        

        /////////////////////////////////////////////////////////////////////////////
        // EditorNodes
        public static ISageEditorNode CreateEditorNode(SageNodeType nodeType, ISageNode node, int id)
        {
            // The id is passed unchanged to the registered createFunc; unregistered node types
            // yield null.
            if (ms_oEditorNodeDefinitions.ContainsKey(nodeType))
            {
                return ms_oEditorNodeDefinitions[nodeType].createFunc(node, id);
            }

            return null;
        }


        /////////////////////////////////////////////////////////////////////////////
        // EditorNodeSlots
        public static ISageEditorNodeSlot CreateEditorNodeSlot(SageNodeSlotType nodeSlotType, ISageNodeSlot nodeSlot)
        {
            // Same lookup as the other editor creators: null when no editor slot definition is
            // registered for the type.
            if (ms_oEditorNodeSlotDefinitions.ContainsKey(nodeSlotType))
            {
                return ms_oEditorNodeSlotDefinitions[nodeSlotType].createFunc(nodeSlot);
            }

            return null;
        }
    }
}
