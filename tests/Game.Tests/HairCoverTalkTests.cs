using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HairCoverTalkTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    GameContext m_Context;
    CCCharacterManager m_Manager;
    GameMainController m_Main;
    List<int> m_Stars = new List<int>();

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
    }
}
