
/*
 * Trigger slot that acts when its name matches. It walks every link from its outputs and asks its
 * state graph to force each linked state, using that state's own in-time. EnsureAllPortsCreated
 * gives it one untyped output to link from. The trigger name is saved to config and read back from
 * it.
 */
namespace SageInternal
{
    /// <summary>
    /// Holds a trigger name. Triggered by that name, it forces its state graph into each state
    /// its output is linked to.
    /// </summary>
    public class SageTriggerNodeSlot : SageBaseNodeSlot
    {
        private string m_szTriggerName = string.Empty;

        public SageTriggerNodeSlot()
        {
        }

        private static SageTriggerNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageTriggerNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.Trigger, new SageNodeSlotDefinition(Create));
        }

        public string TriggerName
        {
            get { return m_szTriggerName; }
            set { m_szTriggerName = value; }
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.Trigger; }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            if (Outputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Output);
            }
        }

        public bool Trigger(string triggerName)
        {
            // Only a slot inside a state graph can force states. Elsewhere, or when the name does
            // not match, nothing happens and false is returned. Names are compared ordinally with
            // case ignored, so "Jump" matches "jump".
            SageStateGraph oStateGraph = Graph as SageStateGraph;

            if (oStateGraph == null || !m_szTriggerName.Equals(triggerName, System.StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            bool bTriggered = false;

            for (int i = 0; i < Outputs.Count; ++i)
            {
                for (int j = 0; j < Outputs[i].Links.Count; ++j)
                {
                    // Link targets whose parent is not a state slot are skipped, and each state is
                    // forced by its node's Name. With two linked states both are forced in turn,
                    // and the result is true if ForceState accepted either of them.
                    SageBaseStateNodeSlot oState = Outputs[i].Links[j].Target.Parent as SageBaseStateNodeSlot;

                    if (oState != null && oStateGraph.ForceState((oState.Parent as SageBaseStateNode).Name, oState.InTime))
                    {
                        bTriggered = true;
                    }
                }
            }

            return bTriggered;
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            // A missing entry keeps the current name.
            m_szTriggerName = Config.Strings.Get("TriggerName", m_szTriggerName);
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            Config.Strings.Set("TriggerName", m_szTriggerName);

            return base.WriteToConfig();
        }
    }
}
