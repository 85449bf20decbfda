/*
 * Plays a deal animation and, on that animation's "deal" event, deals m_dealCount monster cards
 * one per frame through the card manager, handing each one to the dealer controller. Begin records
 * the dealer phase, and Process ends the action as soon as that phase changes. The action also
 * ends when the animation state exits. Complete removes the animator hooks and stops any dealing
 * coroutine that is still running.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public class ActionDealerDeal : Action {

    #region Properties

    [SerializeField] private string m_animation = "Deal";
    [SerializeField] private int m_dealCount = 0;
    /// <summary>
    /// Phase captured in Begin, which Process compares with the live dealer phase on each call.
    /// </summary>
    private int m_phase;

    private DealerController Controller {
        get { return Actor.GetComponent<DealerController>(); }
    }

    private SageController Animator {
        get { return Controller.Animator; }
    }

    private Targetable Targetable {
        get { return Actor.GetComponent<Targetable>(); }
    }

    #endregion Properties

    #region Methods

    public override bool Begin() {
        if (!base.Begin()) {
            return false;
        }
        SageController a_animator = Animator;
        if (a_animator != null) {
            a_animator.SendMessage("Trigger", m_animation);
            a_animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
            AnimatorEvents a_animatorEvents = AnimatorEvents.Get(a_animator);
            a_animatorEvents.OnAnimationEvent += OnAnimationEvent;
        }

        m_phase = DealerController.Instance.Phase;
        return true;
    }

    public override bool Process() {
        if (!base.Process()) {
            return false;
        }

        // A phase change aborts the action in the middle of a deal. Complete's StopAllCoroutines
        // then halts the remaining cards.
        if (m_phase != DealerController.Instance.Phase) {
            Complete();
            return false;
        }

        return true;
    }

    public override void Complete() {
        SageController a_animator = Animator;
        if (a_animator != null) {
            a_animator.SetStateExitedDelegate("Default", m_animation, null);
            AnimatorEvents a_animatorEvents = AnimatorEvents.Get(a_animator);
            a_animatorEvents.OnAnimationEvent -= OnAnimationEvent;
        }
        // Stops an unfinished Deal coroutine so that no more cards arrive after the action has
        // ended.
        StopAllCoroutines();
        base.Complete();
    }

    private void OnAnimationExit() {
        Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent) {
        if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent)) {
            return;
        }
        switch (a_animationEvent.stringParameter) {
            case "deal":
                OnDeal();
                break;
        }
    }

    private void OnDeal() {
        StartCoroutine(Deal());
    }

    private IEnumerator Deal() {
        DealerDescriptor a_dealer = DealerDescriptor.Instance;
        for (int a_card = 0; a_card < m_dealCount; ++a_card) {
            // The prefab index is offset by m_dealCount: with m_dealCount 3, the loop asks for
            // indexes 3, 4 and 5.
            MonsterCard a_prefab = a_dealer.GetNextMonsterCardPrefab(m_dealCount + a_card);
            MonsterCard a_newCard =
                CardManager.Instance.FakeDeal(a_dealer.MonsterDeck, a_dealer.NextMonsterCardContainer, a_prefab) as
                    MonsterCard;
            DealerController.Instance.Add(a_newCard);
            // Yielding null spreads the deal across frames, one card per frame.
            yield return null;
        }
    }

    #endregion Methods
}
