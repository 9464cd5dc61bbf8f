using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TabTale;
using TabTale.Zenmenia;
using TioSdk;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class StoreRankTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    const string SpaKey = "com.zenmenia.promqueen.spa";

    GameContext m_Context;
    GameMainController m_Main;
    StoreData m_Store;

    // The game as its start joins it: fresh data singletons, the context, the controller, the store
    // and the character manager bound as values, and the signal hub.
    void StartGame(GameSceneID scene)
    {
        Engine.Reset();
        foreach (var pair in new[] {
            new { Type = typeof(GameData), Field = "_this" }, new { Type = typeof(StarData), Field = "instance" },
            new { Type = typeof(VideoData), Field = "_this" }, new { Type = typeof(PartyData), Field = "_this" },
            new { Type = typeof(SceneCountData), Field = "_this" }, new { Type = typeof(AdManager), Field = "s_Instance" },
            new { Type = typeof(SceneGoldPlayControl), Field = "_this" } })
            pair.Type.GetField(pair.Field, Any).SetValue(null, null);
        RankTableData.UserLastIndex = -1;
        typeof(GameMainController).GetField("m_SceneStaus", Any).SetValue(null, SceneStatus.Play);
        GameData.Instance.CurSceneID = scene;
        m_Context = new GameContext(new GameObject("Context").AddComponent<GameView>());

        CCCharacterManager characters = new GameObject("CharacterManager").AddComponent<CCCharacterManager>();
        characters.m_Record = Get<GameRecordStateModel>();
        m_Context.injectionBinder.Bind<CCCharacterManager>().ToValue(characters);
        m_Main = new GameObject("GameMainController").AddComponent<GameMainController>();
        Set(m_Main, "m_ScreenMask", new GameObject("ScreenMask").AddComponent<ScreenMaskControl>());
        m_Main.m_UICamera = new GameObject("UICamera").AddComponent<Camera>();
        GameMainController.Instance = m_Main;
        m_Context.injectionBinder.Bind<GameMainController>().ToValue(m_Main);
        m_Context.injectionBinder.Bind<GamePluginManager>().ToValue(new GameObject("Plugins").AddComponent<GamePluginManager>());
        m_Store = new GameObject("StoreData").AddComponent<StoreData>();
        m_Context.injectionBinder.Bind<StoreData>().ToValue(m_Store);
        new GameObject("GameSignal").AddComponent<GameSignal>();
        new GameObject("MainCamera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        Engine.Step(0.05f);
    }

    T Get<T>()
    {
        return m_Context.injectionBinder.GetInstance<T>();
    }

    // What the scene or prefab file would hold in a serialized field.
    static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        for (System.Type type = target.GetType(); info == null && type != null; type = type.BaseType)
            info = type.GetField(field, Any);
        info.SetValue(target, value);
    }

    static void Run(float seconds)
    {
        for (float t = 0f; t < seconds; t += 0.05f)
            Engine.Step(0.05f);
    }

    // A part of a prefab: outside the scene until the prefab is instantiated.
    static GameObject Part(GameObject prefab, string name)
    {
        GameObject go = Resources.Load<GameObject>(prefab.name + "/" + prefab.GetHashCode() + "/" + name);
        go.transform.SetParent(prefab.transform, false);
        return go;
    }

    static T Part<T>(GameObject prefab, string name) where T : Component
    {
        return Part(prefab, name).AddComponent<T>();
    }

    // An object of the running scene, set up while inactive as the scene file would hold it.
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }

    static void Click(CCButton button)
    {
        button.OnPointerClick(new PointerEventData(null));
    }

    static int Open(string popup)
    {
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
        Set(button, "m_ProductID", product);
        Set(button, "price", Part<Text>(button.gameObject, "price"));
    }

    static Text Price(GameObject popup, GameProductID product)
    {
        StoreItemButton button = popup.GetComponentsInChildren<StoreItemButton>().Single(b => b.ProductID == product);
        return button.transform.Find("price").GetComponent<Text>();
    }

    // The scene the store opens from, with its store button.
    CCButton CreateScene()
    {
        GameObject root = new GameObject("Scene");
        root.SetActive(false);
        root.AddComponent<CCSceneBase>();
        CCButton store = Child(root, "store").AddComponent<CCButton>();
        store.ButtonID = GameButtonID.GoStore;
        root.SetActive(true);
        Run(0.1f);
        return store;
    }

    static void MainStorePrefab(bool withPacks)
    {
        GameObject prefab = Resources.Load<GameObject>("Panel_MainStore");
        MainStoreManager store = prefab.AddComponent<MainStoreManager>();
        GameObject root = Part(prefab, "root");
        Set(store, "m_ScaleRoot", root);
        Set(store, "m_PosLeftBottom", Part(prefab, "corner"));
        Button(root, "close", GameButtonID.Popup_Close);
        Button(root, "restore", GameButtonID.Store_Restore);
        Button(root, "god", GameButtonID.Store_God);
        if (withPacks)
        {
            StoreButton(root, "spa", GameProductID.Spa);
            StoreButton(root, "hair", GameProductID.HairSalon);
        }
    }

    // Job 17: the spa pack stays locked while billing answers unpaid; a failed purchase or another
    // pack changes nothing; the test's own purchase opens it, and closing the store shows no lock.
    [Fact]
    public void PackLockedWhileUnpaidOpensAfterPurchase()
    {
        StartGame(GameSceneID.Spa);
        MainStorePrefab(true);
        CCButton storeButton = CreateScene();
        Assert.True(m_Store.IsCurSceneLock);
        Assert.Equal(1, Open("Panel_SceneLock"));

        Click(storeButton);
        Run(1f);
        MainStoreManager store = Object.FindObjectOfType<MainStoreManager>();
        Assert.Equal("0/5", Price(store.gameObject, GameProductID.Spa).text);
        // Outside test mode the debug button that grants every pack is hidden.
        Assert.False(store.transform.Find("root/god").gameObject.activeSelf);

        Get<StoreManager>().BuyItem(SpaKey, CurrencyType.AutoDetect);
        BillingService billing = (BillingService)Get<IBillingService>();
        billing.SimulatePurchase("com.zenmenia.promqueen.hairsalon");
        Assert.True(m_Store.IsSceneLocked(GameSceneID.Spa));
        Assert.False(m_Store.IsSceneLocked(GameSceneID.HairSalon));
        Assert.Equal("0/5", Price(store.gameObject, GameProductID.Spa).text);
        string unlocked = GameLocalization.Get("txt_store_product_unlocked");
        Assert.Equal(unlocked, Price(store.gameObject, GameProductID.HairSalon).text);

        billing.SimulatePurchase(SpaKey);
        Assert.False(m_Store.IsCurSceneLock);
        Assert.True(Get<InventoryStateModel>().HasItem(SpaKey));
        Assert.Equal(unlocked, Price(store.gameObject, GameProductID.Spa).text);
        Assert.False(m_Store.IsPurchased(GameProductID.FullVersion));

        // Closing the store over the scene now open brings no scene-lock panel back.
        Object.FindObjectsOfType<AppModalView>().Single(v => v.name == "Panel_SceneLock(Clone)").Close();
        Click(store.transform.Find("root/close").GetComponent<CCButton>());
        Run(1f);
        Assert.Equal(0, Open("Panel_MainStore"));
        Assert.Equal(0, Open("Panel_SceneLock"));
    }

    // Job 17: restore is refused offline; a restore rebuilds from billing what the inventory lost.
    [Fact]
    public void RestoreRebuildsOwnedPacksFromBilling()
    {
        StartGame(GameSceneID.Map);
        MainStorePrefab(false);
        BillingService billing = (BillingService)Get<IBillingService>();
        billing.SimulatePurchase(SpaKey);
        InventoryStateModel inventory = Get<InventoryStateModel>();
        // A new install: the inventory is empty while billing still knows the purchase.
        inventory.SetQuantity(SpaKey, 0);
        int priceUpdates = 0;
        Get<StoreUpdatePriceSignal>().AddListener(() => priceUpdates++);

        Click(CreateScene());
        Run(1f);
        MainStoreManager store = Object.FindObjectOfType<MainStoreManager>();
        Click(store.transform.Find("root/restore").GetComponent<CCButton>());
        Assert.Equal(1, Open("Store_NoInternet"));
        Assert.False(inventory.HasItem(SpaKey));
        Assert.Equal(0, priceUpdates);

        // What the restore button sends when online.
        Get<RequestRestoreSignal>().Dispatch();
        Assert.True(inventory.HasItem(SpaKey));
        Assert.False(inventory.HasItem("com.zenmenia.promqueen.covershoot"));
        Assert.Equal(1, priceUpdates);
        Assert.False(m_Store.IsSceneLocked(GameSceneID.Spa));
        Assert.True(m_Store.IsSceneLocked(GameSceneID.CoverShoot));
    }

    // Jobs 11 and 17: a locked item with no video ready opens the mini store with the scene's pack;
    // five watched ads unlock it, each counted as it ends, and the mini store then closes.
    [Fact]
    public void PackUnlockedByRewardedVideosCountedViewByView()
    {
        StartGame(GameSceneID.Spa);
        GameObject prefab = Resources.Load<GameObject>("Panel_MiniStore");
        MiniStoreManager mini = prefab.AddComponent<MiniStoreManager>();
        GameObject root = Part(prefab, "root");
        Set(mini, "m_ScaleRoot", root);
        foreach (var field in new[] { "m_AllItems", "m_HairSalon", "m_CoverShoot", "m_DancePack", "m_DanceMove", "m_DanceTime", "m_FullVersion" })
            Set(mini, field, Part(root, field));
        StoreButton(root, "spa", GameProductID.Spa);
        Set(mini, "m_Spa", root.transform.Find("spa").gameObject);

        GameObject itemGo = new GameObject("item");
        itemGo.SetActive(false);
        ButtonStateControl item = itemGo.AddComponent<ButtonStateControl>();
        Set(item, "m_FreeObj", Child(itemGo, "free"));
        Set(item, "m_LockObj", Child(itemGo, "lock"));
        itemGo.SetActive(true);
        item.InitRVInfo(GameProductID.Spa, "spa_mask_3");
        Assert.True(item.StoreState);
        Assert.True(item.ShowRV());
        Run(1f);

        MiniStoreManager open = Object.FindObjectOfType<MiniStoreManager>();
        Assert.Single(open.GetComponentsInChildren<StoreItemButton>());
        StoreItemButton spa = open.GetComponentInChildren<StoreItemButton>();
        Text price = spa.transform.Find("price").GetComponent<Text>();
        Assert.Equal("0/5", price.text);

        // No ad to show: the view is not counted.
        Click(spa);
        Assert.Equal("0/5", price.text);

        AdManager.Instance.AdReady = true;
        for (int view = 1; view < 5; view++)
        {
            Click(spa);
            Assert.Equal(view + "/5", price.text);
            Assert.True(m_Store.IsCurSceneLock);
        }
        Run(1f);
        Assert.Equal(1, Open("Panel_MiniStore"));

        Click(spa);
        Assert.Equal(GameLocalization.Get("txt_store_product_unlocked"), price.text);
        Assert.False(m_Store.IsCurSceneLock);
        Assert.True(Get<InventoryStateModel>().HasItem(SpaKey));
        Run(1f);
        Assert.Equal(0, Open("Panel_MiniStore"));
        Assert.Equal(0, Open("Panel_SceneLock"));
        AdManager.Instance.AdReady = false;
    }

    SceneGoldPlayControl CreatePurse()
    {
        FlyNumberControl fly = Resources.Load<FlyNumberControl>("FlyNumber");
        Set(fly, "m_text", Part<Text>(fly.gameObject, "text"));

        GameObject go = new GameObject("Gold_Bag_Canvas");
        go.SetActive(false);
        go.transform.SetParent(GameMainController.UICamera.transform);
        SceneGoldPlayControl purse = go.AddComponent<SceneGoldPlayControl>();
        Set(purse, "m_GoldCount", Child(go, "count").AddComponent<Text>());
        Set(purse, "m_Glod", Child(go, "coin"));
        Set(purse, "m_Panel", Child(go, "panel").transform);
        Set(purse, "m_FlyTextPos", Child(go, "fly").transform);
        go.SetActive(true);
        Run(0.1f);
        return purse;
    }

    ButtonStateControl GoldItem(string key)
    {
        GameObject go = new GameObject(key);
        go.SetActive(false);
        ButtonStateControl item = go.AddComponent<ButtonStateControl>();
        Set(item, "m_FreeObj", Child(go, "free"));
        Set(item, "m_LockObj", Child(go, "lock"));
        item.m_GoldObj = Child(go, "gold");
        go.SetActive(true);
        item.isGoldLock = true;
        item.InitRVInfo(GameProductID.AllItems, key);
        return item;
    }

    // Jobs 11 and 18: a coin-locked lipstick costs the makeup room's 40 coins: two coins fly, the
    // balance is saved and the item opens; with 10 coins left the next one is refused.
    [Fact]
    public void LockedItemBoughtWithCoinsAndRefusedWhenShort()
    {
        StartGame(GameSceneID.MakeUp);
        GameGoldModel gold = Get<GameGoldModel>();
        gold.Gold = 50;
        SceneGoldPlayControl purse = CreatePurse();
        Text count = purse.transform.Find("count").GetComponent<Text>();
        Assert.Equal("50", count.text);

        ButtonStateControl lipstick = GoldItem("makeup_lipstick_7");
        Assert.True(lipstick.m_GoldObj.activeSelf);
        Assert.True(lipstick.ShowRV());
        Assert.Equal("10", count.text);
        // The balance is kept until the coins have flown.
        Assert.Equal(50, gold.Gold);
        Run(0.2f);
        Assert.Single(Object.FindObjectsOfType<FlyNumberControl>());
        Run(2f);
        Assert.Equal(10, gold.Gold);
        GameGoldModel saved = new GameGoldModel();
        Assert.Equal(10, saved.Gold);
        Assert.True(saved.ContainsItem("makeup_lipstick_7"));
        Assert.False(lipstick.m_GoldObj.activeSelf);
        Assert.False(lipstick.ShowRV());

        ButtonStateControl blush = GoldItem("makeup_blush_2");
        Assert.True(blush.ShowRV());
        Run(2f);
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
        bar.label_Value = Child(go, "label").AddComponent<Text>();
        Set(bar, "Effect_Complete", Child(go, "complete"));
        Set(bar, "Tittle_Star", Child(go, "title_star"));
        Set(bar, "slider", Child(go, "slider").AddComponent<Image>());
        Set(bar, "StarTempRoot", Child(go, "stars"));
        Set(bar, "ScoreRoot", Child(go, "score"));
        go.SetActive(true);
        Run(0.1f);
        return bar;
    }

    static void ProgressPrefabs()
    {
        GameObject star = Resources.Load<GameObject>("processbar_movestar");
        GameMoveStar move = Part<GameMoveStar>(star, "star");
        move.gameObject.AddComponent<Animation>();
        Set(move, "m_DownParticle", Part<ParticleSystem>(move.gameObject, "particle"));
        GameJumpScore score = Resources.Load<GameObject>("JumpScore").AddComponent<GameJumpScore>();
        Set(score, "m_Text", Part<Text>(score.gameObject, "text"));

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

    // Job 19: stars dropped for the makeup room fly to the bar on their own; at 100 the finish
    // popup adds 5 to 9 fans and one party star, once; the map then flies that star into its bar.
    [Fact]
    public void StarsFillTheBarAndTheFinishCountsOnce()
    {
        StartGame(GameSceneID.MakeUp);
        ProgressPrefabs();
        // Leaving the map keeps the star count it showed.
        StarData.Instance.OldStar = StarData.Instance.CurStar;
        GameProcessBarManager bar = CreateBar();
        int finished = 0;
        Get<ProcessBarFinishedSignal>().AddListener(() => finished++);
        Text label = bar.label_Value;

        Add(60);
        Run(1.5f);
        Assert.Equal(3, bar.GetComponentsInChildren<GameMoveStar>().Length);
        Assert.Equal("0/100", label.text);
        Run(10f);
        Assert.Empty(bar.GetComponentsInChildren<GameMoveStar>());
        Assert.Equal(60, bar.StatusValue);
        Assert.Equal("60/100", label.text);

        Add(50);
        Run(12f);
        Assert.True(bar.IsProcessFinished);
        Assert.Equal("100/100", label.text);
        Assert.Equal(1, finished);
        int fans = GameData.Instance.CharacterFans;
        Assert.InRange(fans, 5, 9);
        Assert.Equal(1, StarData.Instance.CurStar);
        Assert.Equal(1, PlayerPrefs.GetInt("scene_star"));
        Assert.Equal(new List<GameSceneID> { GameSceneID.MakeUp }, StarData.Instance.forceID);
        Assert.Equal(1, SceneCountData.Instance.Get(GameSceneID.MakeUp));
        Run(10f);
        Assert.Equal(0, Open("FinishStarProfab"));

        // More stars on a full bar count for nothing more.
        Add(30);
        Run(12f);
        Assert.Equal(1, finished);
        Assert.Equal(fans, GameData.Instance.CharacterFans);
        Assert.Single(StarData.Instance.forceID);
        Assert.Equal(1, StarData.Instance.CurStar);

        // Back on the map the bar shows the old count, then the star flies in from the house.
        GameObject mapGo = new GameObject("MapStar");
        mapGo.SetActive(false);
        MapStarManager map = mapGo.AddComponent<MapStarManager>();
        GameObject template = Child(mapGo, "star");
        template.SetActive(false);
        map.m_endPos = Child(mapGo, "end").transform;
        map.fillImage = Child(mapGo, "fill").AddComponent<Image>();
        Child(map.fillImage.gameObject, "particle").AddComponent<ParticleSystem>();
        map.m_Text = Child(mapGo, "text").AddComponent<Text>();
        map.PartyImage = Child(mapGo, "party").AddComponent<Image>();
        map.circle = Child(mapGo, "circle").AddComponent<Image>();
        mapGo.SetActive(true);
        Run(0.1f);
        Assert.Equal("0/1", map.m_Text.text);
        bool played = false;
        map.Play(() => played = true);
        Run(2f);
        Assert.True(played);
        Assert.Equal("1/1", map.m_Text.text);
        Assert.Empty(StarData.Instance.forceID);
        Assert.True(StarData.Instance.PartyEnterEnable);
        Assert.False(m_Store.IsSceneLocked(GameSceneID.PartyEntrance));
    }

    // Job 19: leaving the scene saves the bar and the stars still in the air; coming back replays
    // exactly those, and a second save after they landed replays nothing.
    [Fact]
    public void SavedProgressComesBackWithoutCountingTwice()
    {
        StartGame(GameSceneID.MakeUp);
        ProgressPrefabs();
        GameProcessBarManager bar = CreateBar();
        Add(60);
        Run(1.5f);
        Get<SceneProcessSaveSignal>().Dispatch();
        SceneProcessData saved = GameData.Instance.GetSceneProcessData(GameSceneID.MakeUp);
        Assert.Equal(0, saved.SceneValue);
        Assert.Equal(60, saved.SceneValue_Unpick);
        Object.Destroy(bar.gameObject);
        Run(0.1f);

        bar = CreateBar();
        Run(12f);
        Assert.Equal(60, bar.StatusValue);
        Get<SceneProcessSaveSignal>().Dispatch();
        Assert.Equal(60, saved.SceneValue);
        Assert.Equal(0, saved.SceneValue_Unpick);
        Object.Destroy(bar.gameObject);
        Run(0.1f);

        bar = CreateBar();
        Run(12f);
        Assert.Equal(60, bar.StatusValue);
        Assert.Equal("60/100", bar.label_Value.text);
    }

    // Job 20: the player goes among the 99 stored rivals by fans, below any rival with as many.
    [Fact]
    public void RankTablePlacesPlayerByFansTiesBelow()
    {
        StartGame(GameSceneID.Map);
        List<RecordVideoData> rivals = VideoData.Instance.AllVideosData.rankVideoData;
        int tied = rivals[40].fansNum;

        GameData.Instance.CharacterFans = tied;
        RankTableData table = new RankTableData();
        Assert.Equal(100, table.m_AllData.Count);
        Assert.Equal(41, table.character_Index);
        Assert.True(table.m_AllData[41].isMy);
        Assert.Same(rivals[40], table.m_AllData[40]);
        Assert.Same(rivals[41], table.m_AllData[42]);

        GameData.Instance.CharacterFans = tied + 1;
        Assert.Equal(40, new RankTableData().character_Index);

        GameData.Instance.CharacterFans = 0;
        table = new RankTableData();
        Assert.Equal(99, table.character_Index);
        Assert.True(table.m_AllData[99].isMy);

        GameData.Instance.CharacterFans = rivals[0].fansNum + 1;
        Assert.Equal(0, new RankTableData().character_Index);
    }
    RankPopControl CreateRankPopup()
    {
        GameObject go = new GameObject("RankPop");
        go.SetActive(false);
        RankPopControl pop = go.AddComponent<RankPopControl>();
        GameObject scroll = Child(go, "scroll");
        scroll.AddComponent<ScrollRect>();
        GridLayoutGroup grid = Child(scroll, "grid").AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(500f, 80f);
        grid.spacing = new Vector2(0f, 10f);
        for (int i = 1; i <= 100; i++)
        {
            GameObject rowGo = Child(grid.gameObject, "row" + i);
            rowGo.transform.localPosition = new Vector3(0f, -90f * i, 0f);
            rowGo.AddComponent<Image>();
            RankItemButton row = rowGo.AddComponent<RankItemButton>();
            row.Index = i;
            Set(row, "m_HeadIcon", Child(rowGo, "head").AddComponent<Image>());
            Set(row, "m_NameText", Child(rowGo, "name_text").AddComponent<Text>());
            Set(row, "m_Score", Child(rowGo, "score").AddComponent<Text>());
            Set(row, "m_NewIcon", Child(rowGo, "new"));
            Child(rowGo, "name").AddComponent<CCButton>().ButtonID = GameButtonID.Morph_Name;
            Child(rowGo, "face").AddComponent<CCButton>().ButtonID = GameButtonID.Rank_Morph_Enter;
            RankNumber number = Child(rowGo, "number").AddComponent<RankNumber>();
            number.m_Number_01 = Child(number.gameObject, "1").AddComponent<Image>();
            number.m_Number_02 = Child(number.gameObject, "2").AddComponent<Image>();
            number.m_Number_03 = Child(number.gameObject, "3").AddComponent<Image>();
        }
        Set(pop, "m_ItemGrid", grid);
        Set(pop, "m_ScrollRect", scroll.AddComponent<CCScrollControl>());
        Set(pop, "m_ScaleRoot", Child(go, "root"));
        Set(pop, "m_ScaleMask", Child(go, "scale_mask"));
        Set(pop, "m_Particle", Child(go, "particle").AddComponent<ParticleSystem>());
        Set(pop, "m_Mask", Child(go, "mask"));
        CCButton close = Child(go, "close").AddComponent<CCButton>();
        close.ButtonID = GameButtonID.Popup_Close;
        Set(pop, "m_CloseButton", close);
        Set(pop, "m_StartPosTrans", Child(go, "start").transform);
        go.SetActive(true);
        Run(0.1f);
        return pop;
    }

    // Job 20: the popup lists the player last with no fans and keeps that rank; after fans lift
    // the player past 14 rivals it shows the climb, keeps the new rank and reports it once.
    [Fact]
    public void RankPopupShowsAndKeepsTheClimb()
    {
        StartGame(GameSceneID.Map);
        GameData.Instance.CharacterName = "Queen";
        RankPopControl pop = CreateRankPopup();
        int changed = 0;
        Get<RankLevelChangedSingal>().AddListener(() => changed++);
        List<string> closed = new List<string>();
        Get<OnPopupClosedSingnal>().AddListener(key => closed.Add(key));
        GameRecordStateModel record = Get<GameRecordStateModel>();

        pop.Show();
        Run(2f);
        Assert.Equal(99, record.GetInt("rank_last_index"));
        Text[] scores = pop.GetComponentsInChildren<RankItemButton>().OrderBy(r => r.Index)
            .Select(r => r.transform.Find("score").GetComponent<Text>()).ToArray();
        Assert.Equal("0", scores[99].text);
        Assert.Equal(0, changed);
        Click((CCButton)pop.GetType().GetField("m_CloseButton", Any).GetValue(pop));
        Run(1f);
        Assert.False(pop.gameObject.activeSelf);
        Assert.Equal(new List<string> { "RankBackground" }, closed);

        int fans = VideoData.Instance.AllVideosData.rankVideoData[85].fansNum + 1;
        GameData.Instance.CharacterFans = fans;
        pop.Show();
        Run(3f);
        Assert.Equal(85, record.GetInt("rank_last_index"));
        Assert.Equal(1, changed);
        RankItemButton[] rows = pop.GetComponentsInChildren<RankItemButton>().OrderBy(r => r.Index).ToArray();
        Assert.Equal("Queen", rows[85].transform.Find("name_text").GetComponent<Text>().text);
        Assert.Equal(fans.ToString(), rows[85].transform.Find("score").GetComponent<Text>().text);
        Assert.Equal(85, rows[85].transform.GetSiblingIndex());
        Assert.Equal(Vector3.one, rows[85].transform.localScale);
        Assert.Equal(fans, GameData.Instance.CharacterFans);
    }
}
