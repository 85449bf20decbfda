
/*
 * Mirrors a float variable from the slot's library onto its single float output. The variable's
 * GUID comes from config. PostInit looks up the variable and subscribes to it, writing its current
 * value once and then every changed value. If there is no library, no variable matches, or the
 * match is not a float variable, the output is left untouched.
 */
namespace SageInternal
{
    /// <summary>
    /// Puts the value of a library variable, found by its GUID, on its float output.
    /// </summary>
    public class SageFloatVariableNodeSlot : SageBaseNodeSlot
    {
        private string m_szVariableGuid = string.Empty;
        /// <summary>
        /// Null until PostInit finds a matching float variable.
        /// </summary>
        private ISageFloatVariable m_oVariable;

        public SageFloatVariableNodeSlot()
        {
        }

        private static SageFloatVariableNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageFloatVariableNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.FloatVariable, new SageNodeSlotDefinition(Create));
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.FloatVariable; }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            if (Outputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Output);
            }
        }

        public override void PostInit()
        {
            base.PostInit();

            // The as cast yields null when the found variable is not an ISageFloatVariable.
            m_oVariable = (Library != null) ? Library.FindVariableByGuid(m_szVariableGuid) as ISageFloatVariable : null;

            if (m_oVariable != null)
            {
                m_oVariable.OnChanged += OnVariableChanged;
                // The current value is pushed right away, so the output is set even if the
                // variable never changes later.
                Outputs[0].Value = m_oVariable.Value;
            }
        }

        private void OnVariableChanged(SageVariableType variableType, object value)
        {
            // The value is passed on as received from the variable's event.
            Outputs[0].Value = value;
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            m_szVariableGuid = Config.Strings.Get("VariableGuid", m_szVariableGuid);
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            Config.Strings.Set("VariableGuid", m_szVariableGuid);

            return base.WriteToConfig();
        }
    }
}
