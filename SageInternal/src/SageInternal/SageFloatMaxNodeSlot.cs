using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// Puts the maximum of the values on its linked float inputs on its float output.
    /// </summary>
    public class SageFloatMaxNodeSlot : SageFloatMinMaxNodeSlot
    {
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

        protected override float Pick(float a, float b)
        {
            return Mathf.Max(a, b);
        }
    }
}
