
/*
 * Keeps the latest float that arrives on input 1 and tests it each update against a comparison
 * mode and threshold read from config. The test runs only while ReactionActive is on. When it
 * passes, the first state reached through the output links is entered through the owning state
 * graph, using that state's InTime. In Finished mode the float is ignored, and the test asks
 * whether any state feeding input 0 is running and finished.
 */
namespace SageInternal
{
    /// <summary>
    /// A transition. While the state linked into input 0 runs, it watches the float on input 1
    /// (or that state finishing) and, when its test passes, moves the graph to the states its
    /// output is linked to.
    /// </summary>
    public class SageConditionStateNodeSlot : SageBaseNodeSlot
    {
        /// <summary>
        /// The enum's integer values are what config stores under "Comparison" (Less 0, Greater 1,
        /// Finished 2), so reordering the members changes what saved graphs mean.
        /// </summary>
        private enum Comparison
        {
            Less,
            Greater,
            Finished
        }

        private const int mc_nStateInputPortIndex = 0;
        private const int mc_nValueInputPortIndex = 1;

        private bool m_bReactionActive;
        /// <summary>
        /// Finished is the default, so a slot whose config has no "Comparison" key waits on its
        /// source state rather than on the float.
        /// </summary>
        private Comparison m_eComparison = Comparison.Finished;
        private float m_fThreshold = 0.0f;
        /// <summary>
        /// Stays 0 until a value arrives on input 1. With Less and a threshold of 0.5, the test
        /// passes before any value is seen, because 0 &lt; 0.5.
        /// </summary>
        private float m_fValue;

        public SageConditionStateNodeSlot()
        {
        }

        private static SageConditionStateNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageConditionStateNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.ConditionState, new SageNodeSlotDefinition(Create));
        }

        /// <summary>
        /// Set by the source state while it runs; the test is only made while this is on.
        /// </summary>
        public bool ReactionActive
        {
            get { return m_bReactionActive; }
            set { m_bReactionActive = value; }
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.ConditionState; }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            // Ports are added by count, so existing ports keep their indices. Input 0 carries no
            // value and only holds links from source states; input 1 carries the float.
            if (Inputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Input);
            }

            if (Inputs.Count == 1)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }

            if (Outputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Output);
            }
        }

        public override void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            // Values arriving on any other port, including the state port, are ignored.
            if (portIndex == mc_nValueInputPortIndex)
            {
                m_fValue = (float)value;
            }
        }

        /// <summary>
        /// Reports the reaction flag, not whether the condition currently holds.
        /// </summary>
        public override bool IsActive()
        {
            return m_bReactionActive;
        }

        private bool IsMet()
        {
            switch (m_eComparison)
            {
                // Both comparisons are strict: a value equal to the threshold passes neither, so a
                // threshold of 1 with value 1 never fires.
                case Comparison.Less:
                    return (m_fValue < m_fThreshold);
                case Comparison.Greater:
                    return (m_fValue > m_fThreshold);
                // Also catches any integer from config outside the enum's range, which therefore
                // behaves like Finished.
                default:
                {
                    for (int i = 0; i < Inputs[mc_nStateInputPortIndex].Links.Count; ++i)
                    {
                        SageBaseStateNodeSlot oSource = Inputs[mc_nStateInputPortIndex].Links[i].Source.Parent as SageBaseStateNodeSlot;

                        // A source counts only if it is not Stopped and reports IsFinished; any
                        // one of several linked sources is enough.
                        if (oSource != null && oSource.Status != SageStatus.Stopped && oSource.IsFinished)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            SageStateGraph oStateGraph = Graph as SageStateGraph;

            // IsMet is evaluated last, so the test is skipped when the reaction is off or the slot
            // does not sit in a state graph.
            if (!m_bReactionActive || oStateGraph == null || !IsMet())
            {
                return;
            }

            for (int i = 0; i < Outputs.Count; ++i)
            {
                for (int j = 0; j < Outputs[i].Links.Count; ++j)
                {
                    // Targets that are not state slots are skipped. Because of the return, only
                    // the first state found in output-then-link order is entered.
                    SageBaseStateNodeSlot oState = Outputs[i].Links[j].Target.Parent as SageBaseStateNodeSlot;

                    if (oState != null)
                    {
                        oStateGraph.EnterState(oState, oState.InTime);
                        return;
                    }
                }
            }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            // Keys missing from config leave the current field values as defaults.
            m_eComparison = (Comparison)Config.Ints.Get("Comparison", (int)m_eComparison);
            m_fThreshold = Config.Floats.Get("Threshold", m_fThreshold);
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            // Fields are stored in Config before the base call returns it.
            Config.Ints.Set("Comparison", (int)m_eComparison);
            Config.Floats.Set("Threshold", m_fThreshold);

            return base.WriteToConfig();
        }
    }
}
