/*
 * Base for slots that fold their linked float inputs into one output using Pick, which subclasses
 * supply. On any input change every input is rescanned, not just the one that changed.
 */
namespace SageInternal
{
    /// <summary>
    /// Puts the value picked from its linked float inputs (by Pick, pair by pair) on its float output.
    /// </summary>
    public abstract class SageFloatMinMaxNodeSlot : SageBaseNodeSlot
    {
        protected abstract float Pick(float a, float b);

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            // Guarantees at least two inputs; any further inputs are kept and also scanned.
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
                // Unlinked inputs and null values are skipped, so a value left on a disconnected
                // port does not count; if none qualifies, the output is 0.
                if (Inputs[i].Links.Count > 0 && Inputs[i].Value != null)
                {
                    // The first qualifying value seeds the result, so no identity value is needed:
                    // inputs 3 and -2 give Pick(3, -2).
                    fResult = bFound ? Pick(fResult, (float)Inputs[i].Value) : (float)Inputs[i].Value;
                    bFound = true;
                }
            }

            // Relies on EnsureAllPortsCreated having added the output.
            Outputs[0].Value = fResult;
        }
    }
}
