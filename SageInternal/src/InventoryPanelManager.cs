/*
 * Manages the inventory screen and the nav bar's Y button, which toggles between opening and
 * closing the upgrade menu. Opening darkens the screen, blocks modifier effects and equipment
 * changes, and enters the inventory game state; the paperdoll panel's open event then binds the Y
 * button. Card-inspection and upgrade-menu transition events switch the state after that. Closing
 * waits for the hands to transition out, restores the earlier game state and then lifts both
 * blocks.
 */
using UnityEngine;
using System.Collections;

public class InventoryPanelManager : MonoBehaviour
{
  [SerializeField]
  private PaperdollPanel m_paperdollPanel;

  [SerializeField]
  private InventoryPanel m_inventoryPanel;

  private MainNavBar navBar;

  private enum State
  {
    Transition,
    Inventory,
    Inspect,
    Upgrades,
  }

  private void Start()
  {
    navBar = UIManager.Instance.PrimaryNavBar;

    m_paperdollPanel.OnOpen += OnPaperdollOpen;
    m_inventoryPanel.OnCardInspectedEvent += OnCardInspected;

    MenuManager.Instance.UpgradeMenu.OnTransitionsComplete += OnUpgradesTransitionComplete;
  }

  /// <summary>
  /// Each call first clears the Select and Y actions, so Transition and Inspect leave both inert.
  /// Inventory and Upgrades rebind Y, labelled with the screen it leads to.
  /// </summary>
  private void SetState(State a_state)
  {
    navBar.SelectButton.Action = null;
    navBar.YButton.Action = null;

    switch (a_state)
    {
      case State.Transition:
        break;
      case State.Inventory:
        {
          navBar.YButton.Action = () => OpenUpgrades();
          UIUtils.SetLabelText(navBar.YButton.Label, "MENU_UPGRADES_TITLE");
        }
        break;
      case State.Inspect:
        break;
      case State.Upgrades:
      {
        navBar.YButton.Action = () => CloseUpgrades();
        UIUtils.SetLabelText(navBar.YButton.Label, "MENU_NAV_INVENTORY");
      }
      break;
    }
  }

  public void OpenInventory()
  {
    UIManager.Instance.Darken.Show();
    // The buttons stay unbound until the paperdoll panel raises OnOpen.
    SetState(State.Transition);

    DeckManager.Instance.PlayerModifierHand.BlockModifierEffects = true;
    DeckManager.Instance.PlayerEquipmentHand.BlockEquipmentChanges = true;

    Game.Instance.SetActiveGameState<GameState_Inventory>();
  }

  private void OnPaperdollOpen()
  {
    SetState(State.Inventory);
  }

  public void CloseInventory()
  {
    StartCoroutine(DoCloseInventory());
  }

  private IEnumerator DoCloseInventory()
  {
    UIManager.Instance.Darken.Hide();
    SetState(State.Transition);

    // Both blocks stay on until the hands have fully transitioned out.
    yield return StartCoroutine(m_paperdollPanel.TransitionHandsOut());

    // We need to restore the state we were in prior to going to the inventory state.
    if (Shop.Instance != null)
      Game.Instance.SetActiveGameState<GameState_Level_Play>();
    else
      Game.Instance.SetActiveGameState<GameState_Map>();

    DeckManager.Instance.PlayerModifierHand.BlockModifierEffects = false;

    DeckManager.Instance.PlayerEquipmentHand.BlockEquipmentChanges = false;
  }

  private void OnCardInspected(bool a_inspected)
  {
    if (a_inspected)
    {
      SetState(State.Inspect);
    }
    else
    {
      SetState(State.Inventory);
    }
  }

  private void OpenUpgrades()
  {
    SetState(State.Transition);

    MenuManager menuManager = MenuManager.Instance;
    menuManager.Push(menuManager.UpgradeMenu, false);

    m_paperdollPanel.TransitionToUpgradeMenu();
  }

  private void CloseUpgrades()
  {
    SetState(State.Transition);

    MenuManager menuManager = MenuManager.Instance;
    // The Y button is left unbound here, because OnUpgradesTransitionComplete acts only when the
    // menu is showing.
    menuManager.Pop(menuManager.UpgradeMenu.Priority);
  }

  private void OnUpgradesTransitionComplete(Menu a_menu, bool a_showing)
  {
    if (a_showing)
    {
      SetState(State.Upgrades);
    }
  }
}
