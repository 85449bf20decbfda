
/*
 * Reads a float input and sets the output weight of every float blend entry slot on the same
 * parent node. A first pass finds the entry with the largest Value at or below the input and the
 * entry with the smallest Value above it. A second pass gives those two linear weights and every
 * other entry 0. Entries are found by type among Parent.Slots, so the controller and its entries
 * must share a node.
 */
namespace SageInternal
{
    /// <summary>
    /// Drives the entries of its float blend node: the input falls between the two nearest entry
    /// values, which share the weight linearly; past the ends the end entry takes it all.
    /// </summary>
    public class SageFloatBlendControllerNodeSlot : SageBaseNodeSlot
    {
        public SageFloatBlendControllerNodeSlot()
        {
        }

        private static SageFloatBlendControllerNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageFloatBlendControllerNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.FloatBlendController, new SageNodeSlotDefinition(Create));
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.FloatBlendController; }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            if (Inputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }
        }

        public override void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            float fInput = (float)value;
            SageFloatBlendEntryNodeSlot oLower = null;
            SageFloatBlendEntryNodeSlot oUpper = null;

            for (int i = 0; i < Parent.Slots.Count; ++i)
            {
                SageFloatBlendEntryNodeSlot oEntry = Parent.Slots[i] as SageFloatBlendEntryNodeSlot;

                if (oEntry == null)
                {
                    continue;
                }

                // An entry whose Value equals the input counts as the lower one. With duplicate
                // Values the first in slot order is kept, because the comparisons are strict.
                if (oEntry.Value <= fInput && (oLower == null || oEntry.Value > oLower.Value))
                {
                    oLower = oEntry;
                }
                else if (oEntry.Value > fInput && (oUpper == null || oEntry.Value < oUpper.Value))
                {
                    oUpper = oEntry;
                }
            }

            float fUpperWeight = 0.0f;

            // The input is below every entry, so the lowest entry gets full weight: entries 0, 1,
            // 2 with input -1 give entry 0 weight 1.
            if (oLower == null)
            {
                fUpperWeight = 1.0f;
            }
            else if (oUpper != null)
            {
                // The divisor is positive, since the upper Value exceeds the input and the lower
                // does not. For example, entries 0 and 2 with input 0.5 give the upper 0.25 and
                // the lower 0.75.
                fUpperWeight = (fInput - oLower.Value) / (oUpper.Value - oLower.Value);
            }

            for (int i = 0; i < Parent.Slots.Count; ++i)
            {
                SageFloatBlendEntryNodeSlot oEntry = Parent.Slots[i] as SageFloatBlendEntryNodeSlot;

                // Entries without an output port are skipped.
                if (oEntry != null && oEntry.Outputs.Count > 0)
                {
                    oEntry.Outputs[0].Value = (oEntry == oUpper) ? fUpperWeight : ((oEntry == oLower) ? (1.0f - fUpperWeight) : 0.0f);
                }
            }
        }
    }
}
