/*
 * Spreads one float direction in degrees over the float outputs, one output per direction, spaced
 * 360 divided by the output count apart and starting at 0. Every new input recomputes all output
 * weights from each output's angular distance to the direction. An output gets weight only when
 * the direction lies within one spacing of it.
 */
using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// Turns a direction in degrees into weights for evenly spread directions, clockwise from 0.
    /// The two directions either side share the weight by how near each is; 45 with four
    /// directions gives 0.5 to output 0 and 0.5 to output 1.
    /// </summary>
    public class SageDirectionBlendNodeSlot : SageBaseNodeSlot
    {
        /// <summary>
        /// Read from config. EnsureAllPortsCreated only adds outputs up to this count and never
        /// removes any.
        /// </summary>
        private int m_nDirectionCount = 4;

        public SageDirectionBlendNodeSlot()
        {
        }

        private static SageDirectionBlendNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageDirectionBlendNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.DirectionBlend, new SageNodeSlotDefinition(Create));
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.DirectionBlend; }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            if (Inputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }

            while (Outputs.Count < m_nDirectionCount)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Output);
            }
        }

        public override void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            float fDirection = (float)value;
            // Spacing comes from the actual output count, not from m_nDirectionCount, so extra
            // outputs left from a larger count still take part.
            float fSpacing = 360.0f / Outputs.Count;

            for (int i = 0; i < Outputs.Count; ++i)
            {
                // DeltaAngle gives the shortest wrapped difference, so 350 is 10 from 0. With four
                // outputs, output 0 gets 1 - 10/90 ≈ 0.889 and output 3 (at 270) gets 1 - 80/90 ≈
                // 0.111.
                float fDistance = Mathf.Abs(Mathf.DeltaAngle(fDirection, i * fSpacing));

                // Clamping at 0 zeroes every output more than one spacing away.
                Outputs[i].Value = Mathf.Max(0.0f, 1.0f - (fDistance / fSpacing));
            }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            // A missing key keeps the current count, 4 by default.
            m_nDirectionCount = Config.Ints.Get("DirectionCount", m_nDirectionCount);
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            Config.Ints.Set("DirectionCount", m_nDirectionCount);

            return base.WriteToConfig();
        }
    }
}
