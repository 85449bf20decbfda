/*
 * Runs the move from the card table into a level as a single Startup coroutine started on entry,
 * which ends by switching to GameState_Level_Play. A dev run builds the encounter from level
 * settings and the player's inventory data, then puts on the equipment. A normal run fades to
 * black, activates the preloaded level, hides the card-table scene, spawns the player, and builds
 * a shop or combat encounter. It then moves the player's hands to their combat containers, fades
 * back in, and, for combat, deals the encounter and monster cards into the world before the
 * equipment is put on. The state also serves as the ITransition passed to card deals and light
 * eases, and its waits are never skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////

public class GameState_Level_In : GameState, ITransition
{
    // Signature: OnEquipmentCardTransition( a_card ), returns null to keep the card out of the level
    public delegate Card OnCardTransitionHandler(Card a_card);

    //==============================

    [SerializeField]
    PlayerController m_playerControllerPrefab = null;

    /// <summary>
    /// Turned off on entry so the card-table sky does not light the level.
    /// </summary>
    [SerializeField]
    mset.Sky m_cardTableSky;

    [SerializeField]
    AudioListener m_cardTableAudioListener;

    OnCardTransitionHandler m_onEquipmentCardTransition;

    //==============================

    public OnCardTransitionHandler OnEquipmentCardTransition
    {
        get { return m_onEquipmentCardTransition; }
        set { m_onEquipmentCardTransition = value; }
    }

    /// <summary>
    /// Because Skip is always false, every wait timed through this transition runs to its full
    /// length.
    /// </summary>
    public bool Skip
    {
        get { return false; }
    }

    /// <summary>
    /// UnityEngine.WaitForSeconds counts scaled game time, so these waits follow Time.timeScale.
    /// </summary>
    public IEnumerator WaitForSeconds(float a_time)
    {
        yield return new UnityEngine.WaitForSeconds(a_time);
    }

    //==============================

    protected override void OnEnter()
    {
        // OnEnter returns at once; the state's work happens across frames in Startup.
        StartCoroutine(Startup());
    }

    //--------------------------------

    protected override void OnExit()
    {
    }

    //--------------------------------

    IEnumerator Startup()
    {
        CombatEffect.CanProcess = true;

        // A dev run starts inside an already loaded level with the encounter from DevLevelSettings.
        if (Game.IsDevRun)
        {
            CombatEncounterDescriptor.Create();
            DevLevelSettings devLevelSettings = FindObjectOfType(typeof(DevLevelSettings)) as DevLevelSettings;
            devLevelSettings.Apply();

            SpawnPlayer();
            CombatEncounter combatEncounter = CombatEncounterDescriptor.Instance.InstantiateCombatEncounter();
            // One spawner is created for each entry in the encounter data's spawner list, by
            // index.
            for (int i = 0; i < CombatEncounterDescriptor.Instance.CombatEncounterData.Spawners.Count; ++i)
            {
                combatEncounter.CreateSpawner(i);
            }

            Inventory.Data data = Player.Instance.InventoryData;
            // Types are added in a fixed order (armour, gloves, helm, shield, weapon), and
            // SpawnEquipment puts the pieces on in that order.
            List<Type> equipmentTypes = new List<Type>();
            if (data.Armour != null)
                equipmentTypes.Add(typeof(Armour));
            if (data.Gloves != null)
                equipmentTypes.Add(typeof(Gloves));
            if (data.Helm != null)
                equipmentTypes.Add(typeof(Helm));
            if (data.Shield != null)
                equipmentTypes.Add(typeof(Shield));
            if (data.Weapon != null)
                equipmentTypes.Add(typeof(Weapon));

            yield return StartCoroutine(SpawnEquipment(false, equipmentTypes));

            Game.Instance.SetActiveGameState<GameState_Level_Play>();
            yield break;
        }

        Encounter encounter = Encounter.Instance;
        // The presence of shop data alone decides between the shop path and the combat path below.
        bool isShop = encounter.ShopEncounterData != null;

        DeckManager.Instance.ChanceContainer.Hide();
        // The event panel is away for the level and GameState_Map shows it again; nothing is
        // selected until Level_Play.
        UIManager.Instance.EncounterEventPanel.Hide(false, false);
        UISelectionManager.Instance.BlockSelection();

        // The screen is fully black before the scene is replaced, so the swap is hidden.
        yield return StartCoroutine(UIManager.Instance.BlackFade.Fade(true));

        // The level was preloaded when the choice was made; letting it activate replaces the scene.
        LevelManager levelManager = LevelManager.Instance;
        levelManager.AllowSceneActivation = true;
        // The loop ends once the level manager's load operation has been cleared; one further
        // frame then passes before the card table is hidden.
        while (levelManager.LoadOperation != null)
        {
            yield return null;
        }
        yield return null;

        Map.Instance.Hide();
        DeckManager.Instance.HideDecksAndSpreads(true);
        UIManager.Instance.HideModels(true);

        m_cardTableSky.gameObject.SetActive(false);
        if (m_cardTableAudioListener != null)
            m_cardTableAudioListener.enabled = false;

        Camera camera3dUI = UIManager.Instance.Camera3D.camera;
        // Clearing only depth makes the 3D UI camera draw on top of the level camera's image. SSAO
        // and bloom are also turned off on this camera.
        camera3dUI.clearFlags = CameraClearFlags.Depth;
        camera3dUI.renderingPath = RenderingPath.Forward;

        SSAOEffect ssao = camera3dUI.GetComponent<SSAOEffect>() as SSAOEffect;
        if (ssao)
            ssao.enabled = false;

        BloomAndLensFlares bloom = camera3dUI.GetComponent<BloomAndLensFlares>() as BloomAndLensFlares;
        if (bloom)
            bloom.enabled = false;

        // The player is spawned before the alignment below, which reads PlayerCamera.Instance.
        SpawnPlayer();

        // Keeps the 3D UI, and the hands on it, in front of the level camera; GameState_Level_Out
        // removes it.
        UICameraAlignment cameraAlignment = UIManager.Instance.gameObject.AddComponent<UICameraAlignment>();
        cameraAlignment.Init(UIManager.Instance.Camera3D.transform, PlayerCamera.Instance.transform);

        if (isShop)
        {
            ShopEncounterDescriptor.Create();
            ShopEncounterDescriptor.Instance.ShopEncounterData = encounter.ShopEncounterData;
            encounter.ShopEncounter = ShopEncounterDescriptor.Instance.InstantiateShopEncounter();
        }
        else
        {
            CombatEncounterDescriptor.Create();
            CombatEncounterDescriptor.Instance.CombatEncounterData = encounter.CombatEncounterData;
            encounter.CombatEncounter = CombatEncounterDescriptor.Instance.InstantiateCombatEncounter();
        }

        // Equipment and modifier changes stay blocked while the hands move to their combat
        // containers, as GameState_Level_Out does on the way back; a shop keeps the hands, as it
        // sells from them and the inventory opens on them.
        DeckManager deckManager = DeckManager.Instance;
        // The types are read from the equipment hand before its cards start moving to the combat
        // container.
        List<Type> transitionedTypes = GetTransitionedEquipmentTypes(deckManager.PlayerEquipmentHand.Cards);
        deckManager.PlayerEquipmentHand.BlockEquipmentChanges = true;
        deckManager.PlayerModifierHand.BlockModifierEffects = true;
        if (!isShop)
        {
            deckManager.PlayerStatHand.SendToCombatContainer();
            deckManager.PlayerEquipmentHand.SendToCombatContainer();
            deckManager.PlayerModifierHand.SendToCombatContainer();
        }

        // The fade-in runs while the hands are still moving; the waits below then let each hand
        // finish.
        yield return StartCoroutine(UIManager.Instance.BlackFade.Fade(false));

        // The three hands are awaited one after another. Only after all three have finished are
        // modifier effects and equipment changes unblocked.
        yield return StartCoroutine(deckManager.PlayerStatHand.WaitForCardTransitions());
        yield return StartCoroutine(deckManager.PlayerEquipmentHand.WaitForCardTransitions());
        yield return StartCoroutine(deckManager.PlayerModifierHand.WaitForCardTransitions());
        deckManager.PlayerModifierHand.BlockModifierEffects = false;
        deckManager.PlayerEquipmentHand.BlockEquipmentChanges = false;

        if (!isShop)
        {
            // Only combat deals cards into the world and shows the HUD. The HUD's Show returns the
            // time to wait for it.
            yield return StartCoroutine(DealCardsIntoWorld());
            yield return StartCoroutine(WaitForSeconds(UIManager.Instance.CombatHUD.Show()));
        }

        yield return StartCoroutine(SpawnEquipment(isShop, transitionedTypes));

        // The encounter container is hidden only after its cards have been dealt into the world.
        DeckManager.Instance.EncounterContainer.Hide();

        // Selection was blocked on the way in; Level_Play selects the shop.
        UISelectionManager.Instance.UnlockGroup();
        Game.Instance.SetActiveGameState<GameState_Level_Play>();
    }

    //--------------------------------

    void SpawnPlayer()
    {
        // The player appears at the current level's PlayerSpawn pose, and its inventory is filled
        // from the persistent player's inventory data.
        Transform spawn = LevelManager.Instance.CurrentLevel.PlayerSpawn;
        PlayerController controller = Instantiate(m_playerControllerPrefab, spawn.position, spawn.rotation) as PlayerController;
        controller.Inventory.Init(Player.Instance.InventoryData);
    }

    //--------------------------------

    /// <summary>
    /// The encounter card flies to the player spawn and each monster card to its spawner, which the
    /// card creates on landing. A court card reveals its own spawner first, so monsters start at 1;
    /// it is the one revealed wherever it lies, as CombatEventResult puts its spawner first.
    /// </summary>
    IEnumerator DealCardsIntoWorld()
    {
        LevelManager levelManager = LevelManager.Instance;
        List<Card> cards = new List<Card>(DeckManager.Instance.EncounterContainer.Cards);

        // A special encounter card, if present, is used in place of the plain encounter card. The
        // ?? works because it is assignable to EncounterCard.
        SpecialEncounterCard specialEncounterCard = cards.Find(c => c is SpecialEncounterCard) as SpecialEncounterCard;
        EncounterCard encounterCard = specialEncounterCard ?? cards.Find(c => c is EncounterCard) as EncounterCard;

        encounterCard.DealIntoWorld(this);
        yield return StartCoroutine(WaitForSeconds(levelManager.EncounterCardDealTime));

        // The card light and the scene lights ease together over the same post-deal time, and the
        // wait after them lasts that same time.
        encounterCard.EaseLight(this, levelManager.EncounterCardPostDealTime, levelManager.EncounterCardPostDealLightScale, null);
        LevelLighting.Instance.EaseSceneLights(this, 0.0f, levelManager.EncounterCardPostDealTime, levelManager.EncounterCardPostDealSceneLightScale);
        yield return StartCoroutine(WaitForSeconds(levelManager.EncounterCardPostDealTime));

        // For example, a special card with three monster cards gives the monsters indices 0, 1 and
        // 2 in container order, each with offset 1.
        int offset = 0;
        if (specialEncounterCard != null)
        {
            specialEncounterCard.SpecialReveal(this);
            offset = 1;
        }

        List<MonsterCard> monsterCards = new List<MonsterCard>();
        foreach (Card card in cards)
        {
            MonsterCard monsterCard = card as MonsterCard;
            if (monsterCard != null)
            {
                monsterCard.DealIntoWorld(this, monsterCards.Count, offset);
                monsterCards.Add(monsterCard);
            }
        }

        if (monsterCards.Count > 0)
        {
            // The extra second is added to the monster deal time, and this wait is skipped when no
            // monsters were dealt.
            yield return StartCoroutine(WaitForSeconds(1.0f + levelManager.MonsterCardDealTime));
        }

        // Only a plain encounter card is dimmed, discarded and stripped of its light, along with
        // the monster and scene lights; a special card stays in the world.
        if (specialEncounterCard == null)
        {
            float hideTime = levelManager.EncounterCardHideTime;
            encounterCard.EaseLight(this, hideTime, levelManager.EncounterCardHideLightScale, null);
            foreach (MonsterCard monsterCard in monsterCards)
            {
                monsterCard.EaseLight(this, hideTime, levelManager.EncounterCardHideMonsterLightScale, null);
            }
            LevelLighting.Instance.EaseSceneLights(this, 1.0f, hideTime, levelManager.EncounterCardHideSceneLightScale);
            yield return StartCoroutine(WaitForSeconds(hideTime));

            encounterCard.DiscardFromWorld();
            encounterCard.DestroyLight();
        }
    }

    //--------------------------------

    /// <summary>
    /// Each equipped card passes through every OnEquipmentCardTransition handler in turn; a card a
    /// handler turns to null is not put on the player.
    /// </summary>
    List<Type> GetTransitionedEquipmentTypes(List<Card> a_cards)
    {
        List<Type> equipmentTypes = new List<Type>();

        foreach (Card card in a_cards)
        {
            Card transitioned = card;
            if (m_onEquipmentCardTransition != null)
            {
                // Each handler is called on its own so one handler's output feeds the next. A
                // plain multicast call would give only the last handler's result.
                foreach (OnCardTransitionHandler handler in m_onEquipmentCardTransition.GetInvocationList())
                {
                    // With handlers A then B, the card becomes B(A(card)). If A returns null, B is
                    // never called and the card is left out.
                    transitioned = handler(transitioned);
                    if (transitioned == null)
                        break;
                }
            }

            if (transitioned != null)
            {
                // Types keep the hand's card order, and that sets the order in which the pieces
                // are put on.
                equipmentTypes.Add((transitioned as EquipmentCard).EquipmentType);
            }
        }

        return equipmentTypes;
    }

    //--------------------------------

    /// <summary>
    /// Plays the player's spawn, putting on each visible piece in turn, then creates the rest.
    /// </summary>
    IEnumerator SpawnEquipment(bool a_shop, List<Type> a_equipmentTypes)
    {
        Actor actor = PlayerController.Instance.GetComponent<Actor>();
        // The spawn stimulus is posted, then one frame passes before the running ActionSpawn is
        // looked up.
        actor.PostStimulus(new StimulusSpawn(null));
        yield return null;

        ActionSpawn spawn = actor.GetRunningAction<ActionSpawn>();
        // If no spawn action is running, no equipment is spawned and Complete is not called.
        if (spawn == null)
        {
            yield break;
        }

        if (a_shop)
        {
            // A shop uses its own spawn call and skips the per-type loop entirely.
            spawn.SpawnShop();
        }
        else
        {
            foreach (Type equipmentType in a_equipmentTypes)
            {
                // The coroutine waits on the spawn animation only when Spawn recognised the type;
                // an unknown type returns false and adds no wait.
                if (Spawn(spawn, equipmentType))
                {
                    while (spawn.IsWaitingForAnimation)
                    {
                        yield return null;
                    }
                }
            }

            // The remaining pieces that are not visible are created after all the visible ones.
            spawn.SpawnNonVisible();
        }

        spawn.Complete();
    }

    //--------------------------------

    static bool Spawn(ActionSpawn a_spawn, Type a_equipmentType)
    {
        // Armour, gloves, helm and shield must match their type exactly. Any type assignable to
        // Weapon, including subclasses, spawns as a Weapon.
        if (a_equipmentType == typeof(Armour))
            a_spawn.SpawnEquipment<Armour>();
        else if (a_equipmentType == typeof(Gloves))
            a_spawn.SpawnEquipment<Gloves>();
        else if (a_equipmentType == typeof(Helm))
            a_spawn.SpawnEquipment<Helm>();
        else if (a_equipmentType == typeof(Shield))
            a_spawn.SpawnEquipment<Shield>();
        else if (typeof(Weapon).IsAssignableFrom(a_equipmentType))
            a_spawn.SpawnEquipment<Weapon>();
        else
            return false;

        return true;
    }
}
