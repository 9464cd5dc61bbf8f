using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HairCoverTalkTests
{
    GameContextView m_View;
    CCCharacterManager m_Manager;
    List<int> m_Stars = new List<int>();

    // The game started in the scene, with the stars it gives heard.
    void StartGame(GameSceneID scene)
    {
        m_View = TestGame.Start(scene);
        m_Manager = m_View.Get<CCCharacterManager>();
        m_View.Get<ProcessBarAddSignal>().AddListener(star => m_Stars.Add(star));
    }

    static object Call(object target, string method, params object[] args)
    {
        MethodInfo info = null;
        for (System.Type type = target.GetType(); info == null && type != null; type = type.BaseType)
            info = type.GetMethod(method, TestGame.Any);
        return info.Invoke(target, args);
    }

    // One foam spot, where the tools are held.
    static HairSalonPaoWater Spot(GameObject parent, Vector3 position)
    {
        GameObject go = new GameObject("spot");
        go.SetActive(false);
        go.transform.SetParent(parent.transform);
        go.transform.position = position;
        HairSalonPaoWater spot = go.AddComponent<HairSalonPaoWater>();
        spot.rect = go.GetComponent<RectTransform>();
        spot.pao = Program.Add<Image>(go, "pao");
        spot.paoRect = spot.pao.rectTransform;
        spot.water = Program.Add<Image>(go, "water");
        // The water shows only once the shower has rinsed the foam off.
        spot.water.color = new Color(1f, 1f, 1f, 0f);
        spot.waterRect = spot.water.rectTransform;
        spot.index = 1;
        go.SetActive(true);
        return spot;
    }

    // A tool as the scene file holds it: not awake until its step comes.
    static T Tool<T>(GameObject scene, RectTransform spots) where T : HairSalonBaseItem
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(scene.transform);
        T tool = go.AddComponent<T>();
        tool.baseImg = go.AddComponent<Image>();
        tool.Trigger = Program.Add<Image>(go, "trigger").rectTransform;
        if (spots != null)
            Program.Set(tool, "paoWaterParent", spots);
        return tool;
    }

    static PointerEventData Pointer(Vector2 position)
    {
        return new PointerEventData(null) { position = position };
    }

    // Holds the tool at the screen point for the given time, a frame at a time.
    static void Hold(HairSalonBaseItem tool, Vector2 position, float seconds)
    {
        PointerEventData pointer = Pointer(position);
        tool.OnPointerDown(pointer);
        tool.OnBeginDrag(pointer);
        for (float t = 0f; t < seconds; t += 0.05f)
        {
            Engine.Step(0.05f);
            tool.OnDrag(pointer);
        }
        tool.OnEndDrag(pointer);
        tool.OnPointerUp(pointer);
    }

    // The salon with shampoo then shower, the style panel with its colour tab, and the fake hair.
    HairSalonSceneManager CreateSalon(out HairSalonShampooView shampoo, out HairSalonShowerView shower, out HairSalonUIControl panel)
    {
        GameObject fakeHair = Resources.Load<GameObject>("salon_fake_hair");
        fakeHair.AddComponent<DefaultHairMatCtrl>().mats = new Material[0];

        HairSalonItemButton item = Resources.Load<HairSalonItemButton>("hair_item");
        Program.Set(item, "m_Selected", Program.Add<Image>(item.gameObject, "selected").gameObject);
        Program.Set(item, "iconImage", Program.Add<Image>(item.gameObject, "icon"));

        GameObject root = new GameObject("HairSalon");
        root.SetActive(false);
        HairSalonSceneManager scene = root.AddComponent<HairSalonSceneManager>();
        GameObject spots = Program.Add<RectTransform>(root, "spots").gameObject;
        Vector3 held = CCTool.GetScreenToUIWorldPos(new Vector3(100f, 100f, 0f));
        Spot(spots, held);

        shampoo = Tool<HairSalonShampooView>(root, spots.GetComponent<RectTransform>());
        shower = Tool<HairSalonShowerView>(root, spots.GetComponent<RectTransform>());
        shower.moveTarget = Program.Add<RectTransform>(shower.gameObject, "water");
        shower.lineImg = Program.Add<Image>(shower.gameObject, "line");
        Program.Set(shower, "m_SplashPar", Program.Add<ParticleSystem>(shower.gameObject, "splash"));
        // The tools rest off the spot: only a drag takes them there.
        shampoo.transform.position = shower.transform.position = held - new Vector3(3f, 3f, 0f);

        GameObject panelGo = new GameObject("Style");
        panelGo.SetActive(false);
        panelGo.transform.SetParent(root.transform);
        panel = panelGo.AddComponent<HairSalonUIControl>();
        GameObject list = new GameObject("list");
        list.AddComponent<ScrollRect>();
        Program.Add<GridLayoutGroup>(list, "grid");
        list.transform.SetParent(panelGo.transform);
        Program.Set(panel, "m_ItemScroll", list.AddComponent<CCScrollControl>());
        HairSalonCategoryButton colours = Program.Add<HairSalonCategoryButton>(panelGo, "colours");
        colours.gameObject.AddComponent<Image>();
        Program.Set(colours, "m_icon", Program.Add<Image>(colours.gameObject, "icon"));
        colours.m_stepType = HairSalonStepType.HairColor;
        HairSalonCategoryButton backs = Program.Add<HairSalonCategoryButton>(panelGo, "backs");
        backs.gameObject.AddComponent<Image>();
        Program.Set(backs, "m_icon", Program.Add<Image>(backs.gameObject, "icon"));
        backs.m_stepType = HairSalonStepType.HairBack;
        HairSalonCategoryButton fronts = Program.Add<HairSalonCategoryButton>(panelGo, "fronts");
        fronts.gameObject.AddComponent<Image>();
        Program.Set(fronts, "m_icon", Program.Add<Image>(fronts.gameObject, "icon"));
        fronts.m_stepType = HairSalonStepType.HairFront;

        Program.Set(scene, "m_StepTools", new HairSalonBaseItem[] { shampoo, shower });
        Program.Set(scene, "m_StylePanel", panel);
        Program.Set(scene, "m_CompletePS", Program.Add<ParticleSystem>(root, "complete"));
        root.SetActive(true);
        TestGame.Run(0.1f);
        return scene;
    }

    // The shampoo finished on every spot ends its step once, gives the salon's stars and
    // brings out the shower; after the shower (the second hair-do: the first hair achievement, 5
    // fans) the style panel opens, and a colour picked there is worn and saved with the bride.
    [Fact]
    public void HairSalonStepGoesOnAndColourIsSaved()
    {
        StartGame(GameSceneID.HairSalon);
        List<HairSalonStepType> finished = new List<HairSalonStepType>();
        m_View.Get<HairSalonStepFinish>().AddListener(step => finished.Add(step));
        HairSalonShampooView shampoo;
        HairSalonShowerView shower;
        HairSalonUIControl panel;
        CreateSalon(out shampoo, out shower, out panel);
        CCCharacterControl bride = m_Manager.MainCharacter;
        int fans = GameData.Instance.CharacterFans;
        Assert.NotNull(HairSalonData.Instance.fakeHair);
        Assert.False(bride.Dress.GetDressObject(DressCategory.HairBack).activeSelf);
        Assert.True(shampoo.gameObject.activeSelf);
        Assert.False(shower.gameObject.activeSelf);

        // Held on the spot for 0.3 s the foam rises; it has risen a second later.
        Hold(shampoo, new Vector2(100f, 100f), 0.4f);
        TestGame.Run(1.2f);
        int star = GameData.Instance.GetSceneStar(GameSceneID.HairSalon, SceneStarState.Released);
        Assert.Equal(new List<int> { star }, m_Stars);
        Assert.Equal(new List<HairSalonStepType> { HairSalonStepType.Shampoo }, finished);
        Assert.Equal(fans, GameData.Instance.CharacterFans);
        TestGame.Run(1.2f);
        Assert.False(shampoo.gameObject.activeSelf);
        Assert.True(shower.gameObject.activeSelf);
        Assert.False(panel.gameObject.activeSelf);

        // A later report of the same step counts for nothing.
        m_View.Get<HairSalonToNextStepSignal>().Dispatch(HairSalonStepType.Shampoo);
        Assert.Single(m_Stars);

        // The shower rinses the foam off the same spot.
        Hold(shower, new Vector2(100f, 100f), 0.4f);
        TestGame.Run(2.5f);
        Assert.Equal(2, m_Stars.Count);
        Assert.Equal(HairSalonStepType.Shower, finished[1]);
        Assert.Equal(fans + 5, GameData.Instance.CharacterFans);
        Assert.Equal(1f, Object.FindObjectOfType<HairSalonPaoWater>().water.color.a);
        Assert.False(shower.gameObject.activeSelf);
        Assert.True(panel.gameObject.activeSelf);

        // The colour tab lists the 21 dyes; dye 5 goes on the fake hair and is saved.
        TestGame.Run(1f);
        HairSalonItemButton[] dyes = panel.GetComponentsInChildren<HairSalonItemButton>();
        Assert.Equal(21, dyes.Length);
        dyes[4].OnPointerClick(Pointer(Vector2.zero));
        Color dye = HairSalonData.Instance.GetChangeColorByIndex(5);
        Assert.Equal(dye, HairSalonData.Instance.currentHairColor);
        Assert.Equal(dye, bride.Dress.HairColor);
        Assert.Equal(dye, m_Manager.LoadCharacter(GameCharacterID.Girl).Dress.HairColor);
        Assert.True(dyes[4].InSelected);
        Assert.False(dyes[0].InSelected);

        // The first hairstyle takes the fake hair off, puts the real hair back on, gives the stars
        // and is saved.
        panel.GetComponentsInChildren<HairSalonCategoryButton>()[1].OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(1f);
        HairSalonItemButton[] styles = panel.GetComponentsInChildren<HairSalonItemButton>();
        Assert.Equal(8, styles.Length);
        styles[2].OnPointerClick(Pointer(Vector2.zero));
        Engine.Step(0.05f);
        Assert.True(HairSalonData.Instance.fakeHair == null);
        Assert.True(bride.Dress.GetDressObject(DressCategory.HairBack).activeSelf);
        Assert.Equal(3, m_Stars.Count);
        Assert.Equal(3, m_Manager.LoadCharacter(GameCharacterID.Girl).Dress.GetDressItem(DressCategory.HairBack).itemIndex);

        // A front hairstyle, a step of its own, gives the salon's stars again.
        panel.GetComponentsInChildren<HairSalonCategoryButton>()[2].OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(1f);
        styles = panel.GetComponentsInChildren<HairSalonItemButton>();
        styles[bride.Dress.GetDressItem(DressCategory.HairFront).itemIndex % 8].OnPointerClick(Pointer(Vector2.zero));
        Assert.Equal(new List<int> { star, star, star, star }, m_Stars);
    }

    // The dryer held over the head makes the bride blink until it is put down, each spot it
    // dries fades on the fake hair, and leaving before a hairstyle is picked brings her hair back.
    [Fact]
    public void DryerSignalsReachTheBrideAndLeavingRestoresHerHair()
    {
        StartGame(GameSceneID.HairSalon);
        HairSalonDyeWaterHideControl water = Program.Add<HairSalonDyeWaterHideControl>(Resources.Load<GameObject>("salon_fake_hair"), "water");
        water.s16 = Program.Add<SkinnedMeshRenderer>(water.gameObject, "drop1");
        HairSalonShampooView shampoo;
        HairSalonShowerView shower;
        HairSalonUIControl panel;
        HairSalonSceneManager scene = CreateSalon(out shampoo, out shower, out panel);
        CCCharacterAnimation animation = m_Manager.MainCharacter.Animation;

        m_View.Get<HairSalonDyeAnimationSignal>().Dispatch(1);
        Assert.Same(GameData.Instance.CA_Salon_Zhayanjing, animation.CurrAnimData);
        Assert.Same(GameData.Instance.CA_Salon_Zhayanjing, animation.SceneAnimData.GetNextAnimData());
        m_View.Get<HairSalonDyeAnimationSignal>().Dispatch(3);
        Assert.Same(GameData.Instance.CA_Salon_Standby, animation.CurrAnimData);
        Assert.Same(GameData.Instance.CA_Salon_Standby, animation.SceneAnimData.GetNextAnimData());

        m_View.Get<HairSalonDyeWaterClearSignal>().Dispatch(1);
        TestGame.Run(1.2f);
        SkinnedMeshRenderer drop = HairSalonData.Instance.fakeHair.GetComponentInChildren<HairSalonDyeWaterHideControl>().s16;
        Assert.Equal(0f, drop.material.color.a);

        Call(scene, "PlayEnd");
        Engine.Step(0.05f);
        Assert.True(m_Manager.MainCharacter.Dress.GetDress("salon_fake_hair") == null);
        Assert.True(m_Manager.MainCharacter.Dress.GetDressObject(DressCategory.HairBack).activeSelf);
    }

    // The dryer: once the last spot is dried the dryer is put away for good, though the
    // finger stays down and goes on moving.
    [Fact]
    public void DryerStaysPutAwayAfterTheLastSpot()
    {
        StartGame(GameSceneID.HairSalon);
        List<int> states = new List<int>();
        m_View.Get<HairSalonDyeAnimationSignal>().AddListener(state => states.Add(state));
        GameObject drop = Prefab("salon_drop_water");
        HairSalonDropWaterControl drip = drop.AddComponent<HairSalonDropWaterControl>();
        drip.img = drop.AddComponent<Image>();
        drip.imgRect = drip.img.rectTransform;
        drop.SetActive(true);

        GameObject root = new GameObject("HairSalon");
        root.SetActive(false);
        RectTransform spots = Program.Add<RectTransform>(root, "spots");
        Spot(spots.gameObject, CCTool.GetScreenToUIWorldPos(new Vector3(100f, 100f, 0f)));
        HairSalonDirerView dryer = Tool<HairSalonDirerView>(root, spots);
        dryer.moveTarget = Program.Add<RectTransform>(dryer.gameObject, "wind");
        dryer.dropWater = drop;
        dryer.m_3DItemName = "salon_dryer";
        dryer.m_Collider = Program.Add<BoxCollider>(root, "frame");
        dryer.gameObject.SetActive(true);
        root.SetActive(true);
        TestGame.Run(0.1f);

        // The water dries off after 0.8 s on the spot and fades for a second; the finger stays on.
        Hold(dryer, new Vector2(100f, 100f), 2.5f);
        int putAway = states.IndexOf(3);
        Assert.True(putAway > 0);
        Assert.DoesNotContain(2, states.GetRange(putAway, states.Count - putAway));
    }

    // The curlers: each goes on its own part of the head and curls it; the third, put on
    // while the second still curls, brings the oil and ends the step once.
    [Fact]
    public void ThirdCurlerEndsTheStepOnce()
    {
        StartGame(GameSceneID.HairSalon);
        List<HairSalonStepType> finished = new List<HairSalonStepType>();
        m_View.Get<HairSalonToNextStepSignal>().AddListener(step => finished.Add(step));
        HairSalonData.Instance.Reset(m_Manager.MainCharacter.Dress.HairColor);
        GameObject hair = new GameObject("salon_fake_hair");
        hair.AddComponent<DefaultHairMatCtrl>().mats = new Material[0];
        Animation curls = hair.AddComponent<Animation>();
        foreach (string clip in new[] { "hair_01", "hair_02", "hair_03", "hair_putdownhair" })
            curls.AddClip(Resources.Load<AnimationClip>(clip), clip);
        HairSalonData.Instance.fakeHair = hair;
        Resources.Load<GameObject>("salon_oil").AddComponent<Animation>();
        // The main camera looks at her head from 2 units in front.
        Camera.main.transform.position = new Vector3(0f, 1.1f, -2f);

        GameObject root = new GameObject("HairSalon");
        root.SetActive(false);
        GameObject mask = new GameObject("mask");
        mask.transform.SetParent(root.transform);
        Material[] heads = { new Material(Shader.Find("Hair")), new Material(Shader.Find("Hair")), new Material(Shader.Find("Hair")) };
        HairSalonCurlerView[] curlers = new HairSalonCurlerView[3];
        for (int i = 0; i < 3; i++)
        {
            curlers[i] = Tool<HairSalonCurlerView>(root, null);
            curlers[i].m_3DItemName = "salon_curler";
            curlers[i].m_Collider = Program.Add<BoxCollider>(root, "frame");
            Program.Set(curlers[i], "mask", mask);
            Program.Set(curlers[i], "mats", heads);
            Program.Set(curlers[i], "oilPS", Program.Add<ParticleSystem>(root, "oil"));
            curlers[i].gameObject.SetActive(true);
        }
        root.SetActive(true);
        TestGame.Run(0.1f);

        // Dragged onto the left, middle and right of the head.
        float[] zones = { -0.01f, 0.05f, 0.11f };
        for (int i = 0; i < 3; i++)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(zones[i], 1.1f, -0.23f));
            Hold(curlers[i], Input.mousePosition, 0.05f);
            TestGame.Run(i == 0 ? 1.5f : 0.3f);
        }
        Assert.Equal(new List<string> { "hair_01", "hair_02", "hair_03" }, HairSalonData.Instance.curlyAnimList);
        TestGame.Run(8f);
        Assert.Equal(new List<HairSalonStepType> { HairSalonStepType.Curler }, finished);
    }

    static CCButton Button(GameObject parent, string name, GameButtonID id)
    {
        CCButton button = Program.Add<CCButton>(parent, name);
        button.ButtonID = id;
        return button;
    }

    // A prefab the game loads by name, built while its root is inactive so nothing in it wakes.
    static GameObject Prefab(string name)
    {
        GameObject prefab = Resources.Load<GameObject>(name);
        prefab.SetActive(false);
        return prefab;
    }

    // The result popup: three photos, OK, Save, Close and Next.
    static void CreateResultPrefab()
    {
        GameObject prefab = Prefab("cover_result");
        CSResultPopup popup = prefab.AddComponent<CSResultPopup>();
        popup.m_Character = Program.Add<Image>(prefab, "character").gameObject;
        popup.mPeopleTalk = Program.Add<Image>(prefab, "talk").gameObject;
        popup.mBtnOk = Program.Add<SceneNextButton>(prefab, "ok");
        popup.mBtnOk.ButtonID = GameButtonID.CS_Result_OK;
        popup.mBtnSave = Button(prefab, "save", GameButtonID.CS_Result_Save).gameObject;
        Program.Set(popup, "m_SceneNext", Program.Add<SceneNextButton>(prefab, "next"));
        Program.Set(popup, "m_BtnClose", Button(prefab, "close", GameButtonID.CS_Result_Close).gameObject);
        Program.Set(popup, "m_Root_Low", Program.Add<RectTransform>(prefab, "low"));
        Program.Set(popup, "m_Root_High", Program.Add<RectTransform>(prefab, "high"));
        for (int i = 0; i < 3; i++)
        {
            CSResultItem item = Program.Add<CSResultItem>(popup.gameObject, "photo" + i);
            Program.Set(item, "m_PhotoID", (CoverPhotoID)i);
            Program.Set(item, "m_Selected", new GameObject("selected"));
            Program.Set(item, "m_Normal", new GameObject("normal"));
            Program.Set(item, "m_Photo", Program.Add<Image>(item.gameObject, "image"));
            item.transform.SetParent(popup.transform.Find("low"));
        }
        prefab.SetActive(true);
    }

    // Three shots are written as PNG files, the result popup opens after the third, and
    // its Save copies the chosen photo to the gallery and then goes on to the party entrance.
    [Fact]
    public void CoverShotsAreSavedAndResultSaveGoesToPartyEntrance()
    {
        StartGame(GameSceneID.CoverShoot);
        // The bride's bones the cover camera looks at.
        Transform bone = m_Manager.MainCharacter.Bone.transform;
        foreach (string name in new[] { "Bip001 Pelvis", "Bip001 Spine", "Bip001 Spine1", "Bip001 Spine2", "Bip001 Neck" })
        {
            Transform child = new GameObject(name).transform;
            child.SetParent(bone);
            bone = child;
        }
        CreateResultPrefab();
        TestGame.TransitionPrefab().gameObject.SetActive(false);

        GameObject root = new GameObject("CoverShoot");
        root.SetActive(false);
        GameCoverShootSceneManager scene = root.AddComponent<GameCoverShootSceneManager>();
        CSTalkControl talk = Program.Add<CSTalkControl>(root, "talk");
        Program.Set(talk, "m_Talk", new GameObject("bubble"));
        Program.Set(scene, "m_Talk", talk);
        Program.Set(scene, "m_Camera_White", Program.Add<Image>(root, "white").rectTransform);
        Program.Set(scene, "m_CameraEffect", new GameObject("effect"));
        CCButton shot = Button(root, "shot", GameButtonID.Photo_Photoshot);
        Program.Set(scene, "m_ShotButton", shot.gameObject);
        CSCameraControl camera = Program.Add<CSCameraControl>(root, "camera");
        Program.Set(camera, "m_CameraTransform", new[] { Program.Add<RectTransform>(root, "far"), Program.Add<RectTransform>(root, "mid"), Program.Add<RectTransform>(root, "near") });
        for (int i = 0; i < 3; i++)
        {
            CoverShootPhotoView photo = Program.Add<CoverShootPhotoView>(root, "slot" + i);
            Program.Set(photo, "m_PhotoID", (CoverPhotoID)i);
            Program.Set(photo, "m_Selected", new GameObject("selected"));
            Program.Set(photo, "m_Photo", Program.Add<Image>(photo.gameObject, "photo"));
            Program.Add<ParticleSystem>(photo.gameObject, "flash");
        }
        root.SetActive(true);
        TestGame.Run(0.1f);

        m_View.Get<CSStartSelectedSingal>().Dispatch(CoverPhotoID.CS_Cover_02);
        List<string> shots = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Assert.Null(Object.FindObjectOfType<CSResultPopup>());
            shot.OnPointerClick(Pointer(Vector2.zero));
            TestGame.Run(2f);
            string path = scene.GetPhotoPath((CoverPhotoID)i);
            Assert.True(File.Exists(path));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new List<byte>(File.ReadAllBytes(path)).GetRange(0, 4).ToArray());
            shots.Add(path);
        }
        Assert.Equal(3, new HashSet<string>(shots).Count);
        Assert.False(shot.gameObject.activeSelf);

        CSResultPopup popup = Object.FindObjectOfType<CSResultPopup>();
        Assert.NotNull(popup);
        TestGame.Run(2f);
        CCButton save = popup.mBtnSave.GetComponent<CCButton>();
        Call(popup, "OnButtonClick", popup.mBtnOk);
        TestGame.Run(2f);
        Assert.True(save.gameObject.activeSelf);
        Call(popup, "OnButtonClick", save);

        string saved = Path.Combine(Application.persistentDataPath, "Gallery", Path.GetFileName(shots[2]));
        Assert.True(File.Exists(saved));
        Assert.NotNull(GameMainController.sceneSwitchControl);
        Assert.Equal(GameSceneID.PartyEntrance, (GameSceneID)typeof(SceneSwitchControl).GetField("m_EnterSceneID", TestGame.Any).GetValue(GameMainController.sceneSwitchControl));
        GameMainController.sceneSwitchControl = null;
        File.Delete(saved);
        Call(scene, "PlayEnd");
        Assert.False(File.Exists(shots[0]));
    }

    // The dialogue and its bubbles; the right bubble of character 001 has the emoji icons.
    static void CreateTalkPrefabs()
    {
        TalkGuideControl control = Resources.Load<TalkGuideControl>("talk_guide");
        GameObject guide = control.gameObject;
        guide.SetActive(false);
        Program.Set(control, "m_NextButton", Program.Add<CCButton>(guide, "next").gameObject);
        Program.Set(control, "m_LeftRoot", Program.Add<RectTransform>(guide, "left"));
        Program.Set(control, "m_rightRoot", Program.Add<RectTransform>(guide, "right"));
        guide.SetActive(true);

        foreach (string name in new[] { "talk_right_001", "talk_left_002" })
        {
            TalkGuideItem item = Resources.Load<TalkGuideItem>(name);
            GameObject prefab = item.gameObject;
            prefab.SetActive(false);
            Program.Set(item, "m_Talk", Program.Add<Image>(prefab, "box").gameObject);
            Program.Set(item, "m_TextMsg", Program.Add<Text>(prefab, "text"));
            Program.Set(item, "m_GuideRoot", new GameObject("hand"));
            Program.Set(item, "m_Direction", name.Contains("left") ? TalkDirection.Left : TalkDirection.Right);
            if (name == "talk_right_001")
            {
                TalkIconControl icons = Program.Add<TalkIconControl>(prefab, "icons");
                foreach (TalkIcon icon in new[] { TalkIcon.Heart, TalkIcon.Like })
                    Program.Add<TalkIconTag>(icons.gameObject, icon.ToString()).type = icon;
            }
            prefab.SetActive(true);
        }
    }

    // A story plays its lines one after another, each tap closing the line shown, and
    // after the last the finish call runs and the dialogue removes itself.
    [Fact]
    public void StoryIsPlayedLineByLineToItsEnd()
    {
        StartGame(GameSceneID.Map);
        CreateTalkPrefabs();
        bool finished = false;
        TalkGuideControl talk = TalkGuideControl.Create();
        CCButton next = talk.GetComponentInChildren<CCButton>();
        talk.PlayTalk(StoryData.guide_map_story_003, () => finished = true);
        TestGame.Run(1f);

        TalkGuideItem first = talk.GetComponentInChildren<TalkGuideItem>();
        Assert.Equal("story_key_19", first.ItemData.msg);
        Assert.Equal(TalkCharacterID.Character_001, first.ItemData.ID);

        next.OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(1f);
        TalkGuideItem[] shown = talk.GetComponentsInChildren<TalkGuideItem>();
        Assert.Equal(2, shown.Length);
        TalkGuideItem second = shown[0] == first ? shown[1] : shown[0];
        Assert.Equal("story_key_20", second.ItemData.msg);
        Assert.Equal(TalkDirection.Left, second.ItemData.Direction);
        Assert.False(finished);

        next.OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(2f);
        Assert.True(finished);
        Assert.True(talk == null);
    }

    // A line the game's story table could hold, played under the given key.
    static void AddStory(string key, params TalkItemData[] lines)
    {
        Dictionary<string, List<TalkItemData>> stories = (Dictionary<string, List<TalkItemData>>)typeof(StoryData).GetField("m_TalkData", TestGame.Any).GetValue(StoryData.Instance);
        stories[key] = new List<TalkItemData>(lines);
    }

    // A right-side line with a Go button raises the right side over the left, in a new bubble
    // and in the same speaker's reused one.
    [Fact]
    public void RightGoLineIsRaisedOverTheLeftSide()
    {
        StartGame(GameSceneID.Map);
        CreateTalkPrefabs();
        AddStory("right_go", TalkItemData.CreateGoData(TalkCharacterID.Character_001, TalkDirection.Right, "story_key_19"),
            TalkItemData.CreateGoData(TalkCharacterID.Character_001, TalkDirection.Right, "story_key_24"));
        TalkGuideControl talk = TalkGuideControl.Create();
        Transform left = talk.transform.Find("left");
        Transform right = talk.transform.Find("right");
        talk.PlayTalk("right_go");
        TestGame.Run(1f);
        Assert.True(right.GetSiblingIndex() > left.GetSiblingIndex());

        talk.GetComponentInChildren<CCButton>().OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(1f);
        Assert.Equal("story_key_24", talk.GetComponentInChildren<TalkGuideItem>().ItemData.msg);
        Assert.True(right.GetSiblingIndex() > left.GetSiblingIndex());
    }

    // A dialogue kept after its story plays the next story from its first line to its finish call.
    [Fact]
    public void KeptDialoguePlaysASecondStory()
    {
        StartGame(GameSceneID.Map);
        CreateTalkPrefabs();
        TalkGuideControl talk = TalkGuideControl.Create();
        talk.SetAutoDestory(false);
        CCButton next = talk.GetComponentInChildren<CCButton>();
        bool first = false, second = false;
        talk.PlayTalk(StoryData.guide_map_story_005, () => first = true);
        TestGame.Run(1f);
        next.OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(2f);
        Assert.True(first);

        talk.PlayTalk(StoryData.guide_map_story_003, () => second = true);
        TestGame.Run(1f);
        Assert.Contains(talk.GetComponentsInChildren<TalkGuideItem>(), item => item.ItemData.msg == "story_key_19");
        next.OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(1f);
        next.OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(2f);
        Assert.True(second);
    }

    // A kept message swapped into a shown bubble drops the earlier line's timer: no hand hint
    // comes and the message is not closed.
    [Fact]
    public void SwappedMessageDropsTheEarlierHint()
    {
        StartGame(GameSceneID.Map);
        CreateTalkPrefabs();
        TalkGuideControl talk = TalkGuideControl.Create();
        talk.PlayTalk(StoryData.guide_map_story_005);
        TestGame.Run(1f);
        TalkGuideItem item = talk.GetComponentInChildren<TalkGuideItem>();
        Transform box = item.transform.Find("box");
        item.ShowMsg(TalkItemData.CreateKeepData(TalkCharacterID.Character_001, TalkDirection.Right, "story_key_19"));
        TestGame.Run(5f);
        Assert.Null(Object.FindObjectOfType<CCGuideManager>());
        TestGame.Run(4f);
        Assert.True(talk != null);
        Assert.Equal(Vector3.one, box.localScale);
    }

    // While the game is paused the left bubble still slides out before the story ends.
    [Fact]
    public void LeftBubbleSlidesOutWhilePaused()
    {
        StartGame(GameSceneID.Map);
        CreateTalkPrefabs();
        TalkGuideControl talk = TalkGuideControl.Create();
        CCButton next = talk.GetComponentInChildren<CCButton>();
        TalkGuideItem left = null;
        float x = 0f;
        talk.PlayTalk(StoryData.guide_map_story_003, () => x = left.transform.localPosition.x);
        TestGame.Run(1f);
        next.OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(1f);
        foreach (TalkGuideItem item in talk.GetComponentsInChildren<TalkGuideItem>())
            if (item.ItemData.Direction == TalkDirection.Left)
                left = item;

        Time.timeScale = 0f;
        next.OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(2f);
        Time.timeScale = 1f;
        Assert.Equal(-150f, x);
    }

    // The "like" line shows the like emoji in its bubble.
    [Fact]
    public void LikeLineShowsTheLikeEmoji()
    {
        StartGame(GameSceneID.Map);
        CreateTalkPrefabs();
        TalkGuideControl talk = TalkGuideControl.Create();
        talk.PlayTalk(StoryData.guide_map_story_005);
        TestGame.Run(1f);

        TalkIconTag[] icons = talk.GetComponentsInChildren<TalkIconTag>(true);
        Assert.Equal(2, icons.Length);
        foreach (TalkIconTag icon in icons)
            Assert.Equal(icon.type == TalkIcon.Like, icon.gameObject.activeSelf);
    }
}
