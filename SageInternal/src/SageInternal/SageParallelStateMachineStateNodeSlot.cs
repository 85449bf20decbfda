
/*
 * State node whose nested state graph is flagged Parallel. Its IsFinished is always true, so a
 * state graph holding it as current can move on along its links at the next update. A
 * Finished-mode condition watching it passes as soon as it is not stopped.
 */
namespace SageInternal
{
    /// <summary>
    /// A nested state graph that runs beside its parent: it never holds the parent state back.
    /// </summary>
    public class SageParallelStateMachineStateNodeSlot : SageStateMachineStateNodeSlot
    {
        public SageParallelStateMachineStateNodeSlot()
        {
        }

        private static SageParallelStateMachineStateNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageParallelStateMachineStateNodeSlot();
        }

        /// <summary>
        /// The new keyword hides the base Register; each Register must be called for both node
        /// types to be registered.
        /// </summary>
        new public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.ParallelStateMachineState, new SageNodeSlotDefinition(Create));
        }

        public override SageNodeSlotType NodeSlotType
        {
            get { return SageNodeSlotType.ParallelStateMachineState; }
        }

        public override bool IsFinished
        {
            get { return true; }
        }

        public override void PostInit()
        {
            // The flag is set before base.PostInit, so it is already in place while the base setup
            // runs; a null StateGraph is skipped.
            if (StateGraph != null)
            {
                StateGraph.Parallel = true;
            }

            base.PostInit();
        }
    }
}
