/*
 * Abstract base for state-graph nodes that tracks how long a state has been running and switches
 * linked condition nodes on and off. Start, Stop and SetTargetInputWeight walk every link on every
 * output port and set ReactionActive on any target whose parent is a SageConditionStateNodeSlot.
 * That flag becomes true on start or positive weight, and false on stop or weight at or below 0.
 * Subclasses supply status, progress, timing and wrap mode, and Update accumulates TimeInState
 * while Status is not Stopped.
 */
using UnityEngine;

namespace SageInternal
{
    public abstract class SageBaseStateNodeSlot : SageBaseNodeSlot
    {
        private float m_fTimeInState = 0.0f;

        protected SageBaseStateNodeSlot()
            : base()
        {
        }

        public float TimeInState
        {
            get { return m_fTimeInState; }
        }

        public abstract bool IsFinished
        {
            get;
        }

        public abstract SageStatus Status
        {
            get;
        }

        public abstract float StatusPerc
        {
            get;
        }

        public abstract float InTime
        {
            get;
            set;
        }

        public abstract float InCost
        {
            get;
            set;
        }

        public abstract float OutTime
        {
            get;
            set;
        }

        public abstract WrapMode WrapMode
        {
            get;
        }

        //--------------------------------------------------------------------------
        // Methods which will be overriden
        
        public virtual void Start(float startTime)
        {
            for (int i = 0; i < Outputs.Count; i++)
            {
                for (int j = 0; j < Outputs[i].Links.Count; j++)
                {
                    // Only links whose target port belongs to a condition node are affected; any
                    // other target is skipped.
                    if (Outputs[i].Links[j].Target.Parent is SageConditionStateNodeSlot)
                    {
                        (Outputs[i].Links[j].Target.Parent as SageConditionStateNodeSlot).ReactionActive = true;
                    }
                }
            }
        }

        public virtual void Stop(float stopTime)
        {
            for (int i = 0; i < Outputs.Count; i++)
            {
                for (int j = 0; j < Outputs[i].Links.Count; j++)
                {
                    if (Outputs[i].Links[j].Target.Parent is SageConditionStateNodeSlot)
                    {
                        (Outputs[i].Links[j].Target.Parent as SageConditionStateNodeSlot).ReactionActive = false;
                    }
                }
            }
        }

        public virtual void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime)
        {
            // Weight at or below 0 deactivates linked conditions and positive weight activates
            // them; a NaN weight matches neither branch and changes nothing.
            if (targetInputWeight <= 0.0f)
            {
                for (int i = 0; i < Outputs.Count; i++)
                {
                    for (int j = 0; j < Outputs[i].Links.Count; j++)
                    {
                        if (Outputs[i].Links[j].Target.Parent is SageConditionStateNodeSlot)
                        {
                            (Outputs[i].Links[j].Target.Parent as SageConditionStateNodeSlot).ReactionActive = false;
                        }
                    }
                }
            }
            else if (targetInputWeight > 0.0f)
            {
                for (int i = 0; i < Outputs.Count; i++)
                {
                    for (int j = 0; j < Outputs[i].Links.Count; j++)
                    {
                        if (Outputs[i].Links[j].Target.Parent is SageConditionStateNodeSlot)
                        {
                            (Outputs[i].Links[j].Target.Parent as SageConditionStateNodeSlot).ReactionActive = true;
                        }
                    }
                }
            }
        }

        public override void Update(float deltaTime)
        {
            // For example, three 0.016 frames while running give 0.048; the counter resets on the
            // first Update that sees Stopped, before base.Update runs.
            if (Status != SageStatus.Stopped)
            {
                m_fTimeInState = (m_fTimeInState + deltaTime);
            }
            else
            {
                m_fTimeInState = 0.0f;
            }

            base.Update(deltaTime);
        }
    }
}
