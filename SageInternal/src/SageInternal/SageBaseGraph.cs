/*
 * Base for graphs of any SageGraphType. It owns a node list, keeps parent and child graph links in
 * step, and moves through the statuses Stopped, Playing and Stopping. Start and Stop record a
 * transition time. Update then ramps a status percentage toward 1 or 0, eases the input weight
 * toward its target, advances the current time, updates every node and raises the updated
 * delegate. Every status change goes through SetStatus, which informs each node and fires the
 * started or stopped delegate. Settings are kept in a SageConfigDictionary, and nodes are created
 * through SageFactory when a config is read.
 */
using System.Collections.Generic;

namespace SageInternal
{
    /// <summary>
    /// A graph of nodes. Start blends it in over the start time and Stop blends it out over the
    /// stop time; its final weight also takes the weight of the graph above it, or the library's
    /// global weight at the top.
    /// </summary>
    public class SageBaseGraph : ISageGraph
    {
        /// <summary>
        /// A fresh guid per instance, replaced by the saved Guid when a config is read without
        /// pasting.
        /// </summary>
        private string m_szGuid = System.Guid.NewGuid().ToString();
        private SageConfigDictionary m_oConfig = new SageConfigDictionary();
        private ISageEditorGraph m_oEditor;
        private ISageLibrary m_oLibrary;
        private ISageGraph m_oParentGraph;
        private ISageStateGraph m_oParentStateGraph;
        private ISageBlendGraph m_oParentBlendGraph;
        /// <summary>
        /// Outermost state and blend graphs above this one. They are only valid after
        /// CacheParentGraphs, which the ParentGraph setter runs.
        /// </summary>
        private ISageStateGraph m_oTopParentStateGraph;
        private ISageBlendGraph m_oTopParentBlendGraph;
        private List<ISageGraph> m_oChildGraphs = new List<ISageGraph>();
        private List<ISageNode> m_oNodes = new List<ISageNode>();
        private SageGraphType m_eGraphType;
        private SageStateEnteredDelegate m_dGraphStarted;
        private SageStateUpdatedDelegate m_dGraphUpdated;
        private SageStateExitedDelegate m_dGraphStopped;
        private string m_szName = string.Empty;
        private bool m_bVisualizeImmediately;
        private bool m_bVirtualGraph;
        private SageStatus m_eStatus = SageStatus.Stopped;
        /// <summary>
        /// Start or stop blend from 0 to 1. It scales FinalWeight and is stepped in Update.
        /// </summary>
        private float m_fStatusPerc;
        /// <summary>
        /// Length in seconds of the current start or stop blend. A value of 0 or less makes Update
        /// step by a full 1.
        /// </summary>
        private float m_fTransitionTime;
        private float m_fCurrentTime;
        private float m_fBaseWeight = 1.0f;
        private float m_fInputWeight = 1.0f;
        /// <summary>
        /// The input weight eases toward this target at m_fInputWeightRate per second in Update.
        /// </summary>
        private float m_fTargetInputWeight = 1.0f;
        private float m_fInputWeightRate;

        public SageBaseGraph(SageGraphType graphType)
        {
            m_eGraphType = graphType;
        }

        public string Guid
        {
            get { return m_szGuid; }
        }

        public SageConfigDictionary Config
        {
            get { return m_oConfig; }
        }

        public ISageEditorGraph Editor
        {
            get { return m_oEditor; }
            set { m_oEditor = value; }
        }

        public ISageLibrary Library
        {
            get { return m_oLibrary; }
            set { m_oLibrary = value; }
        }

        public ISageGraph ParentGraph
        {
            get { return m_oParentGraph; }
            // Leaves the old parent's child list and joins the new one without duplicates, then
            // recaches the state and blend ancestors for this graph and every descendant.
            // Assigning the same parent again removes and re-adds this graph, which moves it to
            // the end of the parent's child list.
            set
            {
                if (m_oParentGraph != null)
                {
                    m_oParentGraph.ChildGraphs.Remove(this);
                }

                m_oParentGraph = value;

                if (m_oParentGraph != null && !m_oParentGraph.ChildGraphs.Contains(this))
                {
                    m_oParentGraph.ChildGraphs.Add(this);
                }

                CacheParentGraphs();
            }
        }

        public ISageStateGraph ParentStateGraph
        {
            get { return m_oParentStateGraph; }
        }

        public ISageBlendGraph ParentBlendGraph
        {
            get { return m_oParentBlendGraph; }
        }

        public ISageStateGraph TopParentStateGraph
        {
            get { return m_oTopParentStateGraph; }
        }

        public ISageBlendGraph TopParentBlendGraph
        {
            get { return m_oTopParentBlendGraph; }
        }

        public List<ISageGraph> ChildGraphs
        {
            get { return m_oChildGraphs; }
        }

        public List<ISageNode> Nodes
        {
            get { return m_oNodes; }
        }

        public SageGraphType GraphType
        {
            get { return m_eGraphType; }
        }

        public SageStateEnteredDelegate GraphStarted
        {
            get { return m_dGraphStarted; }
            set { m_dGraphStarted = value; }
        }

        public SageStateUpdatedDelegate GraphUpdated
        {
            get { return m_dGraphUpdated; }
            set { m_dGraphUpdated = value; }
        }

        public SageStateExitedDelegate GraphStopped
        {
            get { return m_dGraphStopped; }
            set { m_dGraphStopped = value; }
        }

        public string Name
        {
            get { return m_szName; }
            set { m_szName = value; }
        }

        public bool VisualizeImmediately
        {
            get { return m_bVisualizeImmediately; }
            set { m_bVisualizeImmediately = value; }
        }

        public bool VirtualGraph
        {
            get { return m_bVirtualGraph; }
            set { m_bVirtualGraph = value; }
        }

        public SageStatus Status
        {
            get { return m_eStatus; }
        }

        public float StatusPerc
        {
            get { return m_fStatusPerc; }
        }

        public virtual float NormalizedTime
        {
            // MaxTime is 0 here, so NormalizedTime is 0 unless a subclass overrides MaxTime. For
            // example, CurrentTime 1.5 over MaxTime 3 gives 0.5.
            get { return (MaxTime > 0.0f) ? (CurrentTime / MaxTime) : 0.0f; }
        }

        public virtual float CurrentTime
        {
            get { return m_fCurrentTime; }
        }

        public virtual float MaxTime
        {
            get { return 0.0f; }
        }

        public float FinalWeight
        {
            get
            {
                // Weights multiply down the hierarchy. Base 1, input 0.5 and status 1 under a
                // parent whose FinalWeight is 0.8 gives 0.4. A top graph uses the library's global
                // weight instead, which suspension fades to 0. With neither a parent nor a
                // library, the outer factor is 1.
                float fOuterWeight = 1.0f;

                if (m_oParentGraph != null)
                {
                    fOuterWeight = m_oParentGraph.FinalWeight;
                }
                else if (m_oLibrary != null)
                {
                    fOuterWeight = m_oLibrary.GlobalWeight;
                }

                return m_fBaseWeight * m_fInputWeight * m_fStatusPerc * fOuterWeight;
            }
        }

        public float BaseWeight
        {
            get { return m_fBaseWeight; }
            set { m_fBaseWeight = value; }
        }

        public float InputWeight
        {
            get { return m_fInputWeight; }
            set
            {
                m_fInputWeight = value;
                // Also resets the target, so any ease started by SetTargetInputWeight stops at
                // this value.
                m_fTargetInputWeight = value;
            }
        }

        public bool AddNode(ISageNode node)
        {
            // A duplicate add returns false and leaves the node's Parent untouched.
            if (m_oNodes.Contains(node))
            {
                return false;
            }

            m_oNodes.Add(node);
            node.Parent = this;
            return true;
        }

        public bool RemoveNode(ISageNode node)
        {
            if (m_oNodes.Remove(node))
            {
                // Parent is cleared only when the node was actually in this graph.
                node.Parent = null;
                return true;
            }

            return false;
        }

        public virtual void Init()
        {
        }

        public virtual void PostInit()
        {
            for (int i = 0; i < m_oNodes.Count; ++i)
            {
                m_oNodes[i].PostInit();
            }
        }

        /// <summary>
        /// The nearest and the outermost state and blend graphs above this one, then the same for
        /// every child.
        /// </summary>
        public void CacheParentGraphs()
        {
            m_oParentStateGraph = null;
            m_oParentBlendGraph = null;
            m_oTopParentStateGraph = null;
            m_oTopParentBlendGraph = null;

            // Walks up from the direct parent. The first match of each kind is the nearest, and
            // each later match overwrites the top field, so after the walk it holds the outermost.
            // Example: parent blend A under state B under state C gives nearest state B, top state
            // C, and A as both nearest and top blend.
            for (ISageGraph oGraph = m_oParentGraph; oGraph != null; oGraph = oGraph.ParentGraph)
            {
                if (oGraph is ISageStateGraph)
                {
                    m_oTopParentStateGraph = oGraph as ISageStateGraph;

                    if (m_oParentStateGraph == null)
                    {
                        m_oParentStateGraph = m_oTopParentStateGraph;
                    }
                }
                else if (oGraph is ISageBlendGraph)
                {
                    m_oTopParentBlendGraph = oGraph as ISageBlendGraph;

                    if (m_oParentBlendGraph == null)
                    {
                        m_oParentBlendGraph = m_oTopParentBlendGraph;
                    }
                }
            }

            // Descendants recache because their ancestor chain passes through this graph.
            for (int i = 0; i < m_oChildGraphs.Count; ++i)
            {
                m_oChildGraphs[i].CacheParentGraphs();
            }
        }

        public virtual void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
        {
            // Nodes hear of the change before the delegates fire. Entering Stopping raises neither
            // delegate.
            for (int i = 0; i < m_oNodes.Count; ++i)
            {
                m_oNodes[i].OnGraphStatusChanged(oldStatus, newStatus);
            }

            if (newStatus == SageStatus.Playing && m_dGraphStarted != null)
            {
                m_dGraphStarted();
            }
            else if (newStatus == SageStatus.Stopped && m_dGraphStopped != null)
            {
                m_dGraphStopped();
            }
        }

        private void SetStatus(SageStatus status)
        {
            SageStatus eOldStatus = m_eStatus;

            // A call with the current status does nothing, so Start on a graph that is already
            // Playing does not raise GraphStarted again.
            if (eOldStatus != status)
            {
                m_eStatus = status;
                OnGraphStatusChanged(eOldStatus, status);
            }
        }

        public bool IsActive()
        {
            return (m_eStatus != SageStatus.Stopped);
        }

        public bool IsAnyChildActive()
        {
            for (int i = 0; i < m_oChildGraphs.Count; ++i)
            {
                if (m_oChildGraphs[i].IsActive())
                {
                    return true;
                }
            }

            return false;
        }

        public virtual void Start(float startTime)
        {
            // Current time resets, but the status percentage is kept, so a graph restarted while
            // Stopping ramps up from where it was. From Stopped it ramps up from 0: a 0.5 s start
            // with 0.1 s frames adds 0.2 per frame and is full after 5 frames.
            m_fTransitionTime = startTime;
            m_fCurrentTime = 0.0f;

            if (startTime <= 0.0f)
            {
                m_fStatusPerc = 1.0f;
            }

            SetStatus(SageStatus.Playing);
        }

        public virtual void Stop(float stopTime)
        {
            // Stopping an already stopped graph is ignored, so GraphStopped fires once per stop.
            if (m_eStatus == SageStatus.Stopped)
            {
                return;
            }

            m_fTransitionTime = stopTime;

            if (stopTime <= 0.0f)
            {
                m_fStatusPerc = 0.0f;
                SetStatus(SageStatus.Stopped);
            }
            else
            {
                SetStatus(SageStatus.Stopping);
            }
        }

        public virtual void Update(float deltaTime)
        {
            if (m_eStatus == SageStatus.Stopped)
            {
                return;
            }

            // The step is the fraction of the transition covered this frame: deltaTime 0.1 over a
            // 0.5 s transition gives 0.2. A transition time of 0 or less gives a step of 1.
            float fStep = (m_fTransitionTime > 0.0f) ? (deltaTime / m_fTransitionTime) : 1.0f;

            if (m_eStatus == SageStatus.Stopping)
            {
                m_fStatusPerc -= fStep;

                // Once the fade reaches 0 the graph stops and returns, before time, nodes or the
                // updated delegate advance.
                if (m_fStatusPerc <= 0.0f)
                {
                    m_fStatusPerc = 0.0f;
                    SetStatus(SageStatus.Stopped);
                    return;
                }
            }
            else if (m_fStatusPerc < 1.0f)
            {
                m_fStatusPerc = System.Math.Min(m_fStatusPerc + fStep, 1.0f);
            }

            // Eases at a fixed rate independent of the start or stop blend. With rate 2 per second
            // and deltaTime 0.1 it moves 0.2, clamped at the target.
            if (m_fInputWeight < m_fTargetInputWeight)
            {
                m_fInputWeight = System.Math.Min(m_fInputWeight + m_fInputWeightRate * deltaTime, m_fTargetInputWeight);
            }
            else if (m_fInputWeight > m_fTargetInputWeight)
            {
                m_fInputWeight = System.Math.Max(m_fInputWeight - m_fInputWeightRate * deltaTime, m_fTargetInputWeight);
            }

            m_fCurrentTime += deltaTime;

            for (int i = 0; i < m_oNodes.Count; ++i)
            {
                m_oNodes[i].Update(deltaTime);
            }

            if (m_dGraphUpdated != null)
            {
                m_dGraphUpdated(deltaTime);
            }
        }

        /// <summary>
        /// The input weight moves toward the target at a rate that covers the whole 0 to 1 range
        /// in fullTransitionTime.
        /// </summary>
        public void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime)
        {
            // A time of 0 or less sets the weight at once through InputWeight. Otherwise 0.5 s
            // gives a rate of 2 per second, so easing from 1 to 0.5 takes 0.25 s.
            if (fullTransitionTime <= 0.0f)
            {
                InputWeight = targetInputWeight;
            }
            else
            {
                m_fTargetInputWeight = targetInputWeight;
                m_fInputWeightRate = 1.0f / fullTransitionTime;
            }
        }

        public void PopulateChildGraphList(List<ISageGraph> childGraphList)
        {
            // Depth first, with each child listed before its own descendants. The list passed in
            // is appended to, not cleared.
            for (int i = 0; i < m_oChildGraphs.Count; ++i)
            {
                childGraphList.Add(m_oChildGraphs[i]);
                m_oChildGraphs[i].PopulateChildGraphList(childGraphList);
            }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        /// <summary>
        /// A paste keeps this graph's own settings and only adds the pasted nodes.
        /// </summary>
        public virtual void ReadFromConfig(SageGraphConfig config, bool pasteOperation)
        {
            if (!pasteOperation)
            {
                // Adopts the config's whole dictionary, then pulls the known keys from it,
                // defaulting to the current field values.
                m_oConfig = config.GraphConfig;

                m_szGuid = Config.Strings.Get("Guid", m_szGuid);
                m_szName = Config.Strings.Get("Name", m_szName);
                m_fBaseWeight = Config.Floats.Get("BaseWeight", m_fBaseWeight);
            }

            for (int i = 0; i < config.NodeConfigs.Count; ++i)
            {
                // The node type is stored as an int under NodeType, and a missing key reads as
                // type value 0. Each node is created with this graph as its owner.
                SageFactory.CreateNode(this, (SageNodeType)config.NodeConfigs[i].NodeConfig.Ints.Get("NodeType", 0), config.NodeConfigs[i]);
            }
        }

        public virtual SageGraphConfig WriteToConfig()
        {
            // Writes into the same dictionary that was read, so other keys in it survive a read
            // and write round trip.
            Config.Strings.Set("Guid", m_szGuid);
            Config.Strings.Set("Name", m_szName);
            Config.Floats.Set("BaseWeight", m_fBaseWeight);

            // A new wrapper on each call, holding this dictionary and one node config per node, in
            // node order.
            SageGraphConfig oConfig = new SageGraphConfig();
            oConfig.GraphConfig = Config;

            for (int i = 0; i < m_oNodes.Count; ++i)
            {
                oConfig.NodeConfigs.Add(m_oNodes[i].WriteToConfig());
            }

            return oConfig;
        }

        public void ClearConfig()
        {
            // Drops stored keys only. Guid, Name and BaseWeight stay in their fields and are
            // written again by the next WriteToConfig.
            m_oConfig = new SageConfigDictionary();
        }
    }
}
