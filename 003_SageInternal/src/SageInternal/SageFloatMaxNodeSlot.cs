using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// Puts the maximum of the values on its linked float inputs on its float output.
    /// </summary>
    public class SageFloatMaxNodeSlot : SageBaseNodeSlot
    {
        public SageFloatMaxNodeSlot()
        {
        }

        private static SageFloatMaxNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageFloatMaxNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.FloatMax, new SageNodeSlotDefinition(Create));
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.FloatMax; }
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
                    fResult = bFound ? Mathf.Max(fResult, (float)Inputs[i].Value) : (float)Inputs[i].Value;
                    bFound = true;
                }
            }

            Outputs[0].Value = fResult;
        }
    }
}
