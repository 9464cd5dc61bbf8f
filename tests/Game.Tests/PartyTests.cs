using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using strange.extensions.context.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartyTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    // The party, video and game data live in lazily created singletons: start each test from new ones.
    static void ResetParty()
    {
        Engine.Reset();
        typeof(PartyData).GetField("_this", Any).SetValue(null, null);
        typeof(VideoData).GetField("_this", Any).SetValue(null, null);
        GameData.Instance.recordStateModel = new GameRecordStateModel();
        GameData.Instance.CurSceneID = GameSceneID.Party;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, Any).SetValue(target, value);
    }

    static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, Any).Invoke(target, args);
    }

    static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.05f)
            Engine.Step(0.05f);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    static Sprite CardSprite()
    {
        Texture2D texture = new Texture2D(4, 4);
        return Sprite.Create(texture, new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
    }

    // The game context with the scene objects the start binds as values.
    static GameContext CreateContext(out GameMainController main)
    {
        GameContext context = new GameContext(new GameObject("Context").AddComponent<ContextView>());
        GameObject mainGo = new GameObject("GameMainController");
        mainGo.SetActive(false);
        main = mainGo.AddComponent<GameMainController>();
        main.gameRecord = GameData.Instance.recordStateModel;
        main.gameData = GameData.Instance;
        GameMainController.Instance = main;
        context.injectionBinder.Bind<GameMainController>().ToValue(main);
        context.injectionBinder.Bind<GamePluginManager>().ToValue(new GameObject("Plugins").AddComponent<GamePluginManager>());
        StoreData store = new GameObject("StoreData").AddComponent<StoreData>();
        context.injectionBinder.Bind<StoreData>().ToValue(store);
        Engine.Step(0.05f);
        return context;
    }

    // The choreography panel: move cards, the manager, and eight slots of which the first four are open.
    static List<DesignDanceSkillItemView> CreateDanceDesign(int[] moves)
    {
        GameObject root = new GameObject("DesignDance");
        root.SetActive(false);

        DesignDanceManager manager = root.AddComponent<DesignDanceManager>();
        GameObject skills = Child(root, "skills");
        skills.AddComponent<CanvasScaler>();
        GameObject scroll = Child(skills, "scroll");
        scroll.AddComponent<ScrollRect>();
        GameObject grid = Child(scroll, "grid");
        grid.AddComponent<GridLayoutGroup>();
        Child(grid, "image_hand");
        manager.skillListParent = skills;
        manager.danceListParent = Child(root, "list");
        manager.PlayAnimStepButton = Child(root, "play");
        manager.BackToDesignStageButton = Add<CCButton>(root, "back");
        manager.effectParent = Child(root, "effects");
        manager.particleEffect = Child(root, "particle");
        manager.okButton = Child(root, "ok");
        manager.okButton.AddComponent<Image>();
        Child(manager.okButton, "shade");

        List<DesignDanceSkillItemView> cards = new List<DesignDanceSkillItemView>();
        foreach (int move in moves)
        {
            GameObject cardGo = Child(grid, "card" + move);
            cardGo.AddComponent<Image>().sprite = CardSprite();
            DesignDanceSkillItemView card = cardGo.AddComponent<DesignDanceSkillItemView>();
            card.targetAnimIndex = move;
            card.neverLocked = true;
            card.targetMoveObj = Child(cardGo, "icon");
            card.targetDragParent = manager.effectParent;
            card.mLockekObj = Child(cardGo, "lock");
            card.selectEffectObj = Child(cardGo, "select");
            card.selectEffectObj.AddComponent<Image>();
            cards.Add(card);
        }

        for (int i = 0; i < PartyData.DanceListCount; i++)
        {
            GameObject slotGo = Child(manager.danceListParent, "slot" + i);
            slotGo.transform.localPosition = new Vector3(i * 120f, 0f, 0f);
            slotGo.AddComponent<Image>();
            DesignDanceListItemView slot = slotGo.AddComponent<DesignDanceListItemView>();
            Set(slot, "targetIndex", i);
            slot.neverLocked = i < 4;
            slot.lockEffectObj = Child(slotGo, "lock");
            slot.tipEffectObj = Child(slotGo, "tip");
            slot.selectEffectObj = Child(slotGo, "select");
            slot.deleteButton = Child(slotGo, "delete");
            slot.targetDragParent = manager.effectParent;
        }

        root.SetActive(true);
        return cards;
    }

    static void Tap(DesignDanceSkillItemView card)
    {
        PointerEventData tap = new PointerEventData(null);
        card.OnPointerDown(tap);
        card.OnPointerUp(tap);
        // the chosen move flies 0.3 s to its slot
        Run(0.5f);
    }

    // Job 34: a dance designed in the slots is recorded, saved through VideoData and read back.
    [Fact]
    public void DanceDesignedInSlotsIsSavedAsVideoAndReadBack()
    {
        ResetParty();
        GameMainController main;
        GameContext context = CreateContext(out main);
        main.gameRecord.SetGuideFinished("firstguide_map_party");
        PartyData party = PartyData.Instance;
        List<DesignDanceSkillItemView> cards = CreateDanceDesign(new[] { 3, 7, 11, 15 });
        Engine.Step(0.05f);
        party.curDanceStep = DanceStep.DesignDance;
        context.injectionBinder.GetInstance<PartyStepControlSignal>().Dispatch(DanceStep.DesignDance);

        // Slots 4 to 7 stay locked without the DanceTime purchase.
        Assert.Equal(new[] { 0, 1, 2, 3 }, party.listAvailableDanceItem.OrderBy(i => i).ToArray());
        Tap(cards[0]);
        Tap(cards[1]);
        Tap(cards[2]);
        Assert.False(party.designDanceIsFull);
        Tap(cards[3]);
        Assert.Equal(new[] { 3, 7, 11, 15, -1, -1, -1, -1 }, party.designDanceDataArray);
        Assert.True(party.designDanceIsFull);
        Assert.Equal(3, party.curDanceListIndex);

        // The performance records the moves and an effect, then the Finished step saves the video.
        GameObject sceneGo = new GameObject("Party");
        sceneGo.SetActive(false);
        PartySceneManager scene = sceneGo.AddComponent<PartySceneManager>();
        scene.m_MainController = main;
        scene.m_Record = main.gameRecord;
        scene.m_GameData = GameData.Instance;
        party.curRecordVideoData = new RecordVideoData();
        Call(scene, "RecordCharacterAnims");
        party.curDanceStep = DanceStep.PlayDance;
        party.curTimeIndex = 37;
        Call(scene, "OnSelectEffect", PartyCategory.SceneLight, 2);
        party.recordVideoTempTexture = new Texture2D(8, 8);
        Call(scene, "SaveVideoData");

        VideoData reloaded = new VideoData();
        RecordVideoData video = reloaded.AllVideosData.myDanceVideoData.Single();
        Assert.Equal(new List<int> { 3, 7, 11, 15 }, video.animOrderIndex);
        Assert.Equal(new List<string> { "37,7,2" }, video.danceEffectData);
        Assert.Equal(1, video.showTimesIndex);
        Assert.True(video.isMy);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, video.preViewTexturePath)));
        Assert.Equal(video.animOrderIndex, reloaded.AllVideosData.lastDanceVideoData.animOrderIndex);
        // the saved copies do not follow later changes to the current record
        party.curRecordVideoData.animOrderIndex.Add(22);
        Assert.Equal(4, VideoData.Instance.AllVideosData.myDanceVideoData[0].animOrderIndex.Count);
    }
}
