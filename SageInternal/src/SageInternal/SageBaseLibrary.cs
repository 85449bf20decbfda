/*
 * Top-level owner of variables, blend graphs and state graphs. Each is added without duplicates
 * and pointed back at this library. PostInit and Update visit variables first, then the graphs.
 * Update then passes on any movement and rotation gathered during the frame and zeroes the
 * accumulators. A global weight, which top graphs read through FinalWeight, eases toward a target:
 * suspension fades it out while plain AnimationStates play from a queue, and Resume fades it back
 * in. Used animation states are tracked in two parallel lists that pair each state with the clip
 * slot that registered it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// The runtime library: variables, blend graphs and state graphs driving one Animation. It
    /// updates them every frame, hands the movement the clips gathered to the movement delegate,
    /// and can suspend its graphs to play plain animations in between.
    /// </summary>
    public class SageBaseLibrary : ISageLibrary
    {
        private string m_szGuid = System.Guid.NewGuid().ToString();
        private SageConfigDictionary m_oConfig = new SageConfigDictionary();
        private ISageEditorLibrary m_oEditor;
        private Animation m_oAnimTarget;
        private GameObject m_oMovementTarget;
        /// <summary>
        /// Gathered during a frame and cleared by Update once applied.
        /// </summary>
        private Vector3 m_oMovementAccumulator = Vector3.zero;
        private Vector3 m_oRotationAccumulator = Vector3.zero;
        private SageApplyMovementDelegate m_dApplyMovementDelegate;
        /// <summary>
        /// Scales graph time only. Variables and the global weight fade run on unscaled time.
        /// </summary>
        private float m_fGlobalSpeed = 1.0f;
        private float m_fGlobalWeight = 1.0f;
        private float m_fGlobalWeightTarget = 1.0f;
        /// <summary>
        /// Units per second at which Update moves the global weight toward its target.
        /// </summary>
        private float m_fGlobalWeightRate;
        private List<ISageBlendGraph> m_oBlendGraphs = new List<ISageBlendGraph>();
        private List<ISageStateGraph> m_oStateGraphs = new List<ISageStateGraph>();
        private List<ISageVariable> m_oVariables = new List<ISageVariable>();
        /// <summary>
        /// Parallel to m_oUsedAnimSlots, so entry i of each belongs together. A state may appear
        /// several times, once per registering slot.
        /// </summary>
        private List<AnimationState> m_oUsedAnimStates = new List<AnimationState>();
        private List<SageAnimationClipNodeSlot> m_oUsedAnimSlots = new List<SageAnimationClipNodeSlot>();

        private bool m_bSuspended;
        /// <summary>
        /// Names still to play in the current suspend sequence, in order. Each is removed as it
        /// starts.
        /// </summary>
        private List<string> m_oSuspendAnimations = new List<string>();
        private AnimationState m_oSuspendState;
        private float m_fSuspendSpeed;
        private float m_fCrossBlendTime;
        private float m_fResumeTime;

        public SageBaseLibrary()
        {
        }

        public ISageEditorLibrary Editor
        {
            get { return m_oEditor; }
            set { m_oEditor = value; }
        }

        public string Guid
        {
            get { return m_szGuid; }
        }

        public SageConfigDictionary Config
        {
            get { return m_oConfig; }
        }

        public Animation AnimTarget
        {
            get { return m_oAnimTarget; }
            set { m_oAnimTarget = value; }
        }

        public GameObject MovementTarget
        {
            get { return m_oMovementTarget; }
            set { m_oMovementTarget = value; }
        }

        public Vector3 MovementAccumulator
        {
            get { return m_oMovementAccumulator; }
            set { m_oMovementAccumulator = value; }
        }

        public Vector3 RotationAccumulator
        {
            get { return m_oRotationAccumulator; }
            set { m_oRotationAccumulator = value; }
        }

        public SageApplyMovementDelegate ApplyMovementDelegate
        {
            get { return m_dApplyMovementDelegate; }
            set { m_dApplyMovementDelegate = value; }
        }

        public float GlobalSpeed
        {
            get { return m_fGlobalSpeed; }
            set { m_fGlobalSpeed = value; }
        }

        public float GlobalWeight
        {
            get { return m_fGlobalWeight; }
        }

        public List<ISageBlendGraph> BlendGraphs
        {
            get { return m_oBlendGraphs; }
        }

        public List<ISageStateGraph> StateGraphs
        {
            get { return m_oStateGraphs; }
        }

        public List<ISageVariable> Variables
        {
            get { return m_oVariables; }
        }

        public ReadOnlyCollection<AnimationState> UsedAnimations
        {
            get
            {
                // Builds a fresh copy without duplicates on each read, in first-registration
                // order.
                List<AnimationState> oStates = new List<AnimationState>();

                for (int i = 0; i < m_oUsedAnimStates.Count; ++i)
                {
                    if (!oStates.Contains(m_oUsedAnimStates[i]))
                    {
                        oStates.Add(m_oUsedAnimStates[i]);
                    }
                }

                return oStates.AsReadOnly();
            }
        }

        public bool IsAnimationUsedInLibrary(AnimationState animState)
        {
            return m_oUsedAnimStates.Contains(animState);
        }

        public bool IsAnimationSetToMove(AnimationState animState)
        {
            for (int i = 0; i < m_oUsedAnimStates.Count; ++i)
            {
                // True if any slot registered for this state applies movement.
                if (m_oUsedAnimStates[i] == animState && m_oUsedAnimSlots[i].ApplyMovement)
                {
                    return true;
                }
            }

            return false;
        }

        public void AddUsedAnimation(AnimationState animState, SageAnimationClipNodeSlot slot)
        {
            // Both lists grow together to keep indices paired. Duplicate pairs are allowed.
            m_oUsedAnimStates.Add(animState);
            m_oUsedAnimSlots.Add(slot);
        }

        public void RemoveUsedAnimation(AnimationState animState, SageAnimationClipNodeSlot slot)
        {
            for (int i = 0; i < m_oUsedAnimStates.Count; ++i)
            {
                // Removes only the first pair that matches both state and slot, at the same index
                // in both lists.
                if (m_oUsedAnimStates[i] == animState && m_oUsedAnimSlots[i] == slot)
                {
                    m_oUsedAnimStates.RemoveAt(i);
                    m_oUsedAnimSlots.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// True when a clip of the blend graph of the named state, or of a graph nested in it,
        /// plays animState.
        /// </summary>
        public bool IsAnimUsedByState(string state, AnimationState animState)
        {
            for (int i = 0; i < m_oStateGraphs.Count; ++i)
            {
                for (int j = 0; j < m_oStateGraphs[i].Nodes.Count; ++j)
                {
                    SageBaseStateNode oNode = m_oStateGraphs[i].Nodes[j] as SageBaseStateNode;

                    // Only nodes whose first slot is a blend-graph state slot are considered, and
                    // the name is matched ignoring case. Every state graph is searched, so a state
                    // name used in several graphs is checked in each.
                    if (oNode == null || oNode.Slots.Count == 0 || !(oNode.Slots[0] is SageBlendGraphStateNodeSlot) ||
                        !oNode.Name.Equals(state, System.StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    ISageBlendGraph oBlendGraph = (oNode.Slots[0] as SageBlendGraphStateNodeSlot).BlendGraph;

                    if (oBlendGraph == null)
                    {
                        continue;
                    }

                    // The state's own blend graph, followed by every graph below it, depth first.
                    List<ISageGraph> oGraphs = new List<ISageGraph>();
                    oGraphs.Add(oBlendGraph);
                    oBlendGraph.PopulateChildGraphList(oGraphs);

                    for (int g = 0; g < oGraphs.Count; ++g)
                    {
                        for (int n = 0; n < oGraphs[g].Nodes.Count; ++n)
                        {
                            for (int s = 0; s < oGraphs[g].Nodes[n].Slots.Count; ++s)
                            {
                                SageAnimationClipNodeSlot oClip = oGraphs[g].Nodes[n].Slots[s] as SageAnimationClipNodeSlot;

                                // The null check keeps clips with no state from matching a null
                                // animState.
                                if (oClip != null && oClip.AnimState != null && oClip.AnimState == animState)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        public void AddBlendGraph(ISageBlendGraph graph)
        {
            // A graph that is already present is neither re-added nor re-pointed at this library.
            if (!m_oBlendGraphs.Contains(graph))
            {
                m_oBlendGraphs.Add(graph);
                graph.Library = this;
            }
        }

        public void RemoveBlendGraph(ISageBlendGraph graph)
        {
            m_oBlendGraphs.Remove(graph);
        }

        public ISageBlendGraph FindBlendGraphByGuid(string guid)
        {
            for (int i = 0; i < m_oBlendGraphs.Count; ++i)
            {
                if (m_oBlendGraphs[i].Guid == guid)
                {
                    return m_oBlendGraphs[i];
                }
            }

            return null;
        }

        public void AddStateGraph(ISageStateGraph graph)
        {
            if (!m_oStateGraphs.Contains(graph))
            {
                m_oStateGraphs.Add(graph);
                graph.Library = this;
            }
        }

        public void RemoveStateGraph(ISageStateGraph graph)
        {
            m_oStateGraphs.Remove(graph);
        }

        public ISageStateGraph FindStateGraphByGuid(string guid)
        {
            for (int i = 0; i < m_oStateGraphs.Count; ++i)
            {
                if (m_oStateGraphs[i].Guid == guid)
                {
                    return m_oStateGraphs[i];
                }
            }

            return null;
        }

        public ISageStateGraph FindStateGraph(string name)
        {
            for (int i = 0; i < m_oStateGraphs.Count; ++i)
            {
                // Name match ignores case, and the first of any duplicate names wins.
                if (m_oStateGraphs[i].Name.Equals(name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return m_oStateGraphs[i];
                }
            }

            return null;
        }

        public void AddVariable(ISageVariable variable)
        {
            if (!m_oVariables.Contains(variable))
            {
                m_oVariables.Add(variable);
                variable.Parent = this;
            }
        }

        public void RemoveVariable(ISageVariable variable)
        {
            m_oVariables.Remove(variable);
        }

        public ISageVariable FindVariableByGuid(string guid)
        {
            for (int i = 0; i < m_oVariables.Count; ++i)
            {
                if (m_oVariables[i].Guid == guid)
                {
                    return m_oVariables[i];
                }
            }

            return null;
        }

        public ISageVariable FindVariable(string name)
        {
            for (int i = 0; i < m_oVariables.Count; ++i)
            {
                // Name match ignores case, and the first of any duplicate names wins.
                if (m_oVariables[i].Name.Equals(name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return m_oVariables[i];
                }
            }

            return null;
        }

        public void Init()
        {
        }

        /// <summary>
        /// Runs once the targets are set: variables first, so graphs read their starting values.
        /// </summary>
        public void PostInit()
        {
            for (int i = 0; i < m_oVariables.Count; ++i)
            {
                m_oVariables[i].PostInit();
            }

            for (int i = 0; i < m_oBlendGraphs.Count; ++i)
            {
                m_oBlendGraphs[i].PostInit();
            }

            for (int i = 0; i < m_oStateGraphs.Count; ++i)
            {
                m_oStateGraphs[i].PostInit();
            }
        }

        /// <summary>
        /// Variables run on real time; graphs on time scaled by the global speed.
        /// </summary>
        public void Update(float deltaTime)
        {
            // GlobalSpeed 0.5 with a 0.02 s frame gives graphs 0.01 s.
            float fGraphDeltaTime = deltaTime * m_fGlobalSpeed;

            // The fade uses unscaled time, so a 0.5 s fade takes 0.5 s at any global speed. Rate 2
            // with deltaTime 0.1 moves the weight 0.2, clamped at the target.
            if (m_fGlobalWeight < m_fGlobalWeightTarget)
            {
                m_fGlobalWeight = Mathf.Min(m_fGlobalWeight + m_fGlobalWeightRate * deltaTime, m_fGlobalWeightTarget);
            }
            else if (m_fGlobalWeight > m_fGlobalWeightTarget)
            {
                m_fGlobalWeight = Mathf.Max(m_fGlobalWeight - m_fGlobalWeightRate * deltaTime, m_fGlobalWeightTarget);
            }

            for (int i = 0; i < m_oVariables.Count; ++i)
            {
                m_oVariables[i].Update(deltaTime);
            }

            // State graphs update before blend graphs each frame.
            for (int i = 0; i < m_oStateGraphs.Count; ++i)
            {
                m_oStateGraphs[i].Update(fGraphDeltaTime);
            }

            for (int i = 0; i < m_oBlendGraphs.Count; ++i)
            {
                m_oBlendGraphs[i].Update(fGraphDeltaTime);
            }

            // The suspend queue advances after the graphs have updated.
            UpdateSuspendAnimation();

            // When both totals are zero, nothing is applied or cleared.
            if (m_oMovementAccumulator != Vector3.zero || m_oRotationAccumulator != Vector3.zero)
            {
                // A delegate replaces the default transform move. With neither a delegate nor a
                // target, the totals are still cleared.
                if (m_dApplyMovementDelegate != null)
                {
                    m_dApplyMovementDelegate(m_oMovementAccumulator, m_oRotationAccumulator, m_oMovementTarget);
                }
                else if (m_oMovementTarget != null)
                {
                    // Transform.Translate and Rotate default to local space, so movement follows
                    // the target's own facing.
                    m_oMovementTarget.transform.Translate(m_oMovementAccumulator.x, m_oMovementAccumulator.y, m_oMovementAccumulator.z);
                    m_oMovementTarget.transform.Rotate(m_oRotationAccumulator);
                }

                m_oMovementAccumulator = Vector3.zero;
                m_oRotationAccumulator = Vector3.zero;
            }
        }

        //--------------------------------------------------------------------------
        // Suspension

        public bool IsSuspended
        {
            get { return m_bSuspended; }
        }

        public string SuspendAnimation
        {
            // Empty when no suspend clip is playing.
            get { return (m_oSuspendState != null) ? m_oSuspendState.name : string.Empty; }
        }

        /// <summary>
        /// The graphs keep running but their weight fades to nothing over outTime.
        /// </summary>
        public void Suspend(float outTime)
        {
            // Sets only the flag and the fade. A plain Suspend queues nothing, so
            // UpdateSuspendAnimation stays idle and the library remains suspended until Resume is
            // called.
            m_bSuspended = true;
            FadeGlobalWeight(0.0f, outTime);
        }

        public void Resume(float inTime)
        {
            // Stops the current suspend clip and drops the rest of the queue before fading back
            // in.
            StopSuspendAnimation();
            m_oSuspendAnimations.Clear();

            m_bSuspended = false;
            FadeGlobalWeight(1.0f, inTime);
        }

        private void FadeGlobalWeight(float target, float time)
        {
            m_fGlobalWeightTarget = target;

            // A time of 0 or less snaps straight to the target. Otherwise the rate covers the full
            // 0 to 1 range in that time: 0.25 s gives 4 per second, so a partial fade finishes
            // sooner.
            if (time <= 0.0f)
            {
                m_fGlobalWeight = target;
            }
            else
            {
                m_fGlobalWeightRate = 1.0f / time;
            }
        }

        public bool SuspendAndPlayAnimation(string animation, float speed, float outTime, float inTime)
        {
            List<string> oAnimations = new List<string>();
            oAnimations.Add(animation);

            // A single clip gets no cross blend, so it runs to its full length before the library
            // resumes.
            return SuspendAndPlayAnimations(oAnimations, speed, outTime, 0.0f, inTime);
        }

        /// <summary>
        /// Plays the animations one after another, each next one starting crossBlendTime before
        /// the end of the one before; after the last the library resumes over inTime.
        /// </summary>
        public bool SuspendAndPlayAnimations(List<string> animations, float speed, float outTime, float crossBlendTime, float inTime)
        {
            // Returns false with no side effects when there is no Animation or no names.
            if (m_oAnimTarget == null || animations == null || animations.Count == 0)
            {
                return false;
            }

            Suspend(outTime);

            // Copied, so later changes to the caller's list leave the queue alone.
            m_oSuspendAnimations = new List<string>(animations);
            m_fSuspendSpeed = speed;
            m_fCrossBlendTime = crossBlendTime;
            m_fResumeTime = inTime;

            PlayNextSuspendAnimation();
            return true;
        }

        private void PlayNextSuspendAnimation()
        {
            // Callers make sure the queue is not empty. The name is dequeued before the clip
            // check, so a missing clip is logged and leaves no state set. If names remain, the
            // next Update moves on to the following one.
            StopSuspendAnimation();

            string szAnimation = m_oSuspendAnimations[0];
            m_oSuspendAnimations.RemoveAt(0);

            if (m_oAnimTarget.GetClip(szAnimation) == null)
            {
                Debug.LogError("[Sage] Trying to play an anim clip that doesn't exist, \"" + szAnimation + "\"!");
                return;
            }

            // Drives the AnimationState directly at full weight from time 0, at the suspend speed
            // rather than the global speed.
            m_oSuspendState = m_oAnimTarget[szAnimation];
            m_oSuspendState.enabled = true;
            m_oSuspendState.weight = 1.0f;
            m_oSuspendState.speed = m_fSuspendSpeed;
            m_oSuspendState.time = 0.0f;
        }

        private void StopSuspendAnimation()
        {
            if (m_oSuspendState != null)
            {
                // Disabled and given zero weight so it no longer contributes to the pose.
                m_oSuspendState.enabled = false;
                m_oSuspendState.weight = 0.0f;
                m_oSuspendState = null;
            }
        }

        private void UpdateSuspendAnimation()
        {
            // Idle unless suspended with a clip playing or names queued.
            if (!m_bSuspended || (m_oSuspendState == null && m_oSuspendAnimations.Count == 0))
            {
                return;
            }

            // The next clip starts crossBlendTime before the current one ends: a 2 s clip with
            // crossBlendTime 0.25 hands over once its time reaches 1.75. The old state is switched
            // off as the next starts, so the handover is a cut. After the last clip, the library
            // resumes over the saved resume time.
            if (m_oSuspendState == null || m_oSuspendState.time >= m_oSuspendState.length - m_fCrossBlendTime)
            {
                if (m_oSuspendAnimations.Count > 0)
                {
                    PlayNextSuspendAnimation();
                }
                else
                {
                    Resume(m_fResumeTime);
                }
            }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        /// <summary>
        /// Variables come first, then blend graphs, then the state graphs that refer to them.
        /// </summary>
        public void ReadFromConfig(SageLibraryConfig config)
        {
            m_oConfig = config.LibraryConfig;
            // Falls back to the freshly made guid when the config has none.
            m_szGuid = Config.Strings.Get("Guid", m_szGuid);

            for (int i = 0; i < config.VariableConfigs.Count; ++i)
            {
                // The variable type is stored as an int, and a missing key reads as 0.
                SageFactory.CreateVariable(this, (SageVariableType)config.VariableConfigs[i].VariableConfig.Ints.Get("VariableType", 0), config.VariableConfigs[i]);
            }

            for (int i = 0; i < config.BlendGraphConfigs.Count; ++i)
            {
                SageFactory.CreateGraph(this, SageGraphType.Blend, config.BlendGraphConfigs[i]);
            }

            for (int i = 0; i < config.StateGraphConfigs.Count; ++i)
            {
                SageFactory.CreateGraph(this, SageGraphType.State, config.StateGraphConfigs[i]);
            }
        }

        /// <summary>
        /// Virtual graphs are made at run time by their owners, so they are not written.
        /// </summary>
        public SageLibraryConfig WriteToConfig()
        {
            // Writes into the dictionary that was read, so any other keys in it are kept.
            Config.Strings.Set("Guid", m_szGuid);

            SageLibraryConfig oConfig = new SageLibraryConfig();
            oConfig.LibraryConfig = Config;

            // Every variable is written. Only graphs are filtered for the virtual flag.
            for (int i = 0; i < m_oVariables.Count; ++i)
            {
                oConfig.VariableConfigs.Add(m_oVariables[i].WriteToConfig());
            }

            for (int i = 0; i < m_oBlendGraphs.Count; ++i)
            {
                if (!m_oBlendGraphs[i].VirtualGraph)
                {
                    oConfig.BlendGraphConfigs.Add(m_oBlendGraphs[i].WriteToConfig());
                }
            }

            for (int i = 0; i < m_oStateGraphs.Count; ++i)
            {
                if (!m_oStateGraphs[i].VirtualGraph)
                {
                    oConfig.StateGraphConfigs.Add(m_oStateGraphs[i].WriteToConfig());
                }
            }

            return oConfig;
        }

        public void ClearConfig()
        {
            // Drops stored keys. The Guid field stays and is written again by the next
            // WriteToConfig.
            m_oConfig = new SageConfigDictionary();
        }
    }
}
