using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// Puts the minimum of the values on its linked float inputs on its float output.
    /// </summary>
    public class SageFloatMinNodeSlot : SageFloatMinMaxNodeSlot
    {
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

        protected override float Pick(float a, float b)
        {
            return Mathf.Min(a, b);
        }
    }
}
