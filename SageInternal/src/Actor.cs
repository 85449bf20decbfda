/*
 * Runs one AI actor, which holds a behaviour tree built from a prefab, a list of running actions
 * and a queue of stimuli sorted by priority. ActorManager's FixedUpdate calls Process on each
 * listed actor and then ProcessStimuli on each one. Process completes actions whose exit
 * conditions fail, advances the remaining actions and evaluates the tree. ProcessStimuli evaluates
 * the tree once per queued stimulus and exposes that stimulus through ActiveStimulus while it
 * does. Running actions enter and leave through AddRunningAction and RemoveRunningAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Actor : MonoBehaviour
{
    [SerializeField]
    private BehaviourTree m_behaviourTreePrefab;
    [SerializeField]
    private bool m_canConsumeInput;
    /// <summary>
    /// ConditionBehaviourLevel reads this and compares it with an inclusive threshold.
    /// </summary>
    public int BehaviourLevel;

    // Composition
    private BehaviourTree m_behaviourTree;

    /// <summary>
    /// Non-null only inside the ProcessStimuli loop. PostStimulus checks this to decide which list
    /// receives a new stimulus.
    /// </summary>
    private Stimulus m_activeStimulus;
    private List<Action> m_runningActions = new List<Action>();
    /// <summary>
    /// GetRunningActions shares this result list. Each query clears and refills it, so the next
    /// query overwrites any list already returned.
    /// </summary>
    private List<Action> m_runningActionsQuery = new List<Action>();
    private List<Stimulus> m_stimuli = new List<Stimulus>();
    /// <summary>
    /// Stimuli posted while ProcessStimuli is iterating go here, so m_stimuli does not change
    /// mid-loop. They become the queue for the next pass.
    /// </summary>
    private List<Stimulus> m_stimuliBuffer = new List<Stimulus>();

    public Stimulus ActiveStimulus
    {
        get { return m_activeStimulus; }
    }

    public bool HasStimuli
    {
        get { return m_stimuli.Count > 0; }
    }

    public bool CanConsumeInput
    {
        get { return m_canConsumeInput; }
    }

    private void Awake()
    {
        // Builds this actor's tree from the serialized prefab, passing this transform. Unity runs
        // Awake before OnEnable, so the tree exists before the actor registers with the manager.
        m_behaviourTree = ObjectUtils.Instantiate<BehaviourTree>(m_behaviourTreePrefab, transform);
    }

    private void OnEnable()
    {
        // The manager may not exist yet when an actor is enabled. ActorManager.Start later finds
        // such actors with FindObjectsOfType.
        if (ActorManager.Instance)
        {
            // Register with the actor manager
            ActorManager.Instance.Add(this);
        }
    }

    private void OnDisable()
    {
        if (ActorManager.Instance)
        {
            // Unregister with the actor manager
            ActorManager.Instance.Remove(this);
        }
    }

    /// <summary>
    /// Entry point for regular updates which can be called on a clock to many actors
    /// </summary>
    public void Process()
    {
        // Exit conditions run first, so actions that should end are completed before they are
        // processed this tick and before the tree picks new ones.
        CheckRunningActionExitConditions(false);

        ProcessRunningActions();

        EvaluateBehaviourTree(false);
    }

    /// <summary>
    /// Entry point for stimulus updates which should *not* be called on a clock to evaluate AI individually
    /// </summary>
    public void ProcessStimuli()
    {
        for (int i = 0; i < m_stimuli.Count; ++i)
        {
            m_activeStimulus = m_stimuli[i];

            // Running actions get a chance to exit in response to this stimulus before the tree is
            // evaluated against it.
            CheckRunningActionExitConditions(true);

            EvaluateBehaviourTree(true);
        }

        // Every queued stimulus was handled above. The buffer, which PostStimulus keeps sorted,
        // becomes the queue for the next call.
        m_stimuli.Clear();

        m_stimuli.AddRange(m_stimuliBuffer);
        m_stimuliBuffer.Clear();

        m_activeStimulus = null;
    }

    public void PostStimulus(Stimulus a_stimulus)
    {
        // Insert stimuli in descending priority order
        List<Stimulus> stimuli = m_activeStimulus == null ? m_stimuli : m_stimuliBuffer;
        // Inserts before the first entry with a larger Priority value, which keeps ascending
        // Priority order and keeps equal values in arrival order. Posting 4 into [1, 3, 5] gives
        // [1, 3, 4, 5], and a second 3 lands after the existing 3.
        int index = 0;
        for (; index < stimuli.Count; ++index)
        {
            if (a_stimulus.Priority < stimuli[index].Priority)
            {
                break;
            }
        }
        stimuli.Insert(index, a_stimulus);
    }

    public void AddRunningAction(Action a_action)
    {
        m_runningActions.Add(a_action);

        // Adjust capacity to reduce memory copy operations
        m_runningActionsQuery.Capacity = m_runningActions.Capacity;
    }

    public void RemoveRunningAction(Action a_action)
    {
        m_runningActions.Remove(a_action);

        // Adjust capacity to reduce memory copy operations
        m_runningActionsQuery.Capacity = m_runningActions.Capacity;
    }

    /// <summary>
    /// Returns the first running action, in insertion order, that is a T or derives from T. Returns
    /// null when none match.
    /// </summary>
    public T GetRunningAction<T>() where T : Action
    {
        for (int i = 0; i < m_runningActions.Count; ++i)
        {
            T action = m_runningActions [i] as T;
            if (action != null)
            {
                return action;
            }
        }

        return null;
    }

    public Action GetRunningAction(Type a_type)
    {
        for (int i = 0; i < m_runningActions.Count; ++i)
        {
            Action action = m_runningActions [i];
            if (a_type.IsAssignableFrom(action.GetType()))
            {
                return action;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the shared m_runningActionsQuery list, so copy it if it must survive another query.
    /// </summary>
    public List<Action> GetRunningActions(Type a_type)
    {
        m_runningActionsQuery.Clear();

        for (int i = 0; i < m_runningActions.Count; ++i)
        {
            Action action = m_runningActions [i];
            if (a_type.IsAssignableFrom(action.GetType()))
            {
                m_runningActionsQuery.Add(action);
            }
        }

        return m_runningActionsQuery;
    }

    public List<Action> GetRunningActions(Action.Category a_categories)
    {
        m_runningActionsQuery.Clear();

        for (int i = 0; i < m_runningActions.Count; ++i)
        {
            Action action = m_runningActions [i];
            // Categories is a bit mask, so an action matches when it shares any flag with
            // a_categories. A mask of two categories returns actions in either one.
            if ((action.Categories & a_categories) != 0)
            {
                m_runningActionsQuery.Add(action);
            }
        }

        return m_runningActionsQuery;
    }

    public void ClearAllActions()
    {
        // Clear running actions
        for (int i = m_runningActions.Count - 1; i >= 0; --i)
        {
            // Walking from the end keeps the remaining indices valid if Complete removes the
            // action from m_runningActions.
            Action action = m_runningActions [i];
            action.Complete();
        }
    }

    public void ClearInterruptedActions()
    {
        int index = 0;
        while (index < m_runningActions.Count)
        {
            Action action = m_runningActions [index];

            // Only interrupted actions are completed. The index is left unchanged after Complete
            // because the loop expects the next action to shift into this slot.
            if (!action.Interrupted)
            {
                ++index;
                continue;
            }

            action.Complete();
        }
    }

    private void CheckRunningActionExitConditions(bool a_stimulus)
    {
        int index = 0;
        while (index < m_runningActions.Count)
        {
            Action runningAction = m_runningActions [index];

            // An action whose exit conditions still pass stays and the index moves on. An action
            // that fails is completed at its current position.
            if (runningAction.CheckExitConditions(a_stimulus))
            {
                ++index;
                continue;
            }

            runningAction.Complete();

            // Don't increment index, we just removed it
        }
    }

    private void EvaluateBehaviourTree(bool a_stimulus)
    {
        m_behaviourTree.Evaluate(a_stimulus);
    }

    private void ProcessRunningActions()
    {
        int index = 0;
        while (index < m_runningActions.Count)
        {
            Action action = m_runningActions [index];

            // A true result keeps the action running. A false result means it finished, and the
            // loop then expects it to have left m_runningActions already.
            if (action.Process())
            {
                ++index;
                continue;
            }

            // Don't increment index, we just removed it
        }
    }
}
