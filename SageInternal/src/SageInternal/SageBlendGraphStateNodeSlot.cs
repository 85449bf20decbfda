/*
 * A state-graph node that stands for a whole blend graph, which is looked up by GUID in the
 * library and cached. Start, Stop and SetTargetInputWeight first update linked condition nodes
 * through the base class and then forward to the blend graph. Status, progress and wrap mode are
 * read from the blend graph. When the node is placed inside a blend graph instead, its float input
 * sets the referenced graph's InputWeight. IsFinished tells when the state has run far enough to
 * be left.
 */
using UnityEngine;

namespace SageInternal
{
    public class SageBlendGraphStateNodeSlot : SageBaseStateNodeSlot
    {
        private ISageBlendGraph m_oBlendGraph;
        private string m_oBlendGraphGuid = string.Empty;
        /// <summary>
        /// Defaults used until ReadFromConfig supplies stored values.
        /// </summary>
        private float m_fInTime = 0.25f;
        private float m_fOutTime = 0.25f;
        private float m_fInCost = 1.0f;

        public SageBlendGraphStateNodeSlot()
        {
        }

        private static SageBlendGraphStateNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageBlendGraphStateNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.BlendGraphState, new SageNodeSlotDefinition(Create));
        }

        public string BlendGraphGuid
        {
            get { return m_oBlendGraphGuid; }
            set 
            {
                // Dropping the cached graph makes the next BlendGraph read look up the new GUID.
                m_oBlendGraphGuid = value;
                m_oBlendGraph = null;
            }
        }

        public ISageBlendGraph BlendGraph
        {
            get
            {
                // The lookup is retried on every read while the result is null, so a graph or
                // library that appears later is still found.
                if(m_oBlendGraph == null)
                {
                    m_oBlendGraph = (Library != null) ? Library.FindBlendGraphByGuid(BlendGraphGuid) : null;
                }

                return m_oBlendGraph;
            }
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.BlendGraphState; }
        }

        public override bool IsFinished
        {
            get 
            {
                // No graph or an inactive graph counts as finished. Looping modes never finish
                // while active. Other modes finish once remaining time is at or below OutTime:
                // with MaxTime 3, CurrentTime 2.8 and OutTime 0.25, the remaining 0.2 means
                // finished.
                if (BlendGraph != null && BlendGraph.IsActive())
                {
                    if (BlendGraph.WrapMode == WrapMode.Loop || BlendGraph.WrapMode == WrapMode.PingPong || BlendGraph.WrapMode == WrapMode.ClampForever)
                    {
                        return false;
                    }
                    else
                    {
                        if( (BlendGraph.MaxTime - BlendGraph.CurrentTime) > OutTime)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        public override float InTime
        {
            get { return m_fInTime; }
            set { m_fInTime = value; }
        }

        public override float OutTime
        {
            get { return m_fOutTime; }
            set { m_fOutTime = value; }
        }

        public override float InCost
        {
            get { return m_fInCost; }
            set { m_fInCost = value; }
        }

        public override SageStatus Status
        {
            get { return (BlendGraph != null ? BlendGraph.Status : SageStatus.Stopped); }
        }

        public override float StatusPerc 
        {
            get
            {
                return (BlendGraph != null ? BlendGraph.StatusPerc : 0.0f);
            }
        }

        public override WrapMode WrapMode
        {
            get { return (BlendGraph != null ? BlendGraph.WrapMode : WrapMode.Default); }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            // In a state graph the node gets an untyped input and output for transitions; in a
            // blend graph it gets a single float input carrying weight.
            if (Graph.GraphType == SageGraphType.State)
            {
                if (Inputs.Count == 0)
                {
                    SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Input);
                }

                if (Outputs.Count == 0)
                {
                    SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Output);
                }
            }
            else if (Graph.GraphType == SageGraphType.Blend)
            {
                if (Inputs.Count == 0)
                {
                    SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
                }
            }
        }

        public override void Start(float startTime)
        {
            base.Start(startTime);

            if (BlendGraph != null)
            {
                BlendGraph.Start(startTime);
            }
        }

        public override void Stop(float stopTime)
        {
            base.Stop(stopTime);

            if (BlendGraph != null)
            {
                BlendGraph.Stop(stopTime);
            }
        }

        public override void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime)
        {
            base.SetTargetInputWeight(targetInputWeight, fullTransitionTime);

            if (BlendGraph != null)
            {
                BlendGraph.SetTargetInputWeight(targetInputWeight, fullTransitionTime);
            }
        }

        public override void PostInit()
        {
            if (BlendGraph != null)
            {
                // The referenced graph is parented to this node's graph and given the current
                // input weight, or 0 when the port has no value, before base.PostInit runs.
                BlendGraph.ParentGraph = Graph;
            }

            if (BlendGraph != null && Inputs.Count > 0 && Inputs[0].VariableType == SageVariableType.Float)
            {
                BlendGraph.InputWeight = Inputs[0].Value != null ? (float)Inputs[0].Value : 0.0f;
            }

            base.PostInit();
        }

        public override bool IsActive()
        {
            if(BlendGraph != null && BlendGraph.IsActive())
            {
                return true;
            }

            return base.IsActive();
        }

        public override void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
        {
            base.OnGraphStatusChanged(oldStatus, newStatus);

            // Only a top-level blend graph is stopped when the owning graph stops; a graph with a
            // TopParentBlendGraph is left alone.
            if (BlendGraph != null && BlendGraph.TopParentBlendGraph == null && newStatus == SageStatus.Stopped)
            {
                BlendGraph.Stop(0.0f);
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
        }

        public override void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            base.OnInputValueChanged(source, portIndex, value);

            // The cast requires the port-0 value to be a boxed float.
            if (BlendGraph != null && portIndex == 0 && Inputs.Count > 0 && Inputs[0].VariableType == SageVariableType.Float)
            {
                BlendGraph.InputWeight = (float)value;
            }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            // A missing GUID becomes empty. Fields are set directly and the cache is cleared so
            // the next BlendGraph read looks the graph up again.
            m_oBlendGraphGuid = Config.Strings.Get("BlendGraphGuid", string.Empty);
            m_oBlendGraph = null;

            m_fInTime = Config.Floats.Get("InTime", m_fInTime);
            m_fOutTime = Config.Floats.Get("OutTime", m_fOutTime);
            m_fInCost = Config.Floats.Get("InCost", m_fInCost);
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            // Fields are written into Config before base.WriteToConfig returns it.
            Config.Strings.Set("BlendGraphGuid", m_oBlendGraphGuid);

            Config.Floats.Set("InTime", m_fInTime);
            Config.Floats.Set("OutTime", m_fOutTime);
            Config.Floats.Set("InCost", m_fInCost);

            return base.WriteToConfig();
        }
    }
}
