using System.IO;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The party entrance (limit popup, vehicle picker, arrival and vote, photo) and the
// replay of an own video on the map.
public class PartyEntranceReplayTests
{
    GameContextView m_View;

    void StartGame(GameSceneID scene)
    {
        m_View = TestGame.Start(scene);
        typeof(PartyEntranceData).GetField("_this", TestGame.Any).SetValue(null, null);
        // The transition stays an inactive prefab: the scene it is asked for can be read off it.
        Resources.Load<SceneSwitchControl>("UI Scene Transition").gameObject.SetActive(false);
        GameMainController.sceneSwitchControl = null;
        // Come from the map: the scene waits for the transition's "loaded" signal.
        GameData.Instance.lastSceneId = GameSceneID.Map;
    }

    static GameSceneID Asked()
    {
        SceneSwitchControl asked = GameMainController.sceneSwitchControl;
        Assert.NotNull(asked);
        return (GameSceneID)typeof(SceneSwitchControl).GetField("m_EnterSceneID", TestGame.Any).GetValue(asked);
    }

    static void Click(Component button)
    {
        button.GetComponent<CCButton>().OnPointerClick(new PointerEventData(null));
    }

    static T Popup<T>(string name) where T : CCPopupView
    {
        // CCPopupView brings its AppModalView along.
        return Resources.Load<GameObject>(name).AddComponent<T>();
    }

    internal static void TalkPrefabs()
    {
        TalkGuideControl talk = Resources.Load<TalkGuideControl>("talk_guide");
        Program.Set(talk, "m_NextButton", Part(talk, "next"));
        Part(talk, "next").AddComponent<CCButton>();
        Program.Set(talk, "m_LeftRoot", Part(talk, "left").AddComponent<RectTransform>());
        Program.Set(talk, "m_rightRoot", Part(talk, "right").AddComponent<RectTransform>());
        TalkGuideItem item = Resources.Load<TalkGuideItem>("talk_right_003");
        Program.Set(item, "m_Talk", Part(item, "box"));
        Program.Set(item, "m_TextMsg", Part(item, "text").AddComponent<Text>());
        Program.Set(item, "m_GuideRoot", Part(item, "hand"));
        Program.Set(item, "m_Direction", TalkDirection.Right);
    }

    static void TapTalk()
    {
        Click(Object.FindObjectOfType<TalkGuideControl>().transform.Find("next"));
        TestGame.Run(1f);
    }

    static void VoteItemPrefab(string name, bool add, bool guide)
    {
        PartyVoteItem item = Resources.Load<PartyVoteItem>("vote/" + name);
        item.gameObject.AddComponent<Rigidbody>();
        item.gameObject.AddComponent<Image>();
        Program.Set(item, "m_IsAdd", add);
        Program.Set(item, "m_IsGuide", guide);
    }

    // The entrance scene as its scene file holds it: blur, photo button, white flash, vote panel,
    // Next, and the arrival with its six camera shots.
    PartyEntranceSceneManager EntranceScene(out PartyVoteControl vote)
    {
        GameObject root = new GameObject("SceneManager");
        root.SetActive(false);
        PartyEntranceSceneManager scene = root.AddComponent<PartyEntranceSceneManager>();
        PartyEntranceTransportControl arrival = root.AddComponent<PartyEntranceTransportControl>();
        Program.Set(scene, "m_CameraEaffect", Program.Add<RapidBlurEffect>(root, "blur"));
        CCButton shoot = Program.Add<CCButton>(root, "shoot");
        shoot.ButtonID = GameButtonID.Photo_Photoshot;
        Program.Set(scene, "m_ShootButton", shoot.gameObject);
        Program.Set(scene, "m_Camera_White", Program.Add<Image>(root, "white").rectTransform);
        SceneNextButton next = Program.Add<SceneNextButton>(root, "next");
        next.ButtonID = GameButtonID.Scene_Next;
        Program.Set(scene, "m_NextButton", next);

        vote = Program.Add<PartyVoteControl>(root, "vote");
        GameObject voteGo = vote.gameObject;
        Program.Set(vote, "m_ProgressArray", Enumerable.Range(0, 10).Select(i => Program.Add<Image>(voteGo, "bar" + i)).ToArray());
        Program.Set(vote, "m_ItemRoot", Program.Add<Transform>(vote.gameObject, "items"));
        Program.Set(vote, "m_ShowRoot", Program.Add<Transform>(vote.gameObject, "show").gameObject);
        Program.Set(vote, "m_ParticleEnd", Program.Add<Transform>(vote.gameObject, "end"));
        Program.Set(vote, "m_FireAudio", Program.Add<AudioSource>(vote.gameObject, "fire"));
        Program.Set(vote, "m_CameraShotAudio", Program.Add<AudioSource>(vote.gameObject, "shot"));
        Program.Set(scene, "m_VoteControl", vote);

        CameraFlowerControl[] shots = new CameraFlowerControl[6];
        for (int i = 0; i < 6; i++)
        {
            shots[i] = Program.Add<CameraFlowerControl>(root, "camera" + i);
            shots[i].gameObject.AddComponent<Animation>().clip = Resources.Load<AnimationClip>("entrance_camera" + i);
            Program.Set(shots[i], "m_MoveTrans", Program.Add<Transform>(shots[i].gameObject, "move"));
            Program.Set(shots[i], "m_LookTrans", Program.Add<Transform>(shots[i].gameObject, "look"));
        }
        Program.Set(arrival, "m_CameraAnimaitons", shots);
        Program.Set(arrival, "m_VoteControl", vote);
        Program.Set(arrival, "m_HomeButton", Program.Add<Transform>(root, "home").gameObject);
        Program.Set(arrival, "m_NextButton", next);
        Program.Set(arrival, "m_Particle", Program.Add<ParticleSystem>(root, "particle"));
        Program.Set(arrival, "m_ShotParticle", Program.Add<ParticleSystem>(root, "shotParticle"));
        Program.Set(arrival, "m_FireSound", Program.Add<AudioSource>(root, "fireSound"));
        root.SetActive(true);
        Engine.Step(0.05f);
        return scene;
    }

    // With the star earned, the picker opens; the horse is taken, the blur goes and the
    // photo button shows; the photo pauses the game and is saved to the gallery; the arrival starts
    // the vote, whose likes light the bar, and Next carries the share (0..80) to the party as Like.
    // The last camera shot ends in one closing talk.
    [Fact]
    public void VehicleArrivalVoteAndPhotoLeadToTheParty()
    {
        StartGame(GameSceneID.PartyEntrance);
        m_View.Get<GameRecordStateModel>().SetGuideFinished("firstguide_map_party");
        StarData.Instance.CurStar = 1;
        TransportSelectControl picker = Popup<TransportSelectControl>("Transport_Select");
        TransportItemButton horseButton = Part(picker, "Horse").AddComponent<TransportItemButton>();
        Program.Set(horseButton, "m_Transport", TransportType.Horse);
        Program.Set(horseButton, "m_Selected", Part(horseButton, "selected"));
        PartyEntranceShoot photo = Popup<PartyEntranceShoot>("entrance_shoot");
        Program.Set(photo, "m_Picture", Part(photo, "picture").AddComponent<Image>());
        Part(photo, "close").AddComponent<CCButton>().ButtonID = GameButtonID.Popup_Close;
        TalkPrefabs();
        VoteItemPrefab("PartyVoteItem_Guide", true, true);
        VoteItemPrefab("PartyVoteItem_Add", true, false);
        VoteItemPrefab("PartyVoteItem_Reduce", false, false);

        PartyVoteControl vote;
        PartyEntranceSceneManager scene = EntranceScene(out vote);
        string closed = null;
        m_View.Get<OnPopupClosedSingnal>().AddListener(key => closed = key);
        m_View.Get<GameLoadLevelFinishedSignal>().Dispatch();
        TestGame.Run(1f);
        Transform horse = Object.FindObjectOfType<TransportSelectControl>().transform.Find("Horse");
        Click(horse);
        TestGame.Run(1f);
        Assert.Equal(TransportType.Horse, PartyEntranceData.Instance.transport);
        Assert.Equal("Transport_Select", closed);
        Assert.Equal(0, Open("Transport_Select"));
        Assert.False(scene.transform.Find("blur").GetComponent<RapidBlurEffect>().enabled);
        Transform shoot = scene.transform.Find("shoot");
        Assert.True(shoot.gameObject.activeSelf);

        // The photo: a flash, then the popup with the shot, saved to the gallery; time stands still.
        Click(shoot);
        TestGame.Run(0.5f);
        PartyEntranceShoot shown = Object.FindObjectOfType<PartyEntranceShoot>();
        Assert.NotNull(shown.transform.Find("picture").GetComponent<Image>().sprite);
        Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Gallery"), "PartyEntrance_Photo*"));
        Assert.Equal(0f, Time.timeScale);
        Click(shown.transform.Find("close"));
        Assert.Equal(1f, Time.timeScale);

        // Two camera shots with the couple arriving, then the vote: its opening talk holds the game.
        TestGame.Run(2.5f);
        Assert.True(m_View.Get<CCCharacterManager>().MainCharacter.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        TapTalk();
        Assert.Equal(1f, Time.timeScale);
        TestGame.Run(1f);
        Transform items = vote.transform.Find("items");
        PartyVoteItem guide = items.GetComponentInChildren<PartyVoteItem>();
        Assert.Equal(0f, Time.timeScale);
        guide.OnPointerDown(new PointerEventData(null));
        Assert.Equal(1f, Time.timeScale);
        // Likes and dislikes come at random: tap the likes as they come until one has lit the bar.
        int lit = 0;
        for (int tries = 0; tries < 20 && lit == 0; tries++)
        {
            TestGame.Run(0.5f);
            foreach (PartyVoteItem item in items.GetComponentsInChildren<PartyVoteItem>().Where(i => i.name.Contains("Add")))
                item.OnPointerDown(new PointerEventData(null));
            TestGame.Run(0.5f);
            lit = Enumerable.Range(0, 10).Count(i => vote.transform.Find("bar" + i).gameObject.activeSelf);
        }
        Assert.InRange(lit, 1, 10);

        Click(scene.transform.Find("next"));
        Assert.Equal(lit * 8, PartyData.Instance.GetCategoryScore(PartyScoreCategory.Like));
        Assert.Equal(GameSceneID.Party, Asked());
        TestGame.Run(5f);
        object closing = StoryData.Instance.GetStory("guide_party_entrance_03");
        Assert.Single(Object.FindObjectsOfType<TalkGuideControl>(), t => typeof(TalkGuideControl).GetField("m_Datas", Any).GetValue(t) == closing);
    }

    // A camera shot asked for by its clip's name follows that clip to its end, not the
    // default clip's.
    [Fact]
    public void CameraShotByNameFollowsItsOwnClip()
    {
        StartGame(GameSceneID.PartyEntrance);
        CameraFlowerControl shot = new GameObject("camera").AddComponent<CameraFlowerControl>();
        Animation animation = shot.gameObject.AddComponent<Animation>();
        animation.clip = Resources.Load<AnimationClip>("entrance_camera0");
        AnimationClip close = Resources.Load<AnimationClip>("entrance_camera_close");
        close.SetCurve("", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0f, 0f, 3f, 1f));
        animation.AddClip(close, "close");
        Transform move = Program.Add<Transform>(shot.gameObject, "move");
        Program.Set(shot, "m_MoveTrans", move);
        Program.Set(shot, "m_LookTrans", Program.Add<Transform>(shot.gameObject, "look"));
        Engine.Step(0.05f);

        shot.StartCoroutine(shot.Play("close"));
        TestGame.Run(2f);
        move.localPosition = new Vector3(1f, 2f, 3f);
        TestGame.Run(0.2f);
        Assert.Equal(move.localPosition, Camera.main.transform.localPosition);
        TestGame.Run(1f);
        move.localPosition = Vector3.zero;
        TestGame.Run(0.2f);
        Assert.Equal(new Vector3(1f, 2f, 3f), Camera.main.transform.localPosition);
    }

    static int Open(string popup)
    {
        return Object.FindObjectsOfType<AppModalView>().Count(view => view.name == popup + "(Clone)");
    }

    // Without the star the limit popup shows the stars against the need; buying the dance
    // pack closes it and the picker opens; its close button leads back to the map.
    [Fact]
    public void LimitPopupGivesWayToThePickerAfterTheDancePackIsBought()
    {
        StartGame(GameSceneID.PartyEntrance);
        PartyLimitPopupControl limit = Popup<PartyLimitPopupControl>("PartyEnterLimitPopup");
        // PartyLimitPopupControl never sets its key; the prefab must (without it the picker never
        // reopens after the purchase).
        limit.popupkey = "PartyEnterLimitPopup";
        Program.Set(limit, "m_StarText", Part(limit, "stars").AddComponent<Text>());
        Program.Set(limit, "m_Starbar", Part(limit, "bar").AddComponent<Image>());
        Part(limit, "close").AddComponent<CCButton>().ButtonID = GameButtonID.Popup_Close;
        Popup<TransportSelectControl>("Transport_Select");
        PartyVoteControl vote;
        EntranceScene(out vote);
        m_View.Get<GameLoadLevelFinishedSignal>().Dispatch();
        TestGame.Run(1f);

        Assert.Equal(0, Open("Transport_Select"));
        PartyLimitPopupControl shown = Object.FindObjectOfType<PartyLimitPopupControl>();
        Assert.Equal("0 / 1", shown.transform.Find("stars").GetComponent<Text>().text);
        Assert.Equal(0f, shown.transform.Find("bar").GetComponent<Image>().fillAmount);

        const string pack = "com.zenmenia.promqueen.dancepack";
        m_View.Get<StoreManager>().BuyItem(pack, CurrencyType.AutoDetect);
        ((BillingService)m_View.Get<IBillingService>()).SimulatePurchase(pack);
        TestGame.Run(1f);
        Assert.Equal(0, Open("PartyEnterLimitPopup"));
        Assert.Equal(1, Open("Transport_Select"));

        m_View.m_MainController.ShowPopup("PartyEnterLimitPopup");
        TestGame.Run(1f);
        Click(Object.FindObjectOfType<PartyLimitPopupControl>().transform.Find("close"));
        Assert.Equal(GameSceneID.Map, Asked());
    }

    // The animator controller asset's part: the move's state starts, plays and ends.
    static void PlayMove(Animator girl)
    {
        girl.Play("Blend Tree", 0, 0f);
        TestGame.Run(0.5f);
        girl.Play("Idle", 0, 0f);
        TestGame.Run(0.2f);
    }

    // The replay stage's camera rig and camera path, as the judge and the map's replay load them.
    internal static void ShowCameraPrefabs()
    {
        GameObject rig = Resources.Load<GameObject>("Show/ShowRecordCamera");
        Part(rig.transform, "camera").AddComponent<Camera>();
        GameObject cameraAnim = Resources.Load<GameObject>("Show/cameraAnim");
        GameObject path = Part(cameraAnim.transform, "path");
        path.AddComponent<Animator>();
        Part(path.transform, "Camera001");
        Part(path.transform, "Camera001.Target");
    }

    // The map's replay view as its prefab holds it: transition, video panel with back and pause.
    static ShowMyRecordVideoManager ReplayView()
    {
        ShowCameraPrefabs();
        GameObject root = new GameObject("ShowMyRecordVideo");
        root.SetActive(false);
        ShowMyRecordVideoManager replay = root.AddComponent<ShowMyRecordVideoManager>();
        replay.hideTargetParent = new GameObject("MapUI");
        replay.transitionParent = Program.Add<Transform>(root, "transition").gameObject;
        replay.videoUIPanel = Program.Add<Transform>(root, "videoUI").gameObject;
        replay.grayBg = Program.Add<Transform>(root, "gray").gameObject;
        Program.Set(replay, "backButton", Program.Add<CCButton>(replay.videoUIPanel, "back"));
        CCButton pause = Program.Add<CCButton>(replay.videoUIPanel, "pause");
        pause.gameObject.AddComponent<Image>();
        Program.Set(replay, "pauseButton", pause);
        Program.Set(replay, "pauseButtonSprite", new[] { Resources.Load<Sprite>("btn_pause"), Resources.Load<Sprite>("btn_play") });
        root.SetActive(true);
        Engine.Step(0.05f);
        return replay;
    }

    // An own video asked for from the map list is rebuilt on a stage 1000 to the right:
    // after the 2 s transition its moves (empty slots left out) play on every dancer, its effect
    // fires at its tick, pause and the hardware back button hold time, and at the end all is torn
    // down and the map comes back.
    [Fact]
    public void OwnVideoReplaysItsMovesAndEffectsThenTheMapReturns()
    {
        StartGame(GameSceneID.Map);
        ShowMyRecordVideoManager replay = ReplayView();
        CCButton pause = replay.videoUIPanel.transform.Find("pause").GetComponent<CCButton>();
        Sprite[] sprites = { Resources.Load<Sprite>("btn_pause"), Resources.Load<Sprite>("btn_play") };

        RecordVideoData video = RecordVideoData.CreateRandomVideoData();
        video.animOrderIndex = new System.Collections.Generic.List<int> { 4, -1, 9 };
        video.danceEffectData = new System.Collections.Generic.List<string> { "3,7,2", "bad,7,1" };
        video.isMy = true;
        PartyData party = PartyData.Instance;
        System.Collections.Generic.List<bool> processing = new System.Collections.Generic.List<bool>();
        party.processRecordVideoSignal.AddListener(processing.Add);
        party.playFullVideoDataSgnal.Dispatch(video);

        Assert.True(party.isPlayingRecord);
        Assert.False(replay.hideTargetParent.activeSelf);
        GameObject stage = GameObject.Find("environmentParent_New");
        Assert.Equal(1000f, stage.transform.position.x);
        Assert.Equal(Vector3.one, replay.transitionParent.transform.localScale);
        // a second request while one plays is ignored
        party.playFullVideoDataSgnal.Dispatch(RecordVideoData.CreateRandomVideoData());
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "environmentParent_New");

        TestGame.Run(2.1f);
        Assert.Equal(Vector3.zero, replay.transitionParent.transform.localScale);
        Assert.Equal(Vector3.one, replay.videoUIPanel.transform.localScale);
        TestGame.Run(0.6f);
        string light = PartyCategory.SceneLight.GetItemScenePrefabsName(2);
        light = light.Substring(light.LastIndexOf('/') + 1);
        Assert.Contains(stage.GetComponentsInChildren<Transform>(), t => t.name.StartsWith(light));

        CCCharacterControl[] dancers = stage.GetComponentsInChildren<CCCharacterControl>();
        Assert.Equal(2 * party.crewsPosData.Count() + 2, dancers.Length);
        Animator girl = stage.transform.Find("maincharacters").GetComponentInChildren<CCCharacterControl>().Animation.animator;
        Assert.Equal(4f, girl.GetFloat("Blend"));
        Click(pause);
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(sprites[1], pause.GetComponent<Image>().sprite);
        ((BackButtonService)m_View.Get<IBackButtonService>()).BackButtonPressed();
        Assert.Equal(1f, Time.timeScale);
        PlayMove(girl);
        Assert.All(dancers, d => Assert.Equal(9f, d.Animation.animator.GetFloat("Blend")));
        PlayMove(girl);

        TestGame.Run(4.5f);
        Assert.False(party.isPlayingRecord);
        Assert.True(stage == null);
        Assert.True(replay.hideTargetParent.activeSelf);
        Assert.Equal(Vector3.zero, replay.videoUIPanel.transform.localScale);
        Assert.Equal(new[] { true, false }, processing);
    }

    // An own video recorded without crew still brings the couple on stage, and it dances.
    [Fact]
    public void OwnVideoWithoutCrewStillShowsTheCoupleDancing()
    {
        StartGame(GameSceneID.Map);
        ReplayView();
        RecordVideoData video = RecordVideoData.CreateRandomVideoData();
        video.crewCharacterData.Clear();
        PartyData.Instance.playFullVideoDataSgnal.Dispatch(video);
        TestGame.Run(3f);

        Transform couple = GameObject.Find("environmentParent_New").transform.Find("maincharacters");
        Animator girl = couple.GetComponentInChildren<CCCharacterControl>().Animation.animator;
        Assert.Equal(video.animOrderIndex[0], girl.GetFloat("Blend"));
    }

    // Replaying an own video while it plays restarts its effect clock at the usual pace.
    [Fact]
    public void OwnVideoReplayedKeepsItsEffectsOnTime()
    {
        StartGame(GameSceneID.Map);
        ShowMyRecordVideoManager replay = ReplayView();
        RecordVideoData video = RecordVideoData.CreateRandomVideoData();
        video.danceEffectData = new System.Collections.Generic.List<string> { "20,7,2" };
        PartyData.Instance.playFullVideoDataSgnal.Dispatch(video);
        TestGame.Run(2.5f);
        replay.ReplayVideo();

        string light = PartyCategory.SceneLight.GetItemScenePrefabsName(2);
        light = light.Substring(light.LastIndexOf('/') + 1);
        Transform stage = GameObject.Find("environmentParent_New").transform;
        TestGame.Run(1.6f);
        Assert.DoesNotContain(stage.GetComponentsInChildren<Transform>(), t => t.name.StartsWith(light));
        TestGame.Run(2.4f);
        Assert.Contains(stage.GetComponentsInChildren<Transform>(), t => t.name.StartsWith(light));
    }
}
