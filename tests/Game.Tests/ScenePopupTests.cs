using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The hint bubble, the checklist popup, the scene-lock popup with its mini store,
// and the pause and not-enough-gold popups.
public class ScenePopupTests
{
    static CCButton Button(GameObject prefab, string name, GameButtonID id)
    {
        CCButton button = Part<CCButton>(prefab, name);
        button.ButtonID = id;
        return button;
    }

    static void Click(Component popup, string button)
    {
        popup.transform.Find(button).GetComponent<CCButton>().OnPointerClick(new PointerEventData(null));
    }

    static int Open(string popup)
    {
        return Object.FindObjectsOfType<AppModalView>().Count(view => view.name == popup + "(Clone)");
    }

    // The scene's manager, woken as the scene file holds it with what fill adds.
    static GameObject Scene(System.Action<GameObject> fill)
    {
        GameObject root = new GameObject("SceneManager");
        root.SetActive(false);
        root.AddComponent<CCSceneBase>();
        fill(root);
        root.SetActive(true);
        TestGame.Run(0.1f);
        return root;
    }

    static void MiniStorePrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("Panel_MiniStore");
        MiniStoreManager mini = prefab.AddComponent<MiniStoreManager>();
        GameObject root = Part(prefab, "root");
        Program.Set(mini, "m_ScaleRoot", root);
        foreach (string field in new[] { "m_AllItems", "m_HairSalon", "m_Spa", "m_CoverShoot", "m_DancePack", "m_DanceMove", "m_DanceTime", "m_FullVersion" })
            Program.Set(mini, field, Part(root, field));
        Button(root, "close", GameButtonID.Popup_Close);
    }

    static Image Item(GameObject scene, string name, GameItemID id)
    {
        GameDragItemBase item = Program.Add<GameDragItemBase>(scene, name);
        Program.Set(item, "m_ItemID", id);
        Image image = item.gameObject.AddComponent<Image>();
        image.sprite = Resources.Load<Sprite>(name);
        return image;
    }

    static void BubblePrefab()
    {
        PromptBubbleController prefab = Resources.Load<PromptBubbleController>("Prompt_Popup");
        GameObject frame = Part<Canvas>(prefab.gameObject, "frame").gameObject;
        Program.Set(prefab, "m_Parent", frame);
        Program.Set(prefab, "m_ItemImage", Part<Image>(frame, "icon"));
    }

    // After 7.5-8.5 s of play the bubble shows an unfinished item of the scene; a click hides
    // it and wiggles the item; no bubble while the scene is not in play.
    [Fact]
    public void HintBubbleShowsAnUnfinishedItemAndWigglesItOnClick()
    {
        TestGame.Start(GameSceneID.MakeUp);
        BubblePrefab();
        // No scene in src marks items done; this is the GameData call a finished item would make.
        GameData.Instance.SetCurSceneItemFinish(GameItemID.Feed_002);
        Image todo = null;
        Scene(root =>
        {
            todo = Item(root, "todo", GameItemID.Feed_001);
            Item(root, "done", GameItemID.Feed_002);
            Program.Add<PromptBubbleManager>(root, "Prompt");
        });

        TestGame.Run(7.3f);
        Assert.Null(Object.FindObjectOfType<PromptBubbleController>());
        TestGame.Run(1.3f);
        PromptBubbleController bubble = Object.FindObjectOfType<PromptBubbleController>();
        Assert.Same(todo.sprite, bubble.transform.Find("frame/icon").GetComponent<Image>().sprite);

        bubble.OnPointerClick(new PointerEventData(null));
        Assert.False(bubble.gameObject.activeSelf);
        TestGame.Run(0.1f);
        Assert.InRange(todo.transform.localEulerAngles.z, 345f, 355f);
        TestGame.Run(0.5f);
        Assert.Equal(0f, todo.transform.localEulerAngles.z % 360f, 2);

        // A scene switch holds the hints; play brings them back after a fresh wait.
        GameMainController.SceneStaus = SceneStatus.Ready;
        TestGame.Run(15f);
        Assert.False(bubble.gameObject.activeSelf);
        GameMainController.SceneStaus = SceneStatus.Play;
        TestGame.Run(8.6f);
        Assert.True(bubble.gameObject.activeSelf);
    }

    // An item scrolled above the view pages the grid back, and the wiggle waits for the scroll.
    [Fact]
    public void HintOnAnItemAboveTheViewPagesTheGridBack()
    {
        TestGame.Start(GameSceneID.MakeUp);
        BubblePrefab();
        Image item = null;
        int back = 0, forward = 0;
        Scene(root =>
        {
            item = Item(root, "item", GameItemID.Feed_001);
            item.transform.position = new Vector3(0f, 100f, 10f);
            Program.Add<CCButton>(root, "prev").ButtonID = GameButtonID.Grid_Prev;
            Program.Add<CCButton>(root, "next").ButtonID = GameButtonID.Grid_Next;
            Program.Add<PromptBubbleManager>(root, "Prompt");
        });
        TestGame.Run(8.6f);
        foreach (CCButton grid in Object.FindObjectsOfType<CCButton>())
            grid.onClick += b => { if (b.ButtonID == GameButtonID.Grid_Prev) back++; else forward++; };

        Object.FindObjectOfType<PromptBubbleController>().OnPointerClick(new PointerEventData(null));
        Assert.Equal(1, back);
        Assert.Equal(0, forward);
        TestGame.Run(0.2f);
        Assert.Equal(0f, item.transform.localEulerAngles.z);
        TestGame.Run(0.2f);
        Assert.InRange(item.transform.localEulerAngles.z, 345f, 355f);
    }

    static GameCheckPopupView Checklist(int items, int done)
    {
        GameObject prefab = Resources.Load<GameObject>("Panel_CheckList");
        GameCheckPopupView view = prefab.AddComponent<GameCheckPopupView>();
        view.ProcressText = Part<Text>(prefab, "percent");
        view.ProcressImage = Part<Image>(prefab, "bar");
        for (int i = 0; i < items; i++)
        {
            GameCheckListItem item = Part<GameCheckListItem>(prefab, "item" + i);
            item.ItemID = GameItemID.Feed_001 + i;
            item.gameObject.AddComponent<Image>();
            if (i < done)
                GameData.Instance.SetCurSceneItemFinish(item.ItemID);
        }
        GameMainController.Instance.ShowPopup("Panel_CheckList");
        TestGame.Run(1f);
        return Object.FindObjectOfType<GameCheckPopupView>();
    }

    // The list ticks the scene's finished items; the bar and the percent round up.
    [Fact]
    public void ChecklistTicksDoneItemsAndRoundsThePercentUp()
    {
        TestGame.Start(GameSceneID.MakeUp);
        GameCheckPopupView popup = Checklist(3, 1);

        Assert.Equal("34%", popup.ProcressText.text);
        Assert.Equal(1f / 3f, popup.ProcressImage.fillAmount, 4);
        bool[] ticked = popup.GetComponentsInChildren<GameCheckListItem>().Select(i => i.GetComponent<Image>().enabled).ToArray();
        Assert.Equal(new[] { true, false, false }, ticked);
    }

    // The rule the percent rests on: a list of 10 fully done reads 100%.
    [Fact]
    public void ChecklistOfTenReadsAHundredPercentWhenAllAreDone()
    {
        TestGame.Start(GameSceneID.MakeUp);
        Assert.Equal("100%", Checklist(10, 10).ProcressText.text);
    }

    // A locked scene shows its lock popup, which opens the scene's pack in the mini store by
    // itself only the first time; closing the store brings the lock back, its store button reopens
    // the store and its back button leaves for the map.
    [Fact]
    public void SceneLockOpensTheMiniStoreOnceAndLeadsBackToTheMap()
    {
        TestGame.Start(GameSceneID.Spa);
        SceneLockManager.ClearShowTime();
        MiniStoreManager.MiniStoreType = CCStoreType.ItemMini;
        GameObject prefab = Resources.Load<GameObject>("Panel_SceneLock");
        SceneLockManager lockPopup = prefab.AddComponent<SceneLockManager>();
        Program.Set(lockPopup, "m_ScaleRoot", Part(prefab, "root"));
        Program.Set(lockPopup, "m_BackButton", Button(prefab, "back", GameButtonID.Scene_Back));
        Button(prefab, "store", GameButtonID.Store_Ministore);
        MiniStorePrefab();
        TestGame.TransitionPrefab();

        Scene(root => { });
        Assert.Equal(1, Open("Panel_SceneLock"));
        TestGame.Run(1f);
        Assert.Equal(0, Open("Panel_SceneLock"));
        Assert.Equal(1, Open("Panel_MiniStore"));
        Assert.Equal(CCStoreType.ActivityMini, MiniStoreManager.MiniStoreType);
        MiniStoreManager store = Object.FindObjectOfType<MiniStoreManager>();
        Assert.NotNull(store.transform.Find("root/m_Spa"));
        Assert.Null(store.transform.Find("root/m_AllItems"));

        Click(store, "root/close");
        TestGame.Run(2f);
        Assert.Equal(1, Open("Panel_SceneLock"));
        Assert.Equal(0, Open("Panel_MiniStore"));

        Click(Object.FindObjectOfType<SceneLockManager>(), "store");
        TestGame.Run(1f);
        Assert.Equal(0, Open("Panel_SceneLock"));
        Click(Object.FindObjectOfType<MiniStoreManager>(), "root/close");
        TestGame.Run(1f);

        Click(Object.FindObjectOfType<SceneLockManager>(), "back");
        TestGame.Run(3f);
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.Equal(GameSceneID.Map, GameData.Instance.CurSceneID);
        Assert.Equal("From_Other", CCBehavior.sceneEnterEvent);
    }

    // On the cover page the lock popup counts down to the daily unlock; once it is due the
    // popup asks for new prices and closes.
    [Fact]
    public void SceneLockCountsDownOnTheCoverPageThenRefreshesPrices()
    {
        GameContextView game = TestGame.Start(GameSceneID.CoverPage);
        GameObject prefab = Resources.Load<GameObject>("Panel_SceneLock");
        SceneLockManager lockPopup = prefab.AddComponent<SceneLockManager>();
        Program.Set(lockPopup, "m_ScaleRoot", Part(prefab, "root"));
        Program.Set(lockPopup, "m_BackButton", Button(prefab, "back", GameButtonID.Scene_Back));
        Part<Text>(prefab, "countdown");
        Program.Set(lockPopup, "m_TimeCountDown", prefab.transform.Find("countdown").gameObject);
        int refreshed = 0;
        game.Get<StoreUpdatePriceSignal>().AddListener(() => refreshed++);
        typeof(SceneLockManager).GetField("ShowTime", TestGame.Any).SetValue(null, 1);

        game.Get<GameRecordStateModel>().SetData("Personal_LockTime", System.DateTime.Now.AddHours(1).ToString("G"));
        GameMainController.Instance.ShowPopup("Panel_SceneLock");
        TestGame.Run(1f);
        Assert.Matches("^00:59:[0-5][0-9]$", Object.FindObjectOfType<SceneLockManager>().GetComponentInChildren<Text>().text);
        Assert.Equal(0, refreshed);

        Object.FindObjectOfType<SceneLockManager>().ClosePopup();
        TestGame.Run(1f);
        typeof(DailySceneLockData).GetField("_this", TestGame.Any).SetValue(null, null);
        game.Get<GameRecordStateModel>().SetData("Personal_LockTime", System.DateTime.Now.AddHours(-1).ToString("G"));
        GameMainController.Instance.ShowPopup("Panel_SceneLock");
        TestGame.Run(1f);
        Assert.Equal(1, refreshed);
        Assert.Equal(0, Open("Panel_SceneLock"));
    }

    // The pause popup stops time until it closes and reports its key; during the first
    // party guide "LevelScene" only closes it, after the guide it leaves for the map.
    [Fact]
    public void PausePopupHoldsTimeAndLeavesForTheMapOnlyAfterTheGuide()
    {
        GameContextView game = TestGame.Start(GameSceneID.Party);
        GameObject prefab = Resources.Load<GameObject>("PausePopup");
        prefab.AddComponent<PausePopup>().popupkey = "PausePopup";
        Part<CCButton>(prefab, "Resume");
        Part<CCButton>(prefab, "LevelScene");
        TestGame.TransitionPrefab();
        Scene(root => { });
        string closed = null;
        game.Get<OnPopupClosedSingnal>().AddListener(key => closed = key);

        GameMainController.Instance.ShowPopup("PausePopup");
        TestGame.Run(1f);
        Assert.Equal(0f, Time.timeScale);
        Click(Object.FindObjectOfType<PausePopup>(), "LevelScene");
        Assert.Equal(1f, Time.timeScale);
        TestGame.Run(1f);
        Assert.Equal("PausePopup", closed);
        Assert.Equal(0, Open("PausePopup"));
        Assert.Null(GameMainController.sceneSwitchControl);

        // The debug skip of the first guide (CoverpageTestPopup) ends it.
        CCBehavior.SetEditGuideFinished();
        GameMainController.Instance.ShowPopup("PausePopup");
        TestGame.Run(1f);
        Click(Object.FindObjectOfType<PausePopup>(), "LevelScene");
        TestGame.Run(3f);
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
    }

    // "Get more" on the not-enough-gold popup opens the mini store only once the popup is
    // gone; a second click on the closing popup does nothing.
    [Fact]
    public void NotEnoughGoldOpensTheMiniStoreAfterItCloses()
    {
        TestGame.Start(GameSceneID.MakeUp);
        GameObject prefab = Resources.Load<GameObject>("unenough_gold");
        prefab.AddComponent<UnEnoughGoldPopup>();
        Button(prefab, "ok", GameButtonID.Popup_Sure);
        Button(prefab, "more", GameButtonID.Popup_False);
        MiniStorePrefab();

        GameMainController.Instance.ShowPopup("unenough_gold");
        TestGame.Run(1f);
        UnEnoughGoldPopup popup = Object.FindObjectOfType<UnEnoughGoldPopup>();
        Click(popup, "more");
        Click(popup, "ok");
        TestGame.Run(0.2f);
        Assert.Equal(0, Open("Panel_MiniStore"));
        TestGame.Run(1f);
        Assert.Equal(0, Open("unenough_gold"));
        Assert.Equal(1, Open("Panel_MiniStore"));
    }
}
