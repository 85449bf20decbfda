/*
 * A typed input or output on a slot, with a direction, a variable type, a single-link flag and a
 * list of links. Setting Value on an output hands the value to each link with this port as origin;
 * an input only stores it. Loading reads the Guid, type and flag and queues the Guid of each
 * linked port in a static list that all ports share. ProcessPendingConnections later resolves a
 * graph's queued entries by searching that graph's ports and creates the missing links through
 * SageFactory. Saving records, for each link, the Guid of the port at its other end.
 */
using System.Collections.Generic;

namespace SageInternal
{
    /// <summary>
    /// A typed input or output on a node slot. Outputs pass every value set on them along their
    /// links; inputs keep the last value that arrived.
    /// </summary>
    public class SageBaseNodePort : ISageNodePort
    {
        /// <summary>
        /// One queued link: the port that read it and the Guid of the port at its other end.
        /// </summary>
        private struct PendingConnection
        {
            public ISageNodePort m_oPort;
            public string m_szTargetGuid;
        }

        /// <summary>
        /// Static, so entries from every port and graph share one list. An entry stays until
        /// ProcessPendingConnections runs for the graph its port belongs to; a port with no parent
        /// has a null Graph, so its entries never match.
        /// </summary>
        private static List<PendingConnection> ms_oPendingConnections = new List<PendingConnection>();

        private string m_szGuid = System.Guid.NewGuid().ToString();
        private SageConfigDictionary m_oConfig = new SageConfigDictionary();
        private ISageEditorNodePort m_oEditor;
        private ISageNodeSlot m_oParent;
        private SageNodePortDirection m_ePortDirection;
        private SageVariableType m_eVariableType;
        private bool m_bSingleLink;
        private object m_oValue;
        private List<ISageNodeLink> m_oLinks = new List<ISageNodeLink>();

        public SageBaseNodePort(SageNodePortDirection portDirection, SageVariableType variableType, bool singleLink)
        {
            m_ePortDirection = portDirection;
            m_eVariableType = variableType;
            m_bSingleLink = singleLink;
        }

        /// <summary>
        /// Links read from configs are kept until the whole graph exists, then made here.
        /// </summary>
        public static void ProcessPendingConnections(ISageGraph graph)
        {
            // Walks backwards so that RemoveAt(i) does not shift the entries still to be visited.
            for (int i = ms_oPendingConnections.Count - 1; i >= 0; --i)
            {
                PendingConnection oPending = ms_oPendingConnections[i];

                // Entries of other graphs stay queued for their own call.
                if (oPending.m_oPort.Graph != graph)
                {
                    continue;
                }

                // The entry is dropped before the lookup, so a Guid that matches no port in this
                // graph is discarded rather than retried.
                ms_oPendingConnections.RemoveAt(i);

                ISageNodePort oTarget = FindPort(graph, oPending.m_szTargetGuid);

                // When both ends saved the same link, each queued the other's Guid. The GetLink
                // check then skips the second entry once the pair is already linked. Example:
                // output A and input B each list the other's Guid, and whichever entry is reached
                // first makes the link.
                if (oTarget != null && oPending.m_oPort.GetLink(oTarget) == null)
                {
                    SageFactory.CreateNodeLink(SageNodeLinkType.Base, oPending.m_oPort, oTarget);
                }
            }
        }

        /// <summary>
        /// Linear search over every node and slot, inputs before outputs. It returns the first port
        /// with the Guid, or null when none matches.
        /// </summary>
        private static ISageNodePort FindPort(ISageGraph graph, string guid)
        {
            for (int i = 0; i < graph.Nodes.Count; ++i)
            {
                for (int j = 0; j < graph.Nodes[i].Slots.Count; ++j)
                {
                    ISageNodeSlot oSlot = graph.Nodes[i].Slots[j];

                    for (int k = 0; k < oSlot.Inputs.Count; ++k)
                    {
                        if (oSlot.Inputs[k].Guid == guid)
                        {
                            return oSlot.Inputs[k];
                        }
                    }

                    for (int k = 0; k < oSlot.Outputs.Count; ++k)
                    {
                        if (oSlot.Outputs[k].Guid == guid)
                        {
                            return oSlot.Outputs[k];
                        }
                    }
                }
            }

            return null;
        }

        public string Guid
        {
            get { return m_szGuid; }
        }

        public SageConfigDictionary Config
        {
            get { return m_oConfig; }
        }

        public ISageEditorNodePort Editor
        {
            get { return m_oEditor; }
            set { m_oEditor = value; }
        }

        public ISageNodeSlot Parent
        {
            get { return m_oParent; }
            set { m_oParent = value; }
        }

        public ISageGraph Graph
        {
            get { return (m_oParent != null) ? m_oParent.Graph : null; }
        }

        public ISageLibrary Library
        {
            get { return (m_oParent != null) ? m_oParent.Library : null; }
        }

        public SageNodePortType PortType
        {
            get { return SageNodePortType.Base; }
        }

        public SageNodePortDirection PortDirection
        {
            get { return m_ePortDirection; }
        }

        public SageVariableType VariableType
        {
            get { return m_eVariableType; }
        }

        /// <summary>
        /// On an output, every link gets SetValue with this port as origin; SageBaseNodeLink
        /// accepts it only when this port is its source. Inputs just keep the last value.
        /// </summary>
        public object Value
        {
            get { return m_oValue; }
            set
            {
                m_oValue = value;

                if (m_ePortDirection == SageNodePortDirection.Output)
                {
                    for (int i = 0; i < m_oLinks.Count; ++i)
                    {
                        m_oLinks[i].SetValue(this, value);
                    }
                }
            }
        }

        public bool SingleLink
        {
            get { return m_bSingleLink; }
        }

        public List<ISageNodeLink> Links
        {
            get { return m_oLinks; }
        }

        /// <summary>
        /// The target must be non-null and on another slot, with the opposite direction and the
        /// same variable type. It must not already be linked to this port, and neither end may be a
        /// single-link port that already holds a link.
        /// </summary>
        public bool CanLink(ISageNodePort target)
        {
            return (target != null &&
                    target.Parent != m_oParent &&
                    target.PortDirection != m_ePortDirection &&
                    target.VariableType == m_eVariableType &&
                    GetLink(target) == null &&
                    (m_bSingleLink == false || m_oLinks.Count == 0) &&
                    (target.SingleLink == false || target.Links.Count == 0));
        }

        /// <summary>
        /// Null and duplicate links give false. The link's own Source and Target are left
        /// unchanged.
        /// </summary>
        public bool AddLink(ISageNodeLink link)
        {
            if (link == null || m_oLinks.Contains(link))
            {
                return false;
            }

            m_oLinks.Add(link);
            return true;
        }

        public bool RemoveLink(ISageNodeLink link)
        {
            return m_oLinks.Remove(link);
        }

        /// <summary>
        /// Returns the first link in this port's list that has target at either end, so one call
        /// serves both directions. Returns null when there is none.
        /// </summary>
        public ISageNodeLink GetLink(ISageNodePort target)
        {
            for (int i = 0; i < m_oLinks.Count; ++i)
            {
                if (m_oLinks[i].Source == target || m_oLinks[i].Target == target)
                {
                    return m_oLinks[i];
                }
            }

            return null;
        }

        public void Init()
        {
        }

        /// <summary>
        /// Only links sourced here get the call, so a link reached from both its ports is called
        /// once, from its source side. OnGraphStatusChanged below follows the same rule.
        /// </summary>
        public void PostInit()
        {
            for (int i = 0; i < m_oLinks.Count; ++i)
            {
                if (m_oLinks[i].Source == this)
                {
                    m_oLinks[i].PostInit();
                }
            }
        }

        public void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
        {
            for (int i = 0; i < m_oLinks.Count; ++i)
            {
                if (m_oLinks[i].Source == this)
                {
                    m_oLinks[i].OnGraphStatusChanged(oldStatus, newStatus);
                }
            }
        }

        /// <summary>
        /// Activity follows the owning slot; with no parent the port is inactive.
        /// </summary>
        public bool IsActive()
        {
            return (m_oParent != null && m_oParent.IsActive());
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public void ReadFromConfig(SageNodePortConfig config)
        {
            m_oConfig = config.NodePortConfig;

            // Missing keys keep the values already held, such as those given to the constructor.
            m_szGuid = Config.Strings.Get("Guid", m_szGuid);
            m_eVariableType = (SageVariableType)Config.Ints.Get("VariableType", (int)m_eVariableType);
            m_bSingleLink = Config.Bools.Get("SingleLink", m_bSingleLink);

            // Links are only queued here because the other port may not exist yet;
            // ProcessPendingConnections makes them later.
            for (int i = 0; i < config.NodePortLinkGuids.Count; ++i)
            {
                PendingConnection oPending = new PendingConnection();
                oPending.m_oPort = this;
                oPending.m_szTargetGuid = config.NodePortLinkGuids[i];
                ms_oPendingConnections.Add(oPending);
            }
        }

        public SageNodePortConfig WriteToConfig()
        {
            Config.Strings.Set("Guid", m_szGuid);
            Config.Ints.Set("VariableType", (int)m_eVariableType);
            Config.Bools.Set("SingleLink", m_bSingleLink);

            SageNodePortConfig oConfig = new SageNodePortConfig();
            oConfig.NodePortConfig = Config;

            for (int i = 0; i < m_oLinks.Count; ++i)
            {
                // Stores the other end's Guid whichever direction the link runs, so both ends of a
                // link record each other.
                ISageNodePort oOther = (m_oLinks[i].Source == this) ? m_oLinks[i].Target : m_oLinks[i].Source;
                oConfig.NodePortLinkGuids.Add(oOther.Guid);
            }

            return oConfig;
        }

        public void ClearConfig()
        {
            m_oConfig = new SageConfigDictionary();
        }
    }
}
