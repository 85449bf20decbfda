using System;
using UnityEngine;
using SageInternal;



/// <summary>
/// Sage controller base that links to the Dealer state machine asset and reports no movement.
/// </summary>
[AddComponentMenu("Sage/Game/Base/Dealer_BaseController")]
public abstract class Dealer_BaseController : SageController
{
    public bool Is_DefaultSM_Active()
    {
        return IsStateMachineActive("Default");
    }
    public string Get_DefaultSM_CurrentState()
    {
        return GetStateMachineCurrentState("Default");
    }
    public void Start_DefaultSM( float transitionTime )
    {
        StartStateMachine("Default", transitionTime);
    }
    public void Stop_DefaultSM( float transitionTime )
    {
        StopStateMachine("Default", transitionTime);
    }
    public virtual bool ApplyMovement( Vector3 movementAmount, Vector3 rotationAmount, GameObject movementTarget)
    {
        //Since no specific script has been linked to this controller we will return false for no movement applied.
        return false;
    }
	/// <summary>
	/// Editor reset picks the first loaded library asset matching the name, ignoring case; with no
	/// match the asset is left unset.
	/// </summary>
	override public void Reset()
	{
		base.Reset();
		foreach(SageLibraryAsset libAsset in Resources.FindObjectsOfTypeAll(typeof(SageLibraryAsset)))
		{
			if(libAsset.name.Equals("DealerAnimStateMachine", StringComparison.OrdinalIgnoreCase))
			{
				libraryAsset = libAsset;
				return;
			}
		}
	}

    // Use this for initialization
    virtual protected void Start()
    {
        // Movement requests go to ApplyMovement, which returns false to mean no movement was
        // applied.
        SetApplyMovementDelegate( new SageApplyMovementDelegate(ApplyMovement) );
    }
}

[AddComponentMenu("Sage/Game/Dealer_GameController")]
public class Dealer_GameController : Dealer_BaseController
{
}

/// <summary>
/// The dealer at the card table. PlayAnimation starts the animation at once and returns a wait
/// for its end, so callers may start it and not wait.
/// </summary>
public class Dealer : AnimatedProp
{
	public enum Animation
	{
		Attract,
		CardsDealtDeck1,
		CardsDealtDeck2,
		CardsDealtDeck3,
		CardsDealtMap,
		CardsDealtOffscreen,
		CardsDealtRow1,
		CardsDealtRow2,
		CardsDealtRow3,
		CardsToTable,
		CardsWipe,
		CourtCardToCase,
		DeckChangesEnd,
		DeckChangesStart,
		DeckChangesStartFirst,
		GiveTokenIn,
		GiveTokensIn,
		GrabAllTokens,
		GrabTokens,
		Idle,
		ReactionFailure,
		ReactionHugeFailure,
		RevealCourtCard,
		SelectEncounter,
		TokensGive
	}

	private static Dealer m_instance;

	public static Dealer Instance { get { return m_instance; } }

	protected override void Awake()
	{
		base.Awake();
		m_instance = this;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	/// <summary>
	/// The handler gets the events of this animation's state until it ends.
	/// </summary>
	public System.Collections.IEnumerator PlayAnimation(Dealer.Animation a_animation, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent = null)
	{
		StopStartedEffects();
		return WaitForAnimation(new AnimationHelper(Animator, a_animation.ToString(), a_onAnimationEvent));
	}

	private System.Collections.IEnumerator WaitForAnimation(AnimationHelper a_helper)
	{
		while (!a_helper.Completed)
		{
			yield return null;
		}
	}
}
