/*
 * Node slot holding an ordered list of animation names. It is registered with the factory under
 * the anim-list collection type and saved as a count plus one indexed string key per entry. The
 * anim-list state slot finds this slot among its parent node's slots and picks a name from the
 * list each time that state starts.
 */
using System.Collections.Generic;

namespace SageInternal
{
    /// <summary>
    /// The animation names an anim-list state picks from.
    /// </summary>
    public class SageAnimListStateCollectionNodeSlot : SageBaseNodeSlot
    {
        private List<string> m_oAnimations = new List<string>();

        public SageAnimListStateCollectionNodeSlot()
        {
        }

        private static SageAnimListStateCollectionNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageAnimListStateCollectionNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.AnimListStateCollection, new SageNodeSlotDefinition(Create));
        }

        public List<string> Animations
        {
            get { return m_oAnimations; }
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.AnimListStateCollection; }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            // Cleared first so that reading a config replaces the list instead of appending to it.
            // A missing count reads as 0, which leaves the list empty.
            m_oAnimations.Clear();

            int nCount = Config.Ints.Get("AnimationCount", 0);

            for (int i = 0; i < nCount; ++i)
            {
                // Keys run Animation0, Animation1 and so on. A missing key adds an empty name
                // instead of being skipped, so the list length always equals the stored count.
                m_oAnimations.Add(Config.Strings.Get("Animation" + i, string.Empty));
            }
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            // Reading stops at AnimationCount, so any higher-indexed Animation keys still in the
            // dictionary are ignored on the next read.
            Config.Ints.Set("AnimationCount", m_oAnimations.Count);

            for (int i = 0; i < m_oAnimations.Count; ++i)
            {
                Config.Strings.Set("Animation" + i, m_oAnimations[i]);
            }

            return base.WriteToConfig();
        }
    }
}
