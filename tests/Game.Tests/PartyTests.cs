using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartyTests
{
    /// <summary>
    /// Calls a scene method by name through reflection; a wrong name makes GetMethod return null,
    /// and the call then throws NullReferenceException.
    /// </summary>
    static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, TestGame.Any).Invoke(target, args);
    }

    static GameObject Child(GameObject parent, string name)
    {
        return Program.Add<Transform>(parent, name).gameObject;
    }

    static Sprite CardSprite()
    {
        Texture2D texture = new Texture2D(4, 4);
        // The sprite covers the whole 4x4 texture, pivot centred.
        return Sprite.Create(texture, new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
    }

    // The choreography panel: move cards, the manager, and eight slots of which the first four are open.
    static List<DesignDanceSkillItemView> CreateDanceDesign(int[] moves)
    {
        GameObject root = new GameObject("DesignDance");
        // Kept inactive while built, so no component wakes before its fields are set;
        // SetActive(true) below wakes them all together.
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
        manager.BackToDesignStageButton = Program.Add<CCButton>(root, "back");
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
            // neverLocked lets each card be tapped without a purchase.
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
            // Slots 120 apart along x, so each one has its own position to drop onto.
            slotGo.transform.localPosition = new Vector3(i * 120f, 0f, 0f);
            slotGo.AddComponent<Image>();
            DesignDanceListItemView slot = slotGo.AddComponent<DesignDanceListItemView>();
            // targetIndex is not public, so it is set by reflection.
            Program.Set(slot, "targetIndex", i);
            // Only slots 0 to 3 open, matching listAvailableDanceItem below.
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

    static void Press(DesignDanceSkillItemView card)
    {
        PointerEventData tap = new PointerEventData(null);
        // Down and up with no wait; the flight to the slot is left running.
        card.OnPointerDown(tap);
        card.OnPointerUp(tap);
    }

    static void Tap(DesignDanceSkillItemView card)
    {
        Press(card);
        // the chosen move flies 0.3 s to its slot
        TestGame.Run(0.5f);
    }

    // The party scene's manager, injected as the context injects it but not yet awake.
    static PartySceneManager CreatePartyScene(GameContextView view)
    {
        GameObject sceneGo = new GameObject("Party");
        sceneGo.SetActive(false);
        PartySceneManager scene = sceneGo.AddComponent<PartySceneManager>();
        // Injected but left inactive, so the tests call its methods directly instead of its own
        // start-up.
        view.context.injectionBinder.Inject(scene);
        return scene;
    }

    // A dance designed in the slots is recorded, saved through VideoData and read back.
    [Fact]
    public void DanceDesignedInSlotsIsSavedAsVideoAndReadBack()
    {
        GameContextView view = TestGame.Start(GameSceneID.Party);
        // The party guide is marked finished, so the design step runs without it.
        view.Get<GameRecordStateModel>().SetGuideFinished("firstguide_map_party");
        PartyData party = PartyData.Instance;
        List<DesignDanceSkillItemView> cards = CreateDanceDesign(new[] { 3, 7, 11, 15 });
        // One frame, so the panel's components start.
        Engine.Step(0.05f);
        party.curDanceStep = DanceStep.DesignDance;
        view.Get<PartyStepControlSignal>().Dispatch(DanceStep.DesignDance);

        // Slots 4 to 7 stay locked without the DanceTime purchase.
        Assert.Equal(new[] { 0, 1, 2, 3 }, party.listAvailableDanceItem.OrderBy(i => i).ToArray());
        // two quick taps: the second move flies to the next slot, not to the one still awaited
        Press(cards[0]);
        // Pressed before the first move has landed.
        Press(cards[1]);
        TestGame.Run(0.5f);
        Tap(cards[2]);
        Assert.False(party.designDanceIsFull);
        Tap(cards[3]);
        // -1 marks an empty slot; the locked slots 4 to 7 stay empty.
        Assert.Equal(new[] { 3, 7, 11, 15, -1, -1, -1, -1 }, party.designDanceDataArray);
        Assert.True(party.designDanceIsFull);
        // The index points at the last filled slot.
        Assert.Equal(3, party.curDanceListIndex);

        // The performance records the moves and an effect, then the Finished step saves the video.
        PartySceneManager scene = CreatePartyScene(view);
        // A fresh record, so recording starts from nothing.
        party.curRecordVideoData = new RecordVideoData();
        Call(scene, "RecordCharacterAnims");
        party.curDanceStep = DanceStep.PlayDance;
        // The time index the effect below is recorded at.
        party.curTimeIndex = 37;
        Call(scene, "OnSelectEffect", PartyCategory.SceneLight, 2);
        party.recordVideoTempTexture = new Texture2D(8, 8);
        Call(scene, "SaveVideoData");

        VideoData reloaded = new VideoData();
        RecordVideoData video = reloaded.AllVideosData.myDanceVideoData.Single();
        Assert.Equal(new List<int> { 3, 7, 11, 15 }, video.animOrderIndex);
        // The effect entry starts with the time index 37 and ends with the chosen effect 2.
        Assert.Equal(new List<string> { "37,7,2" }, video.danceEffectData);
        // The first saved show gets index 1.
        Assert.Equal(1, video.showTimesIndex);
        Assert.True(video.isMy);
        // The preview path is relative to persistentDataPath; it is deleted so files do not pile
        // up between runs.
        string preview = Path.Combine(Application.persistentDataPath, video.preViewTexturePath);
        Assert.True(File.Exists(preview));
        File.Delete(preview);
        // The last-played video is saved as well as the list of own videos.
        Assert.Equal(video.animOrderIndex, reloaded.AllVideosData.lastDanceVideoData.animOrderIndex);
        // the saved copies do not follow later changes to the current record
        party.curRecordVideoData.animOrderIndex.Add(22);
        Assert.Equal(4, VideoData.Instance.AllVideosData.myDanceVideoData[0].animOrderIndex.Count);
    }

    // The final score adds the entrance vote (Like) to the scripted first show.
    [Fact]
    public void FinalScoreCombinesTheVoteWithTheFirstShowScores()
    {
        GameContextView view = TestGame.Start(GameSceneID.Party);
        PartySceneManager scene = CreatePartyScene(view);
        PartyData party = PartyData.Instance;
        // After one finished show, Like goes from 60 to 80 and the other three categories take the
        // scripted 80, 20 and 75.
        party.SetCategoryScore(PartyScoreCategory.Like, 60);
        party.AddFinishedCount();

        Call(scene, "CalcuateScore");

        Assert.Equal(80, party.GetCategoryScore(PartyScoreCategory.Like));
        Assert.Equal(80 + 80 + 20 + 75, party.CategoryTotalScore());
        Assert.Equal(2, party.TrophiesNum);
        Assert.Equal(337, party.CurShowAddFunsNum);
        Assert.Equal(337, GameData.Instance.CharacterFans);
        // the count is kept for the next session
        Assert.Equal(1, PlayerPrefs.GetInt("party_finished_count"));

        party.ClearCategoryScore();
        Assert.Equal(0, party.CategoryTotalScore());
    }

    static CCButton[] CreateJudge()
    {
        GameObject root = new GameObject("ShowRecordVideo");
        root.SetActive(false);
        ShowRecordVideoManager judge = root.AddComponent<ShowRecordVideoManager>();
        judge.showTargetParent = Child(root, "show");
        judge.transitionParent = Child(root, "transition");
        judge.topShieldBg = Child(root, "topShield");
        judge.votingTip = Child(root, "votingTip");
        judge.videoRenderTexture = new RenderTexture(64, 48, 24);
        judge.votingStars = new GameObject[3];
        CCButton[] buttons = new CCButton[3];
        for (int i = 0; i < 3; i++)
        {
            judge.votingStars[i] = Child(root, "star" + i);
            // Each star's lit part starts at scale zero.
            Child(judge.votingStars[i], "lit").transform.localScale = Vector3.zero;
            buttons[i] = Program.Add<CCButton>(root, "VotingStar" + i);
        }
        // StarButtons and VotePanel are not public, so they are set by reflection.
        Program.Set(judge, "StarButtons", buttons);
        Program.Set(judge, "VotePanel", Child(root, "vote"));
        judge.randomNameTxt = Program.Add<Text>(root, "name");
        judge.progressFillBar = Program.Add<Image>(root, "progress");
        judge.progressFillBarBg = Program.Add<Image>(root, "progressBg");
        judge.timeText = Program.Add<Text>(root, "time");
        judge.replayButton = Child(root, "replay");
        judge.startPlayButton = Child(root, "play");
        judge.grayBgImage = Child(root, "grayImage");
        judge.videoImage = Program.Add<RawImage>(root, "video");
        judge.storeUIParent = Child(root, "store");
        Child(judge.storeUIParent, "RightPoint");
        judge.bottomLeftAnchor = Child(root, "bottomLeft");
        judge.videoUIParent = Child(root, "videoUI");
        root.SetActive(true);
        return buttons;
    }

    // A recording without crew is judged with its couple on stage, dancing its first move.
    [Fact]
    public void RecordingWithoutCrewIsJudgedWithTheCoupleDancing()
    {
        TestGame.Start(GameSceneID.Party);
        PartyEntranceReplayTests.ShowCameraPrefabs();
        CreateJudge();
        Engine.Step(0.05f);
        RecordVideoData video = RecordVideoData.CreateRandomVideoData();
        video.crewCharacterData.Clear();
        PartyData.Instance.playRecordVideoByVideoDataSignal.Dispatch(video);
        // Half a second for the replay to set up the stage.
        TestGame.Run(0.5f);

        Transform couple = GameObject.Find("environmentParent_New").transform.Find("maincharacters");
        Animator girl = couple.GetComponentInChildren<CCCharacterControl>().Animation.animator;
        // The animator's Blend parameter holds the index of the move being danced.
        Assert.Equal(video.animOrderIndex[0], girl.GetFloat("Blend"));
    }

    // Another player's random video is judged with stars, then the sixth show is scored at
    // random and totalled.
    [Fact]
    public void RandomVideoJudgedWithStarsThenTheShowIsTotalled()
    {
        GameContextView view = TestGame.Start(GameSceneID.Party);
        PartyData party = PartyData.Instance;

        RecordVideoData video = RecordVideoData.CreateRandomVideoData();
        // A random video holds 3 to DanceListCount moves, each a valid move index.
        Assert.InRange(video.animOrderIndex.Count, 3, PartyData.DanceListCount);
        Assert.All(video.animOrderIndex, move => Assert.InRange(move, 0, PartyData.DanceMoveCount - 1));
        // Two crew entries for each crew position.
        Assert.Equal(2 * party.crewsPosData.Count, video.crewCharacterData.Count);
        Assert.Equal(GameCharacterID.Girl, new CCCharacterSaveData(JsonMapper.ToObject(video.girlCharacterData)).characterID);
        Assert.Equal(GameCharacterID.Boy, new CCCharacterSaveData(JsonMapper.ToObject(video.boyCharacterData)).characterID);
        Assert.Contains(video.sceneModels, model => model.Contains("dance_light"));

        List<DanceStep> steps = new List<DanceStep>();
        view.Get<PartyStepControlSignal>().AddListener(steps.Add);
        CCButton[] stars = CreateJudge();
        Engine.Step(0.05f);
        // onClick receives the button itself; this votes the middle star.
        stars[1].onClick(stars[1]);
        TestGame.Run(0.3f);
        // Voting leads straight to ShowFinalScore and to no other step.
        Assert.Equal(new[] { DanceStep.ShowFinalScore }, steps);
        Assert.False(party.isPlayingRecord);
        Assert.True(view.Get<GameRecordStateModel>().GetBool("GUIDE_KEY"));

        // Sixth show: style scores grow from the stored ones, the dance gets the purchase bonus.
        PartySceneManager scene = CreatePartyScene(view);
        // Stored count 5; AddFinishedCount makes this the sixth show.
        PlayerPrefs.SetInt("party_finished_count", 5);
        party.AddFinishedCount();
        party.SetCategoryScore(PartyScoreCategory.Like, 90);
        party.SetCategoryScore(PartyScoreCategory.GirlStyle, 70);
        party.UseIapInDance = true;
        Call(scene, "CalcuateScore");

        // Like grows from 90 and GirlStyle from 70; both stop at 100.
        Assert.Equal(100, party.GetCategoryScore(PartyScoreCategory.Like));
        Assert.Equal(100, party.GetCategoryScore(PartyScoreCategory.GirlStyle));
        Assert.InRange(party.GetCategoryScore(PartyScoreCategory.BoyStyle), 40, 70);
        Assert.InRange(party.GetCategoryScore(PartyScoreCategory.Dance), 75, 100);
        int total = party.CategoryTotalScore();
        Assert.Equal(100 + 100 + party.GetCategoryScore(PartyScoreCategory.BoyStyle) + party.GetCategoryScore(PartyScoreCategory.Dance), total);
        // For example, a total of 350 gives (int)(350 / 400 × 1000) = 875 fans, plus 6 × 50 = 300
        // for the sixth show: 1175.
        Assert.Equal((int)(total / 400f * 1000f) + 6 * 50, party.CurShowAddFunsNum);
        Assert.Equal(party.CurShowAddFunsNum, GameData.Instance.CharacterFans);
        Assert.Equal(3, party.TrophiesNum);
    }

    // Deleting a saved video from the map list removes it from the saved list.
    [Fact]
    public void SavedVideoDeletedFromTheList()
    {
        TestGame.Start(GameSceneID.Map);
        RecordVideoData first = new RecordVideoData { showTimesIndex = 1, isMy = true };
        RecordVideoData second = new RecordVideoData { showTimesIndex = 2, isMy = true, isNew = true };
        VideoData.Instance.AllVideosData.myDanceVideoData.Add(first);
        VideoData.Instance.AllVideosData.myDanceVideoData.Add(second);
        // Saved first, so the delete must write over a stored list.
        VideoData.Instance.SaveNewVideosData();

        GameObject itemGo = new GameObject("map_video_item");
        itemGo.SetActive(false);
        MapVideoItem item = itemGo.AddComponent<MapVideoItem>();
        Program.Set(item, "m_TextName", Program.Add<Text>(itemGo, "name"));
        Program.Set(item, "newTips", Child(itemGo, "new"));
        Program.Set(item, "funsNum", Program.Add<Text>(itemGo, "likes"));
        CCButton delete = Program.Add<CCButton>(itemGo, "delete");
        Program.Set(item, "deletedBtn", delete);
        Program.Set(item, "showRecordButton", Program.Add<CCButton>(itemGo, "play"));
        Program.Set(item, "recordVideoImage", Program.Add<RawImage>(itemGo, "preview"));
        // Fields are set while inactive, so the item wakes with them in place.
        itemGo.SetActive(true);
        bool listTold = false;
        item.OnDeletedItem = () => listTold = true;
        item.ItemRecordVideo = first;

        delete.onClick(delete);
        // Read back from storage: only the second video is left, and it is still new.
        RecordVideoData kept = new VideoData().AllVideosData.myDanceVideoData.Single();
        Assert.Equal(2, kept.showTimesIndex);
        Assert.True(kept.isNew);

        // The item is destroyed after its animation; Unity's == on a destroyed object gives true
        // for null.
        TestGame.Run(0.5f);
        Assert.True(item == null);
        Assert.True(listTold);
    }

    // Tapping back to the shown effect category while it slides out leaves it
    // shown, as its button is.
    [Fact]
    public void EffectCategoryTappedBackWhileSlidingOutStaysShown()
    {
        TestGame.Start(GameSceneID.Party).Get<GameRecordStateModel>().SetGuideFinished("firstguide_map_party");
        GameObject root = new GameObject("PartyEffect");
        root.SetActive(false);
        PartyEffectControl effects = root.AddComponent<PartyEffectControl>();
        GameObject categories = Child(root, "categories");
        Program.Set(effects, "m_CategoryRoot", categories);
        Program.Set(effects, "mainPanel", Child(root, "panel"));
        Program.Set(effects, "PauseButton", Child(root, "pause"));
        Dictionary<PartyCategory, PartyCategoryButton> buttons = new Dictionary<PartyCategory, PartyCategoryButton>();
        Dictionary<PartyCategory, GameObject> layers = new Dictionary<PartyCategory, GameObject>();
        foreach (PartyCategory category in new[] { PartyCategory.BodyEffect, PartyCategory.SceneLight })
        {
            layers[category] = Child(root, "layer" + category);
            // Layers start hidden; a category's tap shows its layer.
            layers[category].SetActive(false);
            Program.Set(effects, "m_" + category, layers[category]);
            buttons[category] = Program.Add<PartyCategoryButton>(categories, category.ToString());
            Program.Set(buttons[category], "m_Category", category);
            foreach (string image in new[] { "m_Icon", "m_IconSelected", "m_Bg" })
                Program.Set(buttons[category], image, Program.Add<Image>(buttons[category].gameObject, image));
        }
        root.SetActive(true);
        // One frame, so the effect control and its buttons start.
        Engine.Step(0.05f);

        PartyCategoryButton light = buttons[PartyCategory.SceneLight];
        light.onCategoryClick(light);
        TestGame.Run(0.5f);
        PartyCategoryButton body = buttons[PartyCategory.BodyEffect];
        body.onCategoryClick(body);
        // 0.1 s into the light layer's slide-out, its button is tapped again.
        TestGame.Run(0.1f);
        light.onCategoryClick(light);
        TestGame.Run(1f);
        Assert.True(light.transform.Find("m_IconSelected").gameObject.activeSelf);
        Assert.True(layers[PartyCategory.SceneLight].activeSelf);
        Assert.False(layers[PartyCategory.BodyEffect].activeSelf);
        // The light layer ends at rest, at x 0 to three decimal places.
        Assert.Equal(0f, layers[PartyCategory.SceneLight].transform.localPosition.x, 3);
    }

    // Drags a slot by 100 pixels and lets it go over the target slot.
    static void DragSlot(DesignDanceListItemView slot, Transform target)
    {
        PointerEventData drag = new PointerEventData(null);
        slot.OnBeginDrag(drag);
        // The slot is placed over the target, so the drop finds that slot.
        slot.transform.position = target.position;
        drag.position = new Vector2(0f, 100f);
        slot.OnEndDrag(drag);
    }

    // A move dropped on a slot fills it; a filled slot dragged onto another open slot trades
    // places with it, and nothing lands on a locked slot or outside the list.
    [Fact]
    public void DroppedMoveFillsItsSlotAndSlotsTradePlaces()
    {
        GameContextView view = TestGame.Start(GameSceneID.Party);
        view.Get<GameRecordStateModel>().SetGuideFinished("firstguide_map_party");
        PartyData party = PartyData.Instance;
        List<DesignDanceSkillItemView> cards = CreateDanceDesign(new[] { 5, 9 });
        Engine.Step(0.05f);
        party.curDanceStep = DanceStep.DesignDance;
        Texture2D texture = cards[1].GetComponent<Image>().sprite.texture;
        Transform icon = cards[1].targetMoveObj.transform;

        // 30 right and 20 down of slot 2 is still close enough to land there; 300 right of slot 7
        // is outside the list, so that drop lands nowhere.
        icon.position = party.danceListItemPosArray[2].position + new Vector3(30f, -20f, 0f);
        party.CheckDanceListItemInitDis(null, icon, texture, 9, true);
        icon.position = party.danceListItemPosArray[7].position + new Vector3(300f, 0f, 0f);
        party.CheckDanceListItemInitDis(null, icon, texture, 9, true);
        TestGame.Run(0.5f);
        Assert.Equal(new[] { -1, -1, 9, -1, -1, -1, -1, -1 }, party.designDanceDataArray);
        // The last argument true marks the move advanced, and its flag belongs to slot 2.
        Assert.True(party.designDanceAdvancedArray[2]);

        // A tap fills the first empty open slot, 0.
        Tap(cards[0]);
        Assert.Equal(5, party.designDanceDataArray[0]);

        // slot 2 dragged onto slot 0: they swap
        DragSlot(party.danceListItemPosArray[2].GetComponent<DesignDanceListItemView>(), party.danceListItemPosArray[0]);
        Assert.Equal(new[] { 9, -1, 5, -1, -1, -1, -1, -1 }, party.designDanceDataArray);
        // The advanced flag moves along with its move.
        Assert.Equal(new[] { true, false, false }, party.designDanceAdvancedArray.Take(3).ToArray());
        // The slot's image takes the moved card's texture.
        Assert.Same(texture, party.danceListItemPosArray[0].GetComponent<Image>().sprite.texture);

        // onto locked slot 5: nothing moves; onto empty slot 3: the move goes, slot 0 empties
        Transform slot0 = party.danceListItemPosArray[0];
        DesignDanceListItemView view0 = slot0.GetComponent<DesignDanceListItemView>();
        DragSlot(view0, party.danceListItemPosArray[5]);
        Assert.Equal(9, party.designDanceDataArray[0]);
        DragSlot(view0, party.danceListItemPosArray[3]);
        Assert.Equal(new[] { -1, -1, 5, 9, -1, -1, -1, -1 }, party.designDanceDataArray);
        // The emptied slot loses its sprite.
        Assert.Null(slot0.GetComponent<Image>().sprite);

        // a store price refresh keeps the advanced move's flag
        view.Get<StoreUpdatePriceSignal>().Dispatch();
        Assert.True(party.designDanceAdvancedArray[3]);
        // slot 3's remove button empties it; a later selection shows no effect on the empty slot
        DesignDanceListItemView view3 = party.danceListItemPosArray[3].GetComponent<DesignDanceListItemView>();
        DesignDanceListItemRemoveView remove = view3.deleteButton.AddComponent<DesignDanceListItemRemoveView>();
        remove.targetIndex = 3;
        remove.OnPointerClick(new PointerEventData(null));
        // Selecting the emptied slot must show no select effect on it.
        party.curDanceListSelectSignal.Dispatch(3);
        Assert.Equal(-1, party.designDanceDataArray[3]);
        Assert.False(view3.deleteButton.activeSelf);
        Assert.False(view3.selectEffectObj.activeSelf);
    }

    // The rate-us popup as its prefab holds it: the ask page, the rate page, its three buttons.
    internal static void RateUsPrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("RateUsPopup");
        // The view is added to the loaded prefab, so every copy made from it carries the view.
        RateUsPopupView popup = prefab.AddComponent<RateUsPopupView>();
        Program.Set(popup, "m_AskFalse", TestGame.Part(prefab, "ask"));
        Program.Set(popup, "m_AskTrue", TestGame.Part(prefab, "rate"));
        foreach (GameButtonID id in new[] { GameButtonID.Popup_Sure, GameButtonID.Popup_False, GameButtonID.Popup_Close })
            TestGame.Part<CCButton>(prefab, id.ToString()).ButtonID = id;
    }

    // Scenes that count toward rate-us, each played as its scene manager starts it.
    internal static void PlayScenes(params GameSceneID[] scenes)
    {
        // The current scene ID is put back after the loop, so the test's scene is unchanged.
        GameSceneID current = GameData.Instance.CurSceneID;
        foreach (GameSceneID id in scenes)
        {
            GameData.Instance.CurSceneID = id;
            GameObject scene = new GameObject(id.ToString());
            // The scene base counts the scene as it starts; destroyed after one frame.
            scene.AddComponent<CCSceneBase>();
            Engine.Step(0.05f);
            Object.Destroy(scene);
        }
        GameData.Instance.CurSceneID = current;
    }

    internal static void Click(Component popup, GameButtonID button)
    {
        popup.transform.Find(button.ToString()).GetComponent<CCButton>().OnPointerClick(new PointerEventData(null));
    }

    // At the party's end, short of three counted scenes the party is sent on at once; after
    // three the rate-us popup opens, Sure turns to the rate page, Sure there asks the rate-us
    // service, and the popup's close takes the party to the map.
    [Fact]
    public void RateUsOpensAfterThreeScenesAndItsCloseLeadsToTheMap()
    {
        GameContextView view = TestGame.Start(GameSceneID.Party);
        RateUsPrefab();
        TestGame.TransitionPrefab();
        int sentOn = 0;
        view.Get<GameCloseRateUsSignal>().AddListener(() => sentOn++);
        // Only two counted scenes, short of three: the popup must not open and the party is sent
        // on at once.
        PlayScenes(GameSceneID.MakeUp, GameSceneID.Dress_Girl);
        view.Get<GameShowRateUsSignal>().Dispatch();
        Assert.Equal(1, sentOn);
        TestGame.Run(1f);
        Assert.Null(Object.FindObjectOfType<RateUsPopupView>());

        // The third counted scene.
        PlayScenes(GameSceneID.FaceMorph);
        // The party scene, built inactive with its judge, stage and a hidden layout, its fields
        // set by reflection.
        GameObject root = new GameObject("Party");
        root.SetActive(false);
        PartySceneManager scene = root.AddComponent<PartySceneManager>();
        GameObject judge = Child(root, "judge");
        Child(judge, "video");
        Child(judge, "score");
        Program.Set(scene, "JudjeParent", judge);
        Program.Set(scene, "environmentParent", Child(root, "stage"));
        PartyLyoutControl layout = Program.Add<PartyLyoutControl>(root, "layout");
        layout.gameObject.SetActive(false);
        Program.Set(scene, "layoutControl", layout);
        root.SetActive(true);
        TestGame.Run(0.5f);

        view.Get<GameShowRateUsSignal>().Dispatch();
        TestGame.Run(1f);
        RateUsPopupView popup = Object.FindObjectOfType<RateUsPopupView>();
        Assert.True(popup.transform.Find("ask").gameObject.activeSelf);
        Click(popup, GameButtonID.Popup_Sure);
        Assert.True(popup.transform.Find("rate").gameObject.activeSelf);
        Assert.False(popup.transform.Find("ask").gameObject.activeSelf);
        // The second Sure, on the rate page, must produce output that names RateUsService.
        Assert.Contains("RateUsService", CoverAgeGateTests.Logged(() => Click(popup, GameButtonID.Popup_Sure)));
        // Four seconds for the popup to close and the map to load.
        TestGame.Run(4f);
        Assert.Null(Object.FindObjectOfType<RateUsPopupView>());
        Assert.Equal("Map", Application.loadedLevelName);
        // The map is reached without a second GameCloseRateUsSignal.
        Assert.Equal(1, sentOn);
    }
}
