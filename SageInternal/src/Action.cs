/*
 * Base behaviour for actions an Actor runs. Evaluate decides whether the action may start: it
 * checks self-interruption, then priority against the running actions of the same categories, then
 * entry conditions; if all pass, it flags those running actions as interrupted and calls Begin.
 * Begin registers the action with the Actor, may post a stimulus and subscribes to animation
 * events. Complete undoes this, sends "_stop" for effects still started and fires OnCompleted. The
 * subclasses shown call the base Begin and Complete from their overrides.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ActionRef))]
public abstract class Action : MonoBehaviour, IConditionOwner {
	public delegate void ActionDelegate(Action a_action);

	public enum Category {
		UpperBody = 1,
		LowerBody = 2
	}

	[SerializeField]
	[HideInInspector]
	private ConditionAND m_entryCondition;
	public ConditionAND EntryCondition {
		get {
			return m_entryCondition;
		}
		set {
			m_entryCondition = value;
		}
	}

	[SerializeField]
	[HideInInspector]
	private ConditionAND m_exitCondition;
	public ConditionAND ExitCondition {
		get {
			return m_exitCondition;
		}
		set {
			m_exitCondition = value;
		}
	}

	[SerializeField]
	[HideInInspector]
	private Category m_categories;
	public Category Categories {
		get {
			return m_categories;
		}
		set {
			m_categories = value;
		}
	}

	[SerializeField]
	private bool m_postStimulii;

	[SerializeField]
	private bool m_interruptSelf;

	[SerializeField]
	private bool m_ignoreAnimationEffects;

	/// <summary>
	/// Keys whose "&lt;key&gt;_start" animation event fired without a matching "_stop"; Complete
	/// triggers "&lt;key&gt;_stop" for each left here so no effect outlives the action.
	/// </summary>
	private List<string> m_startedEffects = new List<string>();

	/// <summary>
	/// Static, so one slot is shared by every action; Evaluate sets it on entry and resets it to
	/// null on each of its exit paths.
	/// </summary>
	private static Action m_evaluatingAction;
	protected static Action EvaluatingAction {
		get {
			return m_evaluatingAction;
		}
	}

	private Actor m_actor;
	public bool Interrupted {
		get {
			return m_interrupted;
		}
	}
	public Actor Actor {
		get {
			return m_actor;
		}
	}

	private Action.ActionDelegate m_onCompleted;
	public Action.ActionDelegate OnCompleted {
		get {
			return m_onCompleted;
		}
		set {
			m_onCompleted = value;
		}
	}

	/// <summary>
	/// Found by walking up from the parent on every access; it is not cached.
	/// </summary>
	private ActionTree ActionTree {
		get {
			return ObjectUtils.GetParent<ActionTree>(transform.parent);
		}
	}

	/// <summary>
	/// Filled in Start from the ActionTree and compared in EvaluateAgainstOtherActions.
	/// </summary>
	private int m_priority;
	private int Priority {
		get {
			return m_priority;
		}
	}

	private bool m_isRunning;
	public bool IsRunning {
		get {
			return m_isRunning;
		}
	}

	protected bool PostStimulii {
		get {
			return m_postStimulii;
		}
	}

	private bool m_interrupted;
	
	protected virtual void Awake() {
	}
	
	/// <summary>
	/// Actor and priority are resolved here, so Evaluate relies on Start having run first.
	/// </summary>
	protected virtual void Start() {
		m_actor = ObjectUtils.GetParent<Actor>(transform.parent);
		m_priority = ActionTree.GetPriority(this);
	}
	
	protected virtual void OnDestroy() {
	}
	
	public void Evaluate(bool a_stimulus) {
		m_evaluatingAction = this;

		// A running action is evaluated again only if it may interrupt itself.
		if (m_isRunning && !m_interruptSelf) {
			m_evaluatingAction = null;
			return;
		}

		Actor actor = Actor;
		List<Action> runningActions = actor.GetRunningActions(Categories);

		if (!EvaluateAgainstOtherActions(runningActions)) {
			m_evaluatingAction = null;
			return;
		}

		bool passed = CheckEntryConditions(a_stimulus);
		if (!passed) {
			m_evaluatingAction = null;
			return;
		}

		// Input is consumed only after every check has passed, just before the action starts.
		if (actor.CanConsumeInput) {
			InputManager.Instance.ButtonConsumer.Process(this);
		}

		// interrupt running actions with same category
		for (int i = 0; i < runningActions.Count; i++) {
			// Interrupt only sets a flag; the running action keeps running until it completes
			// itself.
			Action runningAction = runningActions[i];
			runningAction.Interrupt();
		}
		
		// interrupt self if interruptSelf passes
		if (m_isRunning) {
			Interrupt();
		}
		actor.ClearInterruptedActions();
		
		Begin();

		m_evaluatingAction = null;
	}

	/// <summary>
	/// Inverted check: with an exit condition, this returns true only when the condition fails;
	/// with none, it always returns true.
	/// </summary>
	public bool CheckExitConditions(bool a_stimulus) {
		if (m_exitCondition == null) {
			return true;
		}

		return !m_exitCondition.DoCheck();
	}
	
	public virtual bool Begin() {
		Actor.AddRunningAction(this);
		m_isRunning = true;
		
		if (m_postStimulii) {
			Actor.PostStimulus(new StimulusAction(this, ActionEvent.Begin));
		}
		
		if (!m_ignoreAnimationEffects) {
			// Expects the Actor to carry a Controller whose Model has an Animator.
			Controller controller = m_actor.GetComponent<Controller>();
			AnimatorEvents events = AnimatorEvents.Get(controller.Model.Animator);
			events.OnAnimationEvent += OnAnimationEvent;
		}

		return true;
	}
	
	public virtual bool Process() {
		return true;
	}
	
	public virtual void Complete() {
		if (!m_ignoreAnimationEffects) {
			Controller controller = m_actor.GetComponent<Controller>();
			AnimatorEvents events = AnimatorEvents.Get(controller.Model.Animator);
			events.OnAnimationEvent -= OnAnimationEvent;

			foreach (string key in m_startedEffects) {
				controller.EffectSet.Trigger(key + "_stop", controller.Model);
			}
			m_startedEffects.Clear();
		}

		Actor.RemoveRunningAction(this);
		m_isRunning = false;
		// Cleared so the next run starts uninterrupted.
		m_interrupted = false;
		
		if (m_postStimulii) {
			Actor.PostStimulus(new StimulusAction(this, ActionEvent.Complete));
		}
		
		if (m_onCompleted != null) {
			m_onCompleted(this);
		}
	}

	protected void PostCustomStimulus() {
		Actor.PostStimulus(new StimulusAction(this, ActionEvent.Custom));
	}
	
	private void Interrupt() {
		m_interrupted = true;
	}

	/// <summary>
	/// A running action with a lower priority value blocks this one. For example, running priority
	/// 1 against this action's 3 rejects it, while equal values do not block.
	/// </summary>
	private bool EvaluateAgainstOtherActions(List<Action> a_runningActions) {
		for (int i = 0; i < a_runningActions.Count; i++) {
			Action runningAction = a_runningActions[i];
			if (runningAction == this && !m_interruptSelf) {
				return false;
			}

			if (runningAction.Priority < this.Priority) {
				return false;
			}
		}

		return true;
	}
	
	private bool CheckEntryConditions(bool a_stimulus) {
		if (m_entryCondition == null) {
			return true;
		}

		return m_entryCondition.DoCheck();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent) {
		// Example: "effect_sparks_start" loses its 7-character prefix, is triggered as
		// "sparks_start", then loses "_start" (6 characters) and "sparks" is recorded. A "_stop"
		// suffix (5 characters) removes the key instead.
		if (a_animationEvent.stringParameter.StartsWith("effect_")) {
			string effectKey = a_animationEvent.stringParameter.Remove(0, 7);
			Controller controller = m_actor.GetComponent<Controller>();
			controller.EffectSet.Trigger(effectKey, controller.Model);

			if (effectKey.EndsWith("_start")) {
				effectKey = effectKey.Remove(effectKey.Length - 6, 6);
				m_startedEffects.Add(effectKey);
			} else if (effectKey.EndsWith("_stop")) {
				effectKey = effectKey.Remove(effectKey.Length - 5, 5);
				m_startedEffects.Remove(effectKey);
			}
		}
	}
}
