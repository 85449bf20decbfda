/*
 * Contracts for a runtime graph model and its editor counterparts. A library holds blend graphs,
 * state graphs and variables; a graph holds nodes and child graphs; a node holds slots; a slot
 * holds input and output ports; a link joins a source port to a target port. Each runtime
 * interface with an Editor property has a matching ISageEditor interface whose Runtime property
 * points back, so the two sides reference each other. Most runtime types read and write their own
 * config class, and all of them declare Init and PostInit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace SageInternal
{
	/// <summary>
	/// Every runtime interface here extends this except ISageNodeLink, and no editor interface
	/// does.
	/// </summary>
	public interface ISageConfigOwner
	{
		SageConfigDictionary Config
		{
			get;
		}
	}

	/// <summary>
	/// Adds a wrap mode and animation syncing to ISageGraph. The two Sync values are read-only, so
	/// callers can observe them but not set them.
	/// </summary>
	public interface ISageBlendGraph : ISageGraph, ISageConfigOwner
	{
		WrapMode WrapMode
		{
			get;
			set;
		}

		bool SyncAnims
		{
			get;
			set;
		}

		float SyncNormalizedSpeed
		{
			get;
		}

		float SyncNormalizedTime
		{
			get;
		}
	}

	/// <summary>
	/// The typed variable interfaces share one pattern: ISageVariable plus a read-write Value of a
	/// single type.
	/// </summary>
	public interface ISageBoolVariable : ISageConfigOwner, ISageVariable
	{
		bool Value
		{
			get;
			set;
		}
	}

	public interface ISageColorVariable : ISageConfigOwner, ISageVariable
	{
		Color Value
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Declares both Remove and OnRemoved, as ISageEditorNode does; the other editor interfaces
	/// declare only OnRemoved. Editor graph, library, node and variable return a bool from OnGUI,
	/// while editor port and slot return void.
	/// </summary>
	public interface ISageEditorGraph
	{
		ISageGraph Runtime
		{
			get;
			set;
		}

		bool OnGUI();

		void OnInspectorUpdate();

		void Init();

		void OnRemoved();

		void Remove();
	}

	public interface ISageEditorLibrary
	{
		ISageLibrary Runtime
		{
			get;
			set;
		}

		bool OnGUI();

		void OnInspectorUpdate();

		void Init();

		void OnRemoved();

		/// <summary>
		/// Counts are looked up by clip name as a string, not by clip object.
		/// </summary>
		int GetAnimClipRefCount( string name );
	}

	/// <summary>
	/// Position and Size are settable, while Rect and NodeWidth are read-only.
	/// </summary>
	public interface ISageEditorNode
	{
		ISageNode Runtime
		{
			get;
			set;
		}

		Rect Rect
		{
			get;
		}

		bool Collapsable
		{
			get;
		}

		bool Expanded
		{
			get;
		}

		bool Visible
		{
			get;
			set;
		}

		int NodeWidth
		{
			get;
		}

		int Id
		{
			get;
			set;
		}

		Vector2 Position
		{
			get;
			set;
		}

		Vector2 Size
		{
			get;
			set;
		}

		string Title
		{
			get;
			set;
		}

		Color TitleColor
		{
			get;
		}

		string Tooltip
		{
			get;
			set;
		}

		/// <summary>
		/// There is no setter, so only the implementation can change this flag.
		/// </summary>
		bool NeedsToBeRemoved
		{
			get;
		}

		void OnSlotAdded( ISageEditorNodeSlot slot );

		void OnSlotRemoved( ISageEditorNodeSlot slot );

		void Init();

		void OnRemoved();

		void Remove();

		Rect GetSlotRect( ISageEditorNodeSlot slot );

		bool OnGUI();

		void OnInspectorUpdate();

		void UpdateTooltip();
	}

	/// <summary>
	/// Source and Target are read-only here, while the runtime ISageNodeLink lets both be set.
	/// </summary>
	public interface ISageEditorNodeLink
	{
		ISageNodeLink Runtime
		{
			get;
			set;
		}

		ISageEditorNodePort Source
		{
			get;
		}

		ISageEditorNodePort Target
		{
			get;
		}

		void DrawLine( Vector2 offset, Rect bounds );

		/// <summary>
		/// Differs from the first overload only by the added colorOverride parameter.
		/// </summary>
		void DrawLine( Vector2 offset, Rect bounds, Color colorOverride );

		void RecalcLine();

		void Init();

		void OnRemoved();
	}

	/// <summary>
	/// Links is exposed as a List, so a holder of it can change the entries directly, apart from
	/// the OnLinkAdded and OnLinkRemoved calls.
	/// </summary>
	public interface ISageEditorNodePort
	{
		ISageNodePort Runtime
		{
			get;
			set;
		}

		ISageEditorNodeSlot Parent
		{
			get;
		}

		Rect Rect
		{
			get;
			set;
		}

		bool MouseOver
		{
			get;
			set;
		}

		List<ISageEditorNodeLink> Links
		{
			get;
		}

		Vector2 ConnectionPoint
		{
			get;
		}

		Color Color
		{
			get;
			set;
		}

		string Name
		{
			get;
			set;
		}

		void OnLinkAdded( ISageEditorNodeLink link );

		void OnLinkRemoved( ISageEditorNodeLink link );

		void OnValueChanged();

		void OnGUI();

		void Init();

		void OnRemoved();
	}

	/// <summary>
	/// Inputs and outputs are kept in separate lists, matching Inputs and Outputs on ISageNodeSlot.
	/// </summary>
	public interface ISageEditorNodeSlot
	{
		ISageNodeSlot Runtime
		{
			get;
			set;
		}

		ISageEditorNode Parent
		{
			get;
		}

		Rect Rect
		{
			get;
		}

		List<ISageEditorNodePort> Inputs
		{
			get;
		}

		List<ISageEditorNodePort> Outputs
		{
			get;
		}

		int SlotHeight
		{
			get;
		}

		void OnParentMoved();

		void OnGUI();

		void OnInspectorUpdate();

		void Init();

		void OnRemoved();

		void OnPortAdded( ISageEditorNodePort port );

		void OnPortRemoved( ISageEditorNodePort port );

		void UpdateTooltip();
	}

	public interface ISageEditorVariable
	{
		ISageVariable Runtime
		{
			get;
			set;
		}

		bool OnGUI();

		void OnInspectorUpdate();

		void Init();

		void OnRemoved();
	}

	/// <summary>
	/// Carries both Value and TargetValue, each with a normalized form. LimitChange, IncreaseRate,
	/// DecreaseRate and ChangeActive are read-only.
	/// </summary>
	public interface ISageFloatVariable : ISageConfigOwner, ISageVariable
	{
		float Min
		{
			get;
		}

		float Max
		{
			get;
		}

		float Value
		{
			get;
			set;
		}

		float TargetValue
		{
			get;
		}

		float NormalizedValue
		{
			get;
		}

		float NormalizedTargetValue
		{
			get;
		}

		bool LimitChange
		{
			get;
		}

		float IncreaseRate
		{
			get;
		}

		float DecreaseRate
		{
			get;
		}

		bool ChangeActive
		{
			get;
		}

		/// <summary>
		/// The only method this interface adds over ISageVariable.
		/// </summary>
		void CommitChange();
	}

	/// <summary>
	/// ParentGraph is settable, while ParentStateGraph, ParentBlendGraph and the two TopParent
	/// variants are read-only.
	/// </summary>
	public interface ISageGraph : ISageConfigOwner
	{
		string Guid
		{
			get;
		}

		/// <summary>
		/// Unlike every other ReadFromConfig here, this one also takes a pasteOperation flag.
		/// </summary>
		void ReadFromConfig( SageGraphConfig config, bool pasteOperation );

		SageGraphConfig WriteToConfig();

		void ClearConfig();

		ISageEditorGraph Editor
		{
			get;
			set;
		}

		ISageLibrary Library
		{
			get;
			set;
		}

		ISageGraph ParentGraph
		{
			get;
			set;
		}

		ISageStateGraph ParentStateGraph
		{
			get;
		}

		ISageBlendGraph ParentBlendGraph
		{
			get;
		}

		ISageStateGraph TopParentStateGraph
		{
			get;
		}

		ISageBlendGraph TopParentBlendGraph
		{
			get;
		}

		List<ISageGraph> ChildGraphs
		{
			get;
		}

		List<ISageNode> Nodes
		{
			get;
		}

		SageGraphType GraphType
		{
			get;
		}

		SageStateEnteredDelegate GraphStarted
		{
			get;
			set;
		}

		SageStateUpdatedDelegate GraphUpdated
		{
			get;
			set;
		}

		SageStateExitedDelegate GraphStopped
		{
			get;
			set;
		}

		string Name
		{
			get;
			set;
		}

		bool VisualizeImmediately
		{
			get;
			set;
		}

		bool VirtualGraph
		{
			get;
			set;
		}

		SageStatus Status
		{
			get;
		}

		float StatusPerc
		{
			get;
		}

		/// <summary>
		/// AddNode and RemoveNode return a bool, as the slot, port and link add and remove methods
		/// do. The library's add and remove methods return void.
		/// </summary>
		bool AddNode( ISageNode node );

		bool RemoveNode( ISageNode node );

		void Init();

		void PostInit();

		void CacheParentGraphs();

		void OnGraphStatusChanged( SageStatus oldStatus, SageStatus newStatus );

		bool IsActive();

		bool IsAnyChildActive();

		void Start( float startTime );

		void Stop( float stopTime );

		void Update( float deltaTime );

		void SetTargetInputWeight( float targetInputWeight, float fullTransitionTime );

		float NormalizedTime
		{
			get;
		}

		float CurrentTime
		{
			get;
		}

		float MaxTime
		{
			get;
		}

		/// <summary>
		/// FinalWeight is read-only, while BaseWeight and InputWeight can be set directly or
		/// through SetTargetInputWeight.
		/// </summary>
		float FinalWeight
		{
			get;
		}

		float BaseWeight
		{
			get;
			set;
		}

		float InputWeight
		{
			get;
			set;
		}

		/// <summary>
		/// Returns nothing and works on a list supplied by the caller rather than creating one.
		/// </summary>
		void PopulateChildGraphList( List<ISageGraph> childGraphList );
	}

	public interface ISageIntVariable : ISageConfigOwner, ISageVariable
	{
		int Min
		{
			get;
		}

		int Max
		{
			get;
		}

		int Value
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Blend graphs, state graphs and variables sit in separate lists, each with add, remove and
	/// find-by-Guid methods. State graphs and variables can also be looked up by name.
	/// </summary>
	public interface ISageLibrary : ISageConfigOwner
	{
		ISageEditorLibrary Editor
		{
			get;
			set;
		}

		string Guid
		{
			get;
		}

		void ReadFromConfig( SageLibraryConfig config );

		SageLibraryConfig WriteToConfig();

		void ClearConfig();

		Animation AnimTarget
		{
			get;
			set;
		}

		GameObject MovementTarget
		{
			get;
			set;
		}

		Vector3 MovementAccumulator
		{
			get;
			set;
		}

		Vector3 RotationAccumulator
		{
			get;
			set;
		}

		SageApplyMovementDelegate ApplyMovementDelegate
		{
			get;
			set;
		}

		float GlobalSpeed
		{
			get;
			set;
		}

		float GlobalWeight
		{
			get;
		}

		List<ISageBlendGraph> BlendGraphs
		{
			get;
		}

		List<ISageStateGraph> StateGraphs
		{
			get;
		}

		List<ISageVariable> Variables
		{
			get;
		}

		/// <summary>
		/// Exposed as a ReadOnlyCollection, so callers cannot add or remove entries through it,
		/// unlike the List properties above.
		/// </summary>
		ReadOnlyCollection<AnimationState> UsedAnimations
		{
			get;
		}

		bool IsAnimationUsedInLibrary( AnimationState animState );

		bool IsAnimationSetToMove( AnimationState animState );

		void AddBlendGraph( ISageBlendGraph graph );

		void RemoveBlendGraph( ISageBlendGraph graph );

		ISageBlendGraph FindBlendGraphByGuid( string guid );

		void AddStateGraph( ISageStateGraph graph );

		void RemoveStateGraph( ISageStateGraph graph );

		ISageStateGraph FindStateGraphByGuid( string guid );

		ISageStateGraph FindStateGraph( string name );

		void AddVariable( ISageVariable variable );

		void RemoveVariable( ISageVariable variable );

		ISageVariable FindVariableByGuid( string guid );

		ISageVariable FindVariable( string name );

		void Init();

		void PostInit();

		void Update( float deltaTime );

		bool IsSuspended
		{
			get;
		}

		string SuspendAnimation
		{
			get;
		}

		void Suspend( float outTime );

		void Resume( float inTime );

		bool SuspendAndPlayAnimation( string animation, float speed, float outTime, float inTime );

		/// <summary>
		/// Both suspend-and-play methods return a bool; the plural form takes a list of animation
		/// names and adds a crossBlendTime parameter.
		/// </summary>
		bool SuspendAndPlayAnimations( List<string> animations, float speed, float outTime, float crossBlendTime, float inTime );
	}

	public interface ISageNode : ISageConfigOwner
	{
		string Guid
		{
			get;
		}

		void ReadFromConfig( SageNodeConfig config );

		SageNodeConfig WriteToConfig();

		void ClearConfig();

		ISageEditorNode Editor
		{
			get;
			set;
		}

		/// <summary>
		/// Parent is settable, while Graph and Library are read-only.
		/// </summary>
		ISageGraph Parent
		{
			get;
			set;
		}

		ISageGraph Graph
		{
			get;
		}

		ISageLibrary Library
		{
			get;
		}

		List<ISageNodeSlot> Slots
		{
			get;
		}

		SageNodeType NodeType
		{
			get;
		}

		bool AddSlot( ISageNodeSlot slot );

		bool RemoveSlot( ISageNodeSlot slot );

		void Init();

		void PostInit();

		void OnGraphStatusChanged( SageStatus oldStatus, SageStatus newStatus );

		bool IsActive();

		void Update( float deltaTime );
	}

	/// <summary>
	/// The only runtime interface here without config reading or writing. Value is read-only, and
	/// SetValue takes the origin port along with the new value and returns a bool.
	/// </summary>
	public interface ISageNodeLink
	{
		ISageEditorNodeLink Editor
		{
			get;
			set;
		}

		SageNodeLinkType NodeLinkType
		{
			get;
		}

		ISageNodePort Source
		{
			get;
			set;
		}

		ISageNodePort Target
		{
			get;
			set;
		}

		ISageGraph Graph
		{
			get;
		}

		ISageLibrary Library
		{
			get;
		}

		object Value
		{
			get;
		}

		bool SetValue( ISageNodePort origin, object value );

		void Init();

		void PostInit();

		void OnGraphStatusChanged( SageStatus oldStatus, SageStatus newStatus );

		bool IsActive();
	}

	public interface ISageNodePort : ISageConfigOwner
	{
		string Guid
		{
			get;
		}

		void ReadFromConfig( SageNodePortConfig config );

		SageNodePortConfig WriteToConfig();

		void ClearConfig();

		ISageEditorNodePort Editor
		{
			get;
			set;
		}

		ISageNodeSlot Parent
		{
			get;
			set;
		}

		ISageGraph Graph
		{
			get;
		}

		ISageLibrary Library
		{
			get;
		}

		SageNodePortType PortType
		{
			get;
		}

		SageNodePortDirection PortDirection
		{
			get;
		}

		SageVariableType VariableType
		{
			get;
		}

		/// <summary>
		/// Value is settable on a port, unlike on ISageNodeLink, while VariableType is fixed.
		/// </summary>
		object Value
		{
			get;
			set;
		}

		bool SingleLink
		{
			get;
		}

		List<ISageNodeLink> Links
		{
			get;
		}

		/// <summary>
		/// Takes the other port, so linking can be checked before a link is built and passed to
		/// AddLink.
		/// </summary>
		bool CanLink( ISageNodePort target );

		bool AddLink( ISageNodeLink link );

		bool RemoveLink( ISageNodeLink link );

		ISageNodeLink GetLink( ISageNodePort target );

		void Init();

		void PostInit();

		void OnGraphStatusChanged( SageStatus oldStatus, SageStatus newStatus );

		bool IsActive();
	}

	public interface ISageNodeSlot : ISageConfigOwner
	{
		string Guid
		{
			get;
		}

		void ReadFromConfig( SageNodeSlotConfig config );

		SageNodeSlotConfig WriteToConfig();

		void ClearConfig();

		ISageEditorNodeSlot Editor
		{
			get;
			set;
		}

		ISageNode Parent
		{
			get;
			set;
		}

		ISageGraph Graph
		{
			get;
		}

		ISageLibrary Library
		{
			get;
		}

		SageNodeSlotType NodeSlotType
		{
			get;
		}

		List<ISageNodePort> Inputs
		{
			get;
		}

		List<ISageNodePort> Outputs
		{
			get;
		}

		/// <summary>
		/// Receives the source port, an int portIndex and the new value typed object, so value
		/// types arrive boxed.
		/// </summary>
		void OnInputValueChanged( ISageNodePort source, int portIndex, object value );

		void Init();

		void PostInit();

		void EnsureAllPortsCreated();

		void OnGraphStatusChanged( SageStatus oldStatus, SageStatus newStatus );

		bool IsActive();

		void Update( float deltaTime );

		bool AddPort( ISageNodePort port );

		bool RemovePort( ISageNodePort port );
	}

	public interface ISageStateGraph : ISageGraph, ISageConfigOwner
	{
		float Weight
		{
			get;
			set;
		}

		int Layer
		{
			get;
			set;
		}

		AnimationBlendMode BlendMode
		{
			get;
			set;
		}

		bool StartActive
		{
			get;
			set;
		}

		bool Parallel
		{
			get;
			set;
		}

		bool UseInitialState
		{
			get;
			set;
		}

		string CurrentState
		{
			get;
		}

		string InitialState
		{
			get;
			set;
		}

		/// <summary>
		/// The ForceState overloads add transitionTime and then allowStateRestart;
		/// TransitionToState takes no transition time.
		/// </summary>
		bool ForceState( string stateName );

		bool ForceState( string stateName, float transitionTime );

		bool ForceState( string stateName, float transitionTime, bool allowStateRestart );

		bool TransitionToState( string stateName );

		bool TransitionToState( string stateName, bool allowStateRestart );

		/// <summary>
		/// The four methods below update or remove all mixing transforms, or add or remove them for
		/// one AnimationState.
		/// </summary>
		List<SageMixingTransfromConfig> MixingTransformConfigs
		{
			get;
		}

		void UpdateAllMixingTransforms();

		void RemoveAllMixingTransforms();

		void AddMixingTransforms( AnimationState animState );

		void RemoveMixingTransforms( AnimationState animState );
	}

	public interface ISageStringVariable : ISageConfigOwner, ISageVariable
	{
		string Value
		{
			get;
			set;
		}
	}

	public interface ISageVariable : ISageConfigOwner
	{
		/// <summary>
		/// Declared as an event, so code outside the implementing type can only subscribe or
		/// unsubscribe, not raise it.
		/// </summary>
		event OnSageVariableChangedDelegate OnChanged;

		string Guid
		{
			get;
		}

		void ReadFromConfig( SageVariableConfig config );

		SageVariableConfig WriteToConfig();

		void ClearConfig();

		SageVariableType VariableType
		{
			get;
		}

		string Name
		{
			get;
		}

		ISageEditorVariable Editor
		{
			get;
			set;
		}

		/// <summary>
		/// Unlike the other Parent properties, this one is an ISageLibrary, not a graph, node or
		/// slot.
		/// </summary>
		ISageLibrary Parent
		{
			get;
			set;
		}

		void Init();

		void PostInit();

		void Update( float deltaTime );
	}

	public interface ISageVector2Variable : ISageConfigOwner, ISageVariable
	{
		Vector2 Value
		{
			get;
			set;
		}
	}

	public interface ISageVector3Variable : ISageConfigOwner, ISageVariable
	{
		Vector3 Value
		{
			get;
			set;
		}
	}

	public interface ISageVector4Variable : ISageConfigOwner, ISageVariable
	{
		Vector4 Value
		{
			get;
			set;
		}
	}
}
