/*
 * A slot sits between a node and its ports and holds separate ordered lists of inputs and outputs.
 * Graph and Library resolve through the owning node. PostInit reaches every port, while status
 * changes go only to outputs. AddPort files a port by its direction. Loading matches port configs
 * to the existing ports by index within each direction and asks SageFactory to create the rest;
 * saving writes the slot's Guid and type and one config per port.
 */
using System.Collections.Generic;

namespace SageInternal
{
    /// <summary>
    /// A row of a node holding input and output ports. Subclasses create their ports in
    /// EnsureAllPortsCreated and react to values arriving on their inputs.
    /// </summary>
    public class SageBaseNodeSlot : ISageNodeSlot
    {
        private string m_szGuid = System.Guid.NewGuid().ToString();
        private SageConfigDictionary m_oConfig = new SageConfigDictionary();
        private ISageEditorNodeSlot m_oEditor;
        private ISageNode m_oParent;
        private List<ISageNodePort> m_oInputs = new List<ISageNodePort>();
        private List<ISageNodePort> m_oOutputs = new List<ISageNodePort>();

        public SageBaseNodeSlot()
        {
        }

        public string Guid
        {
            get { return m_szGuid; }
        }

        public SageConfigDictionary Config
        {
            get { return m_oConfig; }
        }

        public ISageEditorNodeSlot Editor
        {
            get { return m_oEditor; }
            set { m_oEditor = value; }
        }

        public ISageNode Parent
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

        public virtual SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.Base; }
        }

        public List<ISageNodePort> Inputs
        {
            get { return m_oInputs; }
        }

        public List<ISageNodePort> Outputs
        {
            get { return m_oOutputs; }
        }

        /// <summary>
        /// SageBaseNodeLink calls this with the output the value came from, the input's index in
        /// Inputs, and the value. The base slot ignores it.
        /// </summary>
        public virtual void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
        }

        public virtual void Init()
        {
        }

        public virtual void PostInit()
        {
            for (int i = 0; i < m_oInputs.Count; ++i)
            {
                m_oInputs[i].PostInit();
            }

            for (int i = 0; i < m_oOutputs.Count; ++i)
            {
                m_oOutputs[i].PostInit();
            }
        }

        public virtual void EnsureAllPortsCreated()
        {
        }

        /// <summary>
        /// Inputs are skipped; links hear of the change through their source port.
        /// </summary>
        public virtual void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
        {
            for (int i = 0; i < m_oOutputs.Count; ++i)
            {
                m_oOutputs[i].OnGraphStatusChanged(oldStatus, newStatus);
            }
        }

        /// <summary>
        /// A base slot never reports active, so its node and its ports count as inactive unless a
        /// subclass overrides this.
        /// </summary>
        public virtual bool IsActive()
        {
            return false;
        }

        public virtual void Update(float deltaTime)
        {
        }

        /// <summary>
        /// The port's direction picks the list. A duplicate gives false; otherwise the port is
        /// added and its Parent is set to this slot.
        /// </summary>
        public bool AddPort(ISageNodePort port)
        {
            List<ISageNodePort> oPorts = (port.PortDirection == SageNodePortDirection.Input) ? m_oInputs : m_oOutputs;

            if (oPorts.Contains(port))
            {
                return false;
            }

            oPorts.Add(port);
            port.Parent = this;
            return true;
        }

        public bool RemovePort(ISageNodePort port)
        {
            // Every link is removed through SageFactory before the port leaves the list. The loop
            // reads Links[0] each time and ends only once Links is empty.
            while (port.Links.Count > 0)
            {
                SageFactory.RemoveNodeLink(port.Links[0]);
            }

            // Tries inputs, then outputs. When the port is in neither, it keeps its Parent and the
            // call returns false.
            if (m_oInputs.Remove(port) || m_oOutputs.Remove(port))
            {
                port.Parent = null;
                return true;
            }

            return false;
        }

        //--------------------------------------------------------------------------
        // Configuration API

        /// <summary>
        /// Port configs are applied in order to the ports already made; any beyond them are
        /// created.
        /// </summary>
        public virtual void ReadFromConfig(SageNodeSlotConfig config)
        {
            m_oConfig = config.NodeSlotConfig;
            m_szGuid = Config.Strings.Get("Guid", m_szGuid);

            ReadPorts(config.NodePortInputs, m_oInputs, SageNodePortDirection.Input);
            ReadPorts(config.NodePortOutputs, m_oOutputs, SageNodePortDirection.Output);
        }

        /// <summary>
        /// Example: 1 port of this direction exists and 3 configs are given. The first config
        /// updates that port. The other two create Base ports with their saved VariableType (0 if
        /// absent), their SingleLink (false if absent) and the given direction. Ports beyond the
        /// configs are left as they are.
        /// </summary>
        private void ReadPorts(List<SageNodePortConfig> portConfigs, List<ISageNodePort> ports, SageNodePortDirection direction)
        {
            for (int i = 0; i < portConfigs.Count; ++i)
            {
                if (i < ports.Count)
                {
                    ports[i].ReadFromConfig(portConfigs[i]);
                }
                else
                {
                    SageConfigDictionary oPortConfig = portConfigs[i].NodePortConfig;
                    SageFactory.CreateNodePort(this, SageNodePortType.Base, (SageVariableType)oPortConfig.Ints.Get("VariableType", 0), oPortConfig.Bools.Get("SingleLink", false), direction, portConfigs[i]);
                }
            }
        }

        public virtual SageNodeSlotConfig WriteToConfig()
        {
            Config.Strings.Set("Guid", m_szGuid);
            // SageBaseNode.ReadFromConfig reads this key to recreate a slot of the same type.
            Config.Ints.Set("NodeSlotType", (int)NodeSlotType);

            SageNodeSlotConfig oConfig = new SageNodeSlotConfig();
            oConfig.NodeSlotConfig = Config;

            for (int i = 0; i < m_oInputs.Count; ++i)
            {
                oConfig.NodePortInputs.Add(m_oInputs[i].WriteToConfig());
            }

            for (int i = 0; i < m_oOutputs.Count; ++i)
            {
                oConfig.NodePortOutputs.Add(m_oOutputs[i].WriteToConfig());
            }

            return oConfig;
        }

        public void ClearConfig()
        {
            m_oConfig = new SageConfigDictionary();
        }
    }
}
