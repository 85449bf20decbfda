
namespace SageInternal
{
    /// <summary>
    /// One point of a float blend: its output carries the weight the controller gives it for the
    /// controller's input.
    /// </summary>
    public class SageFloatBlendEntryNodeSlot : SageBaseNodeSlot
    {
        private float m_fValue = 0.0f;

        public SageFloatBlendEntryNodeSlot()
        {
        }

        private static SageFloatBlendEntryNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageFloatBlendEntryNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.FloatBlendEntry, new SageNodeSlotDefinition(Create));
        }

        /// <summary>
        /// The controller input at which this entry has full weight.
        /// </summary>
        public float Value
        {
            get { return m_fValue; }
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.FloatBlendEntry; }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            if (Outputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Output);
            }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            m_fValue = Config.Floats.Get("Value", m_fValue);
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            Config.Floats.Set("Value", m_fValue);

            return base.WriteToConfig();
        }
    }
}
