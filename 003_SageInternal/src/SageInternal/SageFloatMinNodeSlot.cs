using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// Puts the minimum of the values on its linked float inputs on its float output.
    /// </summary>
    public class SageFloatMinNodeSlot : SageBaseNodeSlot
    {
        public SageFloatMinNodeSlot()
        {
        }

        private static SageFloatMinNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageFloatMinNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.FloatMin, new SageNodeSlotDefinition(Create));
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.FloatMin; }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            while (Inputs.Count < 2)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }

            if (Outputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Output);
            }
        }

        public override void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            bool bFound = false;
            float fResult = 0.0f;

            for (int i = 0; i < Inputs.Count; ++i)
            {
                if (Inputs[i].Links.Count > 0 && Inputs[i].Value != null)
                {
                    fResult = bFound ? Mathf.Min(fResult, (float)Inputs[i].Value) : (float)Inputs[i].Value;
                    bFound = true;
                }
            }

            Outputs[0].Value = fResult;
        }
    }
}
