using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SageInternal;

/// @ingroup GameEngine
/// The SageController class represents the main runtime interface for a Sage state machine/blender library.
/// In order to function, Sage needs to have the library it wants to be used for animation assigned
/// to it inside a SageLibraryAsset object.  That object is drawn up in the Sage Editor and saved out as
/// an asset.  You then assign that asset to the libraryAsset member of this class in the inspector and
/// Sage will know which state machines you want to support. When a SageController gets loaded up and 
/// initialized, it creates a runtime library out of the SageLibraryAsset object.  Once the Sage system is
/// configured in the editor, you can have your character's gameplay code call into the Sage scripting API
/// to change state machine states and update the animations.  The gameplay code should always call methods
/// on the SageController object and not on the subobjects directly.
[AddComponentMenu("Sage/Sage Controller")]
public class SageController : UnityEngine.MonoBehaviour
{
    /// If this is set then use the passed in library instead of checking libraryAsset member.
    /// This is because when we are creating a Sage object in code from another file we need to avoid the
    /// nastiness about waiting a frame for Unity to call Start on all the Sage objects.
    public SageController()
    {
    }
    
    /// <summary>
    /// The supplied library stays in use only while libraryAsset is null, because Awake then logs
    /// and returns before touching m_oLibraryRuntime. With an asset assigned, Awake replaces this
    /// library with one built from the asset.
    /// </summary>
    public SageController(ISageLibrary library)
    {
        m_oLibraryRuntime = library;
    }
    
    /// <summary>
    /// These three fields carry values from AddSageController to Awake. They are set just before
    /// AddComponent and cleared right after it, so only an Awake that runs inside that AddComponent
    /// call sees them. Any later Awake, including the one from RecreateLibrary, reads nulls and
    /// keeps the serialized fields.
    /// </summary>
    static SageLibraryAsset ms_oStaticInitLibraryAsset = null;
    static Animation ms_oStaticInitAnimationTarget = null;
    static GameObject ms_oStaticInitMovementTarget = null;
    
    /// <summary>
    /// Returns false, with a logged error, for a null object, a null asset, or an object that
    /// already has a controller. Otherwise it adds a T whose Awake builds the library from
    /// libraryAsset and uses the given targets. Null targets leave the component's own defaults in
    /// place.
    /// </summary>
    public static bool AddSageController<T>(GameObject gameObject, SageLibraryAsset libraryAsset, Animation animationTarget, GameObject movementTarget) where T : SageController
    {
        if (gameObject == null)
        {
            Debug.LogError("[Sage] Called AddSageController with no gameObject!");
            return false;
        }

        if (libraryAsset == null)
        {
            Debug.LogError("[Sage] Called AddSageController with no libraryAsset!");
            return false;
        }

        // GetComponent<SageController> also matches subclasses, so any derived controller already
        // on the object blocks the add.
        SageController oExistingSageController = gameObject.GetComponent<SageController>();
        if (oExistingSageController != null)
        {
            Debug.LogError("[Sage] Called AddSageController with a gameObject that already has a SageController component!");
            return false;
        }
        
        // Add a component to the game object and use these members to initialize the library
        ms_oStaticInitLibraryAsset = libraryAsset;
        ms_oStaticInitAnimationTarget = animationTarget;
        ms_oStaticInitMovementTarget = movementTarget;
        // Awake runs inside this call while the static fields still hold the passed values, so the
        // cleanup below has to come after it.
        gameObject.AddComponent<T>();
        ms_oStaticInitLibraryAsset = null;
        ms_oStaticInitAnimationTarget = null;
        ms_oStaticInitMovementTarget = null;
		
        return true;
    }
    
    /// The runtime library that this Sage object will manipulate.  If this SageController doesn't have a 
    /// SageLibraryAsset assigned to it in the editor, this will be null.
    public ISageLibrary LibraryRuntime
    {
        // This is null when no asset was set, when creation from the asset failed, after
        // OnDestroy, and during RecreateLibrary while it rebuilds.
        get
        {
            return m_oLibraryRuntime;
        }
    }
    
    /// <summary>
    /// This is a read-only view over the live list, not a copy. It changes as state machines are
    /// started, stopped and resynced in Update.
    /// </summary>
    internal ReadOnlyCollection<ISageStateGraph> ActiveStateMachines
    {
        get
        {
            return m_oActiveStateMachines.AsReadOnly();
        }
    }
    
    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset. It points
    /// movementTarget at the topmost ancestor and takes animationTarget from that ancestor's
    /// Animation, falling back to the first Animation below it.
    /// </summary>
    public virtual void Reset()
    {
        movementTarget = this.gameObject;
        while (movementTarget.transform.parent != null)
        {
            movementTarget = movementTarget.transform.parent.gameObject;
        }
        
        animationTarget = movementTarget.animation;
        if (animationTarget == null)
        {
            animationTarget = movementTarget.GetComponentInChildren<Animation>();
        }
    }
    
    /// The SageLibraryAsset that contains the logic specifying state machines and blenders for Sage.  This
    /// SageLibraryAsset object will create the runtime version of the library (SageLibrary) from user
    /// specified logic.  The SageLibraryAsset object is serialized out as an asset and is created through
    /// the Editor windows available through the "Sage" menu. 
    public SageLibraryAsset libraryAsset = null;
    
    /// The animation component from which to play the animations from.  This probably should live on a 
    /// parent node of the character if you are using root motion so the root node stays static while the
    /// character moves.
    public Animation animationTarget = null;
    
    /// The root object for the character.  Typically if you have a character that has a main object which is
    /// the rendering root node from there there are skeleton root nodes and skeleton nodes, the uppermost
    /// skeleton root node would be the movement root.  It gets disabled if root motion warp animations
    /// are being applied.
    public GameObject movementTarget = null;
    
    public bool displayRuntimeInfo = false;
    
    /// This is the instance of the state machine library that is created from libraryAsset upon Awake, or it
    /// is passed in to the constructor and used instead of creating one from scratch.  This is the
    /// main component of Sage animation, you can query this object to get all the information on the currently
    /// running graphs and you can operate on this object in order to change them, this encapsulates all the
    /// functionality of the Sage runtime.
    ISageLibrary m_oLibraryRuntime = null;
    
    /// <summary>
    /// a_time is the simulated time at the end of the fixed step just run.
    /// </summary>
    public delegate void FixedIterationDelegate(float a_time);
    
    FixedIterationDelegate m_onFixedIteration = null;
    /// <summary>
    /// Setting a delegate switches Update from one step per frame to fixed steps of
    /// m_fixedIterationInterval, and setting null switches back. The setter replaces any earlier
    /// delegate.
    /// </summary>
    public FixedIterationDelegate OnFixedIteration
    {
        get
        {
            return m_onFixedIteration;
        }
        set
        {
            m_onFixedIteration = value;
        }
    }

    List<ISageStateGraph> m_oActiveStateMachines = new List<ISageStateGraph>();
    
    /// This is called right as the game object the Sage object is attached to wakes up in the game.  Only
    /// at this point is all the initialization and connections except anything that needs a direct access to
    /// unity objects (like NGUI controls) made So the desired library
    /// is started up
    public void Awake()
    {
        // Only non-null values override what the inspector set. A null target passed to
        // AddSageController leaves the serialized field as it is.
        if (ms_oStaticInitLibraryAsset != null)
        {
            libraryAsset = ms_oStaticInitLibraryAsset;
        }
        
        if (ms_oStaticInitAnimationTarget != null)
        {
            animationTarget = ms_oStaticInitAnimationTarget;
        }
        
        if (ms_oStaticInitMovementTarget != null)
        {
            movementTarget = ms_oStaticInitMovementTarget;
        }
        
        // The array includes this component, so a single controller gives a length of one.
        SageController[] oExisting = this.gameObject.GetComponents<SageController>();
        if (oExisting.Length > 1)
        {
            Debug.LogWarning("[Sage] There is more than one Sage Controller on the same GameObject, this is likely to cause issues.  Are you sure you want to do this?");
        }

        // We do this hare rather than in init because it's useful to have the runtime library available for
        // reading by the scripting engine even if start is not called and there is a window when the state
        // machines aren't active between when we construct the animation runtime and when we call StartAll
        if (libraryAsset != null)
        {
            m_oLibraryRuntime = SageFactory.CreateLibrary(libraryAsset.Config, false);
            if (m_oLibraryRuntime == null)
            {
                Debug.LogError("[Sage] Failed to create library from asset: " + libraryAsset.name);
            }
        }
        else
        {
            Debug.LogError("[Sage] Failed to create library, no asset set!");
            return;
        }

        // Make sure we have something to point the animations at
        Animation oAnimComponent = this.gameObject.animation;
        if (oAnimComponent == null)
        {
            oAnimComponent = this.GetComponentInChildren<Animation>();
        }

        // An explicit animationTarget takes priority over an Animation found on this object or its
        // children.
        if (animationTarget != null)
        {
            m_oLibraryRuntime.AnimTarget = animationTarget;
        }
        else if (oAnimComponent != null)
        {
            oAnimComponent.wrapMode = WrapMode.Loop;
            m_oLibraryRuntime.AnimTarget = oAnimComponent;
        }
        else
        {
            Debug.LogError("[Sage] The game object this Sage Controller is attached to has no animation.  It must have an animation object in order to function propery!");
        }
        
        // Make sure we have a movement object to modify
        if (movementTarget != null)
        {
            m_oLibraryRuntime.MovementTarget = movementTarget;
        }
        else
        {
            m_oLibraryRuntime.MovementTarget = this.gameObject;
        }
        
        // This is called only after both targets are assigned, and before any state machine is
        // started below.
        m_oLibraryRuntime.PostInit();
        
        for (int i = 0; i < m_oLibraryRuntime.StateGraphs.Count; i++)
        {
            // Only top-level graphs marked Start Active are started here, with the default 0.001 s
            // transition; nested graphs are left to their parents. Update later adds any graph
            // that became active to m_oActiveStateMachines.
            if (m_oLibraryRuntime.StateGraphs[i].StartActive == true &&
                m_oLibraryRuntime.StateGraphs[i].ParentGraph == null)
            {
                // This is a state machine marked as "Start Active" with no parent nodes
                this.StartStateMachine(m_oLibraryRuntime.StateGraphs[i].Name);
            }
        }
    }
    
    /// <summary>
    /// Removing the library from the factory and nulling the field makes every later API call log
    /// "no library" and return its failure value instead of touching a removed library.
    /// </summary>
    public void OnDestroy()
    {
        if (m_oLibraryRuntime != null)
        {
            SageFactory.RemoveLibrary(m_oLibraryRuntime);
        }
        
        m_oLibraryRuntime = null;
    }
    
    /// <summary>
    /// Stops every listed state machine with no blend, empties the list, drops the library and runs
    /// Awake again. That Awake reads the serialized fields, since the static init fields are null
    /// outside AddSageController, and it restarts the Start Active graphs.
    /// </summary>
    public void RecreateLibrary()
    {
        for (int i = 0; i < m_oActiveStateMachines.Count; ++i)
        {
            m_oActiveStateMachines[i].Stop(0.0f);
        }
        m_oActiveStateMachines.Clear();
        
        // Wipe out the old instantiations
        if (m_oLibraryRuntime != null)
        {
            SageFactory.RemoveLibrary(m_oLibraryRuntime);
        }
        m_oLibraryRuntime = null;

        // Then recreate them
        Awake(); // This ends up recreating the animation and the factory ending up with
        // two sets of lookup tables which isn't great but works.
    }
    
    /// <summary>
    /// Rebuilds the cached clip data of every animation clip node, using only the first slot of
    /// each. There is no null check on m_oLibraryRuntime here, so call this only while a library
    /// exists.
    /// </summary>
    public void RecacheAnimations()
    {
        for (int i = 0; i < m_oLibraryRuntime.BlendGraphs.Count; ++i)
        {
            for (int j = 0; j < m_oLibraryRuntime.BlendGraphs[i].Nodes.Count; ++j)
            {
                if (m_oLibraryRuntime.BlendGraphs[i].Nodes[j] is SageAnimationClipNode)
                {
                    if (m_oLibraryRuntime.BlendGraphs[i].Nodes[j].Slots.Count >= 1)
                    {
                        SageAnimationClipNodeSlot theSlot = m_oLibraryRuntime.BlendGraphs[i].Nodes[j].Slots[0] as SageAnimationClipNodeSlot;
                        if (theSlot != null)
                        {
                            theSlot.ClearCache();
                            theSlot.InitCache();
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// This is used only while OnFixedIteration is set. It must stay above zero then, because each
    /// step subtracts this value from m_dt, and a zero or negative step never brings the loop in
    /// Update to an end.
    /// </summary>
    [SerializeField]
    float m_fixedIterationInterval = 0.01f;// For capsule controller, Time.fixedDeltaTime;
    float m_dt = 0.0f;
    
    /// <summary>
    /// Advances the library by the time since the last frame. It does this in one step, or, when
    /// OnFixedIteration is set, in fixed steps of m_fixedIterationInterval with the remainder
    /// carried in m_dt. The active list is resynced after every step.
    /// </summary>
    public virtual void Update()
    {
        if (m_oLibraryRuntime != null)
        {
            // we don't do motion updates until next Update(), otherwise multiple Sage
            // controllers that interact won't have seen each others changes.
            // Update only calls MovementController::Update() if animations have been played, in order to do so per-character
            // but constant dt's please note - this must happen BEFORE Library::Update() because filters are run now in that function
            
            // If using physics or transform anim binding, want constant dt for predictable physics
            float fixedIterationInterval_HACK = 0.0f;
            if (m_onFixedIteration != null) {
                fixedIterationInterval_HACK = m_fixedIterationInterval;
            }
            
            // This starts at the previous frame's time and is advanced by each step, so the
            // callback receives the time at the end of the step it follows. Without a callback,
            // the single step adds the whole Time.deltaTime and ends at Time.time.
            float time_HACK = Time.time - Time.deltaTime;
            
            // dt_HACK is a big lie. This should be done completely differently.
            // We want to keep the actual game as close to fixed timestep as possible, because then prediction is exact.
            // Setting Time.timeScale when part of this function's job.
            // It makes the game motion smooth under slowdown.
            // Basically this is an introspection function that inspects Time.deltaTime and makes it update at fixed time chunks.
            // I don't know how deltas which aren't an integer multiple of a chunk are handled but I'm sure they aren't.
            m_dt += Time.deltaTime;
            // Without OnFixedIteration the interval is zero, so this loop runs once per frame and
            // that pass uses up all of m_dt. When Time.deltaTime is zero it does not run at all.
            // With a callback it runs once per whole interval and carries the rest. For example, a
            // leftover of 0.004 plus a 0.033 frame gives 0.037; steps of 0.01 leave 0.027, 0.017
            // and 0.007, so three iterations run and 0.007 carries into the next frame. Because
            // the test is strict, a remainder exactly equal to the interval also waits for the
            // next frame. The step count grows with frame time: a 0.5 s frame runs about 50
            // iterations.
            while (m_dt > fixedIterationInterval_HACK)
            {
                // Without a callback the step is the whole accumulated time, which zeroes m_dt
                // below.
                float dt_HACK = m_dt; // if onFixedIteration isn't set, pass through to update shortcutting
                if (m_onFixedIteration != null) {
                    dt_HACK = fixedIterationInterval_HACK;
                }
                
                m_dt -= dt_HACK;
                time_HACK += dt_HACK;
                
                // update all state graphs, procedurals etc. (generally evaluate poses, fill in animation slots)
                // sample root motion from current animations
                // apply incomplete root motion with motion filter
                m_oLibraryRuntime.Update(dt_HACK);
                
                // Graphs can become active inside the library update, for example when another
                // graph starts them. Adding them here lets FindActiveStateMachine, and the methods
                // that rely on it, reach them.
                for (int i = 0; i < m_oLibraryRuntime.StateGraphs.Count; ++i)
                {
                    if (m_oLibraryRuntime.StateGraphs[i].IsActive() &&
                        !m_oActiveStateMachines.Contains(m_oLibraryRuntime.StateGraphs[i]))
                    {
                        m_oActiveStateMachines.Add(m_oLibraryRuntime.StateGraphs[i]);
                    }
                }
                
                // The loop runs backwards so RemoveAt does not skip the entry that slides into the
                // freed index. Duplicate entries of an inactive graph are all removed.
                for (int i = m_oActiveStateMachines.Count - 1; i >= 0; --i)
                {
                    if (m_oActiveStateMachines[i].IsActive() == false)
                    {
                        m_oActiveStateMachines.RemoveAt(i);
                    }
                }
                
                // controller's callback is what we want in first-iteration-in-frame slot.
                if (m_onFixedIteration != null) {
                    // Set the pose explicitly, because 
                    m_oLibraryRuntime.AnimTarget.Sample();
                    // Sample() above writes this step's pose to the transforms, so the callback
                    // reads the pose of the step that just ran.
                    m_onFixedIteration(time_HACK);
                }
            }
        }
    }

/// This method sets the time scale for the Sage state machines.  It has no effect on animations that have
/// already been applied to the gameobject.  Returns true if the time scale is successfully applied and
/// false if an error occurred.
/// This is a global control that scales all state machines and animations played by Sage, if you need finer
/// grained control you'll have to use the blender graphs, or increase/decrease the length of animation in
/// Sage.
/// @param speed rate at which to scale the Sage state machines and animations
    public bool SetGlobalSpeed(float speed)
    {
        // This fails only when there is no library; the speed is passed through without any range
        // check.
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call SetGlobalSpeed on a Sage Controller with no library!");
            return false;
        }
        
        m_oLibraryRuntime.GlobalSpeed = speed;
        return true;
    }

    /// This gets the global speed of Sage.
    public float GetGlobalSpeed()
    {
        // Without a library, 1.0 is returned as the neutral speed.
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call GetGlobalSpeed on a Sage Controller with no library!");
            return 1.0f;
        }
        
        return m_oLibraryRuntime.GlobalSpeed;        
    }
    
    /// This method sets the value of a float variable that the state machines are using.  Since state machines 
    /// can be active for a period of time we don't always want to update the variable value instantly but change
    /// - it over time.  This functionality is governed in code by the filter expressions in the state machine
    /// and in the editor by the "Change Limit" for the variable.  In order to ignore all that you can call
    /// SetFloat with the instant parameter set to true, that will adjust the variable immediately.  You might
    /// mostly be using SetFloat without the instant parameter to control things from the gameplay code, but
    /// sometimes you will want to set the parameter for initialization to ignore modifications from the 
    /// state machine the variable is tied to.  Returns true if the variable is successfully set and false
    /// if an error occurred.
    /// @param variableName name of the variable
    /// @param value float value to assign the variable
    public bool SetFloat(string variableName, float value)
    {
        // Not instant, so a variable with a change limit moves toward the value over time.
        return SetFloat(variableName, value, false);
    }
    
    /// This method sets the value of a float variable that the state machines are using.  Since state machines 
    /// can be active for a period of time we don't always want to update the variable value instantly but change
    /// - it over time.  This functionality is governed in code by the filter expressions in the state machine
    /// and in the editor by the "Change Limit" for the variable.  In order to ignore all that you can call
    /// SetFloat with the instant parameter set to true, that will adjust the variable immediately.  You might
    /// mostly be using SetFloat without the instant parameter to control things from the gameplay code, but
    /// sometimes you will want to set the parameter for initialization to ignore modifications from the 
    /// state machine the variable is tied to.  Returns true if the variable is successfully set and false
    /// if an error occurred.
    /// @param variableName name of the variable
    /// @param value float value to assign the variable
    /// @param instant if the variable update should be immediate
    public bool SetFloat(string variableName, float value, bool instant)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call SetFloat on a Sage Controller with no library!");
            return false;
        }
        
        ISageVariable theVariable = m_oLibraryRuntime.FindVariable(variableName);
        if (theVariable == null)
        {
            Debug.LogError("[Sage] Unable to find variable on Sage Controller, \"" + variableName + "\"!");
            return false;
        }
        
        // Only Float variables can be set here, while GetFloat also reads Input variables.
        if (theVariable.VariableType != SageVariableType.Float)
        {
            Debug.LogError("[Sage] Invalid variable type found on Sage Controller, \"" + variableName + "\"!");
            return false;
        }
        
        ISageFloatVariable theFloatVariable = theVariable as ISageFloatVariable;
        
        theFloatVariable.Value = value;
        // Committing applies only when the variable's change limit is active. Otherwise the value
        // set above is the target the limit moves toward.
        if (instant == true && theFloatVariable.LimitChange == true && theFloatVariable.ChangeActive == true)
        {
            theFloatVariable.CommitChange();
        }
        
        return true;
    }
    
    /// This method gets the value of a float variable that the state machines are using.  Since state machines 
    /// can be active for a period of time we don't always want the current value of the variable to be the
    /// value the game logic was last set to.  This functionality is governed in code by the filter 
    /// expressions in the state machine and in the editor by the "Change Limit" for the variable.  If the
    /// variable update is changed over time this will return the current value that the variable is set to, 
    /// changed per frame until the target value is reached.
    /// @param variableName name of the variable
    public float GetFloat(string variableName)
    {
        // Every failure returns 0, which the caller cannot tell from a stored zero; the log is the
        // only signal.
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call GetFloat on a Sage Controller with no library!");
            return 0.0f;
        }
        
        ISageVariable theVariable = m_oLibraryRuntime.FindVariable(variableName);
        if (theVariable == null)
        {
            Debug.LogError("[Sage] Unable to find variable on Sage Controller, \"" + variableName + "\"!");
            return 0.0f;
        }
        
        if (theVariable.VariableType != SageVariableType.Float &&
            theVariable.VariableType != SageVariableType.Input)
        {
            Debug.LogError("[Sage] Invalid variable type found on Sage Controller, \"" + variableName + "\"!");
            return 0.0f;
        }
        
        ISageFloatVariable theFloatVariable = theVariable as ISageFloatVariable;
        return theFloatVariable.Value;
    }
    
    /// This method sets a state machine running on this SageController.
    /// @param stateMachine the state machine to start running
    public bool StartStateMachine(string stateMachine)
    {
        // 0.001 s is the default transition used by the short overloads of start, stop and
        // ForceState.
        return StartStateMachine(stateMachine, 0.001f);
    }
    
    /// This method sets a state machine running on this SageController.
    /// @param stateMachine the state machine to start running
    /// @param transitionTime the amount of time to transition the animations on this a state machine
    /// from the default ("no movement" or T pose) to the state being started
    public bool StartStateMachine(string stateMachine, float transitionTime)
    {
        return StartStateMachine(stateMachine, transitionTime, string.Empty);
    }
    
    /// This method sets a state machine running on this SageController.
    /// @param stateMachine the state machine to start running
    /// @param transitionTime the amount of time to transition the animations on this a state machine
    /// from the default ("no movement" or T pose) to the state being started
    /// @param initialState the state that this state machine should transition to upon being started
    public bool StartStateMachine(string stateMachine, float transitionTime, string initialState)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call StartStateMachine on a Sage Controller with no library!");
            return false;
        }
        
        // The graph is looked up among all graphs of the library. Stopping and changing state only
        // see m_oActiveStateMachines.
        ISageStateGraph theStateMachine = m_oLibraryRuntime.FindStateGraph(stateMachine);
        if (theStateMachine == null)
        {
            Debug.LogError("[Sage] Unable to find state machine on Sage Controller, \"" + stateMachine + "\"!");
            return false;
        }
        
        theStateMachine.Start(transitionTime);
        
        // The graph is added without a duplicate check, so starting a listed graph again gives it
        // a second entry. StopStateMachine removes one entry per call.
        m_oActiveStateMachines.Add(theStateMachine);
        
        // A null or empty initialState falls back to the graph's own InitialState.
        if (initialState != null && initialState.Length > 0)
        {
            theStateMachine.ForceState(initialState);
        }
        else
        {
            theStateMachine.ForceState(theStateMachine.InitialState);
        }
        
        return true;
    }
    
    /// This method stops a state machine that is running on this SageController.
    /// @param stateMachine the state machine to stop running
    public bool StopStateMachine(string stateMachine)
    {
        return StopStateMachine(stateMachine, 0.001f);
    }
    
    /// This method stops a state machine that is running on this SageController.
    /// @param stateMachine the state machine to stop running
    /// @param transitionTime the amount of time to transition the animations on this a state machine
    /// from the state it is in to the default (T pose)
    public bool StopStateMachine(string stateMachine, float transitionTime)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call StopStateMachine on a Sage Controller with no library!");
            return false;
        }
        
        // Only this controller's active list is searched, so a graph the library activated since
        // the last Update is not found yet.
        ISageStateGraph theStateMachine = FindActiveStateMachine(stateMachine);
        if (theStateMachine == null)
        {
            Debug.LogError("[Sage] Unable to find active state machine on Sage Controller, \"" + stateMachine + "\"!");
            return false;
        }
        
        theStateMachine.Stop(transitionTime);
        
        // The graph is removed from the list at once, even while it blends out. If IsActive()
        // still reports true during that blend, the next Update lists it again.
        m_oActiveStateMachines.Remove(theStateMachine);
        
        return true;
    }
    
    /// This method stops all running state machines that are running on this SageController.
    /// animations on this object from the state it is in to the default (T pose)
    public bool StopAllStateMachines()
    {
        return StopAllStateMachines(0.001f);
    }
    
    /// This method stops all running state machines that are running on this SageController.
    /// @param transitionTime the amount of time to transition the animations on this object
    /// animations on this object from the state it is in to the default (T pose)
    public bool StopAllStateMachines(float transitionTime) 
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call StopAllStateMachines on a Sage Controller with no library!");
            return false;
        }
        
        bool successValue = true;
        // The loop runs backwards because each successful StopStateMachine removes an entry from
        // the list. A failure does not end the loop, and an empty list returns true.
        for (int i = m_oActiveStateMachines.Count - 1; i >= 0; i--)
        {
            if (StopStateMachine(m_oActiveStateMachines[i].Name, transitionTime) == false)
            {
                successValue = false;
            }
        }
        
        return successValue;
    }
    
    /// This method returns true if the library is suspended.
    public bool IsSuspended()
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call IsSuspended on a Sage Controller with no library!");
            return false;
        }
        
        return m_oLibraryRuntime.IsSuspended;
    }
    
    /// This method suspends all actively running Sage state machines and any Sage animations that have been
    /// applied to the GameObject this SageController object is attached to.  This does not affect animations
    /// that were sourced in from outside the Sage system and are played back vanilla via unity's animation 
    /// system.  This method is returns true if the animations are successfully suspended and false if an 
    /// error occurs.
    /// @param outTime the amount of time to blend to the suspended pose from the current animation state
    public bool Suspend(float outTime)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call Suspend on a Sage Controller with no library!");
            return false;
        }
        
        // Returns false both without a library and when already suspended; the second case logs
        // nothing.
        if (IsSuspended() == false)
        {
            m_oLibraryRuntime.Suspend(outTime);
            return true;
        }
        
        return false;
    }
    
    /// This method suspends all actively running Sage state machines and any Sage animations that have been
    /// applied to the GameObject this SageController object is attached to and plays a specified animation on
    /// the object at the specified playback speed.   This does not affect animations  that were sourced in 
    /// from outside the Sage system and are played back vanilla via unity's animation system.  This method 
    /// is returns true if the animations are successfully played and false if an error occurs.
    /// @param animation the animation that should be played
    /// @param speed the speed at which the animation should be played at
    /// @param outTime the amount of time to blend to this animation from the current animation state
    /// @param inTime the amount of time to blend from this animation to the one that gets played next
    public bool SuspendAndPlayAnimation(string animation, float speed, float outTime, float inTime)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call SuspendAndPlayAnimation on a Sage Controller with no library!");
            return false;
        }
        
        // This is refused while already suspended. Otherwise the result comes from the library.
        if (IsSuspended() == false)
        {
            return m_oLibraryRuntime.SuspendAndPlayAnimation(animation, speed, outTime, inTime);
        }
        
        return false;
    }
    
    /// This method suspends all actively running Sage state machines and any Sage animations that have been
    /// applied to the GameObject this SageController object is attached to and plays a specified animation on
    /// the object at the specified playback speed.   This does not affect animations  that were sourced in 
    /// from outside the Sage system and are played back vanilla via unity's animation system.  This method 
    /// is returns true if the animations are successfully played and false if an error occurs.
    /// @param animations a list of animations that should be played, if there is more than one animation in
    /// the list a level of motion capture animation blending will be used to generate the final motion
    /// @param speed the speed at which the animation should be played at
    /// @param outTime the amount of time to blend to this animation from the current animation state
    /// @param inTime the amount of time to blend from this animation to the one that gets played next
    public bool SuspendAndPlayAnimations(List<string> animations, float speed, float outTime, float crossBlendTime, float inTime)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call SuspendAndPlayAnimation on a Sage Controller with no library!");
            return false;
        }
        
        // This is refused while already suspended. Otherwise the result comes from the library.
        if (IsSuspended() == false)
        {
            return m_oLibraryRuntime.SuspendAndPlayAnimations(animations, speed, outTime, crossBlendTime, inTime);
        }
        
        return false;
    }
    
    /// This method resumes the running of Sage state machines and animations that were stopped previously by a call
    /// to suspend.  This method is returns true if the animations are successfully resumed and false if an 
    /// error occurs.
    /// @param inTime the amount of time to blend from the suspended pose to the state we are resuming in
    public bool Resume(float inTime)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call Resume on a Sage Controller with no library!");
            return false;
        }
        
        // Returns false when not suspended, with no log.
        if (IsSuspended() == true)
        {
            m_oLibraryRuntime.Resume(inTime);
            return true;
        }
        
        return false;
    }
    
    /// This method will return true if the state machine specified is currently active.
    /// @param stateMachine the name of the state machine to check for running status
    public bool IsStateMachineActive(string stateMachine)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call IsStateMachineActive on a Sage Controller with no library!");
            return false;
        }
        
        // The answer comes from the cached list, matched case-insensitively, not from the graph's
        // IsActive(). A miss is not logged.
        ISageStateGraph theStateMachine = FindActiveStateMachine(stateMachine);
        if (theStateMachine == null)
        {
            return false;
        }
        
        return true;
    }
    
    /// This method will return the name of the current state the state machine specified is executing.  If there is no
    /// state machine running with that name the empty string will be returned.
    /// @param stateMachine the name of the state machine to check for running status
    public string GetStateMachineCurrentState(string stateMachine)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call GetStateMachineCurrentState on a Sage Controller with no library!");
            return string.Empty;
        }
        
        // An empty string is returned on every failure.
        ISageStateGraph theStateMachine = FindActiveStateMachine(stateMachine);
        if (theStateMachine == null)
        {
            Debug.LogError("[Sage] Unable to find active state machine on Sage Controller, \"" + stateMachine + "\"!");
            return string.Empty;
        }
        
        return theStateMachine.CurrentState;
    }
    
    /// <summary>
    /// Matches Name case-insensitively with an ordinal comparison and returns the first entry, so a
    /// graph listed twice resolves to its earliest entry.
    /// </summary>
    ISageStateGraph FindActiveStateMachine(string stateMachine)
    {
        for (int i = 0; i < m_oActiveStateMachines.Count; i++)
        {
            if (m_oActiveStateMachines[i].Name.Equals(stateMachine, System.StringComparison.OrdinalIgnoreCase) == true)
            {
                return m_oActiveStateMachines[i];
            }
        }
        
        return null;
    }
    
    /// This method will move a state machine from one state to another state over the specified period of time.
    /// The state machine will only move to the specified state (newState) if it is legal to move from its current
    /// state to the specified state.  In order to unconditionally move the state machine to the specified state
    /// (and avoid checking if the move is legal) see ForceState.
    /// @param stateMachine the state machine that should be transitioned to a new state
    /// @param newState the new state the specified state machine should transition to
    public bool ForceState(string stateMachine, string newState)
    {
        // Defaults to a 0.001 s transition with no restart of the current state.
        return ForceState(stateMachine, newState, 0.001f);
    }
    
    /// This method will move a state machine from one state to another state over the specified period of time.
    /// The state machine will only move to the specified state (newState) if it is legal to move from its current
    /// state to the specified state.  In order to unconditionally move the state machine to the specified state
    /// (and avoid checking if the move is legal) see ForceState.
    /// @param stateMachine the state machine that should be transitioned to a new state
    /// @param newState the new state the specified state machine should transition to
    /// @param transitionTime the amount of time the animation should take to transition between the two states
    public bool ForceState(string stateMachine, string newState, float transitionTime)
    {
        return ForceState(stateMachine, newState, transitionTime, false);
    }
    
    /// This method will move a state machine from one state to another state over the specified period of time.
    /// The state machine will only move to the specified state (newState) if it is legal to move from its current
    /// state to the specified state.  In order to unconditionally move the state machine to the specified state
    /// (and avoid checking if the move is legal) see ForceState.
    /// Return true if the succeeds and false if it fails.
    /// @param stateMachine the state machine that should be transitioned to a new state
    /// @param newState the new state the specified state machine should transition to
    /// @param transitionTime the amount of time the animation should take to transition between the two states
    /// @param allowStateRestart if the animation should be restarted even if the new state is the same as the old
    public bool ForceState(string stateMachine, string newState, float transitionTime, bool allowStateRestart)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call ForceState on a Sage Controller with no library!");
            return false;
        }
        
        ISageStateGraph theStateMachine = FindActiveStateMachine(stateMachine);
        if (theStateMachine == null)
        {
            Debug.LogError("[Sage] Unable to find active state machine on Sage Controller, \"" + stateMachine + "\"!");
            return false;
        }
        
        return theStateMachine.ForceState(newState, transitionTime, allowStateRestart);
    }
    
    /// This method will move a state machine from one state to another state over the specified period of time.
    /// The state machine will only move to the specified state (newState) if it is legal to move from its current
    /// state to the specified state.  In order to unconditionally move the state machine to the specified state
    /// (and avoid checking if the move is legal) see ForceState.
    /// @param stateMachine the state machine that should be transitioned to a new state
    /// @param newState the new state the specified state machine should transition to
    public bool TransistionToState(string stateMachine, string newState)
    {
        // allowStateRestart defaults to false.
        return TransistionToState(stateMachine, newState, false);
    }
    
    /// This method will move a state machine from one state to another state over the specified period of time.
    /// The state machine will only move to the specified state (newState) if it is legal to move from its current
    /// state to the specified state.  In order to unconditionally move the state machine to the specified state
    /// (and avoid checking if the move is legal) see ForceState.
    /// Return true if the succeeds and false if it fails.
    /// @param stateMachine the state machine that should be transitioned to a new state
    /// @param newState the new state the specified state machine should transition to
    /// @param allowStateRestart if the animation should be restarted even if the new state is the same as the old
    public bool TransistionToState(string stateMachine, string newState, bool allowStateRestart)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call TransistionToState on a Sage Controller with no library!");
            return false;
        }
        
        ISageStateGraph theStateMachine = FindActiveStateMachine(stateMachine);
        if (theStateMachine == null)
        {
            Debug.LogError("[Sage] Unable to find active state machine on Sage Controller, \"" + stateMachine + "\"!");
            return false;
        }
        
        return theStateMachine.TransitionToState(newState, allowStateRestart);
    }
    
    /// <summary>
    /// Offers the trigger to every SageTriggerNode in every graph the library reports active, not
    /// only the listed ones. It does not stop after the first node that accepts it.
    /// </summary>
    void Trigger(string triggerName)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trigger called on a Sage Controller with no library!");
            return;
        }
        
        int hasTriggered = 0;
        if (m_oLibraryRuntime != null)
        {
            for (int i = 0; i < m_oLibraryRuntime.StateGraphs.Count; ++i)
            {
                if (m_oLibraryRuntime.StateGraphs[i].IsActive())
                {
                    for (int j = 0; j < m_oLibraryRuntime.StateGraphs[i].Nodes.Count; ++j)
                    {
                        if (m_oLibraryRuntime.StateGraphs[i].Nodes[j] is SageTriggerNode)
                        {
                            if ((m_oLibraryRuntime.StateGraphs[i].Nodes[j] as SageTriggerNode).Trigger(triggerName) == true)
                            {
                                hasTriggered++;
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// This method sets the entered delegate for a specific state of a state machine on this library instance.
    /// In order for this method to be successful you need to set the entered delegates at the beginning of the state
    /// graph before you set or change any of the state machine state.  Returns true if successful and false otherwise.
    /// @param stateMachine the name of the state machine the state belongs to
    /// @param state the name of the state in the specified state graph
    /// @param enteredDelegate the delegate function to be called when the state machine goes to the specified state
    public bool SetStateEnteredDelegate(string stateMachine, string state, SageStateEnteredDelegate enteredDelegate)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call SetStateEnteredDelegate on a Sage Controller with no library!");
            return false;
        }
        
        // Searches all graphs, not only active ones, so delegates can be set before the machine
        // starts. Only BlendGraphState and AnimListState nodes are matched, case-insensitively,
        // and the first match wins.
        SageStateGraph iter = m_oLibraryRuntime.FindStateGraph(stateMachine) as SageStateGraph;
        if (iter != null)
        {
            SageBlendGraphStateNodeSlot foundMotionBlendGraphNode = null;
            for (int i = 0; i < iter.Nodes.Count; ++i)
            {
                if ((iter.Nodes[i].NodeType == SageNodeType.BlendGraphState ||
                     iter.Nodes[i].NodeType == SageNodeType.AnimListState) == false)
                {
                    continue;
                }
                
                SageBaseStateNode stateNode = iter.Nodes[i] as SageBaseStateNode;
                if (stateNode.Name.Equals(state, System.StringComparison.OrdinalIgnoreCase) == false)
                {
                    continue;
                }
                
                // The blend graph is read from the state's first slot. A state without a blend
                // graph ends in a false return that logs nothing.
                foundMotionBlendGraphNode = stateNode.Slots[0] as SageBlendGraphStateNodeSlot;
                break;
            }
            
            if (foundMotionBlendGraphNode != null)
            {
                if (foundMotionBlendGraphNode.BlendGraph != null)
                {
                    // Assignment replaces any earlier delegate, and passing null clears it.
                    foundMotionBlendGraphNode.BlendGraph.GraphStarted = enteredDelegate;
                    return true;
                }
            }
        }
        else
        {
            Debug.LogError("[Sage] Unable to find state machine on Sage Controller, \"" + stateMachine + "\"!");
        }
        return false;
    }
    
    /// This method sets the updated delegate for a specific state of a state machine on this library instance.
    /// In order for this method to be successful you need to set the entered delegates at the beginning of the state
    /// graph before you set or change any of the state machine state.  Returns true if successful and false otherwise.
    /// @param stateMachine the name of the state machine the state belongs to
    /// @param state the name of the state in the specified state graph
    /// @param enteredDelegate the delegate function to be called when the state machine is updating the blend graph that makes up the state
    public bool SetStateUpdatedDelegate(string stateMachine, string state, SageStateUpdatedDelegate updatedDelegate)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call SetStateEnteredDelegate on a Sage Controller with no library!");
            return false;
        }
        
        // Same search as SetStateEnteredDelegate: all graphs, the two state node types, and the
        // first case-insensitive match.
        SageStateGraph iter = m_oLibraryRuntime.FindStateGraph(stateMachine) as SageStateGraph;
        if (iter != null)
        {
            SageBlendGraphStateNodeSlot foundMotionBlendGraphNode = null;
            for (int i = 0; i < iter.Nodes.Count; ++i)
            {
                if ((iter.Nodes[i].NodeType == SageNodeType.BlendGraphState ||
                     iter.Nodes[i].NodeType == SageNodeType.AnimListState) == false)
                {
                    continue;
                }
                
                SageBaseStateNode stateNode = iter.Nodes[i] as SageBaseStateNode;
                if (stateNode.Name.Equals(state, System.StringComparison.OrdinalIgnoreCase) == false)
                {
                    continue;
                }
                
                foundMotionBlendGraphNode = stateNode.Slots[0] as SageBlendGraphStateNodeSlot;
                break;
            }
            
            if (foundMotionBlendGraphNode != null)
            {
                if (foundMotionBlendGraphNode.BlendGraph != null)
                {
                    // Assignment replaces any earlier delegate, and passing null clears it.
                    foundMotionBlendGraphNode.BlendGraph.GraphUpdated = updatedDelegate;
                    return true;
                }
            }
        }
        else
        {
            Debug.LogError("[Sage] Unable to find state machine on Sage Controller, \"" + stateMachine + "\"!");
        }
        return false;
    }
    
    /// This method sets the exited delegate for a specific state of a state machine on this library instance.
    /// In order for this method to be successful you need to set the entered/exited delegates at the beginning of the state
    /// graph before you set or change any of the state machine state.  Returns true if successful and false otherwise.
    /// @param stateMachine the name of the state machine the state belongs to
    /// @param state the name of the state in the specified state graph
    /// @param exitedDelegate the delegate function to be called when the state machine goes to the specified state
    public bool SetStateExitedDelegate(string stateMachine, string state, SageStateExitedDelegate exitedDelegate)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call SetStateEnteredDelegate on a Sage Controller with no library!");
            return false;
        }
        
        // Same search as SetStateEnteredDelegate: all graphs, the two state node types, and the
        // first case-insensitive match.
        SageStateGraph iter = m_oLibraryRuntime.FindStateGraph(stateMachine) as SageStateGraph;
        if (iter != null)
        {
            SageBlendGraphStateNodeSlot foundMotionBlendGraphNode = null;
            for (int i = 0; i < iter.Nodes.Count; ++i)
            {
                if ((iter.Nodes[i].NodeType == SageNodeType.BlendGraphState ||
                     iter.Nodes[i].NodeType == SageNodeType.AnimListState) == false)
                {
                    continue;
                }
                
                SageBaseStateNode stateNode = iter.Nodes[i] as SageBaseStateNode;
                if (stateNode.Name.Equals(state, System.StringComparison.OrdinalIgnoreCase) == false)
                {
                    continue;
                }
                
                foundMotionBlendGraphNode = stateNode.Slots[0] as SageBlendGraphStateNodeSlot;
                break;
            }
            
            if (foundMotionBlendGraphNode != null)
            {
                if (foundMotionBlendGraphNode.BlendGraph != null)
                {
                    // Assignment replaces any earlier delegate, and passing null clears it.
                    foundMotionBlendGraphNode.BlendGraph.GraphStopped = exitedDelegate;
                    return true;
                }
            }
        }
        else
        {
            Debug.LogError("[Sage] Unable to find state machine on Sage Controller, \"" + stateMachine + "\"!");
        }
        return false;
    }

    /// This method sets the application movement delegate for animations this library instance.
    /// The function will be called to apply the final movement that happens as a result of the animations that are
    /// playing.  If there is not a movement modification delegate set and the animation has actual root motion, the
    /// animations will play with the root motion.  If there is a modification delegate set, it will be called with
    /// the root motion information that would normally be applied if no modification delegate was set.  It is the
    /// responsibility of the caller of this method to modify the movement appropriatly with respect to gameplay
    /// constraints and apply that motion to the character.
    /// @param applyMovementDelegate the delegate function to be called when Sage is applying movement to a character
    public bool SetApplyMovementDelegate(SageApplyMovementDelegate applyMovementDelegate)
    {
        if (m_oLibraryRuntime == null)
        {
            Debug.LogError("[Sage] Trying to call SetApplyMovementDelegate on a Sage Controller with no library!");
            return false;
        }
        
        // This replaces any earlier delegate. Passing null returns to playing the animations with
        // their own root motion.
        m_oLibraryRuntime.ApplyMovementDelegate = applyMovementDelegate;
        
        return true;
    }
    
    Vector2 m_vecRuntimeInfoScrollPosition = Vector2.zero;
    
    public void OnGUI()
    {
        if (displayRuntimeInfo == true && m_oLibraryRuntime != null)
        {
            int edgeInset = 10;
            
            // The maximum size, may be smaller than this
            int mainWidth = 400;
            int mainHeight = 400;
            
            // Make sure it's not bigger than a single player's area
            mainWidth = Math.Min(mainWidth, Screen.width / 2 - edgeInset);
            mainHeight = Math.Min(mainHeight, Screen.height / 2 - edgeInset);
            
            // The box is anchored to the bottom-right corner with a 10 px inset; at 1280×720 it
            // sits at (870, 360).
            GUI.BeginGroup(new Rect(Screen.width - mainWidth - edgeInset, Screen.height - mainHeight - edgeInset, mainWidth, mainHeight), GUI.skin.window);
            m_vecRuntimeInfoScrollPosition = GUILayout.BeginScrollView(m_vecRuntimeInfoScrollPosition, GUILayout.Width(mainWidth), GUILayout.Height(mainHeight));
            
            GUIStyle headerLableStyle = new GUIStyle(GUI.skin.label);
            headerLableStyle.alignment = TextAnchor.MiddleCenter;
            
            GUIStyle runtimeLableStyle = new GUIStyle(GUI.skin.label);
            runtimeLableStyle.padding = new RectOffset(1, 1, 1, 1);
            
            GUILayout.Label("SAGE RUNTIME INFO", headerLableStyle);
            GUILayout.Label("" + gameObject.name + " (" + libraryAsset.name + ")", headerLableStyle);
            
            GUILayout.Space(10);
            GUILayout.Label("VARIABLES", headerLableStyle);
            
            for (int i = 0; i < m_oLibraryRuntime.Variables.Count; ++i)
            {
                // Only float variables are shown, to two decimals.
                if (m_oLibraryRuntime.Variables[i] is SageFloatVariable)
                {
                    float theValue = (m_oLibraryRuntime.Variables[i] as SageFloatVariable).Value;
                    GUILayout.BeginHorizontal(GUILayout.MinHeight(1));
                    GUILayout.Space(5);
                    GUILayout.Label(m_oLibraryRuntime.Variables[i].Name, runtimeLableStyle);
                    GUILayout.FlexibleSpace();
                    GUILayout.Label(theValue.ToString("F2"), runtimeLableStyle);
                    GUILayout.Space(10);
                    GUILayout.EndHorizontal();
                }
            }
            
            GUILayout.Space(10);
            GUILayout.Label("GRAPHS", headerLableStyle);
            
            for (int i = 0; i < m_oLibraryRuntime.StateGraphs.Count; ++i)
            {
                ISageStateGraph theActiveStateGraph = m_oLibraryRuntime.StateGraphs[i];
                // Nested graphs are drawn under their parents by DisplayActiveStateGraph, so only
                // root graphs start a branch here.
                if (theActiveStateGraph.ParentStateGraph == null)
                {
                    DisplayActiveStateGraph(theActiveStateGraph, 0);
                }
            }
            
            GUILayout.EndScrollView();
            GUI.EndGroup();
        }
    }
    
    /// <summary>
    /// Draws one row for the graph, greyed when inactive, then its children one level deeper. The
    /// children come in three passes: the clip of each anim-list state, then blend-graph states,
    /// then nested state machines.
    /// </summary>
    void DisplayActiveStateGraph(ISageStateGraph activeStateGraph, int numParents)
    {
        GUIStyle runtimeLableStyle = new GUIStyle(GUI.skin.label);
        runtimeLableStyle.padding = new RectOffset(1, 1, 1, 1);
        
        string orderPrefix = string.Empty;
        // Four spaces per nesting level, so depth 2 gives eight.
        for (int i = 0; i < numParents; ++i)
        {
            orderPrefix += "    ";
        }
        
        GUILayout.BeginHorizontal(GUILayout.MinHeight(1));
        
        Color origColor = GUI.color;
        GUI.color = activeStateGraph.IsActive() ? GUI.color : new Color(0.66f, 0.66f, 0.66f);
        GUILayout.Space(5);
        // "[pSM]" marks a parallel graph, and "[SM]" any other graph.
        GUILayout.Label(orderPrefix + (activeStateGraph.Parallel ? "[pSM] " : "[SM] ") + activeStateGraph.Name, runtimeLableStyle);
        GUILayout.FlexibleSpace();
        GUILayout.Label(activeStateGraph.CurrentState + " (" + activeStateGraph.InputWeight.ToString("F2") + ")", runtimeLableStyle);
        GUILayout.Space(10);
        // GUI.color is shared GUI state, so it is restored before the next row to keep the grey
        // from carrying over.
        GUI.color = origColor;
        GUILayout.EndHorizontal();
        
        for (int i = 0; i < activeStateGraph.Nodes.Count; ++i)
        {
            if (activeStateGraph.Nodes[i] is SageAnimListStateNode)
            {
                SageAnimListStateNodeSlot theMotionBlendGraphNode = activeStateGraph.Nodes[i].Slots[0] as SageAnimListStateNodeSlot;
                // Only the clip in the first node of the anim-list's blend graph is shown.
                if (theMotionBlendGraphNode.BlendGraph != null &&
                    (theMotionBlendGraphNode.BlendGraph.Nodes[0].Slots[0] as SageAnimationClipNodeSlot).AnimState != null)
                {
                    AnimationState animSlot = (theMotionBlendGraphNode.BlendGraph.Nodes[0].Slots[0] as SageAnimationClipNodeSlot).AnimState;
                    DisplayActiveAnimation(animSlot, numParents + 1);
                }
            }
        }
        
        for (int i = 0; i < activeStateGraph.Nodes.Count; ++i)
        {
            // Anim-list nodes already appeared in the first pass, so they are excluded here.
            if (activeStateGraph.Nodes[i] is SageBlendGraphStateNode &&
                (activeStateGraph.Nodes[i] is SageAnimListStateNode == false))
            {
                SageBlendGraphStateNodeSlot theMotionBlendGraphNode = activeStateGraph.Nodes[i].Slots[0] as SageBlendGraphStateNodeSlot;
                if (theMotionBlendGraphNode.BlendGraph != null)
                {
                    ISageBlendGraph blendGraph = theMotionBlendGraphNode.BlendGraph;
                    DisplayActiveBlendGraph(blendGraph, numParents + 1);
                }
            }
        }
        
        for (int i = 0; i < activeStateGraph.Nodes.Count; ++i)
        {
            if (activeStateGraph.Nodes[i] is SageStateMachineStateNode)
            {
                SageStateMachineStateNodeSlot theMotionBlendGraphNode = activeStateGraph.Nodes[i].Slots[0] as SageStateMachineStateNodeSlot;
                if (theMotionBlendGraphNode.StateGraph != null)
                {
                    ISageStateGraph state = theMotionBlendGraphNode.StateGraph;
                    DisplayActiveStateGraph(state, numParents + 1);
                }
            }
        }
    }
    
    /// <summary>
    /// Same layout as DisplayActiveStateGraph for a blend graph: its clips, then nested blend-graph
    /// states, then nested state machines, each one level deeper.
    /// </summary>
    void DisplayActiveBlendGraph(ISageBlendGraph activeBlendGraph, int numParents)
    {
        GUIStyle runtimeLableStyle = new GUIStyle(GUI.skin.label);
        runtimeLableStyle.padding = new RectOffset(1, 1, 1, 1);
        
        string orderPrefix = string.Empty;
        for (int i = 0; i < numParents; ++i)
        {
            orderPrefix += "    ";
        }
        
        GUILayout.BeginHorizontal(GUILayout.MinHeight(1));
        
        Color origColor = GUI.color;
        GUI.color = activeBlendGraph.IsActive() ? GUI.color : new Color(0.66f, 0.66f, 0.66f);
        GUILayout.Space(5);
        GUILayout.Label(orderPrefix + "[BG] " + activeBlendGraph.Name, runtimeLableStyle);
        GUILayout.FlexibleSpace();
        GUILayout.Label(activeBlendGraph.InputWeight.ToString("F2"), runtimeLableStyle);
        GUILayout.Space(10);
        GUI.color = origColor;
        GUILayout.EndHorizontal();
        
        for (int i = 0; i < activeBlendGraph.Nodes.Count; ++i)
        {
            if (activeBlendGraph.Nodes[i] is SageAnimationClipNode)
            {
                SageAnimationClipNodeSlot theMotionBlendGraphNode = activeBlendGraph.Nodes[i].Slots[0] as SageAnimationClipNodeSlot;
                if (theMotionBlendGraphNode.AnimState != null)
                {
                    DisplayActiveAnimation(theMotionBlendGraphNode.AnimState, numParents + 1);
                }
            }
        }
        
        for (int i = 0; i < activeBlendGraph.Nodes.Count; ++i)
        {
            if (activeBlendGraph.Nodes[i] is SageBlendGraphStateNode &&
                (activeBlendGraph.Nodes[i] is SageAnimListStateNode == false))
            {
                SageBlendGraphStateNodeSlot theMotionBlendGraphNode = activeBlendGraph.Nodes[i].Slots[0] as SageBlendGraphStateNodeSlot;
                if (theMotionBlendGraphNode.BlendGraph != null)
                {
                    ISageBlendGraph blendGraph = theMotionBlendGraphNode.BlendGraph;
                    DisplayActiveBlendGraph(blendGraph, numParents + 1);
                }
            }
        }
        
        for (int i = 0; i < activeBlendGraph.Nodes.Count; ++i)
        {
            if (activeBlendGraph.Nodes[i] is SageStateMachineStateNode)
            {
                SageStateMachineStateNodeSlot theMotionBlendGraphNode = activeBlendGraph.Nodes[i].Slots[0] as SageStateMachineStateNodeSlot;
                if (theMotionBlendGraphNode.StateGraph != null)
                {
                    ISageStateGraph state = theMotionBlendGraphNode.StateGraph;
                    DisplayActiveStateGraph(state, numParents + 1);
                }
            }
        }
    }
    
    void DisplayActiveAnimation(AnimationState animState, int numParents)
    {
        GUIStyle runtimeLableStyle = new GUIStyle(GUI.skin.label);
        runtimeLableStyle.padding = new RectOffset(1, 1, 1, 1);
        
        string orderPrefix = string.Empty;
        for (int i = 0; i < numParents; ++i)
        {
            orderPrefix += "    ";
        }
        
        GUILayout.BeginHorizontal(GUILayout.MinHeight(1));
        
        Color origColor = GUI.color;
        // Animations with zero weight are greyed.
        GUI.color = animState.weight > 0.0f ? GUI.color : new Color(0.66f, 0.66f, 0.66f);
        GUILayout.Space(5);
        GUILayout.Label(orderPrefix + "[Anim] " + animState.name, runtimeLableStyle);
        GUILayout.FlexibleSpace();
        GUILayout.Label(animState.weight.ToString("F2"), runtimeLableStyle);
        GUILayout.Space(10);
        GUI.color = origColor;
        GUILayout.EndHorizontal();
    }
}
