/*
 * Slot that drives a nested state graph from the state that owns it. The graph is looked up in the
 * library, on first use, by the GUID read from config; Start, Stop, target weights and a float
 * input weight are then passed on to it. Finished state, status and progress come from the nested
 * graph, and fall back to stopped and zero when no graph is found. PostInit gives the nested graph
 * this slot's graph as its parent. When that graph stops, the nested one is stopped with a stop
 * time of 0.
 */
using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// A state that runs a nested state graph, found by its GUID in the library.
    /// </summary>
    public class SageStateMachineStateNodeSlot : SageBaseStateNodeSlot
    {
        /// <summary>
        /// Cached result of the library lookup. While it is null, every StateGraph read tries the
        /// lookup again. ReadFromConfig resets it.
        /// </summary>
        private ISageStateGraph m_oStateGraph;
        private string m_szStateGraphGuid = string.Empty;
        /// <summary>
        /// Defaults for the transition times and in-cost. They stay in force when the config has no
        /// entry for them.
        /// </summary>
        private float m_fInTime = 0.25f;
        private float m_fOutTime = 0.25f;
        private float m_fInCost = 1.0f;

        public SageStateMachineStateNodeSlot()
        {
        }

        private static SageStateMachineStateNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageStateMachineStateNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.StateMachineState, new SageNodeSlotDefinition(Create));
        }

        public ISageStateGraph StateGraph
        {
            get
            {
                if (m_oStateGraph == null)
                {
                    // With no library, or no graph for the GUID, the field stays null, and the
                    // next read looks the graph up again.
                    m_oStateGraph = (Library != null) ? Library.FindStateGraphByGuid(m_szStateGraphGuid) : null;
                }

                return m_oStateGraph;
            }
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.StateMachineState; }
        }

        /// <summary>
        /// A nested machine is finished once it has stopped.
        /// </summary>
        public override bool IsFinished
        {
            get { return (StateGraph == null || !StateGraph.IsActive()); }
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
            get { return (StateGraph != null ? StateGraph.Status : SageStatus.Stopped); }
        }

        public override float StatusPerc
        {
            get { return (StateGraph != null ? StateGraph.StatusPerc : 0.0f); }
        }

        public override WrapMode WrapMode
        {
            get { return WrapMode.Default; }
        }

        /// <summary>
        /// A state graph gets one untyped input and one untyped output. A blend graph gets only a
        /// float input, whose value OnInputValueChanged passes on as the nested graph's input
        /// weight. Ports are added only when none exist in that direction, so calling this again
        /// adds no duplicates.
        /// </summary>
        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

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

            if (StateGraph != null)
            {
                StateGraph.Start(startTime);
            }
        }

        public override void Stop(float stopTime)
        {
            base.Stop(stopTime);

            if (StateGraph != null)
            {
                StateGraph.Stop(stopTime);
            }
        }

        public override void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime)
        {
            base.SetTargetInputWeight(targetInputWeight, fullTransitionTime);

            if (StateGraph != null)
            {
                StateGraph.SetTargetInputWeight(targetInputWeight, fullTransitionTime);
            }
        }

        public override void PostInit()
        {
            // The nested graph gets its parent link before base.PostInit runs.
            if (StateGraph != null)
            {
                StateGraph.ParentGraph = Graph;
            }

            base.PostInit();
        }

        public override bool IsActive()
        {
            // A running nested graph keeps this state active even when the base state alone would
            // report inactive.
            if (StateGraph != null && StateGraph.IsActive())
            {
                return true;
            }

            return base.IsActive();
        }

        public override void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
        {
            base.OnGraphStatusChanged(oldStatus, newStatus);

            // Only a stop of the owning graph is passed down, with a stop time of 0; other status
            // changes leave the nested graph alone.
            if (StateGraph != null && newStatus == SageStatus.Stopped)
            {
                StateGraph.Stop(0.0f);
            }
        }

        public override void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            base.OnInputValueChanged(source, portIndex, value);

            // Only input 0, and only when it is a float port (the blend-graph layout), sets the
            // nested input weight. The value is unboxed as float, so it must arrive as a boxed
            // float.
            if (portIndex == 0 && Inputs[0].VariableType == SageVariableType.Float && StateGraph != null)
            {
                StateGraph.InputWeight = (float)value;
            }
        }

        //--------------------------------------------------------------------------
        // Configuration API

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            m_szStateGraphGuid = Config.Strings.Get("StateGraphGuid", string.Empty);
            // Dropping the cached graph makes the next StateGraph read look it up by the newly
            // read GUID.
            m_oStateGraph = null;

            // A missing entry keeps the current value, so the defaults or earlier values survive.
            m_fInTime = Config.Floats.Get("InTime", m_fInTime);
            m_fOutTime = Config.Floats.Get("OutTime", m_fOutTime);
            m_fInCost = Config.Floats.Get("InCost", m_fInCost);
        }

        public override SageNodeSlotConfig WriteToConfig()
        {
            // The fields are written into Config first, and base.WriteToConfig's result is
            // returned.
            Config.Strings.Set("StateGraphGuid", m_szStateGraphGuid);

            Config.Floats.Set("InTime", m_fInTime);
            Config.Floats.Set("OutTime", m_fOutTime);
            Config.Floats.Set("InCost", m_fInCost);

            return base.WriteToConfig();
        }
    }
}
