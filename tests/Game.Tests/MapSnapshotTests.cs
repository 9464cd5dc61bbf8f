using System.Globalization;
using System.IO;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapSnapshotTests
{
    GameContextView m_View;
    MapSceneManager m_Scene;
    GameObject m_Map;
    GameObject m_Mask;
    MapHouseButton m_DressHouse;

    // A fresh game back on the map from the dress house, with the map scene's own objects: the map
    // that scrolls (rest x 0, soft edge 200, hard edge 400), its houses, the star bar, rank, fans
    // and face icon. The map's first frames run; the scene is not yet told that loading finished.
    void OpenMap(params string[] finishedGuides)
    {
        OpenMap(0, finishedGuides);
    }

    void OpenMap(int parties, params string[] finishedGuides)
    {
        m_View = TestGame.Start(GameSceneID.Map);
        GameData.Instance.lastSceneId = GameSceneID.Dress_Girl;
        PlayerPrefs.SetInt("party_finished_count", parties);
        foreach (string guide in finishedGuides)
            m_View.Get<GameRecordStateModel>().SetGuideFinished(guide);
        // The last visit left the player 42nd; with 3 fans the player is now last of 100.
        m_View.Get<GameRecordStateModel>().SetData("rank_last_index", 41);
        GameData.Instance.CharacterFans = 3;
        Resources.Load<GameObject>("CharacterSnapshotPrefab").AddComponent<Camera>();

        GameObject root = new GameObject("Map");
        root.SetActive(false);
        m_Scene = root.AddComponent<MapSceneManager>();
        m_Map = new GameObject("map");
        m_Map.transform.SetParent(root.transform);
        MapMoveTool move = m_Map.AddComponent<MapMoveTool>();
        move.ViewTopleft = Program.Add<Transform>(root, "view").transform;
        move.ImageTopleft = Program.Add<Transform>(root, "image").transform;
        move.ImageTopleft.position = new Vector3(200f, 0f, 0f);
        move.MaxTopleft = Program.Add<Transform>(root, "max").transform;
        move.MaxTopleft.position = new Vector3(400f, 0f, 0f);
        Program.Set(m_Scene, "m_MapParent", m_Map);
        foreach (GameSceneID id in new[] { GameSceneID.Dress_Girl, GameSceneID.PartyEntrance })
        {
            MapHouseButton house = Program.Add<MapHouseButton>(m_Map, id.ToString());
            house.gameObject.AddComponent<Image>();
            house.ButtonID = GameButtonID.Scene_Next;
            Program.Set(house, "m_SceneID", id);
            if (id == GameSceneID.Dress_Girl)
                m_DressHouse = house;
        }
        m_DressHouse.transform.localPosition = new Vector3(300f, 200f, 0f);

        MapStarManager stars = Program.Add<MapStarManager>(root, "stars");
        new GameObject("star").transform.SetParent(stars.transform);
        stars.fillImage = Program.Add<Image>(stars.gameObject, "fill");
        stars.m_Text = Program.Add<Text>(stars.gameObject, "count");
        stars.m_endPos = stars.fillImage.transform;

        Program.Set(m_Scene, "m_FaceMorphIcon", Program.Add<Image>(root, "face"));
        Program.Set(m_Scene, "m_RankText", Program.Add<Text>(root, "rank"));
        m_Scene.Fans = Program.Add<Text>(root, "fans");
        m_Mask = Program.Add<Image>(root, "mask").gameObject;
        Program.Set(m_Scene, "m_FirstProcessMask", m_Mask);
        foreach (string part in new[] { "m_GuideCircle", "m_TopCanvas" })
            Program.Set(m_Scene, part, new GameObject(part));
        root.SetActive(true);
        TestGame.Run(0.15f);
    }

    // What the transition does once the map is loaded; the map then slides in for a second.
    void LoadingFinished()
    {
        m_View.Get<GameLoadLevelFinishedSignal>().Dispatch();
        TestGame.Run(1.2f);
    }

    // A finger drag as the host's FingerGestures hands it on.
    void Drag(ContinuousGesturePhase phase, float dx)
    {
        GameMainController.Instance.GetComponent<FingerGestures>().Drag(phase, new Vector2(500f, 300f), new Vector2(dx, 0f));
        Engine.Step(0.05f);
    }

    // The map shows rank, fans and the head snapshot in the face icon, slides in, follows
    // a finger drag and, let go past its soft edge, springs back to it.
    [Fact]
    public void MapShowsRankFansAndFaceAndScrollsByDrag()
    {
        OpenMap("firstguide_map_intro", "firstguide_map_dressup", "firstguide_map_party");

        Text rank = (Text)typeof(MapSceneManager).GetField("m_RankText", TestGame.Any).GetValue(m_Scene);
        Assert.Equal("42名", rank.text);
        Assert.Equal("3", m_Scene.Fans.text);
        Image face = (Image)typeof(MapSceneManager).GetField("m_FaceMorphIcon", TestGame.Any).GetValue(m_Scene);
        Assert.True(face.gameObject.activeSelf);
        Assert.Equal(300, face.sprite.texture.width);
        Assert.Equal(new Vector2(140f, 140f), face.rectTransform.sizeDelta);
        Assert.Equal(Vector3.up * 10.3f, face.transform.localPosition);

        Assert.Equal(-300f, m_Map.transform.localPosition.x);
        LoadingFinished();
        Assert.Equal(160f, m_Map.transform.localPosition.x, 3);
        // Once in, the rank the player has now (a drop) is shown.
        Assert.Equal("100名", rank.text);

        // 0.6 of the finger's speed while inside the soft edge: 1000 px/s over 0.05 s is 30.
        Drag(ContinuousGesturePhase.Started, 0f);
        Drag(ContinuousGesturePhase.Updated, 1000f);
        Drag(ContinuousGesturePhase.Updated, 1000f);
        Assert.Equal(220f, m_Map.transform.position.x, 3);
        Drag(ContinuousGesturePhase.Ended, 1000f);
        TestGame.Run(0.5f);
        Assert.Equal(200f, m_Map.transform.position.x, 3);

        Drag(ContinuousGesturePhase.Updated, -2000f);
        Assert.Equal(140f, m_Map.transform.position.x, 3);
    }

    // Guides: with the intro seen, the dress-up invite plays once the map is in; the map
    // holds still meanwhile, and after the talk the hand points at the dress house above the mask.
    [Fact]
    public void DressUpGuideTalksThenPointsAtTheDressHouse()
    {
        OpenMap("firstguide_map_intro");
        // The dialogue and the bubble of its one speaker.
        TalkGuideControl control = Resources.Load<TalkGuideControl>("talk_guide");
        control.gameObject.SetActive(false);
        Program.Set(control, "m_NextButton", Program.Add<CCButton>(control.gameObject, "next").gameObject);
        Program.Set(control, "m_LeftRoot", Program.Add<RectTransform>(control.gameObject, "left"));
        Program.Set(control, "m_rightRoot", Program.Add<RectTransform>(control.gameObject, "right"));
        control.gameObject.SetActive(true);
        TalkGuideItem item = Resources.Load<TalkGuideItem>("talk_left_002_02");
        item.gameObject.SetActive(false);
        Program.Set(item, "m_Talk", Program.Add<Image>(item.gameObject, "box").gameObject);
        Program.Set(item, "m_TextMsg", Program.Add<Text>(item.gameObject, "text"));
        Program.Set(item, "m_GuideRoot", new GameObject("hand"));
        Program.Set(item, "m_Direction", TalkDirection.Left);
        Program.Add<TalkIconControl>(item.gameObject, "icons");
        item.gameObject.SetActive(true);

        LoadingFinished();
        TestGame.Run(1f);
        TalkGuideControl talk = Object.FindObjectOfType<TalkGuideControl>();
        Assert.NotNull(talk);
        Assert.True(m_Mask.activeSelf);
        Drag(ContinuousGesturePhase.Updated, 1000f);
        Assert.Equal(160f, m_Map.transform.localPosition.x, 3);

        talk.GetComponentInChildren<CCButton>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        TestGame.Run(2f);
        Assert.True(talk == null);
        Assert.Same(m_Mask.transform, m_DressHouse.transform.parent);
        Transform hand = GameMainController.Guide.transform.GetChild(0);
        Assert.True(hand.gameObject.activeSelf);
        Assert.Equal(m_DressHouse.transform.position, hand.position);
        GameObject circle = (GameObject)typeof(MapSceneManager).GetField("m_GuideCircle", TestGame.Any).GetValue(m_Scene);
        Assert.True(circle.activeSelf);
        Assert.Equal(m_DressHouse.transform.position, circle.transform.position);
        Drag(ContinuousGesturePhase.Updated, 1000f);
        Assert.Equal(160f, m_Map.transform.localPosition.x, 3);
    }

    // The map writes the bride's head shot as a 300x300 PNG with alpha, and the player's
    // own rank row shows that file as its head icon.
    [Fact]
    public void HeadShotIsSavedAsPngThatTheRankRowShows()
    {
        OpenMap("firstguide_map_intro", "firstguide_map_dressup", "firstguide_map_party");
        string path = CharacterSnapshotControl.SnapShotPath(SnapshotPath.Character);
        Assert.StartsWith(Application.persistentDataPath, path);
        byte[] png = File.ReadAllBytes(path);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { png[0], png[1], png[2], png[3] });
        // Colour type 6: RGBA, the alpha rebuilt from the black and white renders.
        Assert.Equal(6, png[25]);
        Texture2D head = new Texture2D(2, 2);
        Assert.True(head.LoadImage(png));
        Assert.Equal(300, head.width);
        Assert.Equal(300, head.height);

        GameObject rowGo = new GameObject("row");
        rowGo.SetActive(false);
        rowGo.AddComponent<Image>();
        RankItemButton row = rowGo.AddComponent<RankItemButton>();
        Program.Set(row, "m_HeadIcon", Program.Add<Image>(rowGo, "head"));
        Program.Set(row, "m_NameText", Program.Add<Text>(rowGo, "name"));
        Program.Set(row, "m_Score", Program.Add<Text>(rowGo, "score"));
        Program.Set(row, "m_NewIcon", new GameObject("new"));
        rowGo.SetActive(true);
        row.SetCharacterData(null);
        Image icon = rowGo.transform.Find("head").GetComponent<Image>();
        Assert.Equal(300, icon.sprite.texture.width);
        Assert.Equal(new Vector2(55f, 55f), icon.rectTransform.sizeDelta);
    }

    // The hair salon's wedding-book shot is taken through the scene's camera, which the
    // scene keeps.
    [Fact]
    public void HairSalonShotIsSavedAndTheSceneCameraStays()
    {
        TestGame.Start(GameSceneID.HairSalon);
        Camera main = Camera.main;
        CharacterSnapshotControl.ShotHairSalonScene();
        Engine.Step(0.05f);
        Assert.True(File.Exists(CharacterSnapshotControl.WeddingBookSnapPath(GameSceneID.HairSalon, SnapShotPathModel.Read)));
        Assert.True(main != null);
        Assert.Same(main, Camera.main);
    }

    // With three counted scenes played, the map opens the rate-us popup once it has slid in,
    // and the daily gift card once rate-us has closed; the card marks itself shown. On a later
    // arrival, even after three more scenes, neither opens again.
    [Fact]
    public void MapOpensRateUsOnceTheCountIsReachedThenTheGiftCardAndNotAgain()
    {
        OpenMap("firstguide_map_intro", "firstguide_map_dressup", "firstguide_map_party");
        PartyTests.RateUsPrefab();
        GameObject card = Resources.Load<GameObject>("DailyGiftCard");
        DailyGiftPopupView gift = card.AddComponent<DailyGiftPopupView>();
        foreach (string part in new[] { "m_LaterBtn", "m_GoBtn" })
            Program.Set(gift, part, TestGame.Part(card, part));
        TestGame.Part<CCButton>(card, GameButtonID.Popup_Close.ToString()).ButtonID = GameButtonID.Popup_Close;
        PartyTests.PlayScenes(GameSceneID.MakeUp, GameSceneID.Dress_Girl, GameSceneID.FaceMorph);
        LoadingFinished();
        RateUsPopupView popup = Object.FindObjectOfType<RateUsPopupView>();
        Assert.NotNull(popup);
        Assert.Null(Object.FindObjectOfType<DailyGiftPopupView>());
        PartyTests.Click(popup, GameButtonID.Popup_Close);
        TestGame.Run(1f);
        Assert.True(popup == null);

        gift = Object.FindObjectOfType<DailyGiftPopupView>();
        Assert.NotNull(gift);
        PartyTests.Click(gift, GameButtonID.Popup_Close);
        TestGame.Run(1f);
        Assert.True(gift == null);
        Assert.True(m_View.Get<GameRecordStateModel>().GetBool("Personal_LockTime_Showed"));

        PartyTests.PlayScenes(GameSceneID.MakeUp, GameSceneID.Dress_Girl, GameSceneID.FaceMorph);
        LoadingFinished();
        TestGame.Run(1f);
        Assert.Null(Object.FindObjectOfType<RateUsPopupView>());
        Assert.Null(Object.FindObjectOfType<DailyGiftPopupView>());
    }

    // Guides: after four parties with story 4 still to see, the map opens the rank popup,
    // where story 4 plays, even though the player's rank dropped.
    [Fact]
    public void StoryFourOpensTheRankPopupWhereItPlays()
    {
        OpenMap(4, "firstguide_map_intro", "firstguide_map_dressup", "firstguide_map_party", "firstguide_map_nail",
            "firstguide_map_face", "guide_map_story_002", "guide_map_story_003", "FirstGuide_Map_Story_001_End");
        PartyEntranceReplayTests.TalkPrefabs();
        RankPopControl pop = StoreRankTests.CreateRankPopup();
        Program.Set(m_Scene, "m_RankControl", pop);

        LoadingFinished();
        TestGame.Run(3f);
        // The popup has stored the rank it shows, and story 4's talk is on.
        Assert.Equal(99, m_View.Get<GameRecordStateModel>().GetInt("rank_last_index"));
        Assert.NotNull(Object.FindObjectOfType<TalkGuideControl>());
    }

    // The daily gift card's unlock time, saved under one device language, reads back the
    // same under another.
    [Fact]
    public void GiftUnlockTimeReadsBackAfterTheLanguageChanges()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            TestGame.Start(GameSceneID.Map);
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            DailySceneLockData.Instance.SaveTime();
            System.DateTime unlock = DailySceneLockData.Instance.GetTime();
            typeof(DailySceneLockData).GetField("_this", TestGame.Any).SetValue(null, null);
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.Equal(unlock, DailySceneLockData.Instance.GetTime(), System.TimeSpan.FromSeconds(1));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // A tapped house zooms the map in and then asks for its own scene.
    [Fact]
    public void MapHouseTapAsksForItsScene()
    {
        OpenMap("firstguide_map_intro", "firstguide_map_dressup", "firstguide_map_party");
        TestGame.TransitionPrefab().gameObject.SetActive(false);

        m_DressHouse.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        Engine.Step(0.05f);
        Assert.Null(GameMainController.sceneSwitchControl);
        TestGame.Run(1f);

        // Zoomed so that the house lands near the middle, then the dress scene is asked for.
        Assert.Equal(new Vector3(-540f, -300f, 0f), m_Map.transform.localPosition);
        SceneSwitchControl asked = GameMainController.sceneSwitchControl;
        Assert.NotNull(asked);
        Assert.Equal(GameSceneID.Dress_Girl, (GameSceneID)typeof(SceneSwitchControl).GetField("m_EnterSceneID", TestGame.Any).GetValue(asked));
    }
}
