using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using TioSdk;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class StoreRankTests
{
    /// <summary>
    /// The spa pack's key is the same in BuyItem, SimulatePurchase and the inventory checks.
    /// </summary>
    const string SpaKey = "com.zenmenia.promqueen.spa";

    GameContextView m_Game;

    // An object of the running scene, set up while inactive as the scene file would hold it.
    static GameObject Child(GameObject parent, string name)
    {
        return Program.Add<Transform>(parent, name).gameObject;
    }

    static void Click(CCButton button)
    {
        // The click goes straight to the button with no event system behind it.
        button.OnPointerClick(new PointerEventData(null));
    }

    static int Open(string popup)
    {
        // Unity names an instantiated prefab with a "(Clone)" suffix, and FindObjectsOfType
        // returns only active objects, so a closed popup counts as zero.
        return Object.FindObjectsOfType<AppModalView>().Count(view => view.name == popup + "(Clone)");
    }

    static CCButton Button(GameObject parent, string name, GameButtonID id)
    {
        CCButton button = Part<CCButton>(parent, name);
        button.ButtonID = id;
        return button;
    }

    static void StoreButton(GameObject parent, string name, GameProductID product)
    {
        StoreItemButton button = Part<StoreItemButton>(parent, name);
        Program.Set(button, "m_ProductID", product);
        // Price() finds this Text through the child path "price", so the child must carry that
        // name.
        Program.Set(button, "price", Part<Text>(button.gameObject, "price"));
    }

    static Text Price(GameObject popup, GameProductID product)
    {
        // Single throws if the popup holds no button for the product, or more than one.
        StoreItemButton button = popup.GetComponentsInChildren<StoreItemButton>().Single(b => b.ProductID == product);
        return button.transform.Find("price").GetComponent<Text>();
    }

    // The scene the store opens from, with its store button.
    CCButton CreateScene()
    {
        GameObject root = new GameObject("Scene");
        // The root is built inactive so that Awake and OnEnable run on activation, when the store
        // button is already wired.
        root.SetActive(false);
        root.AddComponent<CCSceneBase>();
        CCButton store = Program.Add<CCButton>(root, "store");
        store.ButtonID = GameButtonID.GoStore;
        root.SetActive(true);
        TestGame.Run(0.1f);
        return store;
    }

    static void MainStorePrefab(bool withPacks)
    {
        GameObject prefab = Resources.Load<GameObject>("Panel_MainStore");
        // These components and parts go onto the loaded prefab itself, so the store the button
        // opens carries them.
        MainStoreManager store = prefab.AddComponent<MainStoreManager>();
        GameObject root = Part(prefab, "root");
        Program.Set(store, "m_ScaleRoot", root);
        Program.Set(store, "m_PosLeftBottom", Part(prefab, "corner"));
        Button(root, "close", GameButtonID.Popup_Close);
        Button(root, "restore", GameButtonID.Store_Restore);
        Button(root, "god", GameButtonID.Store_God);
        // Without packs, the store holds only its close, restore and god buttons.
        if (withPacks)
        {
            StoreButton(root, "spa", GameProductID.Spa);
            StoreButton(root, "hair", GameProductID.HairSalon);
        }
    }

    // The spa pack stays locked while billing answers unpaid; a failed purchase or another
    // pack changes nothing; the test's own purchase opens it, and closing the store shows no lock.
    [Fact]
    public void PackLockedWhileUnpaidOpensAfterPurchase()
    {
        m_Game = TestGame.Start(GameSceneID.Spa);
        GameData.TestMode = false; // a static that a fresh start does not clear
        MainStorePrefab(true);
        CCButton storeButton = CreateScene();
        Assert.True(m_Game.m_StoreData.IsCurSceneLock);
        // Starting in the locked spa opens the scene-lock panel once.
        Assert.Equal(1, Open("Panel_SceneLock"));

        Click(storeButton);
        TestGame.Run(1f);
        MainStoreManager store = Object.FindObjectOfType<MainStoreManager>();
        // The count is of watched ads, out of the five that unlock the pack.
        Assert.Equal("0/5", Price(store.gameObject, GameProductID.Spa).text);
        // Outside test mode the debug button that grants every pack is hidden.
        Assert.False(store.transform.Find("root/god").gameObject.activeSelf);

        // BuyItem with no answer from billing leaves the pack locked.
        m_Game.Get<StoreManager>().BuyItem(SpaKey, CurrencyType.AutoDetect);
        BillingService billing = (BillingService)m_Game.Get<IBillingService>();
        // Buying the hair salon pack opens that pack only.
        billing.SimulatePurchase("com.zenmenia.promqueen.hairsalon");
        Assert.True(m_Game.m_StoreData.IsSceneLocked(GameSceneID.Spa));
        Assert.False(m_Game.m_StoreData.IsSceneLocked(GameSceneID.HairSalon));
        Assert.Equal("0/5", Price(store.gameObject, GameProductID.Spa).text);
        string unlocked = GameLocalization.Get("txt_store_product_unlocked");
        Assert.Equal(unlocked, Price(store.gameObject, GameProductID.HairSalon).text);

        billing.SimulatePurchase(SpaKey);
        Assert.False(m_Game.m_StoreData.IsCurSceneLock);
        Assert.True(m_Game.Get<InventoryStateModel>().HasItem(SpaKey));
        Assert.Equal(unlocked, Price(store.gameObject, GameProductID.Spa).text);
        // The spa purchase does not count as the full version.
        Assert.False(m_Game.m_StoreData.IsPurchased(GameProductID.FullVersion));

        // Closing the store over the scene now open brings no scene-lock panel back.
        Object.FindObjectsOfType<AppModalView>().Single(v => v.name == "Panel_SceneLock(Clone)").Close();
        Click(store.transform.Find("root/close").GetComponent<CCButton>());
        TestGame.Run(1f);
        Assert.Equal(0, Open("Panel_MainStore"));
        Assert.Equal(0, Open("Panel_SceneLock"));
    }

    // Restore is refused offline; a restore rebuilds from billing what the inventory lost.
    [Fact]
    public void RestoreRebuildsOwnedPacksFromBilling()
    {
        m_Game = TestGame.Start(GameSceneID.Map);
        MainStorePrefab(false);
        BillingService billing = (BillingService)m_Game.Get<IBillingService>();
        billing.SimulatePurchase(SpaKey);
        InventoryStateModel inventory = m_Game.Get<InventoryStateModel>();
        // A new install: the inventory is empty while billing still knows the purchase.
        inventory.SetQuantity(SpaKey, 0);
        int priceUpdates = 0;
        m_Game.Get<StoreUpdatePriceSignal>().AddListener(() => priceUpdates++);

        Click(CreateScene());
        TestGame.Run(1f);
        MainStoreManager store = Object.FindObjectOfType<MainStoreManager>();
        Click(store.transform.Find("root/restore").GetComponent<CCButton>());
        // Offline, the restore button opens the no-internet popup, restores nothing and sends no
        // price update.
        Assert.Equal(1, Open("Store_NoInternet"));
        Assert.False(inventory.HasItem(SpaKey));
        Assert.Equal(0, priceUpdates);

        // What the restore button sends when online.
        m_Game.Get<RequestRestoreSignal>().Dispatch();
        Assert.True(inventory.HasItem(SpaKey));
        // Restore brings back only keys billing knows were bought; the cover-shoot pack stays
        // locked.
        Assert.False(inventory.HasItem("com.zenmenia.promqueen.covershoot"));
        Assert.Equal(1, priceUpdates);
        Assert.False(m_Game.m_StoreData.IsSceneLocked(GameSceneID.Spa));
        Assert.True(m_Game.m_StoreData.IsSceneLocked(GameSceneID.CoverShoot));
    }

    // A locked item with no video ready opens the mini store with the scene's pack;
    // five watched ads unlock it, each counted as it ends, and the mini store then closes.
    [Fact]
    public void PackUnlockedByRewardedVideosCountedViewByView()
    {
        m_Game = TestGame.Start(GameSceneID.Spa);
        GameObject prefab = Resources.Load<GameObject>("Panel_MiniStore");
        MiniStoreManager mini = prefab.AddComponent<MiniStoreManager>();
        GameObject root = Part(prefab, "root");
        Program.Set(mini, "m_ScaleRoot", root);
        // Every pack field of the mini store needs an object, but only the spa one carries a
        // StoreItemButton, so the open store holds exactly one.
        foreach (var field in new[] { "m_AllItems", "m_HairSalon", "m_CoverShoot", "m_DancePack", "m_DanceMove", "m_DanceTime", "m_FullVersion" })
            Program.Set(mini, field, Part(root, field));
        StoreButton(root, "spa", GameProductID.Spa);
        // m_Spa must be the very object holding the spa button.
        Program.Set(mini, "m_Spa", root.transform.Find("spa").gameObject);

        ButtonStateControl item = LockedItem(GameProductID.Spa, "spa_mask_3", false);
        Assert.True(item.StoreState);
        // ShowRV answers true because the locked item was handled by opening the mini store.
        Assert.True(item.ShowRV());
        TestGame.Run(1f);

        MiniStoreManager open = Object.FindObjectOfType<MiniStoreManager>();
        Assert.Single(open.GetComponentsInChildren<StoreItemButton>());
        StoreItemButton spa = open.GetComponentInChildren<StoreItemButton>();
        Text price = spa.transform.Find("price").GetComponent<Text>();
        Assert.Equal("0/5", price.text);

        // No ad to show: the view is not counted.
        Click(spa);
        Assert.Equal("0/5", price.text);

        AdManager.Instance.AdReady = true;
        // Views 1 to 4 each raise the count as they end, while the scene stays locked; the fifth
        // view, further down, unlocks it.
        for (int view = 1; view < 5; view++)
        {
            Click(spa);
            Assert.Equal(view + "/5", price.text);
            Assert.True(m_Game.m_StoreData.IsCurSceneLock);
        }
        TestGame.Run(1f);
        // After four views the mini store is still open.
        Assert.Equal(1, Open("Panel_MiniStore"));

        Click(spa);
        Assert.Equal(GameLocalization.Get("txt_store_product_unlocked"), price.text);
        Assert.False(m_Game.m_StoreData.IsCurSceneLock);
        Assert.True(m_Game.Get<InventoryStateModel>().HasItem(SpaKey));
        TestGame.Run(1f);
        Assert.Equal(0, Open("Panel_MiniStore"));
        Assert.Equal(0, Open("Panel_SceneLock"));
    }

    SceneGoldPlayControl CreatePurse()
    {
        FlyNumberControl fly = Resources.Load<FlyNumberControl>("FlyNumber");
        // The FlyNumber prefab needs its text before any coin flight creates a copy.
        Program.Set(fly, "m_text", fly.gameObject.AddComponent<Text>());

        GameObject go = new GameObject("Gold_Bag_Canvas");
        go.SetActive(false);
        go.transform.SetParent(GameMainController.UICamera.transform);
        SceneGoldPlayControl purse = go.AddComponent<SceneGoldPlayControl>();
        Program.Set(purse, "m_GoldCount", Program.Add<Text>(go, "count"));
        Program.Set(purse, "m_Glod", Child(go, "coin"));
        Program.Set(purse, "m_Panel", Program.Add<Transform>(go, "panel"));
        Program.Set(purse, "m_FlyTextPos", Program.Add<Transform>(go, "fly"));
        go.SetActive(true);
        TestGame.Run(0.1f);
        return purse;
    }

    // A locked item's state part, as its prefab holds it; a gold one is bought with coins.
    ButtonStateControl LockedItem(GameProductID product, string key, bool gold)
    {
        GameObject go = new GameObject(key);
        go.SetActive(false);
        ButtonStateControl item = go.AddComponent<ButtonStateControl>();
        Program.Set(item, "m_FreeObj", Child(go, "free"));
        Program.Set(item, "m_LockObj", Child(go, "lock"));
        item.m_GoldObj = Child(go, "gold");
        go.SetActive(true);
        // The lock kind is set before InitRVInfo sets the item up for its product and key.
        item.isGoldLock = gold;
        item.InitRVInfo(product, key);
        return item;
    }

    // An item of the all-items pack stays locked until billing reports the pack bought.
    [Fact]
    public void BoughtPackUnlocksItsItems()
    {
        m_Game = TestGame.Start(GameSceneID.MakeUp);
        ButtonStateControl item = LockedItem(GameProductID.AllItems, "makeup_lipstick_3", false);
        ButtonStateControl coins = LockedItem(GameProductID.AllItems, "makeup_lipstick_7", true);
        // StoreState is true while the item's pack is unbought.
        Assert.True(item.StoreState);
        ((BillingService)m_Game.Get<IBillingService>()).SimulatePurchase("com.zenmenia.promqueen.allitems");
        Assert.False(item.IsLocked);
        Assert.False(item.transform.Find("lock").gameObject.activeSelf);
        // A coin-locked item of the pack opens too, without a coin purchase.
        Assert.False(coins.ShowRV());
    }

    // A coin-locked lipstick costs the makeup room's 40 coins: two coins fly, the
    // balance is saved and the item opens; with 10 coins left the next one is refused.
    [Fact]
    public void LockedItemBoughtWithCoinsAndRefusedWhenShort()
    {
        m_Game = TestGame.Start(GameSceneID.MakeUp);
        GameGoldModel gold = m_Game.Get<GameGoldModel>();
        // 50 coins less the lipstick's 40 leaves 10, short of the 40 the blush then needs.
        gold.Gold = 50;
        SceneGoldPlayControl purse = CreatePurse();
        Text count = purse.transform.Find("count").GetComponent<Text>();
        Assert.Equal("50", count.text);

        ButtonStateControl lipstick = LockedItem(GameProductID.AllItems, "makeup_lipstick_7", true);
        Assert.True(lipstick.m_GoldObj.activeSelf);
        Assert.True(lipstick.ShowRV());
        // The count shows the new balance at once, while the model still holds 50.
        Assert.Equal("10", count.text);
        // The balance is kept until the coins have flown.
        Assert.Equal(50, gold.Gold);
        TestGame.Run(0.2f);
        Assert.Single(Object.FindObjectsOfType<FlyNumberControl>());
        TestGame.Run(2f);
        Assert.Equal(10, gold.Gold);
        // A fresh GameGoldModel reads what was saved, so this checks the stored balance and the
        // bought item.
        GameGoldModel saved = new GameGoldModel();
        Assert.Equal(10, saved.Gold);
        Assert.True(saved.ContainsItem("makeup_lipstick_7"));
        Assert.False(lipstick.m_GoldObj.activeSelf);
        // Unlocked also for the item buttons that check IsLocked before ShowRV.
        Assert.False(lipstick.IsLocked);
        Assert.False(lipstick.ShowRV());

        ButtonStateControl blush = LockedItem(GameProductID.AllItems, "makeup_blush_2", true);
        // ShowRV is true here too; the refusal is handled by the not-enough-gold popup.
        Assert.True(blush.ShowRV());
        TestGame.Run(2f);
        Assert.Equal(1, Open("unenough_gold"));
        Assert.Equal(10, gold.Gold);
        Assert.Equal("10", count.text);
        Assert.False(new GameGoldModel().ContainsItem("makeup_blush_2"));
        Assert.True(blush.m_GoldObj.activeSelf);
    }

    GameProcessBarManager CreateBar()
    {
        GameObject go = new GameObject("ProcessBar");
        go.SetActive(false);
        go.transform.SetParent(GameMainController.UICamera.transform);
        GameProcessBarManager bar = go.AddComponent<GameProcessBarManager>();
        bar.label_Value = Program.Add<Text>(go, "label");
        Program.Set(bar, "Effect_Complete", Child(go, "complete"));
        Program.Set(bar, "Tittle_Star", Child(go, "title_star"));
        Program.Set(bar, "slider", Program.Add<Image>(go, "slider"));
        Program.Set(bar, "StarTempRoot", Child(go, "stars"));
        Program.Set(bar, "ScoreRoot", Child(go, "score"));
        go.SetActive(true);
        TestGame.Run(0.1f);
        return bar;
    }

    /// <summary>
    /// The flying star, jump score and finish popup prefabs get their parts before the bar makes
    /// copies of them.
    /// </summary>
    static void ProgressPrefabs()
    {
        GameObject star = Resources.Load<GameObject>("processbar_movestar");
        GameMoveStar move = Part<GameMoveStar>(star, "star");
        move.gameObject.AddComponent<Animation>();
        Program.Set(move, "m_DownParticle", Part<ParticleSystem>(move.gameObject, "particle"));
        GameJumpScore score = Resources.Load<GameObject>("JumpScore").AddComponent<GameJumpScore>();
        Program.Set(score, "m_Text", Part<Text>(score.gameObject, "text"));

        GameObject finish = Resources.Load<GameObject>("FinishStarProfab");
        FinishStarManager manager = finish.AddComponent<FinishStarManager>();
        manager.starParent = Part(finish, "star_parent");
        manager.star = Part(finish, "star");
        manager.EndPosition = Part(finish, "end").transform;
        manager.ShowPosition = Part(finish, "show").transform;
        GameObject barGo = Part(finish, "bar");
        manager.fillImage = Part<Image>(barGo, "fill");
        Part<ParticleSystem>(manager.fillImage.gameObject, "particle");
        manager.m_Text = Part<Text>(barGo, "text");
    }

    static void Add(int stars)
    {
        GameSignal.Instance.ProcessBarAdd(stars);
    }

    // Stars dropped for the makeup room fly to the bar on their own; at 100 the finish
    // popup adds 5 to 9 fans and one party star, once; the map then flies that star into its bar.
    [Fact]
    public void StarsFillTheBarAndTheFinishCountsOnce()
    {
        m_Game = TestGame.Start(GameSceneID.MakeUp);
        ProgressPrefabs();
        // Leaving the map keeps the star count it showed.
        StarData.Instance.OldStar = StarData.Instance.CurStar;
        GameProcessBarManager bar = CreateBar();
        int finished = 0;
        m_Game.Get<ProcessBarFinishedSignal>().AddListener(() => finished++);
        Text label = bar.label_Value;

        Add(60);
        TestGame.Run(1.5f);
        // The 60 points are in the air as three stars, and the label counts only stars that have
        // landed.
        Assert.Equal(3, bar.GetComponentsInChildren<GameMoveStar>().Length);
        Assert.Equal("0/100", label.text);
        TestGame.Run(10f);
        Assert.Empty(bar.GetComponentsInChildren<GameMoveStar>());
        Assert.Equal(60, bar.StatusValue);
        Assert.Equal("60/100", label.text);

        // 60 plus 50 is 110, and the bar stops at 100/100.
        Add(50);
        TestGame.Run(12f);
        Assert.True(bar.IsProcessFinished);
        Assert.Equal("100/100", label.text);
        Assert.Equal(1, finished);
        int fans = GameData.Instance.CharacterFans;
        Assert.InRange(fans, 5, 9);
        Assert.Equal(1, StarData.Instance.CurStar);
        // The star count is also saved to PlayerPrefs under "scene_star".
        Assert.Equal(1, PlayerPrefs.GetInt("scene_star"));
        Assert.Equal(new List<GameSceneID> { GameSceneID.MakeUp }, StarData.Instance.forceID);
        // The makeup room is counted as finished once.
        Assert.Equal(1, SceneCountData.Instance.Get(GameSceneID.MakeUp));
        TestGame.Run(10f);
        Assert.Equal(0, Open("FinishStarProfab"));

        // More stars on a full bar count for nothing more.
        Add(30);
        TestGame.Run(12f);
        Assert.Equal(1, finished);
        Assert.Equal(fans, GameData.Instance.CharacterFans);
        Assert.Single(StarData.Instance.forceID);
        Assert.Equal(1, StarData.Instance.CurStar);

        // Back on the map the bar shows the old count, then the star flies in from the house.
        GameObject mapGo = new GameObject("MapStar");
        mapGo.SetActive(false);
        MapStarManager map = mapGo.AddComponent<MapStarManager>();
        GameObject template = Child(mapGo, "star");
        // The star template is inactive, so only its clones show and fly.
        template.SetActive(false);
        map.m_endPos = Program.Add<Transform>(mapGo, "end");
        map.m_endPos.localPosition = new Vector3(200f, 100f, 0f);
        map.fillImage = Program.Add<Image>(mapGo, "fill");
        Program.Add<ParticleSystem>(map.fillImage.gameObject, "particle");
        map.m_Text = Program.Add<Text>(mapGo, "text");
        map.PartyImage = Program.Add<Image>(mapGo, "party");
        map.circle = Program.Add<Image>(mapGo, "circle");
        mapGo.SetActive(true);
        TestGame.Run(0.1f);
        // The map first shows the count from before the finish.
        Assert.Equal("0/1", map.m_Text.text);
        bool played = false;
        map.Play(() => played = true);
        // With no house on this map the star sets off from the origin towards the bar's end point.
        TestGame.Run(0.8f);
        Vector3 flying = map.m_endPos.Find("star(Clone)").position;
        // At 0.8 s into a 2 s flight from the origin to (200, 100), the star is past halfway but
        // has not arrived.
        Assert.InRange(flying.x, 100f, 200f);
        Assert.InRange(flying.y, 50f, 100f);
        TestGame.Run(1.2f);
        Assert.True(played);
        Assert.Equal("1/1", map.m_Text.text);
        Assert.Empty(StarData.Instance.forceID);
        Assert.True(StarData.Instance.PartyEnterEnable);
        Assert.False(m_Game.m_StoreData.IsSceneLocked(GameSceneID.PartyEntrance));
    }

    // Leaving the scene saves the bar and the stars still in the air; coming back replays
    // exactly those, and a second save after they landed replays nothing.
    [Fact]
    public void SavedProgressComesBackWithoutCountingTwice()
    {
        m_Game = TestGame.Start(GameSceneID.MakeUp);
        ProgressPrefabs();
        GameProcessBarManager bar = CreateBar();
        Add(60);
        TestGame.Run(1.5f);
        m_Game.Get<SceneProcessSaveSignal>().Dispatch();
        SceneProcessData saved = GameData.Instance.GetSceneProcessData(GameSceneID.MakeUp);
        // The save came mid-flight: nothing has landed yet, and all 60 points are stored as
        // unpicked.
        Assert.Equal(0, saved.SceneValue);
        Assert.Equal(60, saved.SceneValue_Unpick);
        Object.Destroy(bar.gameObject);
        TestGame.Run(0.1f);

        // The new bar replays the 60 unpicked points.
        bar = CreateBar();
        TestGame.Run(12f);
        Assert.Equal(60, bar.StatusValue);
        m_Game.Get<SceneProcessSaveSignal>().Dispatch();
        // Once they land, they move from unpicked to landed. The next bar therefore replays
        // nothing and shows 60, not 120.
        Assert.Equal(60, saved.SceneValue);
        Assert.Equal(0, saved.SceneValue_Unpick);
        Object.Destroy(bar.gameObject);
        TestGame.Run(0.1f);

        bar = CreateBar();
        TestGame.Run(12f);
        Assert.Equal(60, bar.StatusValue);
        Assert.Equal("60/100", bar.label_Value.text);
    }

    // The player goes among the 99 stored rivals by fans, below any rival with as many.
    [Fact]
    public void RankTablePlacesPlayerByFansTiesBelow()
    {
        TestGame.Start(GameSceneID.Map);
        List<RecordVideoData> rivals = VideoData.Instance.AllVideosData.rankVideoData;
        // The rival at index 40 sets the tied fan count. 99 rivals plus the player make the 100
        // rows.
        int tied = rivals[40].fansNum;

        GameData.Instance.CharacterFans = tied;
        RankTableData table = new RankTableData();
        Assert.Equal(100, table.m_AllData.Count);
        // On a tie the player goes at 41, below rival 40, and rival 41 moves down to 42.
        Assert.Equal(41, table.character_Index);
        Assert.True(table.m_AllData[41].isMy);
        Assert.Same(rivals[40], table.m_AllData[40]);
        Assert.Same(rivals[41], table.m_AllData[42]);

        GameData.Instance.CharacterFans = tied + 1;
        Assert.Equal(40, new RankTableData().character_Index);

        GameData.Instance.CharacterFans = 0;
        table = new RankTableData();
        // With zero fans the player is last, at index 99.
        Assert.Equal(99, table.character_Index);
        Assert.True(table.m_AllData[99].isMy);

        GameData.Instance.CharacterFans = rivals[0].fansNum + 1;
        // With more fans than the top rival, the player is first, at index 0.
        Assert.Equal(0, new RankTableData().character_Index);

        // The 100 rows are the one table there is.
        table = new RankTableData();
        // The player's table index gives back all 100 rows.
        Assert.Equal(table.m_AllData, table.GetTableList(table.character_TableIndex));
    }

    internal static RankPopControl CreateRankPopup()
    {
        GameObject go = new GameObject("RankPop");
        go.SetActive(false);
        RankPopControl pop = go.AddComponent<RankPopControl>();
        GameObject scroll = Child(go, "scroll");
        scroll.AddComponent<ScrollRect>();
        GridLayoutGroup grid = Program.Add<GridLayoutGroup>(scroll, "grid");
        grid.cellSize = new Vector2(500f, 80f);
        grid.spacing = new Vector2(0f, 10f);
        for (int i = 1; i <= 100; i++)
        {
            GameObject rowGo = Child(grid.gameObject, "row" + i);
            // With 80-high cells and 10 spacing, rows fall 90 apart, and row i sits at -90 × i.
            rowGo.transform.localPosition = new Vector3(0f, -90f * i, 0f);
            rowGo.AddComponent<Image>();
            RankItemButton row = rowGo.AddComponent<RankItemButton>();
            // Row Index runs from 1 to 100, so array slot 99 is row 100.
            row.Index = i;
            Program.Set(row, "m_HeadIcon", Program.Add<Image>(rowGo, "head"));
            Program.Set(row, "m_NameText", Program.Add<Text>(rowGo, "name_text"));
            Program.Set(row, "m_Score", Program.Add<Text>(rowGo, "score"));
            Program.Set(row, "m_NewIcon", Child(rowGo, "new"));
            Program.Add<CCButton>(rowGo, "name").ButtonID = GameButtonID.Morph_Name;
            Program.Add<CCButton>(rowGo, "face").ButtonID = GameButtonID.Rank_Morph_Enter;
            RankNumber number = Program.Add<RankNumber>(rowGo, "number");
            number.m_Number_01 = Program.Add<Image>(number.gameObject, "1");
            number.m_Number_02 = Program.Add<Image>(number.gameObject, "2");
            // Three digit images allow a rank of 100 to show all its digits.
            number.m_Number_03 = Program.Add<Image>(number.gameObject, "3");
        }
        Program.Set(pop, "m_ItemGrid", grid);
        Program.Set(pop, "m_ScrollRect", scroll.AddComponent<CCScrollControl>());
        Program.Set(pop, "m_ScaleRoot", Child(go, "root"));
        Program.Set(pop, "m_ScaleMask", Child(go, "scale_mask"));
        Program.Set(pop, "m_Particle", Program.Add<ParticleSystem>(go, "particle"));
        Program.Set(pop, "m_Mask", Child(go, "mask"));
        CCButton close = Program.Add<CCButton>(go, "close");
        close.ButtonID = GameButtonID.Popup_Close;
        Program.Set(pop, "m_CloseButton", close);
        Program.Set(pop, "m_StartPosTrans", Program.Add<Transform>(go, "start"));
        go.SetActive(true);
        TestGame.Run(0.1f);
        return pop;
    }

    // The popup lists the player last with no fans and keeps that rank; after fans lift
    // the player past 14 rivals it shows the climb, keeps the new rank and reports it once.
    [Fact]
    public void RankPopupShowsAndKeepsTheClimb()
    {
        m_Game = TestGame.Start(GameSceneID.Map);
        GameData.Instance.CharacterName = "Queen";
        RankPopControl pop = CreateRankPopup();
        int changed = 0;
        m_Game.Get<RankLevelChangedSingal>().AddListener(() => changed++);
        List<string> closed = new List<string>();
        m_Game.Get<OnPopupClosedSingnal>().AddListener(key => closed.Add(key));
        GameRecordStateModel record = m_Game.Get<GameRecordStateModel>();

        pop.Show();
        TestGame.Run(2f);
        // The saved rank index is zero-based, and 99 means last.
        Assert.Equal(99, record.GetInt("rank_last_index"));
        Text[] scores = pop.GetComponentsInChildren<RankItemButton>().OrderBy(r => r.Index)
            .Select(r => r.transform.Find("score").GetComponent<Text>()).ToArray();
        Assert.Equal("0", scores[99].text);
        Assert.Equal(0, changed);
        Click(pop.transform.Find("close").GetComponent<CCButton>());
        TestGame.Run(1f);
        Assert.False(pop.gameObject.activeSelf);
        // Closing the popup reports the key "RankBackground", once.
        Assert.Equal(new List<string> { "RankBackground" }, closed);

        // One fan more than rival 85 puts the player at index 85, up from 99, past 14 rivals.
        int fans = VideoData.Instance.AllVideosData.rankVideoData[85].fansNum + 1;
        GameData.Instance.CharacterFans = fans;
        pop.Show();
        TestGame.Run(3f);
        Assert.Equal(85, record.GetInt("rank_last_index"));
        Assert.Equal(1, changed);
        RankItemButton[] rows = pop.GetComponentsInChildren<RankItemButton>().OrderBy(r => r.Index).ToArray();
        Assert.Equal("Queen", rows[85].transform.Find("name_text").GetComponent<Text>().text);
        Assert.Equal(fans.ToString(), rows[85].transform.Find("score").GetComponent<Text>().text);
        // When the climb ends, the player's row sits at sibling 85 with its scale back to one.
        Assert.Equal(85, rows[85].transform.GetSiblingIndex());
        Assert.Equal(Vector3.one, rows[85].transform.localScale);
        Assert.Equal(fans, GameData.Instance.CharacterFans);
    }

    // A climb from last into the top ten first shows the player's row with the old rank,
    // all three digits of 100.
    [Fact]
    public void RankClimbIntoTopTenShowsTheOldRankInThreeDigits()
    {
        m_Game = TestGame.Start(GameSceneID.Map);
        // The stored last rank is index 99, shown as 100.
        m_Game.Get<GameRecordStateModel>().SetData("rank_last_index", 99);
        // Beating rival 3 lands the player at index 3, which is the row with Index 4.
        GameData.Instance.CharacterFans = VideoData.Instance.AllVideosData.rankVideoData[3].fansNum + 1;
        RankPopControl pop = CreateRankPopup();

        pop.Show();
        // At 0.7 s the climb is still early, so the row still shows the old rank.
        TestGame.Run(0.7f);
        Transform number = pop.GetComponentsInChildren<RankItemButton>().Single(r => r.Index == 4).transform.Find("number");
        foreach (string digit in new[] { "1", "2", "3" })
            Assert.True(number.Find(digit).gameObject.activeSelf);
    }
}
