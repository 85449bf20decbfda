/*
 * A blend graph's CurrentTime and MaxTime are the largest values among its clip slots that have an
 * animation state and its nested blend graphs, and 0 when there are none. With SyncAnims on and
 * the graph active, each Update gathers the clip slots of this graph and of the graphs
 * PopulateChildGraphList adds. It computes their weighted mean rate in cycles per second and
 * advances a shared normalised time that wraps into [0, 1). Only then does the base update run.
 * WrapMode and SyncAnims are kept in the config.
 */
using System.Collections.Generic;

using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// A graph that blends animation clips. Its length is that of its longest clip. With SyncAnims
    /// set, all its clips share one normalised rate, the weighted mean of their own rates.
    /// </summary>
    public class SageBlendGraph : SageBaseGraph, ISageBlendGraph
    {
        private WrapMode m_eWrapMode = WrapMode.Default;
        private bool m_bSyncAnims = false;
        /// <summary>
        /// Weighted mean rate in cycles per second, set on each synced Update.
        /// </summary>
        private float m_fSyncNormalizedSpeed = 0.0f;
        /// <summary>
        /// -1 means not synchronising. Start sets it to 0 when SyncAnims is on, and the Mathf.Max
        /// in Update also lifts -1 to 0.
        /// </summary>
        private float m_fSyncNormalizedTime = -1.0f;

        public SageBlendGraph()
            : base(SageGraphType.Blend)
        {
        }

        public WrapMode WrapMode
        {
            get { return m_eWrapMode; }
            set { m_eWrapMode = value; }
        }

        public bool SyncAnims
        {
            get { return m_bSyncAnims; }
            set { m_bSyncAnims = value; }
        }

        public float SyncNormalizedSpeed
        {
            get { return m_fSyncNormalizedSpeed; }
        }

        public float SyncNormalizedTime
        {
            get { return m_fSyncNormalizedTime; }
        }

        public override float CurrentTime
        {
            // Nested blend graphs add their own CurrentTime, which recurses through this same
            // method for nested SageBlendGraph instances.
            get { return LongestTime(oClip => oClip.GetCurrentTime(), oGraph => oGraph.CurrentTime); }
        }

        public override float MaxTime
        {
            get { return LongestTime(oClip => oClip.GetMaxTime(), oGraph => oGraph.MaxTime); }
        }

        /// <summary>
        /// The longest time among the clips that have an animation state and the nested blend graphs.
        /// </summary>
        private float LongestTime(System.Func<SageAnimationClipNodeSlot, float> a_clipTime, System.Func<ISageBlendGraph, float> a_graphTime)
        {
            float fTime = 0.0f;

            for (int i = 0; i < Nodes.Count; ++i)
            {
                for (int j = 0; j < Nodes[i].Slots.Count; ++j)
                {
                    ISageNodeSlot oSlot = Nodes[i].Slots[j];

                    if (oSlot is SageAnimationClipNodeSlot && (oSlot as SageAnimationClipNodeSlot).AnimState != null)
                    {
                        fTime = Mathf.Max(fTime, a_clipTime(oSlot as SageAnimationClipNodeSlot));
                    }
                    else if (oSlot is SageBlendGraphStateNodeSlot && (oSlot as SageBlendGraphStateNodeSlot).BlendGraph != null)
                    {
                        fTime = Mathf.Max(fTime, a_graphTime((oSlot as SageBlendGraphStateNodeSlot).BlendGraph));
                    }
                }
            }

            return fTime;
        }

        public override void Start(float startTime)
        {
            // Reset on each start: 0 when syncing, -1 otherwise.
            m_fSyncNormalizedTime = (m_bSyncAnims ? 0.0f : -1.0f);

            base.Start(startTime);
        }

        public override void Update(float deltaTime)
        {
            if (m_bSyncAnims && IsActive())
            {
                float fRate = 0.0f;
                float fWeight = 0.0f;
                List<ISageGraph> oGraphs = new List<ISageGraph>();

                oGraphs.Add(this);
                // The list starts with this graph, so its own clips are counted along with those
                // of the graphs PopulateChildGraphList adds.
                PopulateChildGraphList(oGraphs);

                for (int g = 0; g < oGraphs.Count; ++g)
                {
                    for (int i = 0; i < oGraphs[g].Nodes.Count; ++i)
                    {
                        for (int j = 0; j < oGraphs[g].Nodes[i].Slots.Count; ++j)
                        {
                            SageAnimationClipNodeSlot oClip = oGraphs[g].Nodes[i].Slots[j] as SageAnimationClipNodeSlot;

                            // Clips with no length are skipped, so the division below never
                            // divides by zero.
                            if (oClip != null && oClip.AnimState != null && oClip.GetMaxTime() > 0.0f)
                            {
                                // Example: clip A with weight 0.75, speed 1 and length 2 s adds
                                // 0.375; clip B with weight 0.25, speed -2 and length 1 s adds
                                // 0.5. The speed is taken as a magnitude, so reversed clips count
                                // too, and the sum of 0.875 over a total weight of 1.0 gives 0.875
                                // cycles per second.
                                fRate += oClip.InputWeight * Mathf.Abs(oClip.FinalSpeed) / oClip.GetMaxTime();
                                fWeight += oClip.InputWeight;
                            }
                        }
                    }
                }

                // With zero total weight the speed is 0, and the time stays where it is.
                m_fSyncNormalizedSpeed = (fWeight > 0.0f) ? (fRate / fWeight) : 0.0f;
                m_fSyncNormalizedTime = Mathf.Max(m_fSyncNormalizedTime, 0.0f) + m_fSyncNormalizedSpeed * deltaTime;
                // Keeps the time within [0, 1). Example: 0.9 plus 0.875 × 0.2 gives 1.075, and
                // subtracting its floor of 1 leaves 0.075.
                m_fSyncNormalizedTime -= Mathf.Floor(m_fSyncNormalizedTime);
            }

            base.Update(deltaTime);
        }

        public override void ReadFromConfig(SageGraphConfig config, bool pasteOperation)
        {
            base.ReadFromConfig(config, pasteOperation);

            // Read after the base so they come from the config it just loaded. Missing keys keep
            // the current values.
            m_eWrapMode = (WrapMode)Config.Ints.Get("WrapMode", (int)m_eWrapMode);
            m_bSyncAnims = Config.Bools.Get("SyncAnims", m_bSyncAnims);
        }

        public override SageGraphConfig WriteToConfig()
        {
            // Written into Config before the base call builds the returned config.
            Config.Ints.Set("WrapMode", (int)m_eWrapMode);
            Config.Bools.Set("SyncAnims", m_bSyncAnims);

            return base.WriteToConfig();
        }
    }
}
