/*
 * Runs a state machine graph that tracks one current state slot, finds states by node name, and
 * switches by stopping the old state and starting the new one with a transition time. Callers use
 * ForceState for any state, or TransitionToState for states linked from the current one. Each
 * Update, a finished current state enters the first state linked from its outputs, and Start
 * either enters the initial state or resumes the remembered one. The graph also stores layer,
 * blend mode, flags and mixing transform names in config, and applies those transforms to the
 * animation states of clip slots in its child graphs.
 */
using System.Collections.Generic;

using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// A state machine: one of its state nodes is current at a time. A finished state moves on
    /// along its first link to another state; trigger and condition nodes move it elsewhere.
    /// </summary>
    public class SageStateGraph : SageBaseGraph, ISageStateGraph
    {
        private int m_nLayer = 0;
        private AnimationBlendMode m_eBlendMode = AnimationBlendMode.Blend;
        private bool m_bStartActive = false;
        private bool m_bParallel = false;
        /// <summary>
        /// When true, every Start re-enters the initial state; when false, Start resumes the state
        /// that was current before.
        /// </summary>
        private bool m_bUseInitialState = true;
        private string m_szInitialState = string.Empty;
        /// <summary>
        /// Null until the first state is entered; kept through Stop so Start can resume it.
        /// </summary>
        private SageBaseStateNodeSlot m_oCurrentState;
        /// <summary>
        /// Each entry holds a transform name and a recursive flag; the list is cleared and rebuilt
        /// on every ReadFromConfig.
        /// </summary>
        private List<SageMixingTransfromConfig> m_oMixingTransformConfigs = new List<SageMixingTransfromConfig>();

        public SageStateGraph()
            : base(SageGraphType.State)
        {
        }

        public float Weight
        {
            // Weight is stored in the base graph's BaseWeight.
            get { return BaseWeight; }
            set { BaseWeight = value; }
        }

        public int Layer
        {
            get { return m_nLayer; }
            set { m_nLayer = value; }
        }

        public AnimationBlendMode BlendMode
        {
            get { return m_eBlendMode; }
            set { m_eBlendMode = value; }
        }

        public bool StartActive
        {
            get { return m_bStartActive; }
            set { m_bStartActive = value; }
        }

        public bool Parallel
        {
            get { return m_bParallel; }
            set { m_bParallel = value; }
        }

        public bool UseInitialState
        {
            get { return m_bUseInitialState; }
            set { m_bUseInitialState = value; }
        }

        public string CurrentState
        {
            // Empty when no state has been entered; otherwise the name of the parent node of the
            // current slot.
            get { return (m_oCurrentState != null) ? (m_oCurrentState.Parent as SageBaseStateNode).Name : string.Empty; }
        }

        public string InitialState
        {
            get { return m_szInitialState; }
            set { m_szInitialState = value; }
        }

        public List<SageMixingTransfromConfig> MixingTransformConfigs
        {
            get { return m_oMixingTransformConfigs; }
        }

        /// <summary>
        /// Names match ignoring case, only slot 0 of each node is considered, and the first
        /// matching node in Nodes order wins.
        /// </summary>
        private SageBaseStateNodeSlot FindState(string stateName)
        {
            for (int i = 0; i < Nodes.Count; ++i)
            {
                SageBaseStateNode oNode = Nodes[i] as SageBaseStateNode;

                if (oNode != null && oNode.Slots.Count > 0 && oNode.Slots[0] is SageBaseStateNodeSlot &&
                    oNode.Name.Equals(stateName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return oNode.Slots[0] as SageBaseStateNodeSlot;
                }
            }

            return null;
        }

        /// <summary>
        /// Blends the current state out and the given one in over transitionTime.
        /// </summary>
        public void EnterState(SageBaseStateNodeSlot state, float transitionTime)
        {
            if (m_oCurrentState != null)
            {
                // The old state is stopped with the same time the new one starts with, so the two
                // blend over the same span.
                m_oCurrentState.Stop(transitionTime);
            }

            m_oCurrentState = state;
            // Callers must pass a non-null state. Passing the current state stops it and then
            // starts it again.
            state.Start(transitionTime);
        }

        public bool ForceState(string stateName)
        {
            SageBaseStateNodeSlot oState = FindState(stateName);

            // Uses the target's own InTime; the 0 used when the name is unknown never matters,
            // since the overload then returns false.
            return ForceState(stateName, (oState != null) ? oState.InTime : 0.0f, false);
        }

        public bool ForceState(string stateName, float transitionTime)
        {
            return ForceState(stateName, transitionTime, false);
        }

        public bool ForceState(string stateName, float transitionTime, bool allowStateRestart)
        {
            SageBaseStateNodeSlot oState = FindState(stateName);

            if (oState == null)
            {
                return false;
            }

            // A running current state is not re-entered unless restart is allowed, so
            // ForceState("Run") while Run plays does nothing but still returns true. A stopped
            // current state is always entered again.
            if (oState != m_oCurrentState || allowStateRestart || oState.Status == SageStatus.Stopped)
            {
                EnterState(oState, transitionTime);
            }

            // True means the state exists, not that a switch happened.
            return true;
        }

        public bool TransitionToState(string stateName)
        {
            return TransitionToState(stateName, false);
        }

        /// <summary>
        /// Legal only from no state, or along a link from the current state to the new one, direct
        /// or through a condition node.
        /// </summary>
        public bool TransitionToState(string stateName, bool allowStateRestart)
        {
            SageBaseStateNodeSlot oState = FindState(stateName);

            // With no current state, any named state is allowed.
            if (oState == null || (m_oCurrentState != null && !IsLinked(m_oCurrentState, oState)))
            {
                return false;
            }

            return ForceState(stateName, oState.InTime, allowStateRestart);
        }

        /// <summary>
        /// Follows links through condition nodes recursively, so state A to condition to state B
        /// counts. The condition's own test is not checked here.
        /// </summary>
        private static bool IsLinked(ISageNodeSlot from, ISageNodeSlot to)
        {
            for (int i = 0; i < from.Outputs.Count; ++i)
            {
                for (int j = 0; j < from.Outputs[i].Links.Count; ++j)
                {
                    ISageNodeSlot oTarget = from.Outputs[i].Links[j].Target.Parent;

                    if (oTarget == to || (oTarget is SageConditionStateNodeSlot && IsLinked(oTarget, to)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override void Start(float startTime)
        {
            base.Start(startTime);

            // If the initial state name matches nothing, ForceState returns false and no state is
            // entered; startTime serves as the transition time.
            if (m_bUseInitialState || m_oCurrentState == null)
            {
                ForceState(m_szInitialState, startTime, true);
            }
            else
            {
                // Resumes the remembered state without stopping anything first.
                m_oCurrentState.Start(startTime);
            }
        }

        public override void Stop(float stopTime)
        {
            base.Stop(stopTime);

            // m_oCurrentState is kept after stopping so a later Start can resume it.
            if (m_oCurrentState != null)
            {
                m_oCurrentState.Stop(stopTime);
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Only an active graph follows links. A finished state with no linked state slot
            // simply stays current.
            if (IsActive() && m_oCurrentState != null && m_oCurrentState.IsFinished)
            {
                for (int i = 0; i < m_oCurrentState.Outputs.Count; ++i)
                {
                    for (int j = 0; j < m_oCurrentState.Outputs[i].Links.Count; ++j)
                    {
                        // Targets that are not state slots are skipped; the first state slot in
                        // output-then-link order is entered and the search ends.
                        SageBaseStateNodeSlot oNext = m_oCurrentState.Outputs[i].Links[j].Target.Parent as SageBaseStateNodeSlot;

                        if (oNext != null)
                        {
                            EnterState(oNext, oNext.InTime);
                            return;
                        }
                    }
                }
            }
        }

        //--------------------------------------------------------------------------
        // Mixing transforms

        public void AddMixingTransforms(AnimationState animState)
        {
            // Does nothing without an animation state, a library, or an AnimTarget on the library.
            if (animState == null || Library == null || Library.AnimTarget == null)
            {
                return;
            }

            for (int i = 0; i < m_oMixingTransformConfigs.Count; ++i)
            {
                // Names are looked up under the library's AnimTarget transform; a name that finds
                // nothing is skipped.
                Transform oTransform = Library.AnimTarget.transform.FindChild(m_oMixingTransformConfigs[i].m_szName);

                if (oTransform != null)
                {
                    animState.AddMixingTransform(oTransform, m_oMixingTransformConfigs[i].m_bRecursive);
                }
            }
        }

        public void RemoveMixingTransforms(AnimationState animState)
        {
            if (animState == null || Library == null || Library.AnimTarget == null)
            {
                return;
            }

            for (int i = 0; i < m_oMixingTransformConfigs.Count; ++i)
            {
                Transform oTransform = Library.AnimTarget.transform.FindChild(m_oMixingTransformConfigs[i].m_szName);

                if (oTransform != null)
                {
                    animState.RemoveMixingTransform(oTransform);
                }
            }
        }

        public void UpdateAllMixingTransforms()
        {
            // Removal works from the current list, so names dropped from the list before this call
            // stay on the clips.
            RemoveAllMixingTransforms();
            ApplyToAnimStates(true);
        }

        public void RemoveAllMixingTransforms()
        {
            ApplyToAnimStates(false);
        }

        /// <summary>
        /// Visits the clips of the blend graphs whose nearest state graph is this one.
        /// </summary>
        private void ApplyToAnimStates(bool add)
        {
            List<ISageGraph> oGraphs = new List<ISageGraph>();
            PopulateChildGraphList(oGraphs);

            for (int g = 0; g < oGraphs.Count; ++g)
            {
                // Graphs whose nearest state graph is a nested one belong to that graph and are
                // skipped here.
                if (oGraphs[g].ParentStateGraph != this)
                {
                    continue;
                }

                for (int i = 0; i < oGraphs[g].Nodes.Count; ++i)
                {
                    for (int j = 0; j < oGraphs[g].Nodes[i].Slots.Count; ++j)
                    {
                        // Every slot of every node is checked, not only the first.
                        SageAnimationClipNodeSlot oClip = oGraphs[g].Nodes[i].Slots[j] as SageAnimationClipNodeSlot;

                        if (oClip != null && add)
                        {
                            AddMixingTransforms(oClip.AnimState);
                        }
                        else if (oClip != null)
                        {
                            RemoveMixingTransforms(oClip.AnimState);
                        }
                    }
                }
            }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageGraphConfig config, bool pasteOperation)
        {
            base.ReadFromConfig(config, pasteOperation);

            m_nLayer = Config.Ints.Get("Layer", m_nLayer);
            m_eBlendMode = (AnimationBlendMode)Config.Ints.Get("BlendMode", (int)m_eBlendMode);
            m_bStartActive = Config.Bools.Get("StartActive", m_bStartActive);
            m_bParallel = Config.Bools.Get("Parallel", m_bParallel);
            m_bUseInitialState = Config.Bools.Get("UseInitialState", m_bUseInitialState);
            m_szInitialState = Config.Strings.Get("InitialState", m_szInitialState);

            // The list is cleared first, so repeated reads replace entries instead of appending
            // them.
            m_oMixingTransformConfigs.Clear();

            // Entries are read from indexed keys (MixingTransform0, MixingTransformRecursive0,
            // ...); a missing recursive flag defaults to true.
            int nCount = Config.Ints.Get("MixingTransformCount", 0);

            for (int i = 0; i < nCount; ++i)
            {
                m_oMixingTransformConfigs.Add(new SageMixingTransfromConfig(Config.Strings.Get("MixingTransform" + i, string.Empty), Config.Bools.Get("MixingTransformRecursive" + i, true)));
            }
        }

        public override SageGraphConfig WriteToConfig()
        {
            Config.Ints.Set("Layer", m_nLayer);
            Config.Ints.Set("BlendMode", (int)m_eBlendMode);
            Config.Bools.Set("StartActive", m_bStartActive);
            Config.Bools.Set("Parallel", m_bParallel);
            Config.Bools.Set("UseInitialState", m_bUseInitialState);
            Config.Strings.Set("InitialState", m_szInitialState);
            // The count is stored with the indexed entries so ReadFromConfig knows how many keys
            // to read.
            Config.Ints.Set("MixingTransformCount", m_oMixingTransformConfigs.Count);

            for (int i = 0; i < m_oMixingTransformConfigs.Count; ++i)
            {
                Config.Strings.Set("MixingTransform" + i, m_oMixingTransformConfigs[i].m_szName);
                Config.Bools.Set("MixingTransformRecursive" + i, m_oMixingTransformConfigs[i].m_bRecursive);
            }

            return base.WriteToConfig();
        }
    }
}
