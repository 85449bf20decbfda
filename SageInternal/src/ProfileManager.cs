/*
 * Owns the player's ProfileData and moves a run's state between it and the live game. Load and
 * Save go through ProfileUtils, and Reset swaps in a new profile and clears the tutorial flags.
 * SaveProgress builds a SaveData from the deck, dungeon, map and player singletons, stores it in
 * the profile and saves. LoadProgress replays that SaveData into the same singletons in the same
 * order; the dungeon must be rebuilt before the map, because the map layout comes from the
 * dungeon's current level.
 */
using Domain.Model.Data;
using UnityEngine;
using System.Linq;

public class ProfileManager : MonoBehaviour, IGlobalSingleton
{
    public ProfileData Profile { get; private set; }

    public static ProfileManager Instance { get; private set; }

    public bool HasInstance
    {
        get { return ProfileManager.Instance != null; }
    }

    #region Unity handlers

    private void Awake()
    {
        ProfileManager.Instance = this;
    }

    #endregion

    #region Public methods

    public void Save() 
    {
        ProfileUtils.SavePlayerProfile(this.Profile);
    }

    /// <summary>
    /// A failed load is logged and leaves Profile null rather than keeping the previous one, so
    /// callers must check for null.
    /// </summary>
    public void Load()
    {
        try {
            this.Profile = ProfileUtils.LoadPlayerProfile();
        } catch (System.Exception e) {
            Debug.LogException(e);
            this.Profile = null;
        }
    }

    /// <summary>
    /// Replaces the profile in memory only; nothing is written to the saved profile until Save is
    /// called.
    /// </summary>
    public void Reset()
    {
        ProfileData profileData = ProfileUtils.New();
        this.Profile = profileData;

        ResetTutorials();
    }

    public void ResetTutorials()
    {
        PlayerPrefs.SetInt("TUTORIAL_TRAIT_BLOCK_BREAKER", 0);
        PlayerPrefs.SetInt("TUTORIAL_TRAIT_COUNTER", 0);
        PlayerPrefs.SetInt("TUTORIAL_TRAIT_FIRE", 0);
        PlayerPrefs.SetInt("TUTORIAL_TRAIT_HOLY", 0);
        PlayerPrefs.SetInt("TUTORIAL_TRAIT_ICE", 0);
        PlayerPrefs.SetInt("TUTORIAL_TRAIT_LIGHTNING", 0);
        PlayerPrefs.SetInt("TUTORIAL_TRAIT_PRONE", 0);
        PlayerPrefs.SetInt("TUTORIAL_TRAIT_REFLECT", 0);
        PlayerPrefs.SetInt("TUTORIAL_TRAIT_STUN", 0);
    }

    public void SaveProgress()
    {
        // A fresh SaveData is needed each time because the helpers append to its lists; reusing
        // one would duplicate cards and entries.
        SaveData saveData = new SaveData();

        SaveProgress(saveData.DeckData);
        SaveProgress(saveData.DungeonData);
        SaveProgress(saveData.MapData);
        SaveProgress(saveData.PlayerData);        

        this.Profile.SaveData = saveData;
        this.Save();
    }

    /// <summary>
    /// Requires a profile whose SaveData is set, as SaveProgress leaves it; ClearProgress sets it
    /// to null.
    /// </summary>
    public void LoadProgress()
    {
        SaveData saveData = this.Profile.SaveData;

        LoadProgress(saveData.DeckData);
        LoadProgress(saveData.DungeonData);
        LoadProgress(saveData.MapData);
        LoadProgress(saveData.PlayerData);
    }

    public void ClearProgress()
    {
        this.Profile.SaveData = null;
        this.Save();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Copies each card's CardData in container order into the list of the same name, which
    /// LoadProgress(DeckData) reads back into the same container.
    /// </summary>
    private void SaveProgress(DeckData a_data)
    {
        DeckManager dm = DeckManager.Instance;

        a_data.EncounterDeck.AddRange(dm.EncounterDeck.Cards.Select(c => c.CardData));
        a_data.MonsterDeck.AddRange(dm.MonsterDeck.Cards.Select(c => c.CardData));
        a_data.EquipmentDeck.AddRange(dm.EquipmentDeck.Cards.Select(c => c.CardData));
        a_data.BlessingDeck.AddRange(dm.BlessingDeck.Cards.Select(c => c.CardData));
        a_data.CurseDeck.AddRange(dm.CurseDeck.Cards.Select(c => c.CardData));
        a_data.PlayerEquipmentHand.AddRange(dm.PlayerEquipmentHand.Cards.Select(c => c.CardData));
        a_data.PlayerModifierHand.AddRange(dm.PlayerModifierHand.Cards.Select(c => c.CardData));
        a_data.SupplyDeck.AddRange(dm.SupplyDeck.Cards.Select(c => c.CardData));
        a_data.PainDeck.AddRange(dm.PainDeck.Cards.Select(c => c.CardData));
        a_data.ReserveDeck.AddRange(dm.ReserveDeck.Cards.Select(c => c.CardData));

        a_data.EncounterDiscardDeck.AddRange(dm.EncounterDiscardDeck.Cards.Select(c => c.CardData));
        a_data.MonsterDiscardDeck.AddRange(dm.MonsterDiscardDeck.Cards.Select(c => c.CardData));
        a_data.EquipmentDiscardDeck.AddRange(dm.EquipmentDiscardDeck.Cards.Select(c => c.CardData));
        a_data.BlessingDiscardDeck.AddRange(dm.BlessingDiscardDeck.Cards.Select(c => c.CardData));
        a_data.CurseDiscardDeck.AddRange(dm.CurseDiscardDeck.Cards.Select(c => c.CardData));
        a_data.SupplyDiscardDeck.AddRange(dm.SupplyDiscardDeck.Cards.Select(c => c.CardData));
        a_data.PainDiscardDeck.AddRange(dm.PainDiscardDeck.Cards.Select(c => c.CardData));
        a_data.GenericDiscardDeck.AddRange(dm.GenericDiscardDeck.Cards.Select(c => c.CardData));
    }

    /// <summary>
    /// Stores each level by its map layout's name, which the loader matches against
    /// DungeonManager.MapLayouts, along with the level index, shop cards and shop index, and the
    /// static encounter history as id and count pairs.
    /// </summary>
    private void SaveProgress(DungeonData a_data)
    {
        DungeonManager dm = DungeonManager.Instance;
        Dungeon dungeon = dm.Dungeon;

        foreach(DungeonLevel level in dungeon.DungeonLevels)
        {
            Domain.Model.Data.DungeonLevelData dungeonLevelData = new DungeonLevelData();
            dungeonLevelData.MapLayoutId = level.MapLayout.name;
            a_data.DungeonLevelData.Add(dungeonLevelData);
        }
        a_data.LevelIndex = dungeon.LevelIndex;

        foreach (EncounterCard card in dungeon.ShopCardPrefabs)
        {
            a_data.ShopCardData.Add(card.CardData);
        }
        a_data.ShopPrefabIndex = dungeon.ShopPrefabIndex;

        foreach (System.Collections.Generic.KeyValuePair<string, int> pair in Encounter.EncounterHistory)
        {
            EncounterHistoryData enc = new EncounterHistoryData{ 
                Id = pair.Key,
                Count = pair.Value
            };
            a_data.EncounterHistoryData.Add(enc);
        }
    }

    /// <summary>
    /// Records each slot by its position in Slots with its cards and spice prefab names, then the
    /// player's slot and previous slot as indices; IndexOf gives -1 when the previous slot is not
    /// in Slots, and the loader reads -1 as no previous slot.
    /// </summary>
    private void SaveProgress(MapData a_data)
    {
        Map map = Map.Instance;
        MapLayout mapLayout = map.MapLayout;
        PlayerCounter playerCounter = map.PlayerCounter;

        foreach (MapLayoutSlot slot in mapLayout.Slots)
        {
            MapSlotData mapSlotData = new MapSlotData();
            mapSlotData.Index = mapLayout.Slots.IndexOf(slot);
            foreach (Card card in slot.Cards)
            {
                MapSlotCardData mapSlotCardData = new MapSlotCardData();
                mapSlotCardData.CardData = card.CardData;
                // Only an encounter card completes; loot beneath it is saved as not complete.
                mapSlotCardData.Complete = card is EncounterCard && (card as EncounterCard).Complete;
                mapSlotData.MapSlotCardData.Add(mapSlotCardData);
            }

            foreach (Spice spice in slot.Spices)
            {
                mapSlotData.SpiceIds.Add(spice.Prefab.name);
            }

            a_data.MapSlotData.Add(mapSlotData);
        }

        a_data.ShopRemainder = map.ShopRemainder;

        a_data.MoveCounter = playerCounter.MoveCounter;
        a_data.CurrentSlotIndex = mapLayout.Slots.IndexOf(playerCounter.CurrentSlot);
        a_data.PreviousSlotIndex = mapLayout.Slots.IndexOf(mapLayout.PreviousSlot);
    }

    /// <summary>
    /// Saves the base value of max health, not any modified value, plus each token's world position
    /// and Euler angles.
    /// </summary>
    private void SaveProgress(PlayerData a_data)
    {
        Player player = Player.Instance;

        a_data.MaxHealth = player.MaxHealth.BaseValue;
        a_data.Health = player.Health;
        a_data.Food = player.Food;
        a_data.Gold = player.Gold;
        a_data.TotalHealing = player.TotalHealing;
        a_data.TotalFood = player.TotalFood;
        a_data.TotalGold = player.TotalGold;
        a_data.EncounterCounter = player.EncounterCounter;

        foreach(Token token in player.Tokens)
        {
            TokenData tokenData = new TokenData();
            tokenData.Id = token.Id;
            tokenData.Difficulty = token.Difficulty;
            tokenData.ParentCardId = token.ParentCardId;
            tokenData.PositionX = token.transform.position.x;
            tokenData.PositionY = token.transform.position.y;
            tokenData.PositionZ = token.transform.position.z;
            tokenData.RotationX = token.transform.eulerAngles.x;
            tokenData.RotationY = token.transform.eulerAngles.y;
            tokenData.RotationZ = token.transform.eulerAngles.z;
            a_data.TokenData.Add(tokenData);
        }
    }

    /// <summary>
    /// Refills each saved container from its matching list, then initialises the stat hand, which
    /// is not saved, and shows the hands.
    /// </summary>
    private void LoadProgress(DeckData a_data)
    {
        DeckManager dm = DeckManager.Instance;

        LoadProgress(a_data.EncounterDeck, dm.EncounterDeck);
        LoadProgress(a_data.MonsterDeck, dm.MonsterDeck);
        LoadProgress(a_data.EquipmentDeck, dm.EquipmentDeck);
        LoadProgress(a_data.BlessingDeck, dm.BlessingDeck);
        LoadProgress(a_data.CurseDeck, dm.CurseDeck);
        LoadProgress(a_data.PlayerEquipmentHand, dm.PlayerEquipmentHand);
        LoadProgress(a_data.PlayerModifierHand, dm.PlayerModifierHand);
        LoadProgress(a_data.SupplyDeck, dm.SupplyDeck);
        LoadProgress(a_data.PainDeck, dm.PainDeck);
        LoadProgress(a_data.ReserveDeck, dm.ReserveDeck);

        LoadProgress(a_data.EncounterDiscardDeck, dm.EncounterDiscardDeck);
        LoadProgress(a_data.MonsterDiscardDeck, dm.MonsterDiscardDeck);
        LoadProgress(a_data.EquipmentDiscardDeck, dm.EquipmentDiscardDeck);
        LoadProgress(a_data.BlessingDiscardDeck, dm.BlessingDiscardDeck);
        LoadProgress(a_data.CurseDiscardDeck, dm.CurseDiscardDeck);
        LoadProgress(a_data.SupplyDiscardDeck, dm.SupplyDiscardDeck);
        LoadProgress(a_data.PainDiscardDeck, dm.PainDiscardDeck);
        LoadProgress(a_data.GenericDiscardDeck, dm.GenericDiscardDeck);

        dm.PlayerStatHand.Init();
        UIManager.Instance.HandsTween.Show();
    }

    /// <summary>
    /// Zeroes the container's AddCardDuration while building so restored cards appear at once
    /// instead of tweening in one by one, then puts the old duration back; ids CardManager does not
    /// know are skipped.
    /// </summary>
    private void LoadProgress(System.Collections.Generic.List<CardData> a_cardData, CardContainer a_container)
    {
        CardManager cm = CardManager.Instance;
        float addCardDuration = a_container.AddCardDuration;
        a_container.AddCardDuration = 0f;
        foreach(CardData cardData in a_cardData)
        {
            Card card = cm.GetCardById(cardData.Id);
            if (card != null)
            {
                cm.BuildCard(card, a_container, true, cardData);
            }
        }
        a_container.AddCardDuration = addCardDuration;
    }

    /// <summary>
    /// First throws if a saved layout name matches no entry in MapLayouts, and a shop id that is
    /// not an encounter card is added as null.
    /// </summary>
    private void LoadProgress(DungeonData a_data)
    {
        DungeonManager dm = DungeonManager.Instance;

        System.Collections.Generic.List<MapLayout> mapLayouts = new System.Collections.Generic.List<MapLayout>();
        foreach(DungeonLevelData data in a_data.DungeonLevelData)
        {
            var levelData = data;
            MapLayout mapLayout = dm.MapLayouts.First(l => l.name == levelData.MapLayoutId);
            mapLayouts.Add(mapLayout);
        }
        System.Collections.Generic.List<EncounterCard> shopCardPrefabs = new System.Collections.Generic.List<EncounterCard>();
        foreach(CardData ecd in a_data.ShopCardData)
        {
            EncounterCard shopCardPrefab = CardManager.Instance.GetCardById(ecd.Id) as EncounterCard;
            shopCardPrefabs.Add(shopCardPrefab);
        }
        dm.LoadDungeon(mapLayouts, a_data.LevelIndex, shopCardPrefabs, a_data.ShopPrefabIndex);

        // Encounter history
        System.Collections.Generic.Dictionary<string, int> encounterHistory = Encounter.EncounterHistory;
        // Entries go into the static history with Add, which throws if an id is already present,
        // so the history must not hold any saved id beforehand.
        foreach(EncounterHistoryData encounterHistoryData in a_data.EncounterHistoryData)
        {
            encounterHistory.Add(encounterHistoryData.Id, encounterHistoryData.Count);
        }
    }

    private void LoadProgress(MapData a_data)
    {
        Map map = Map.Instance;
        PlayerCounter playerCounter = map.PlayerCounter;
        CardManager cm = CardManager.Instance;

        map.CreateLayout(DungeonManager.Instance.Dungeon.CurrentLevel.MapLayout);
        MapLayout layout = map.MapLayout;
        foreach(MapSlotData slotData in a_data.MapSlotData)
        {
            // Saved indices address slots of the freshly created layout, so it must be the layout
            // that was saved, which the dungeon load provides.
            MapLayoutSlot slot = layout.Slots[slotData.Index];
            float cardTweenDuration = slot.AddCardDuration;
            slot.AddCardDuration = 0f;
            foreach(MapSlotCardData cardData in slotData.MapSlotCardData)
            {
                EncounterCard encounterCard = cm.BuildCard(cardData.CardData, slot, true) as EncounterCard;
                // Loot beneath the encounter card has no completion to restore.
                if (encounterCard == null)
                {
                    continue;
                }
                encounterCard.Complete = cardData.Complete;
                // A completed card is darkened unless it can repeat, and on the entry slot it is
                // darkened even if it can repeat; a completed repeatable card on any other slot
                // stays bright.
                encounterCard.CardTemplate.Darken = encounterCard.Complete && (!encounterCard.CanRepeat || slot == layout.Entry);
            }
            slot.RepositionCards();
            slot.AddCardDuration = cardTweenDuration;

            foreach(string spiceId in slotData.SpiceIds)
            {
                // Spices are found by prefab name and recreated at the slot's origin; Prefab is
                // set so a later save can write the same name again.
                Spice spicePrefab = map.SpicePrefabs.First(s => s.name == spiceId);
                Spice spice = (Spice)Object.Instantiate(spicePrefab);
                spice.Prefab = spicePrefab;
                spice.transform.parent = slot.transform;
                spice.transform.localPosition = Vector3.zero;
                spice.transform.localRotation = Quaternion.identity;
                spice.transform.localScale = Vector3.one;
                slot.AddSpice(spice);
            }
        }
        // Selectables and slot links are set up only after every slot is filled; the player
        // counter is then moved onto the saved slot and shown.
        map.SetupSelectables();
        layout.LinkSlots();
        MapLayoutSlot currentSlot = map.MapLayout.Slots[a_data.CurrentSlotIndex];
        MapLayoutSlot previousSlot = (a_data.PreviousSlotIndex != -1) ? map.MapLayout.Slots[a_data.PreviousSlotIndex] : null;
        playerCounter.transform.position = currentSlot.transform.position;
        playerCounter.Hide(false);

        map.ShopRemainder = a_data.ShopRemainder;

        playerCounter.MoveCounter = a_data.MoveCounter;
        playerCounter.CurrentSlot = currentSlot;
        map.MapLayout.PreviousSlot = previousSlot;
        map.MapLayout.LastSelectedSlot = currentSlot;
    }

    private void LoadProgress(PlayerData a_data)
    {
        Player player = Player.Instance;
        player.MaxHealth.BaseValue = a_data.MaxHealth;
        player.Health= a_data.Health;
        player.Food = a_data.Food;
        player.Gold = a_data.Gold;
        player.TotalHealing = a_data.TotalHealing;
        player.TotalFood =  a_data.TotalFood;
        player.TotalGold = a_data.TotalGold;
        player.EncounterCounter = a_data.EncounterCounter;

        // Tokens with an unknown id are dropped; the saved position and rotation are applied after
        // CollectToken, so they replace any placement it made.
        foreach(TokenData tokenData in a_data.TokenData)
        {
            Token tokenPrefab = Token.GetTokenById(tokenData.Id);
            if (tokenPrefab != null)
            {
                Token token = (Token)Object.Instantiate(tokenPrefab);
                token.Difficulty = tokenData.Difficulty;
                token.ParentCardId = tokenData.ParentCardId;
                player.CollectToken(token);
                token.transform.position = new Vector3(tokenData.PositionX, tokenData.PositionY, tokenData.PositionZ);
                token.transform.eulerAngles = new Vector3(tokenData.RotationX, tokenData.RotationY, tokenData.RotationZ);
            }
        }
    }

    #endregion
}
