/*
 * Waits until level play is active, then applies this component's combat effects to the Targetable
 * on the parent Controller and stores the returned mask. Remove reverts the effects with that mask
 * and, when a card is attached, deals the card to its discard deck. The component is also its own
 * effect container, falling back to the controller's EffectSet when it has none. Remove needs
 * Start to have finished, because the controller and mask are set there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Modifier : MonoBehaviour, ICombatEffectContainer
{
    [SerializeField] private Transform m_effects;
    [SerializeField] private EffectSet m_effectSet;

    private ModifierCard m_card;
    private Controller m_controller;
    private int m_effectMask;

    public ModifierCard Card { get { return m_card; } set { m_card = value; } }

    protected Controller Controller { get { return m_controller; } }
    /// <summary>
    /// Looked up again on each access; it is not cached.
    /// </summary>
    protected Targetable Targetable { get { return m_controller.GetComponent<Targetable>(); } }

    IEnumerator Start()
    {
        // Polls once per frame, so the controller lookup and effect application happen only after
        // play starts.
        while (!(Game.Instance.ActiveGameState is GameState_Level_Play))
            yield return null;

        m_controller = transform.parent.GetParent<Controller>();
        if (m_effectSet != null)
            m_effectSet.Init();

        // Revert in Remove needs this mask to undo exactly what was applied here.
        m_effectMask = CombatEffect.Apply(this, new CombatTarget(Targetable), transform);
    }

    public void Remove()
    {
        CombatEffect.Revert(this, new CombatTarget(Targetable), m_effectMask);

        if (m_card)
            CardManager.Instance.DealCard(m_card.Container, DeckManager.Instance.GetDiscardDeck(m_card));
    }

    public static void ShowCard(ICombatEffectContainer a_container)
    {
        ICombatEffectContainer top = CombatUtils.GetTopContainer(a_container);
        Modifier modifier = top as Modifier;
        // If the top container is not a Modifier, this checks its GameObject for one.
        if (modifier == null)
            modifier = (top as MonoBehaviour).GetComponent<Modifier>();
        if (modifier != null && modifier.Card != null)
            modifier.Card.PlayShowEffects();
    }

    #region ICombatEffectContainer implementation
    public Targetable Source { get { return Targetable; } }
    public Model Model { get { return Controller.Model; } }
    public EffectSet EffectSet { get { return m_effectSet != null ? m_effectSet : Controller.EffectSet; } }
    /// <summary>
    /// Effects are the child CombatEffect components under m_effects, or under this transform when
    /// m_effects is unset.
    /// </summary>
    public IEnumerable<CombatEffect> CombatEffects { get { return (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>(); } }
    public CombatSourceInfo CombatSourceInfo { get { return null; } }
    public CombatCategory Category { get { return CombatCategory.Self; } }
    public CombatStage Stage { get { return CombatStage.Pre; } }
    public bool IsBlockable { get { return false; } }
    public bool IsInterceptable { get { return false; } }
    #endregion

    [Serializable]
    public class Data
    {
        public Modifier Prefab;
        public ModifierCard Card;
    }
}
