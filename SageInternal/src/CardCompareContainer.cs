/*
 * Shows the player's card and a new card side by side with an info panel for each, under the
 * darkened choice UI. InitCompare deals both cards here, waits for them to land, gives this
 * container's group the selection, then shows the text and panels and waits for the panel tween.
 * Cancelling on the selectable item calls the action passed to InitCompare until EndChoice hides
 * the UI, discards every card and clears that action.
 */
using UnityEngine;
using System;
using System.Collections;


public class CardCompareContainer : CardContainer
{
  [SerializeField]
  private UICardInfoPanel m_yourInfoPanel = null;
  [SerializeField]
  private UICardInfoPanel m_newInfoPanel = null;
  [SerializeField]
  private UISelectableItem m_selectableItem = null;

  private System.Action m_cancelAction;

  protected override void Awake()
  {
    base.Awake();
    // Wired once here, while m_cancelAction changes with each comparison, so OnCardCancel does
    // nothing when it is null.
    m_selectableItem.CancelAction = OnCardCancel;
  }

  public IEnumerator InitCompare(string a_text,
    Card a_yourCard, Card a_newCard,
    System.Action a_cancelAction)
  {
    UIManager.Instance.Darken.Show();
    m_cancelAction = a_cancelAction;

    CardManager.Instance.DealCard(a_yourCard.Container, this, a_yourCard);
    CardManager.Instance.DealCard(a_newCard.Container, this, a_newCard);

    yield return StartCoroutine(WaitForCardTransitions());

    UISelectionManager.Instance.UnlockGroup();
    UISelectionManager.Instance.SetSelectableGroup(this.SelectableGroup, true, true);


    UIManager.Instance.CardChoiceUI.Show(a_text, null);

    m_yourInfoPanel.Show(a_yourCard);
    m_newInfoPanel.Show(a_newCard);

    // Only the first panel's tween duration is waited on.
    yield return new WaitForSeconds(m_yourInfoPanel.Tween.Duration);
  }

  public void EndChoice()
  {
    m_yourInfoPanel.Hide();
    m_newInfoPanel.Hide();
    UIManager.Instance.Darken.Hide();
    UIManager.Instance.CardChoiceUI.Hide();
    DiscardAll();
    m_cancelAction = null;
  }

  public override void AddCard(Card a_card, int a_index, string a_flightPath)
  {
    base.AddCard(a_card, a_index, a_flightPath);
    RepositionCards();
    // Runs after repositioning so the check uses the new card count.
    ResizeContainer();
  }

  private void OnCardCancel(UISelectable a_selectable)
  {
    if (m_cancelAction != null)
    {
      m_cancelAction();
    }
  }

  private void ResizeContainer()
  {
    // Width is one spacing more than the card count, in world units: spacing 2, two cards and
    // scale 1 give 6, so the edges sit 3 either side of the center. If either edge projects off
    // screen, sizeMod is projected span over screen width, e.g. 1.5, and the target scale becomes
    // one divided by it, about 0.67.
    float width = Layout.CardSpacing.x * (m_cards.Count + 1);
    width *= this.transform.lossyScale.x;

    Vector3 minWorldScreenPos = this.transform.position - Vector3.right * width / 2f;
    Vector3 maxWorldScreenPos = this.transform.position + Vector3.right * width / 2f;

    Camera camera = UIManager.Instance.Camera3D.camera;
    int screenWidth = Screen.width;
    float xMin = camera.WorldToScreenPoint(minWorldScreenPos).x;
    float xMax = camera.WorldToScreenPoint(maxWorldScreenPos).x;
    if (xMin < 0 || xMax > screenWidth)
    {
      // container width is too big for the screen. we scale down.
      float sizeMod = (xMax - xMin) / screenWidth;
      this.MotionController.SetTarget(null, this.transform.position,
        this.transform.rotation, Vector3.one / sizeMod, this.transform.lossyScale, 1.0f, string.Empty);
    }
  }
}
