/*
 * Blend-graph state slot whose clip changes each time the state starts, chosen at random from a
 * collection slot on the same parent node. In PostInit, if no blend graph is linked yet, it builds
 * a virtual blend graph with a single animation-clip node. That graph is named after the parent
 * state, uses the saved wrap mode and is linked through BlendGraphGuid before the base PostInit
 * runs. Start then writes the chosen animation name into that clip slot before calling the base
 * Start.
 */
using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// A state that plays one animation picked at random from its collection slot each time it
    /// starts. The clip lives in a virtual blend graph this slot makes for itself.
    /// </summary>
    public class SageAnimListStateNodeSlot : SageBlendGraphStateNodeSlot
    {
        private WrapMode m_eWrapMode = WrapMode.Default;

        public SageAnimListStateNodeSlot()
        {
        }

        private static SageAnimListStateNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageAnimListStateNodeSlot();
        }

        new public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.AnimListState, new SageNodeSlotDefinition(Create));
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.AnimListState; }
        }

        public override void PostInit()
        {
            ISageBlendGraph oBlendGraph = BlendGraph;

            if (oBlendGraph == null && Library != null)
            {
                // Built only when no graph is linked and the library is known. Because the graph
                // is virtual, the library's WriteToConfig skips it, so it is rebuilt here after
                // every load.
                oBlendGraph = SageFactory.CreateGraph(Library, SageGraphType.Blend, null, false) as ISageBlendGraph;
                oBlendGraph.VirtualGraph = true;
                oBlendGraph.Name = (Parent as SageBaseStateNode).Name;
                oBlendGraph.WrapMode = m_eWrapMode;

                // Start reads this node as the graph's first node and its clip slot as that node's
                // first slot, so nothing may be added ahead of it.
                SageFactory.CreateNode(oBlendGraph, SageNodeType.AnimationClip);

                BlendGraphGuid = oBlendGraph.Guid;
            }

            base.PostInit();

            // Post-initialises whichever graph the local holds, whether it was already linked or
            // just built. Nothing runs when there was neither a graph nor a library.
            if (oBlendGraph != null)
            {
                oBlendGraph.PostInit();
            }
        }

        public override void Start(float startTime)
        {
            SageAnimListStateCollectionNodeSlot oCollection = null;

            // Scans every slot of the parent node. If more than one collection slot exists, the
            // last one found is used.
            for (int i = 0; i < Parent.Slots.Count; ++i)
            {
                if (Parent.Slots[i] is SageAnimListStateCollectionNodeSlot)
                {
                    oCollection = Parent.Slots[i] as SageAnimListStateCollectionNodeSlot;
                }
            }

            // With no collection, or an empty one, the clip keeps the name it already had.
            // Random.Range with int bounds excludes the upper bound, so for 3 names it yields
            // index 0, 1 or 2.
            if (BlendGraph != null && oCollection != null && oCollection.Animations.Count > 0)
            {
                (BlendGraph.Nodes[0].Slots[0] as SageAnimationClipNodeSlot).Name = oCollection.Animations[Random.Range(0, oCollection.Animations.Count)];
            }

            base.Start(startTime);
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            // Stored as the enum's int value. When the key is absent the current value, Default
            // unless changed, is kept. It only reaches the graph built in PostInit, so it must be
            // read before PostInit runs.
            m_eWrapMode = (WrapMode)Config.Ints.Get("WrapMode", (int)m_eWrapMode);
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            Config.Ints.Set("WrapMode", (int)m_eWrapMode);

            return base.WriteToConfig();
        }
    }
}
