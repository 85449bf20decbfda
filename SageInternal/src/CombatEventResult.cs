/*
 * Sets up a combat encounter, hands control to the level game state, then waits for the combat
 * outcome. Apply starts a coroutine that first runs every registered OnPrepareCombat coroutine in
 * order. It then fills the shared Encounter combat data with AI spawners from the encounter
 * container's cards and with combat upgrades from the profile's upgrade cards. It subscribes to
 * the static complete and failed events before switching state. Whichever event fires first clears
 * the data and removes both handlers, and only completion continues through base.Apply.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Domain.Model;

public class CombatEventResult : EncounterEventResult, IPreloadScene
{
    [SerializeField]
    private Scene m_scene;
    [SerializeField]
    private SceneSet m_sceneSet;

    /// <summary>
    /// Static, so every combat result shares one list, and registered delegates run for every
    /// combat in list order.
    /// </summary>
    private static List<CombatDelegate> m_onPrepareCombat = new List<CombatDelegate>();
    public static List<CombatDelegate> OnPrepareCombat
    { 
        get { return CombatEventResult.m_onPrepareCombat; }        
        set { CombatEventResult.m_onPrepareCombat = value; }        
    }
    
    public override bool SkipContinue
    { get { return true; } }    

    public Scene TargetScene
    {
        get
        {
            // A fixed scene takes priority over the set, and the set's RandomScene is read anew on
            // each access.
            if (m_scene != null)
            {
                return m_scene;
            }
            if (m_sceneSet != null)
            {
                return m_sceneSet.RandomScene;
            }
            return null;
        }
    }
    public Scene Scene
    {
        get { return m_scene; }
        set { m_scene = value; }
    }
    public SceneSet SceneSet
    {
        get { return m_sceneSet; }
        set { m_sceneSet = value; }
    }
    
    public delegate IEnumerator CombatDelegate(CombatEventResult a_result);

    public override void Apply()
    {
        StartCoroutine(PrepareCombat());
    }
    private IEnumerator PrepareCombat()
    {
        // Each delegate's enumerator is stepped here and its yielded values are passed on, so the
        // next delegate and the spawner setup wait until it ends.
        foreach (CombatDelegate del in m_onPrepareCombat)
        {
            IEnumerator prepCombat = del(this);
            while (prepCombat.MoveNext())
            {
                yield return prepCombat.Current;
            }
        }

        // Existing data is kept, so the spawners and upgrades below are appended to whatever it
        // already holds.
        if (Encounter.Instance.CombatEncounterData == null)
        {
            Encounter.Instance.CombatEncounterData = new CombatEncounter.Data();
        }

        // A special card adds its own spawner plus one per attached monster card. For example, a
        // special card with two monsters and one separate monster card give four spawners.
        foreach (Card card in DeckManager.Instance.EncounterContainer.Cards)
        {
            if (card is SpecialEncounterCard)
            {
                SpecialEncounterCard specialEncounterCard = card as SpecialEncounterCard;
                Encounter.Instance.CombatEncounterData.Spawners.Add(specialEncounterCard.AISpawner);

                foreach (MonsterCard monsterCard in specialEncounterCard.MonsterCards)
                {
                    Encounter.Instance.CombatEncounterData.Spawners.Add(monsterCard.AISpawner);
                }
            }

            if (card is MonsterCard)
            {
                MonsterCard monsterCard = card as MonsterCard;
                Encounter.Instance.CombatEncounterData.Spawners.Add(monsterCard.AISpawner);
            }
        }

        // Apply Combat Upgrades
        foreach (Domain.Model.Data.CardData cardData in ProfileManager.Instance.Profile.UpgradeCardData)
        {
            // Each upgrade card is looked up by id in the card manager, and only upgrades that
            // carry a combat upgrade are added.
            UpgradeCard card = CardManager.Instance.GetCardById(cardData.Id) as UpgradeCard;
            foreach (var upgrade in card.Upgrades)
            {
                if (upgrade.CombatUpgrade != null)
                {
                    Encounter.Instance.CombatEncounterData.Upgrades.Add(upgrade.CombatUpgrade);
                }
            }
        }
        
        // Subscribed before the state change that starts the level. Each handler removes both
        // subscriptions, so only the first outcome is handled.
        Encounter.OnCombatComplete += OnCombatComplete;
        Encounter.OnCombatFailed += OnCombatFailed;

        Game.Instance.SetActiveGameState<GameState_Level_In>();
    }

    private void OnCombatComplete()
    {
        Encounter.Instance.CombatEncounterData = null;

        Encounter.OnCombatComplete -= OnCombatComplete;
        Encounter.OnCombatFailed -= OnCombatFailed;
        
        // Only success continues the encounter flow. A failed combat stops here without calling
        // base.Apply.
        base.Apply();
    }

    private void OnCombatFailed()
    {
        Encounter.Instance.CombatEncounterData = null;

        Encounter.OnCombatComplete -= OnCombatComplete;
        Encounter.OnCombatFailed -= OnCombatFailed;
    }

    /// <summary>
    /// Combat has no requirements, so no message is ever added to the returned text.
    /// </summary>
    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager)
    {
        string errorResult = string.Empty;

        return errorResult;
    }
}
