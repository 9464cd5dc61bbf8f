using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HairCoverTalkTests : System.IDisposable
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    GameContext m_Context;
    CCCharacterManager m_Manager;
    GameMainController m_Main;
    List<int> m_Stars = new List<int>();
    GameSceneID m_LastSceneID = GameData.Instance.CurSceneID;

    // The game as its start joins it: the context, the controller and the bride bound in it, the
    // signal hub and a main camera.
    void StartGame(GameSceneID scene)
    {
        Engine.Reset();
        CCDragButton.Clear();
        GameMainController.sceneSwitchControl = null;
        GameData.Instance.CurSceneID = scene;
        m_Context = new GameContext(new GameObject("Context").AddComponent<GameView>());

        m_Manager = new GameObject("CharacterManager").AddComponent<CCCharacterManager>();
        m_Manager.m_Record = Get<GameRecordStateModel>();
        m_Context.injectionBinder.Bind<CCCharacterManager>().ToValue(m_Manager);

        m_Main = new GameObject("GameMainController").AddComponent<GameMainController>();
        Set(m_Main, "m_ScreenMask", new GameObject("ScreenMask").AddComponent<ScreenMaskControl>());
        m_Main.m_UICamera = new GameObject("UICamera").AddComponent<Camera>();
        GameMainController.Instance = m_Main;
        m_Context.injectionBinder.Bind<GameMainController>().ToValue(m_Main);
        m_Context.injectionBinder.Bind<StoreData>().ToValue(new GameObject("StoreData").AddComponent<StoreData>());

        new GameObject("GameSignal").AddComponent<GameSignal>();
        Get<ProcessBarAddSignal>().AddListener(star => m_Stars.Add(star));
        new GameObject("MainCamera").AddComponent<Camera>().gameObject.tag = "MainCamera";
    }

    // The scene singletons outlive the test's objects: other tests must not meet them.
    public void Dispose()
    {
        GameData.Instance.CurSceneID = m_LastSceneID;
        GameMainController.sceneSwitchControl = null;
        CCDragButton.Clear();
        typeof(StoreData).GetField("_this", Any | BindingFlags.Static).SetValue(null, null);
        typeof(GameCoverShootSceneManager).GetField("_this", Any | BindingFlags.Static).SetValue(null, null);
    }

    T Get<T>()
    {
        return m_Context.injectionBinder.GetInstance<T>();
    }

    // What the scene file would hold in a serialized field.
    static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        for (System.Type type = target.GetType(); info == null && type != null; type = type.BaseType)
            info = type.GetField(field, Any);
        info.SetValue(target, value);
    }

    static object Call(object target, string method, params object[] args)
    {
        MethodInfo info = null;
        for (System.Type type = target.GetType(); info == null && type != null; type = type.BaseType)
            info = type.GetMethod(method, Any);
        return info.Invoke(target, args);
    }

    static void Run(float seconds)
    {
        for (float t = 0f; t < seconds; t += 0.05f)
            Engine.Step(0.05f);
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static RectTransform Rect(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.GetComponent<RectTransform>();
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
        spot.pao = Add<Image>(go, "pao");
        spot.paoRect = spot.pao.rectTransform;
        spot.water = Add<Image>(go, "water");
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
        tool.Trigger = Add<Image>(go, "trigger").rectTransform;
        Set(tool, "paoWaterParent", spots);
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
        Set(item, "m_Selected", Add<Image>(item.gameObject, "selected").gameObject);
        Set(item, "iconImage", Add<Image>(item.gameObject, "icon"));

        GameObject root = new GameObject("HairSalon");
        root.SetActive(false);
        HairSalonSceneManager scene = root.AddComponent<HairSalonSceneManager>();
        GameObject spots = Rect(root, "spots").gameObject;
        Vector3 held = CCTool.GetScreenToUIWorldPos(new Vector3(100f, 100f, 0f));
        Spot(spots, held);

        shampoo = Tool<HairSalonShampooView>(root, spots.GetComponent<RectTransform>());
        shower = Tool<HairSalonShowerView>(root, spots.GetComponent<RectTransform>());
        shower.moveTarget = Rect(shower.gameObject, "water");
        shower.lineImg = Add<Image>(shower.gameObject, "line");
        Set(shower, "m_SplashPar", Add<ParticleSystem>(shower.gameObject, "splash"));

        GameObject panelGo = new GameObject("Style");
        panelGo.SetActive(false);
        panelGo.transform.SetParent(root.transform);
        panel = panelGo.AddComponent<HairSalonUIControl>();
        GameObject list = new GameObject("list");
        list.AddComponent<ScrollRect>();
        Add<GridLayoutGroup>(list, "grid");
        list.transform.SetParent(panelGo.transform);
        Set(panel, "m_ItemScroll", list.AddComponent<CCScrollControl>());
        HairSalonCategoryButton colours = Add<HairSalonCategoryButton>(panelGo, "colours");
        colours.gameObject.AddComponent<Image>();
        Set(colours, "m_icon", Add<Image>(colours.gameObject, "icon"));
        colours.m_stepType = HairSalonStepType.HairColor;
        HairSalonCategoryButton backs = Add<HairSalonCategoryButton>(panelGo, "backs");
        backs.gameObject.AddComponent<Image>();
        Set(backs, "m_icon", Add<Image>(backs.gameObject, "icon"));
        backs.m_stepType = HairSalonStepType.HairBack;

        Set(scene, "m_StepTools", new HairSalonBaseItem[] { shampoo, shower });
        Set(scene, "m_StylePanel", panel);
        Set(scene, "m_CompletePS", Add<ParticleSystem>(root, "complete"));
        root.SetActive(true);
        Run(0.1f);
        return scene;
    }

    // Job 30: the shampoo finished on every spot ends its step once, gives the salon's stars and
    // brings out the shower; after the shower the style panel opens, and a colour picked there is
    // worn and saved with the bride.
    [Fact]
    public void HairSalonStepGoesOnAndColourIsSaved()
    {
        StartGame(GameSceneID.HairSalon);
        List<HairSalonStepType> finished = new List<HairSalonStepType>();
        Get<HairSalonStepFinish>().AddListener(step => finished.Add(step));
        HairSalonShampooView shampoo;
        HairSalonShowerView shower;
        HairSalonUIControl panel;
        CreateSalon(out shampoo, out shower, out panel);
        CCCharacterControl bride = m_Manager.MainCharacter;
        Assert.NotNull(HairSalonData.Instance.fakeHair);
        Assert.False(bride.Dress.GetDressObject(DressCategory.HairBack).activeSelf);
        Assert.True(shampoo.gameObject.activeSelf);
        Assert.False(shower.gameObject.activeSelf);

        // Held on the spot for 0.3 s the foam rises; it has risen a second later.
        Hold(shampoo, new Vector2(100f, 100f), 0.4f);
        Run(1.2f);
        int star = GameData.Instance.GetSceneStar(GameSceneID.HairSalon, SceneStarState.Released);
        Assert.Equal(new List<int> { star }, m_Stars);
        Assert.Equal(new List<HairSalonStepType> { HairSalonStepType.Shampoo }, finished);
        Run(1.2f);
        Assert.False(shampoo.gameObject.activeSelf);
        Assert.True(shower.gameObject.activeSelf);
        Assert.False(panel.gameObject.activeSelf);

        // A later report of the same step counts for nothing.
        Get<HairSalonToNextStepSignal>().Dispatch(HairSalonStepType.Shampoo);
        Assert.Single(m_Stars);

        // The shower rinses the foam off the same spot.
        Hold(shower, new Vector2(100f, 100f), 0.4f);
        Run(2.5f);
        Assert.Equal(2, m_Stars.Count);
        Assert.Equal(HairSalonStepType.Shower, finished[1]);
        Assert.False(shower.gameObject.activeSelf);
        Assert.True(panel.gameObject.activeSelf);

        // The colour tab lists the 21 dyes; dye 5 goes on the fake hair and is saved.
        Run(1f);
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
        Run(1f);
        HairSalonItemButton[] styles = panel.GetComponentsInChildren<HairSalonItemButton>();
        Assert.Equal(8, styles.Length);
        styles[2].OnPointerClick(Pointer(Vector2.zero));
        Engine.Step(0.05f);
        Assert.True(HairSalonData.Instance.fakeHair == null);
        Assert.True(bride.Dress.GetDressObject(DressCategory.HairBack).activeSelf);
        Assert.Equal(3, m_Stars.Count);
        Assert.Equal(3, m_Manager.LoadCharacter(GameCharacterID.Girl).Dress.GetDressItem(DressCategory.HairBack).itemIndex);
    }

    // The dryer held over the head makes the bride blink until it is put down, each spot it
    // dries fades on the fake hair, and leaving before a hairstyle is picked brings her hair back.
    [Fact]
    public void DryerSignalsReachTheBrideAndLeavingRestoresHerHair()
    {
        StartGame(GameSceneID.HairSalon);
        HairSalonDyeWaterHideControl water = Add<HairSalonDyeWaterHideControl>(Resources.Load<GameObject>("salon_fake_hair"), "water");
        water.s16 = Add<SkinnedMeshRenderer>(water.gameObject, "drop1");
        HairSalonShampooView shampoo;
        HairSalonShowerView shower;
        HairSalonUIControl panel;
        HairSalonSceneManager scene = CreateSalon(out shampoo, out shower, out panel);
        CCCharacterAnimation animation = m_Manager.MainCharacter.Animation;

        Get<HairSalonDyeAnimationSignal>().Dispatch(1);
        Assert.Same(GameData.Instance.CA_Salon_Zhayanjing, animation.CurrAnimData);
        Assert.Same(GameData.Instance.CA_Salon_Zhayanjing, animation.SceneAnimData.GetNextAnimData());
        Get<HairSalonDyeAnimationSignal>().Dispatch(3);
        Assert.Same(GameData.Instance.CA_Salon_Standby, animation.CurrAnimData);
        Assert.Same(GameData.Instance.CA_Salon_Standby, animation.SceneAnimData.GetNextAnimData());

        Get<HairSalonDyeWaterClearSignal>().Dispatch(1);
        Run(1.2f);
        SkinnedMeshRenderer drop = HairSalonData.Instance.fakeHair.GetComponentInChildren<HairSalonDyeWaterHideControl>().s16;
        Assert.Equal(0f, drop.material.color.a);

        Call(scene, "PlayEnd");
        Engine.Step(0.05f);
        Assert.True(m_Manager.MainCharacter.Dress.GetDress("salon_fake_hair") == null);
        Assert.True(m_Manager.MainCharacter.Dress.GetDressObject(DressCategory.HairBack).activeSelf);
    }

    static CCButton Button(GameObject parent, string name, GameButtonID id)
    {
        CCButton button = Add<CCButton>(parent, name);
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
        popup.m_Character = Add<Image>(prefab, "character").gameObject;
        popup.mPeopleTalk = Add<Image>(prefab, "talk").gameObject;
        popup.mBtnOk = Add<SceneNextButton>(prefab, "ok");
        popup.mBtnOk.ButtonID = GameButtonID.CS_Result_OK;
        popup.mBtnSave = Button(prefab, "save", GameButtonID.CS_Result_Save).gameObject;
        Set(popup, "m_SceneNext", Add<SceneNextButton>(prefab, "next"));
        Set(popup, "m_BtnClose", Button(prefab, "close", GameButtonID.CS_Result_Close).gameObject);
        Set(popup, "m_Root_Low", Rect(prefab, "low"));
        Set(popup, "m_Root_High", Rect(prefab, "high"));
        for (int i = 0; i < 3; i++)
        {
            CSResultItem item = Add<CSResultItem>(popup.gameObject, "photo" + i);
            Set(item, "m_PhotoID", (CoverPhotoID)i);
            Set(item, "m_Selected", new GameObject("selected"));
            Set(item, "m_Normal", new GameObject("normal"));
            Set(item, "m_Photo", Add<Image>(item.gameObject, "image"));
            item.transform.SetParent(popup.transform.Find("low"));
        }
        prefab.SetActive(true);
    }

    // Job 31: three shots are written as PNG files, the result popup opens after the third, and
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
        SceneSwitchControl transition = Prefab("UI Scene Transition").AddComponent<SceneSwitchControl>();
        Set(transition, "m_LeftTrans", Rect(transition.gameObject, "left"));
        Set(transition, "m_RightTrans", Rect(transition.gameObject, "right"));
        Set(transition, "m_Logo", Rect(transition.gameObject, "logo"));

        GameObject root = new GameObject("CoverShoot");
        root.SetActive(false);
        GameCoverShootSceneManager scene = root.AddComponent<GameCoverShootSceneManager>();
        CSTalkControl talk = Add<CSTalkControl>(root, "talk");
        Set(talk, "m_Talk", new GameObject("bubble"));
        Set(scene, "m_Talk", talk);
        Set(scene, "m_Camera_White", Add<Image>(root, "white").rectTransform);
        Set(scene, "m_CameraEffect", new GameObject("effect"));
        CCButton shot = Button(root, "shot", GameButtonID.Photo_Photoshot);
        Set(scene, "m_ShotButton", shot.gameObject);
        CSCameraControl camera = Add<CSCameraControl>(root, "camera");
        Set(camera, "m_CameraTransform", new[] { Rect(root, "far"), Rect(root, "mid"), Rect(root, "near") });
        for (int i = 0; i < 3; i++)
        {
            CoverShootPhotoView photo = Add<CoverShootPhotoView>(root, "slot" + i);
            Set(photo, "m_PhotoID", (CoverPhotoID)i);
            Set(photo, "m_Selected", new GameObject("selected"));
            Set(photo, "m_Photo", Add<Image>(photo.gameObject, "photo"));
            Add<ParticleSystem>(photo.gameObject, "flash");
        }
        root.SetActive(true);
        Run(0.1f);

        Get<CSStartSelectedSingal>().Dispatch(CoverPhotoID.CS_Cover_02);
        List<string> shots = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Assert.Null(Object.FindObjectOfType<CSResultPopup>());
            shot.OnPointerClick(Pointer(Vector2.zero));
            Run(2f);
            string path = scene.GetPhotoPath((CoverPhotoID)i);
            Assert.True(File.Exists(path));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new List<byte>(File.ReadAllBytes(path)).GetRange(0, 4).ToArray());
            shots.Add(path);
        }
        Assert.Equal(3, new HashSet<string>(shots).Count);
        Assert.False(shot.gameObject.activeSelf);

        CSResultPopup popup = Object.FindObjectOfType<CSResultPopup>();
        Assert.NotNull(popup);
        Run(2f);
        CCButton save = popup.mBtnSave.GetComponent<CCButton>();
        Call(popup, "OnButtonClick", popup.mBtnOk);
        Run(2f);
        Assert.True(save.gameObject.activeSelf);
        Call(popup, "OnButtonClick", save);

        string saved = Path.Combine(Application.persistentDataPath, "Gallery", Path.GetFileName(shots[2]));
        Assert.True(File.Exists(saved));
        Assert.NotNull(GameMainController.sceneSwitchControl);
        Assert.Equal(GameSceneID.PartyEntrance, (GameSceneID)typeof(SceneSwitchControl).GetField("m_EnterSceneID", Any).GetValue(GameMainController.sceneSwitchControl));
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
        Set(control, "m_NextButton", Add<CCButton>(guide, "next").gameObject);
        Set(control, "m_LeftRoot", Rect(guide, "left"));
        Set(control, "m_rightRoot", Rect(guide, "right"));
        guide.SetActive(true);

        foreach (string name in new[] { "talk_right_001", "talk_left_002" })
        {
            TalkGuideItem item = Resources.Load<TalkGuideItem>(name);
            GameObject prefab = item.gameObject;
            prefab.SetActive(false);
            Set(item, "m_Talk", Add<Image>(prefab, "box").gameObject);
            Set(item, "m_TextMsg", Add<Text>(prefab, "text"));
            Set(item, "m_GuideRoot", new GameObject("hand"));
            Set(item, "m_Direction", name.Contains("left") ? TalkDirection.Left : TalkDirection.Right);
            if (name == "talk_right_001")
            {
                TalkIconControl icons = Add<TalkIconControl>(prefab, "icons");
                foreach (TalkIcon icon in new[] { TalkIcon.Heart, TalkIcon.Like })
                    Add<TalkIconTag>(icons.gameObject, icon.ToString()).type = icon;
            }
            prefab.SetActive(true);
        }
    }

    // Job 32: a story plays its lines one after another, each tap closing the line shown, and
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
        Run(1f);

        TalkGuideItem first = talk.GetComponentInChildren<TalkGuideItem>();
        Assert.Equal("story_key_19", first.ItemData.msg);
        Assert.Equal(TalkCharacterID.Character_001, first.ItemData.ID);

        next.OnPointerClick(Pointer(Vector2.zero));
        Run(1f);
        TalkGuideItem[] shown = talk.GetComponentsInChildren<TalkGuideItem>();
        Assert.Equal(2, shown.Length);
        TalkGuideItem second = shown[0] == first ? shown[1] : shown[0];
        Assert.Equal("story_key_20", second.ItemData.msg);
        Assert.Equal(TalkDirection.Left, second.ItemData.Direction);
        Assert.False(finished);

        next.OnPointerClick(Pointer(Vector2.zero));
        Run(2f);
        Assert.True(finished);
        Assert.True(talk == null);
    }

    // The "like" line shows the like emoji in its bubble.
    [Fact]
    public void LikeLineShowsTheLikeEmoji()
    {
        StartGame(GameSceneID.Map);
        CreateTalkPrefabs();
        TalkGuideControl talk = TalkGuideControl.Create();
        talk.PlayTalk(StoryData.guide_map_story_005);
        Run(1f);

        TalkIconTag[] icons = talk.GetComponentsInChildren<TalkIconTag>(true);
        Assert.Equal(2, icons.Length);
        foreach (TalkIconTag icon in icons)
            Assert.Equal(icon.type == TalkIcon.Like, icon.gameObject.activeSelf);
    }
}
