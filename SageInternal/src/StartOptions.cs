using System.Collections;
using UnityEngine;

/// <summary>
/// The cabinet's start options for the court card in the container: start the run, or alter the
/// deck and come back to the options afterwards.
/// </summary>
public class StartOptions : MonoBehaviour
{
	[SerializeField]
	private StartOptionsContainer m_container;
	[SerializeField]
	private StartOptionButton m_startButton;
	[SerializeField]
	private StartOptionButton m_alterDeckButton;
	[SerializeField]
	private UISelectableGroup m_selectableGroup;
	[SerializeField]
	private TitleScreen m_titleScreen;

	private Card m_resumeCard;

	public StartOptionsContainer Container { get { return m_container; } }

	/// <summary>
	/// Set while the card is away for deck altering; the container clears it when the card is back.
	/// </summary>
	public Card ResumeCard
	{
		get { return m_resumeCard; }
		set { m_resumeCard = value; }
	}

	private void Awake()
	{
		m_startButton.OnClickEvent = OnStart;
		m_alterDeckButton.OnClickEvent = OnAlterDeck;
		m_startButton.CancelAction = OnCancel;
		m_alterDeckButton.CancelAction = OnCancel;
	}

	public void ExamineCard(Card a_card)
	{
		CardManager.Instance.DealCard(a_card.Container, m_container, a_card);
	}

	public void ShowOptions(Card a_card)
	{
		m_startButton.Show();
		m_alterDeckButton.Show();
		UISelectionManager.Instance.UnlockGroup();
		UISelectionManager.Instance.SetSelectableGroup(m_selectableGroup, true, true);
	}

	public void HideOptions()
	{
		m_startButton.Hide();
		m_alterDeckButton.Hide();
	}

	public IEnumerator WaitForTransitions()
	{
		while (IsMoving(m_startButton) || IsMoving(m_alterDeckButton))
		{
			yield return null;
		}
	}

	/// <summary>
	/// Brings the card back from deck altering, straight to the options; false when there is none.
	/// </summary>
	public bool Resume()
	{
		if (m_resumeCard == null)
		{
			return false;
		}
		CardManager.Instance.DealCard(m_container, m_container, m_resumeCard);
		// The deal put this container in the card's history; going back takes the card to the one
		// it came from, as Card.Back drops its own deal's entry.
		m_resumeCard.History.RemoveAt(m_resumeCard.History.Count - 1);
		return true;
	}

	private bool IsMoving(StartOptionButton a_button)
	{
		GoTween tween = a_button.Tween;
		return tween != null && tween.state != GoTweenState.Complete && tween.state != GoTweenState.Destroyed;
	}

	private void OnStart()
	{
		StartCoroutine(DoStart());
	}

	private IEnumerator DoStart()
	{
		UISelectionManager.Instance.BlockSelection();
		HideOptions();
		yield return StartCoroutine(LeaveCabinet());
		Game.Instance.SetActiveGameState<GameState_Map>();
	}

	private void OnAlterDeck()
	{
		StartCoroutine(DoAlterDeck());
	}

	private IEnumerator DoAlterDeck()
	{
		UISelectionManager.Instance.BlockSelection();
		m_resumeCard = m_container.TopCard;
		yield return StartCoroutine(m_container.SetState(StartOptionsContainer.State.AlteringDeck));
		yield return StartCoroutine(LeaveCabinet());
		UISelectionManager.Instance.UnlockGroup();
		m_titleScreen.ShowTitle();
	}

	private IEnumerator LeaveCabinet()
	{
		yield return StartCoroutine(WaitForTransitions());
		StartCoroutine(CourtCardManager.Instance.PlayAnimation(CourtCabinetAnimation.Close));
		CardCamera.Instance.Remove(CardCamera.Instance.CourtCamera);
		yield return StartCoroutine(CardCamera.Instance.WaitForBlend());
	}

	private void OnCancel(UISelectable a_selectable)
	{
		Card card = m_container.TopCard;
		StartCoroutine(m_container.Empty(card.LastContainer.Container, true));
	}
}
