/*
 * Plays the dress scenes, the face-morph scene and the "my dances" popup through their own click
 * handlers, then checks what the character wears, what is saved, the stars paid and the scene
 * asked for next. Each test calls StartGame first, then builds its hierarchy under an inactive
 * root, wiring prefabs loaded from Resources and components added in code. Only then does it
 * activate the root and advance time with TestGame.Run. SceneRoot stores the Next button in
 * m_Next, and Asked reads and clears the scene request that button leaves on
 * GameMainController.sceneSwitchControl. m_Stars collects every star amount the progress bar is
 * given.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The dress scenes, the face-morph scene and the "my dances" popup, played through
// their own buttons.
public class DressFaceTests
{
    /// <summary>
    /// Set by StartGame. xUnit makes a new instance for each test, so these fields, m_Stars
    /// included, start fresh in every test.
    /// </summary>
    GameContextView m_View;
    CCCharacterManager m_Manager;
    SceneNextButton m_Next;
    /// <summary>
    /// One entry per ProcessBarAddSignal dispatch, in order. A paid item should add exactly one
    /// entry, and later taps on the same item add none.
    /// </summary>
    List<int> m_Stars = new List<int>();

    void StartGame(GameSceneID scene)
    {
        m_View = TestGame.Start(scene);
        m_Manager = m_View.Get<CCCharacterManager>();
        m_View.Get<ProcessBarAddSignal>().AddListener(star => m_Stars.Add(star));
        // The transition stays an inactive prefab: the scene it is asked for can be read off it.
        Resources.Load<SceneSwitchControl>("UI Scene Transition").gameObject.SetActive(false);
        // Cleared after start-up so that Asked only sees a request made by a later click; Asked
        // fails on null.
        GameMainController.sceneSwitchControl = null;
    }

    // The scene a Next button asked for.
    static GameSceneID Asked()
    {
        SceneSwitchControl asked = GameMainController.sceneSwitchControl;
        Assert.NotNull(asked);
        // Clearing it means a second Asked without a new Next click fails the NotNull check
        // instead of returning the old scene.
        GameMainController.sceneSwitchControl = null;
        // The requested scene sits in a private field of the transition, read by reflection with
        // the binding flags TestGame.Any.
        return (GameSceneID)typeof(SceneSwitchControl).GetField("m_EnterSceneID", TestGame.Any).GetValue(asked);
    }

    static void Click(IPointerClickHandler button)
    {
        // The event has no EventSystem and a default position, so handlers must act without
        // pointer details.
        button.OnPointerClick(new PointerEventData(null));
    }

    static CCScrollControl List(GameObject parent, string name)
    {
        // The ScrollRect and its "grid" child exist before the CCScrollControl is added; Items
        // later reads the items through its GridGroup.
        ScrollRect list = Program.Add<ScrollRect>(parent, name);
        Program.Add<GridLayoutGroup>(list.gameObject, "grid");
        return list.gameObject.AddComponent<CCScrollControl>();
    }

    static T[] Items<T>(CCScrollControl list) where T : Component
    {
        // Unity's GetComponentsInChildren skips inactive objects by default and returns them in
        // hierarchy order. Tests rely on that order, as with items[1] being the video dress.
        return list.GridGroup.GetComponentsInChildren<T>();
    }

    /// <summary>
    /// Changes go on the loaded prefab asset, so they must be made before the scene creates its
    /// buttons from it.
    /// </summary>
    static void LockPrefab(ButtonStateControl state)
    {
        Program.Set(state, "m_FreeObj", Part(state, "free"));
        Program.Set(state, "m_LockObj", Part(state, "lock"));
    }

    // The scene root with its Next button, as the scene file holds it; inactive until built.
    GameObject SceneRoot()
    {
        GameObject root = new GameObject("SceneManager");
        // An inactive root keeps Unity from running Awake and OnEnable on the added components
        // until every field has been set.
        root.SetActive(false);
        m_Next = Program.Add<SceneNextButton>(root, "next");
        m_Next.ButtonID = GameButtonID.Scene_Next;
        return root;
    }

    // The dress scene of the given type with its lists and the colour bar beside it.
    DressSceneManager DressScene(DressType type, out CCScrollControl tabs, out CCScrollControl items, out DressColorControl bar)
    {
        // All prefab wiring happens before the scene root is built, since the scene fills its
        // lists from these prefabs when it activates.
        DressCategoryButton tab = Resources.Load<DressCategoryButton>("dress_category");
        tab.gameObject.AddComponent<Image>();
        Program.Set(tab, "m_icon", Part(tab, "icon").AddComponent<Image>());
        DressItemButton item = Resources.Load<DressItemButton>("dress_item");
        foreach (string part in new[] { "m_Selected", "root", "Duicon" })
            Program.Set(item, part, Part(item, part));
        Program.Set(item, "m_icon", Part(item, "icon").AddComponent<Image>());
        Part(item, "label").AddComponent<Text>();
        LockPrefab(Resources.Load<DressButtonState>("dress_button_state"));
        LockPrefab(Resources.Load<ButtonStateControl>("ItemButtonState"));

        GameObject root = SceneRoot();
        DressSceneManager scene = root.AddComponent<DressSceneManager>();
        Program.Set(scene, "m_SceneType", type);
        Program.Set(scene, "m_UICollider", Program.Add<BoxCollider>(root, "uiCollider"));
        Program.Set(scene, "m_HomeButton", Program.Add<Transform>(root, "home").gameObject);
        Program.Set(scene, "m_NextSceneButton", m_Next);
        DressUIControl ui = Program.Add<DressUIControl>(root, "ui");
        Program.Set(ui, "m_CategoryScroll", tabs = List(ui.gameObject, "tabs"));
        Program.Set(ui, "m_ItemScroll", items = List(ui.gameObject, "items"));

        // The colour bar is its own root, outside the scene root, and is activated before the
        // scene.
        GameObject barGo = new GameObject("ColorBar");
        barGo.SetActive(false);
        bar = barGo.AddComponent<DressColorControl>();
        Program.Set(bar, "m_Collider", Program.Add<BoxCollider>(barGo, "collider").gameObject);
        // Four buttons with colour indices 1 to 4 in child order.
        // GetComponentsInChildren<DressColorButton>()[2] is therefore colour 3.
        for (int c = 1; c <= 4; c++)
        {
            DressColorButton colour = Program.Add<DressColorButton>(barGo, "colour" + c);
            Program.Set(colour, "colorIndex", c);
            Program.Set(colour, "m_ImageColor", colour.gameObject.AddComponent<Image>());
            Program.Set(colour, "m_Selected", Program.Add<Transform>(colour.gameObject, "selected").gameObject);
        }
        barGo.SetActive(true);
        root.SetActive(true);
        // One second lets the activated scene fill its tab and item lists.
        TestGame.Run(1f);
        return scene;
    }

    // In the bride's first visit the first tab's list is locked by position; a free dress
    // goes on, pays its stars once, takes the colours from the bar and is saved; tapped again it
    // comes off; a tab turns the camera to its close-up; the finished bar shows Next, which leads
    // back to the map while the guide runs.
    [Fact]
    public void BrideWearsColoursAndTakesOffADressThenGoesOn()
    {
        StartGame(GameSceneID.Dress_Girl);
        CCScrollControl tabs, list;
        DressColorControl bar;
        DressScene(DressType.Girl, out tabs, out list, out bar);
        CCCharacterDress dress = m_Manager.MainCharacter.Dress;

        // Five tabs, and the list opens on the first tab's 48 dress items.
        Assert.Equal(5, Items<DressCategoryButton>(tabs).Length);
        DressItemButton[] items = Items<DressItemButton>(list);
        Assert.Equal(48, items.Length);
        Assert.All(items, b => Assert.Equal(DressCategory.Dress, b.Category));
        // The first four drop types are Free, Rv, Iap and Free. So items[1] is the video dress,
        // locked here, and items[2] the bought one used in the next test.
        Assert.Equal(new[] { ButtonDropStarType.Free, ButtonDropStarType.Rv, ButtonDropStarType.Iap, ButtonDropStarType.Free },
            items.Take(4).Select(b => SceneItemData.Instance.GetDropType(b.gameObject)));
        // Next stays hidden until the progress bar reports finished further down.
        Assert.False(m_Next.gameObject.activeSelf);

        // Locked: nothing is put on.
        Click(items[1]);
        // itemIndex 0 means nothing is worn in that category.
        Assert.Equal(0, dress.GetDressItem(DressCategory.Dress).itemIndex);

        CCDressItemData picked = items[0].ItemData;
        Click(items[0]);
        Assert.Equal(picked, dress.GetDressItem(DressCategory.Dress));
        Assert.True(items[0].InSelected);
        // The single star entry equals the scene's Released star amount.
        Assert.Equal(new List<int> { GameData.Instance.GetSceneStar(GameSceneID.Dress, SceneStarState.Released) }, m_Stars);
        // LoadCharacter returns the saved girl, so this checks the save and not just the live
        // character.
        Assert.Equal(picked, m_Manager.LoadCharacter(GameCharacterID.Girl).Dress.GetDressItem(DressCategory.Dress));

        // The bar's third colour dresses her in the same dress in colour 3.
        Click(bar.GetComponentsInChildren<DressColorButton>()[2]);
        // Same item index, colour 3, because bar child 2 has colorIndex 3.
        CCDressItemData third = new CCDressItemData(DressType.Girl, DressCategory.Dress, picked.itemIndex, 3);
        Assert.Equal(third, dress.GetDressItem(DressCategory.Dress));
        Assert.Equal(third, m_Manager.LoadCharacter(GameCharacterID.Girl).Dress.GetDressItem(DressCategory.Dress));

        // The list's colour again (no new stars), then off: the basic top comes back, the bar hides.
        Click(items[0]);
        Assert.Equal(picked, dress.GetDressItem(DressCategory.Dress));
        Click(items[0]);
        // The second tap on a worn item takes it off; the basic top, item 3 colour 1, goes back
        // on.
        Assert.Equal(0, dress.GetDressItem(DressCategory.Dress).itemIndex);
        Assert.Equal(new CCDressItemData(DressType.Girl, DressCategory.Top, 3, 1), dress.GetDressItem(DressCategory.Top));
        Assert.False(items[0].InSelected);
        // Still one entry: re-wearing and taking off pay nothing.
        Assert.Single(m_Stars);
        // Half a second gives the bar time to move out to x = 120.
        TestGame.Run(0.5f);
        Assert.Equal(120f, bar.transform.localPosition.x);

        Click(Items<DressCategoryButton>(tabs).Single(t => t.Category == DressCategory.Shoes));
        // 1.5 seconds lets the camera reach the shoes close-up, checked to within 0.001.
        TestGame.Run(1.5f);
        Assert.Equal(48, Items<DressItemButton>(list).Length);
        Assert.All(Items<DressItemButton>(list), b => Assert.Equal(DressCategory.Shoes, b.Category));
        Assert.True(Vector3.Distance(new Vector3(0.51f, 0.194f, -1.553f), Camera.main.transform.position) < 0.001f);

        // The finished signal is dispatched directly instead of filling the bar.
        m_View.Get<ProcessBarFinishedSignal>().Dispatch();
        Assert.True(m_Next.gameObject.activeSelf);
        // The map dress-up guide is still unfinished here, and Next still asks for the map.
        Assert.False(m_View.Get<GameRecordStateModel>().GetGuideEnable("firstguide_map_dressup"));
        Click(m_Next);
        Assert.Equal(GameSceneID.Map, Asked());
    }

    // A dress offered for a video is not put on by the tap that plays the video; once watched it
    // goes on with its stars, and so does its colour 2; leaving the scene gives the bride's style
    // 20 points. A bought dress, worn after the all-items pack is paid, gives 35.
    [Fact]
    public void VideoUnlockedAndBoughtDressesCountForTheBridesStyle()
    {
        StartGame(GameSceneID.Dress_Girl);
        // Unlike the first test, the map dress-up guide is marked finished before the scene is
        // built.
        m_View.Get<GameRecordStateModel>().SetGuideFinished("firstguide_map_dressup");
        ((TabTale.Publishing.RewardedAds)m_View.Get<TabTale.Publishing.IRewardedAds>()).Ready = true;
        CCScrollControl tabs, list;
        DressColorControl bar;
        DressSceneManager scene = DressScene(DressType.Girl, out tabs, out list, out bar);
        DressItemButton video = Items<DressItemButton>(list)[1];
        // The rewarded ad is ready, so the second item shows its video state.
        Assert.True(video.GetComponentInChildren<DressButtonState>().RVState);

        // The first tap only unlocks it: nothing is worn and no stars are paid.
        Click(video);
        Assert.False(video.GetComponentInChildren<DressButtonState>().IsLocked);
        Assert.Equal(0, m_Manager.MainCharacter.Dress.GetDressItem(DressCategory.Dress).itemIndex);
        Assert.Empty(m_Stars);

        Click(video);
        Assert.Equal(video.ItemData, m_Manager.MainCharacter.Dress.GetDressItem(DressCategory.Dress));
        // The video dress pays the RV star amount, not the Released one.
        Assert.Equal(new List<int> { GameData.Instance.GetSceneStar(GameSceneID.Dress, SceneStarState.RV) }, m_Stars);
        DressColorButton second = bar.GetComponentsInChildren<DressColorButton>()[1];
        Click(second);
        // The first tap on colour 2 leaves the dress unchanged; only the second tap sets
        // colorIndex 2.
        Assert.Equal(video.ItemData, m_Manager.MainCharacter.Dress.GetDressItem(DressCategory.Dress));
        Click(second);
        Assert.Equal(2, m_Manager.MainCharacter.Dress.GetDressItem(DressCategory.Dress).colorIndex);
        // OnChangeScene is called directly to make the scene tally the bride's style score.
        scene.OnChangeScene();
        Assert.Equal(20, PartyData.Instance.GetCategoryScore(PartyScoreCategory.GirlStyle));

        ((BillingService)m_View.Get<IBillingService>()).SimulatePurchase("com.zenmenia.promqueen.allitems");
        DressItemButton bought = Items<DressItemButton>(list)[2];
        Click(bought);
        Assert.Equal(bought.ItemData, m_Manager.MainCharacter.Dress.GetDressItem(DressCategory.Dress));
        scene.OnChangeScene();
        // After the second tally the style score reads 35.
        Assert.Equal(35, PartyData.Instance.GetCategoryScore(PartyScoreCategory.GirlStyle));
    }

    // Groom: the bride is put away and a groom loaded; what he is given, from the list or
    // the colour bar, is his and saved as his; Next leads on to the spa.
    [Fact]
    public void GroomIsDressedAndSavedApartThenGoesToTheSpa()
    {
        StartGame(GameSceneID.Dress_Boy);
        m_View.Get<GameRecordStateModel>().SetGuideFinished("firstguide_map_dressup");
        CCScrollControl tabs, list;
        DressColorControl bar;
        DressSceneManager scene = DressScene(DressType.Boy, out tabs, out list, out bar);
        // The character the scene dresses is kept in a private field, read by reflection.
        CCCharacterControl groom = (CCCharacterControl)typeof(DressSceneManager).GetField("m_CharacterControl", TestGame.Any).GetValue(scene);
        Assert.Equal(GameCharacterID.Boy, groom.CharacterID);
        // The bride is hidden while the groom is dressed.
        Assert.False(m_Manager.MainCharacter.gameObject.activeSelf);

        DressItemButton[] items = Items<DressItemButton>(list);
        Assert.Equal(24, items.Length);
        // Takes indices 0, 3, 6 and so on, and the first whose data differs from the worn suit.
        // The tap then puts a suit on instead of taking the worn one off.
        DressItemButton suit = items.Where((b, i) => i % 3 == 0).First(b => b.ItemData != groom.Dress.GetDressItem(DressCategory.Suit));
        Click(suit);
        Assert.Equal(suit.ItemData, groom.Dress.GetDressItem(DressCategory.Suit));
        Assert.Equal(suit.ItemData, m_Manager.LoadCharacter(GameCharacterID.Boy).Dress.GetDressItem(DressCategory.Suit));
        Click(bar.GetComponentsInChildren<DressColorButton>()[2]);
        CCDressItemData third = new CCDressItemData(DressType.Boy, DressCategory.Suit, suit.ItemData.itemIndex, 3);
        Assert.Equal(third, groom.Dress.GetDressItem(DressCategory.Suit));
        Assert.Equal(third, m_Manager.LoadCharacter(GameCharacterID.Boy).Dress.GetDressItem(DressCategory.Suit));
        // The girl's save has no suit, so the groom's choice did not leak into her save.
        Assert.Equal(0, m_Manager.LoadCharacter(GameCharacterID.Girl).Dress.GetDressItem(DressCategory.Suit).itemIndex);

        Click(m_Next);
        Assert.Equal(GameSceneID.Spa, Asked());
    }

    // The first tab (eye colour) lists its items with the worn one marked; a free item is
    // put on the face and saved, a locked one is not; another tab refills the list; the name
    // button opens the rename popup, whose OK sends the typed name, shown and saved; Next leads to the map.
    [Fact]
    public void FaceMorphItemIsSavedRenamePopupSendsTheNameNextGoesToTheMap()
    {
        StartGame(GameSceneID.FaceMorph);
        // The tab and item prefabs are wired before the scene is built. The three item prefabs
        // cover the general, brow and eye-colour lists.
        FaceMorphCategoryButton tab = Resources.Load<FaceMorphCategoryButton>("FaceMorphCategoryButton");
        foreach (string part in new[] { "m_Icon", "m_IconSelected", "m_Bg" })
            Program.Set(tab, part, Part(tab, part).AddComponent<Image>());
        foreach (string name in new[] { "FaceMorphItemButton", "FaceMorphItemButton_brow", "FaceMorphItemButton_eyecolor" })
        {
            FaceMorphItemButton item = Resources.Load<FaceMorphItemButton>(name);
            foreach (string part in new[] { "m_button", "m_select", "m_icon" })
                Program.Set(item, part, Part(item, part).AddComponent<Image>());
        }
        LockPrefab(Resources.Load<DressButtonState>("dress_button_state_nomat"));
        // The rename popup prefab gets its modal view, name control, input field and an OK button
        // with Popup_Sure.
        GameObject popup = Resources.Load<GameObject>("FaceMorphNamePop");
        popup.AddComponent<AppModalView>();
        FacemorphNameControl rename = popup.AddComponent<FacemorphNameControl>();
        InputField field = Part(popup.transform, "field").AddComponent<InputField>();
        Program.Set(rename, "m_TextName", field);
        Part(popup.transform, "ok").AddComponent<CCButton>().ButtonID = GameButtonID.Popup_Sure;

        GameObject root = SceneRoot();
        // The scene and its UI control share the root; the name button uses Morph_Name.
        GameFaceMorphScene scene = root.AddComponent<GameFaceMorphScene>();
        FaceMorphUIControl ui = root.AddComponent<FaceMorphUIControl>();
        CCScrollControl tabs = List(root, "tabs"), list = List(root, "items");
        Program.Set(ui, "m_CategoryScroll", tabs);
        Program.Set(ui, "m_ItemScroll", list);
        Program.Set(scene, "m_NextButton", m_Next);
        Program.Set(scene, "m_CharacterName", Program.Add<Text>(root, "name"));
        CCButton nameButton = Program.Add<CCButton>(root, "nameButton");
        nameButton.ButtonID = GameButtonID.Morph_Name;
        root.SetActive(true);
        TestGame.Run(1f);

        CCCharacterMorphData morph = m_Manager.MainCharacter.Dress.body.m_MorphData;
        // Seven tabs, with the first (eye colour) listing 12 items.
        Assert.Equal(7, Items<FaceMorphCategoryButton>(tabs).Length);
        FaceMorphItemButton[] items = Items<FaceMorphItemButton>(list);
        Assert.Equal(12, items.Length);
        // The first item carries index 2 and is the one marked as worn.
        Assert.Equal(new[] { 2, 1, 3, 4 }, items.Take(4).Select(b => b.index));
        Assert.True(items[0].select);

        // Index 4 is free: it goes on the face and into the saved girl.
        Click(items[3]);
        Assert.Equal(4, morph.GetMorphIndex(FaceMorphType.EyeColor));
        Assert.Equal(4, m_Manager.LoadCharacter(GameCharacterID.Girl).Dress.body.m_MorphData.GetMorphIndex(FaceMorphType.EyeColor));
        // Index 3 is locked, so the eye colour stays 4.
        Click(items[2]);
        Assert.Equal(4, morph.GetMorphIndex(FaceMorphType.EyeColor));

        Click(Items<FaceMorphCategoryButton>(tabs).Single(t => t.m_Category == FaceMorphType.d_Nose));
        TestGame.Run(1f);
        items = Items<FaceMorphItemButton>(list);
        Assert.Equal(6, items.Length);
        Assert.All(items, b => Assert.Equal(FaceMorphType.d_Nose, b.type));

        // Eye shape n is weight 100 at index n-1 on the eye and the eyelash, every other shape 0.
        Click(Items<FaceMorphCategoryButton>(tabs).Single(t => t.m_Category == FaceMorphType.c_Eye));
        TestGame.Run(1f);
        FaceMorphItemButton eye = Items<FaceMorphItemButton>(list)[3];
        Click(eye);
        CCCharacterBody body = m_Manager.MainCharacter.Dress.body;
        foreach (SkinnedMeshRenderer eyePart in new[] { body.m_EyeMeshRenderer, body.m_EyelashMeshRenderer })
        {
            // The renderer's private weight list is read by reflection.
            var weights = (System.Collections.Generic.List<float>)typeof(SkinnedMeshRenderer).GetField("m_BlendShapeWeights", TestGame.Any).GetValue(eyePart);
            // For an eye index of 4, element 3 of each weight list must be 100 and every other
            // element 0.
            Assert.Equal(Enumerable.Range(1, FaceMorphType.c_Eye.GetItemCount()).Select(n => n == eye.index ? 100f : 0f), weights);
        }

        string sent = null;
        // The listener records whatever name the rename popup sends.
        m_View.Get<FaceMorphNameSignal>().AddListener(name => sent = name);
        Click(nameButton);
        TestGame.Run(1f);
        // The popup is an instance opened by the name button, so it is found by type.
        FacemorphNameControl open = Object.FindObjectOfType<FacemorphNameControl>();
        Assert.Equal(GameData.Instance.CharacterName, open.GetComponentInChildren<InputField>().text);
        open.GetComponentInChildren<InputField>().text = "Bella";
        // The OK button is the popup's only CCButton.
        Click(open.GetComponentInChildren<CCButton>());
        Assert.Equal("Bella", sent);
        TestGame.Run(1f);
        // A second after OK the popup is gone, and the name shows on the scene and in the save.
        Assert.Null(Object.FindObjectOfType<FacemorphNameControl>());
        Assert.Equal("Bella", scene.transform.Find("name").GetComponent<Text>().text);
        Assert.Equal("Bella", m_View.Get<GameRecordStateModel>().GetString("character_name"));
        // The activity's filter refuses the empty name: the old one stays.
        m_View.Get<FaceMorphNameSignal>().Dispatch("");
        Assert.Equal("Bella", GameData.Instance.CharacterName);

        Click(m_Next);
        Assert.Equal(GameSceneID.Map, Asked());
    }

    // The map's video button opens "my dances": the saved videos newest first with their
    // previews, then two empty cells; delete drops one from the list and the save; play clears
    // "new", saves and asks for the replay.
    [Fact]
    public void MyDancesListsDeletesAndReplaysSavedVideos()
    {
        StartGame(GameSceneID.Map);
        // The live list inside VideoData. Two videos are added with showTimesIndex 1 and 2, and
        // likes 10 and 20.
        List<RecordVideoData> mine = VideoData.Instance.AllVideosData.myDanceVideoData;
        for (int i = 1; i <= 2; i++)
            mine.Add(new RecordVideoData { showTimesIndex = i, likesNum = 10 * i, isNew = true, preViewTexturePath = "dance" + i + ".png" });
        // Only dance2.png exists on disk, as a 4 by 2 texture.
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "dance2.png"), new Texture2D(4, 2).EncodeToPNG());
        VideoData.Instance.SaveNewVideosData();

        GameObject prefab = Resources.Load<GameObject>("Map_Video");
        prefab.AddComponent<AppModalView>();
        MapVideoControl popup = prefab.AddComponent<MapVideoControl>();
        // The popup prefab is wired before ShowPopup creates it.
        foreach (string part in new[] { "mask", "mainPanel", "StartShowPos" })
            Program.Set(popup, part, Part(prefab.transform, part));
        GameObject scroll = Part(prefab.transform, "list");
        scroll.AddComponent<ScrollRect>();
        Part(scroll.transform, "grid").AddComponent<GridLayoutGroup>();
        scroll.AddComponent<CCScrollControl>();
        MapVideoItem item = Resources.Load<MapVideoItem>("map_video_item");
        Program.Set(item, "m_TextName", Part(item, "name").AddComponent<Text>());
        Program.Set(item, "funsNum", Part(item, "fans").AddComponent<Text>());
        Program.Set(item, "newTips", Part(item, "new"));
        Program.Set(item, "deletedBtn", Part(item, "delete").AddComponent<CCButton>());
        Program.Set(item, "showRecordButton", Part(item, "play").AddComponent<CCButton>());
        Program.Set(item, "recordVideoImage", Part(item, "preview").AddComponent<RawImage>());

        m_View.m_MainController.ShowPopup("Map_Video", IModalMaskType.NonMasked);
        TestGame.Run(1f);
        CCScrollControl list = Object.FindObjectOfType<MapVideoControl>().GetComponentInChildren<CCScrollControl>();
        // Four cells: two saved videos plus two empty cells.
        Assert.Equal(4, list.GridGroup.transform.childCount);
        MapVideoItem[] items = Items<MapVideoItem>(list);
        // Newest first: mine[1] with 20 likes, then mine[0] with 10.
        Assert.Equal(new[] { "20", "10" }, items.Select(v => v.transform.Find("fans").GetComponent<Text>().text));
        // Width 4 confirms the preview came from dance2.png.
        Assert.Equal(4, items[0].transform.Find("preview").GetComponent<RawImage>().texture.width);

        Assert.True(items[0].transform.Find("new").gameObject.activeSelf);
        RecordVideoData played = null;
        PartyData.Instance.playFullVideoDataSgnal.AddListener(video => played = video);
        Click(items[0].transform.Find("play").GetComponent<CCButton>());
        // Play hands over the very same object, mine[1], not a copy.
        Assert.Same(mine[1], played);
        Assert.False(items[0].transform.Find("new").gameObject.activeSelf);

        // items[1] is mine[0], the video with showTimesIndex 1.
        Click(items[1].transform.Find("delete").GetComponent<CCButton>());
        TestGame.Run(1f);
        Assert.Single(Items<MapVideoItem>(list));
        // The save is read back from the VIDEOS_DATA string with LitJson.
        List<RecordVideoData> saved = LitJson.JsonMapper.ToObject<AllVideos>(m_View.Get<GameRecordStateModel>().GetString("VIDEOS_DATA")).myDanceVideoData;
        Assert.Equal(new[] { 2 }, saved.Select(v => v.showTimesIndex));
        // The remaining video was played above, so its cleared "new" flag is saved too.
        Assert.False(saved[0].isNew);
    }
}
