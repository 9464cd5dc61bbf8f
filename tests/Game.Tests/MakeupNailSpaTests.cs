using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MakeupNailSpaTests
{
    GameContextView m_View;
    CCCharacterManager m_Manager;
    List<int> m_Stars = new List<int>();

    // A fresh game in the given scene, with the progress bar's stars heard.
    CCCharacterControl StartGame(GameSceneID scene)
    {
        m_View = TestGame.Start(scene);
        m_View.Get<ProcessBarAddSignal>().AddListener(star => m_Stars.Add(star));
        // Resolved through the context, as its users get it: that injects its record.
        m_Manager = m_View.Get<CCCharacterManager>();
        return m_Manager.MainCharacter;
    }

    static PointerEventData Pointer(Vector2 position)
    {
        return new PointerEventData(null) { position = position };
    }

    // An eyeshadow picked in the makeup scene is painted through the paint kit into the
    // head's eyelid layer, gives its stars once, is saved with the bride, and clear wipes it.
    [Fact]
    public void MakeupItemIsPaintedSavedAndCleared()
    {
        CCCharacterControl bride = StartGame(GameSceneID.MakeUp);
        MakeupCategoryTypeData eyeshadow = MakeupData.Instance.GetCategoryData(MakeupCategoryType.Eyeshadow);
        Assert.Same(MakeupData.Instance, m_View.Get<MakeupData>());

        // The scene: the UI on the object named SceneManager, with the eyeshadow tab selected.
        GameObject scene = new GameObject("SceneManager");
        MakeupUIControl ui = scene.AddComponent<MakeupUIControl>();
        ui.m_SelectedCategoryButton = new GameObject("tab").AddComponent<MakeupCategoryButton>();
        Program.Set(ui.m_SelectedCategoryButton, "m_Data", eyeshadow);
        MakeupControl control = new GameObject("MakeupControl").AddComponent<MakeupControl>();
        control.transform.SetParent(scene.transform);
        bride.Animation.SetAnimationData(new MakeupAnimationData());
        control.Init();

        MakeupItemData item = eyeshadow.itemList[0];
        SceneItemData.Instance.AddObject(new GameObject(item.key), ButtonDropStarType.Free);
        m_View.Get<MakeupCategoryChangeSignal>().Dispatch(eyeshadow);
        m_View.Get<MakeupCategoryItemChangeSignal>().Dispatch(item);

        Material head = bride.Dress.body.m_HeadMeshRenderer.material;
        Texture2D layer = (Texture2D)head.GetTexture("_DetailTex2");
        Assert.Equal(1f, layer.GetPixel(layer.width / 2, layer.height / 2).a);

        m_View.Get<MakeupPaintEndSignal>().Dispatch(item.key);
        m_View.Get<MakeupPaintEndSignal>().Dispatch(item.key);
        Assert.Equal(new List<int> { GameData.Instance.GetSceneStar(GameSceneID.MakeUp, SceneStarState.Released) }, m_Stars);
        Assert.Equal(1f / MakeupData.Instance.CategoryList.Count, control.ValidCateogryProgress);

        CCCharacterControl saved = m_Manager.LoadCharacter(GameCharacterID.Girl);
        Assert.Equal(1, saved.Dress.MakeupData.m_SaveDict[MakeupCategoryType.Eyeshadow]);
        Assert.Same(Resources.Load<Texture2D>(item.texturePath), saved.Dress.body.m_HeadMeshRenderer.material.GetTexture("_DetailTex2"));

        m_View.Get<MakeupClearSignal>().Dispatch();
        Assert.Equal(0f, layer.GetPixel(layer.width / 2, layer.height / 2).a);
        Assert.Empty(m_Manager.LoadCharacter(GameCharacterID.Girl).Dress.MakeupData.m_SaveDict);
    }

    // The face painting tint: pattern times tool colour, then overlay with the brush colour.
    [Fact]
    public void PaintingToolTintsItsPattern()
    {
        TestGame.Reset();
        GameObject head = new GameObject("Head");
        head.AddComponent<SkinnedMeshRenderer>();
        MakeupControlPaintBlendColor executor = new MakeupControlPaintBlendColor(head, "_DetailTex1", true, null, false);
        MakeupItemData_ToolColor tool = (MakeupItemData_ToolColor)MakeupData.Instance.GetCategoryData(MakeupCategoryType.Painting).itemList[1];
        executor.OnCategoryItemChanged(tool);

        // White pattern and white brush: multiply gives the tool colour, overlay with white
        // keeps channels of 128 and up at 255 and doubles the rest.
        Color32 layer = executor.PaintKit.PaintPixelFunc(new Color32(0, 0, 0, 0), 255, 255, new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 255));
        Assert.Equal(new Color32(255, 210, 255, 255), layer);
        // No mask: nothing changes.
        Assert.Equal(new Color32(1, 2, 3, 4), executor.PaintKit.PaintPixelFunc(new Color32(1, 2, 3, 4), 0, 255, new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 255)));
    }

    // A polish lifted out of the nail salon list and dropped on a nail is painted on that
    // nail and gives its stars once; polish 1 gives none.
    [Fact]
    public void NailPolishDroppedOnANailIsPutOnAndCountedOnce()
    {
        CCCharacterControl bride = StartGame(GameSceneID.NailSalon);
        Resources.Load<GameObject>("nail_hand").AddComponent<CCNailControl>();
        bride.Dress.AddDress("nail_hand");
        // Each default shape has its renderer.
        for (int nail = 1; nail <= 5; nail++)
            Resources.Load<GameObject>("Nail/Shape/nail_shape_001_" + nail).AddComponent<MeshRenderer>();
        new GameObject("NailInit").AddComponent<NailInitControl>().Init(bride);
        CCNailControl nails = bride.Dress.NailControl;
        nails.InitPaintDict();

        // The salon UI: category and item lists, camera marks, the five nails in front of the
        // camera and the guide.
        GameObject uiObject = new GameObject("NailUI");
        NailColliderControl colliders = new GameObject("Colliders").AddComponent<NailColliderControl>();
        colliders.transform.SetParent(uiObject.transform);
        Collider[] nailColliders = new Collider[5];
        for (int i = 0; i < 5; i++)
        {
            nailColliders[i] = new GameObject("nail" + (i + 1)).AddComponent<BoxCollider>();
            nailColliders[i].transform.position = new Vector3(i - 2f, 0f, 5f);
        }
        Program.Set(colliders, "m_Colliders", nailColliders);
        NailGuideControl guide = new GameObject("Guide").AddComponent<NailGuideControl>();
        guide.transform.SetParent(uiObject.transform);
        Program.Set(guide, "m_FingerGuide", CCGuideManager.Create(guide.transform));
        guide.InitGuide(colliders);

        NailCategoryButton tabPrefab = Resources.Load<NailCategoryButton>("Nail/nail_category");
        Program.Set(tabPrefab, "m_Icon", new GameObject("icon").AddComponent<Image>());
        Program.Set(tabPrefab, "m_IconSelected", new GameObject("iconSelected").AddComponent<Image>());
        Program.Set(tabPrefab, "m_Bg", new GameObject("bg").AddComponent<Image>());
        Resources.Load<NailItemButton>("Nail/nail_item").gameObject.AddComponent<Image>();

        NailUIControl ui = uiObject.AddComponent<NailUIControl>();
        Program.Set(ui, "m_CategoryScroll", NewList("categories"));
        CCScrollControl items = NewList("items");
        Program.Set(ui, "m_ItemScroll", items);
        Program.Set(ui, "m_CameraFar", new GameObject("far").transform);
        Program.Set(ui, "m_CameraNear", new GameObject("near").transform);
        Program.Set(ui, "m_CameraWork", new GameObject("work").transform);
        TestGame.Run(0.1f);
        ui.Init();
        TestGame.Run(1f);

        NailCategoryButton polishTab = null;
        foreach (NailCategoryButton tab in Object.FindObjectsOfType<NailCategoryButton>())
            if (tab.category == NailCategory.Polish)
                polishTab = tab;
        polishTab.OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(1f);

        NailItemButton[] buttons = items.GridGroup.GetComponentsInChildren<NailItemButton>();
        Assert.Equal(NailCategory.Polish, buttons[0].Data.category);
        Vector2 nail3 = Camera.main.WorldToScreenPoint(nailColliders[2].transform.position);

        DropOn(buttons[1], nail3);
        TestGame.Run(1f);
        Texture polish2 = Resources.Load<Texture2D>("Nail/Polish/nail_polish_002");
        Assert.Same(polish2, nails.transform.GetComponentsInChildren<MeshRenderer>()[2].material.GetTexture("_MainTex"));
        // A button without a lock control is not in the drop table: the fallback 25 stars.
        int star = 25;
        Assert.Equal(new List<int> { star }, m_Stars);
        Assert.Contains("nail_polish_002", m_View.Get<GameRecordStateModel>().nailAchievementsList);

        // Again on another nail: painted, not counted. Polish 1 is never counted.
        DropOn(buttons[1], Camera.main.WorldToScreenPoint(nailColliders[0].transform.position));
        TestGame.Run(1f);
        DropOn(buttons[0], nail3);
        TestGame.Run(1f);
        Assert.Equal(new List<int> { star }, m_Stars);
        Assert.Same(Resources.Load<Texture2D>("Nail/Polish/nail_polish_001"), nails.transform.GetComponentsInChildren<MeshRenderer>()[2].material.GetTexture("_MainTex"));

        // Dropped beside the hand: nothing happens.
        DropOn(buttons[3], new Vector2(-5000f, -5000f));
        TestGame.Run(1f);
        Assert.Equal(new List<int> { star }, m_Stars);
    }

    // A drag that goes sideways out of the list and ends at the given screen point.
    static void DropOn(CCDragButton button, Vector2 end)
    {
        Vector2 start = new Vector2(0f, 0f);
        button.OnPointerDown(Pointer(start));
        button.OnBeginDrag(Pointer(start));
        button.OnDrag(Pointer(new Vector2(40f, 0f)));
        button.OnDrag(Pointer(end));
        button.OnPointerUp(Pointer(end));
        button.OnEndDrag(Pointer(end));
    }

    // A list as the scene lays it out: a scroll rect with a grid for the buttons.
    static CCScrollControl NewList(string name)
    {
        GameObject list = new GameObject(name);
        list.AddComponent<ScrollRect>();
        new GameObject("grid").AddComponent<GridLayoutGroup>().transform.SetParent(list.transform);
        return list.AddComponent<CCScrollControl>();
    }

    // Finishing a spa step marks it, gives the scene's stars once, and the step list
    // moves on to the next step and its tool tray.
    [Fact]
    public void SpaStepFinishedGivesStarsOnceAndMovesOn()
    {
        StartGame(GameSceneID.Spa).gameObject.SetActive(false);

        SpaCharacterControl character = new GameObject("SpaCharacter").AddComponent<SpaCharacterControl>();
        CCCharacterControl.CreateCharacter(GameCharacterID.Girl, character.transform);
        character.Init();
        Assert.Same(character, SpaData.CharacterControl);

        SpaCategoryButton tabPrefab = Resources.Load<SpaCategoryButton>("Spa/spa_category");
        Program.Set(tabPrefab, "m_Background", new GameObject("bg").AddComponent<Image>());
        Program.Set(tabPrefab, "m_Icon", new GameObject("icon").AddComponent<Image>());
        Program.Set(tabPrefab, "m_FinishedMark", new GameObject("tick"));

        GameObject uiObject = new GameObject("SpaUI");
        // The nozzle waits off screen.
        GameSpaNozzleItemView nozzle = new GameObject("Nozzle").AddComponent<GameSpaNozzleItemView>();
        nozzle.transform.localPosition = new Vector3(-0.037f, 1.097f, 0.381f);
        new GameObject("Shower").AddComponent<CocoMakeupShowerhead>().transform.SetParent(nozzle.transform);
        SpaPlantControl plant = new GameObject("Plant").AddComponent<SpaPlantControl>();
        Program.Set(plant, "m_mask", new GameObject("PlantMask"));
        plant.nozzle = nozzle;
        List<SpaCategory> shown = new List<SpaCategory>();
        m_View.Get<SpaCategorySignal>().AddListener(category => shown.Add(category));

        SpaCategoryControl steps = uiObject.AddComponent<SpaCategoryControl>();
        Program.Set(steps, "m_CategoryScroll", NewList("steps"));
        Program.Set(steps, "m_NozzleView", nozzle);
        Program.Set(steps, "m_PlantControl", plant);
        Program.Set(steps, "m_NextSceneButton", new GameObject("Next").AddComponent<SceneNextButton>());
        TestGame.Run(0.1f);

        steps.InitCategory();
        TestGame.Run(1f);
        Assert.Equal(new List<SpaCategory> { SpaCategory.Cleanser }, shown);
        Assert.Equal(5, SpaData.Instance.m_PaintPosList.Count);

        // The nozzle reports the cleanser washed off.
        m_View.Get<SpaNextSignal>().Dispatch(SpaCategory.Cleanser);
        TestGame.Run(1f);
        int star = GameData.Instance.GetSceneStar(GameSceneID.Spa, SceneStarState.Released);
        Assert.Equal(new List<int> { star }, m_Stars);
        Assert.Equal(SpaCategory.Steam, shown[shown.Count - 1]);
        Assert.Equal(0.125f, steps.GetFinisehdScore());
        Assert.Equal("spa_plant_steam", plant.transform.GetChild(0).name);

        // Done again: no more stars.
        m_View.Get<SpaNextSignal>().Dispatch(SpaCategory.Cleanser);
        TestGame.Run(1f);
        Assert.Equal(new List<int> { star }, m_Stars);
        Assert.Equal(0.125f, steps.GetFinisehdScore());
    }

    // The pouch tool shows the pouch guide while it is dragged and hides it on release.
    [Fact]
    public void SpaPouchGuideIsHiddenWhenTheDragEnds()
    {
        StartGame(GameSceneID.Spa).gameObject.SetActive(false);
        SpaCharacterControl character = new GameObject("SpaCharacter").AddComponent<SpaCharacterControl>();
        CCCharacterControl.CreateCharacter(GameCharacterID.Girl, character.transform);
        GameObject guide = new GameObject("PouchGuide");
        guide.SetActive(false);
        Program.Set(character, "m_PouchGuides", new[] { guide });
        character.Init();

        SpaPouchButton pouch = new GameObject("Pouch").AddComponent<SpaPouchButton>();
        Program.Set(pouch, "m_Icon", new GameObject("icon").transform);
        Program.Set(pouch, "m_DragRoot", new GameObject("dragRoot").transform);
        Program.Set(pouch, "m_IconPos", new GameObject("iconPos"));
        Program.Set(pouch, "m_Shadow", new GameObject("shadow"));
        TestGame.Run(0.1f);

        pouch.OnPointerDown(Pointer(Vector2.zero));
        pouch.OnBeginDrag(Pointer(Vector2.zero));
        Assert.True(guide.activeSelf);
        pouch.OnPointerUp(Pointer(Vector2.zero));
        pouch.OnEndDrag(Pointer(Vector2.zero));
        Assert.False(guide.activeSelf);
    }

    [Fact]
    public void SpaStepsRunInOrderAndTheLastStaysLast()
    {
        Assert.Equal(SpaCategory.Steam, SpaCategory.Cleanser.GetNext());
        Assert.Equal(SpaCategory.Perfume, SpaCategory.Pouch.GetNext());
        Assert.Equal(SpaCategory.Perfume, SpaCategory.Perfume.GetNext());
        Assert.NotEqual(SpaCategory.Cleanser, default(SpaCategory));
        Assert.Equal(string.Empty, SpaCategory.PimpleSwab.GetPlantName());
    }

    // Concealer and pouch spots: Clear forgets what was done, not the spots.
    [Fact]
    public void SpotsAreFinishedOneByOneAndClearKeepsThem()
    {
        SpaItemData spots = new SpaItemData(new Vector2(0.1f, 0.1f), new Vector2(0.2f, 0.2f));
        spots.AddFinished(0);
        spots.AddFinished(0);
        Assert.False(spots.IsAllFinished());
        spots.AddFinished(1);
        Assert.True(spots.IsAllFinished());
        spots.Clear();
        Assert.False(spots.IsFinished(1));
        Assert.Equal(2, spots.m_PosData.Count);
    }
}
