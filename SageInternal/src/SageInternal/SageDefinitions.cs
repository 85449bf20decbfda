using UnityEngine;

namespace SageInternal
{
//-----------------------------------------------------------------------------
// SageGraphDefinition
//
// Usually placed into a static array somewhere to register a runtime
// graph so it can be create at run-time by the library
//-----------------------------------------------------------------------------
public struct SageGraphDefinition
{
    /// <summary>
    /// Creation callback used to build this graph type at runtime.
    /// </summary>
    public CreateGraphDelegate createFunc;

    /// <summary>
    /// Stores the factory delegate. A default-constructed struct has a null createFunc.
    /// </summary>
    public SageGraphDefinition(CreateGraphDelegate _createFunc)
    {
        createFunc = _createFunc;
    }
}

//-----------------------------------------------------------------------------
// SageNodeDefinition
//
// Usually placed into a static array somewhere to register a runtime
// graph's node so it can be created at run-time by the graph
//-----------------------------------------------------------------------------
public struct SageNodeDefinition
{
    /// <summary>
    /// Creation callback for a node of this type.
    /// </summary>
    public CreateNodeDelegate createFunc;

    public SageNodeDefinition(CreateNodeDelegate _createFunc)
    {
        createFunc = _createFunc;
    }
}

//-----------------------------------------------------------------------------
// SageNodeSlotDefinition
//
// Usually placed into a static array somewhere to register a runtime
// graph's node slot so that it can be created at run-time by the node
//-----------------------------------------------------------------------------
public struct SageNodeSlotDefinition
{
    /// <summary>
    /// Creation callback for a node slot of this type.
    /// </summary>
    public CreateNodeSlotDelegate createFunc;

    public SageNodeSlotDefinition(CreateNodeSlotDelegate _createFunc)
    {
        createFunc = _createFunc;
    }
}

//-----------------------------------------------------------------------------
// SageEditorGraphDefinition
//
// Usually placed into a static array somewhere to register a runtime
// EDITOR graph so it can be create at run/edit-time by the library
//-----------------------------------------------------------------------------
public struct SageEditorGraphDefinition
{
    /// <summary>
    /// Editor-side creation callback. The comment above says it may run at edit time, not only at
    /// run time.
    /// </summary>
    public CreateEditorGraphDelegate createFunc;

    public SageEditorGraphDefinition(CreateEditorGraphDelegate _createFunc)
    {
        createFunc = _createFunc;
    }
}

//-----------------------------------------------------------------------------
// SageEditorNodeDefinition
//
// Usually placed into a static array somewhere to register a runtime
// EDITOR graph's node so it can be created at run/edit-time by the graph
//-----------------------------------------------------------------------------
public struct SageEditorNodeDefinition
{
    /// <summary>
    /// Editor-side node creation callback.
    /// </summary>
    public CreateEditorNodeDelegate createFunc;

    public SageEditorNodeDefinition(CreateEditorNodeDelegate _createFunc)
    {
        createFunc = _createFunc;
    }
}

//-----------------------------------------------------------------------------
// SageEditorNodeSlotDefinition
//
// Usually placed into a static array somewhere to register a runtime
// EDITOR graph's node slot so that it can be created at run/edit-time by the node
//-----------------------------------------------------------------------------
public struct SageEditorNodeSlotDefinition
{
    /// <summary>
    /// Editor-side node slot creation callback.
    /// </summary>
    public CreateEditorNodeSlotDelegate createFunc;

    public SageEditorNodeSlotDefinition(CreateEditorNodeSlotDelegate _createFunc)
    {
        createFunc = _createFunc;
    }
}
}
