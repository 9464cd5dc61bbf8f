/*
 * Replays a recorded party dance in a scene built at runtime, with its own camera rig, props,
 * effects and dancers, in place of hideTargetParent. A RecordVideoData arriving on
 * playFullVideoDataSgnal drives InitVideoData, which builds everything under one environmentParent
 * and then runs ShowVideoPopupCoro, a 2-second transition before StartPlayDance. StartPlayDance
 * steps every dancer through the recorded moves while StartPlayDanceEffect fires timed effects and
 * StartPlayCameraAnim makes mainCamera follow an animated rig; the shared animIsPlaying and
 * isCameraAnimPlaying flags tell those loops when to stop. The back button, the pause button and
 * the end of the dance all lead to CloseVideoPopup, whose StopVideoAndBack tears the scene down
 * and restores the hidden UI.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Listens for the hardware back button so that a press during a replay pauses it instead of
/// leaving; see HandleBackButtonPress.
/// </summary>
public class ShowMyRecordVideoManager : TabTale.GameView, TabTale.IBackButtonListener
{
    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    [Inject]
    public TabTale.IBackButtonService backButtonService { get; set; }

    /// <summary>
    /// Deactivated for the whole replay and reactivated in StopVideoAndBack; the next three are
    /// hidden and shown by scale instead, zero for hidden and one for shown.
    /// </summary>
    public GameObject hideTargetParent;
    public GameObject transitionParent;
    public GameObject videoUIPanel;
    public GameObject grayBg;

    [SerializeField]
    CCButton backButton;

    [SerializeField]
    CCButton pauseButton;
    /// <summary>
    /// Index 0 is shown while playing and index 1 while paused, chosen in the isPause setter, so at
    /// least two sprites are needed.
    /// </summary>
    [SerializeField]
    Sprite[] pauseButtonSprite;

    [Inject]
    public TabTale.Zenmenia.GameData mGameData { get; set; }

    bool paused;
    bool closeVideo;
    bool haveVote;
    float voteFinishedTime;

    int voteStars;

    /// <summary>
    /// Every access goes to PartyData.Instance; the signals, crew positions and playback flags used
    /// here all live there.
    /// </summary>
    public PartyData gameData
    {
        get { return PartyData.Instance; }
    }

    #region Init
    /// <summary>
    /// Setting isPause also sets the pause sprite, so pauseButton and pauseButtonSprite must
    /// already be assigned. showEffectDic is created here, before any replay can reach
    /// StartPlayDanceEffect.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();
        gameData.playFullVideoDataSgnal.AddListener(InitVideoData);
        // subscribe to hard back button
        SubscribeToBackButtonEvent();
        if (transitionParent != null)
        {
            transitionParent.transform.localScale = Vector3.zero;
        }
        if (videoUIPanel != null)
        {
            videoUIPanel.transform.localScale = Vector3.zero;
        }
        isPause = false;
        backButton.onClick = OnBackButtonClick;
        pauseButton.onClick = OnPauseButtonClick;
        showEffectDic = new Dictionary<string, GameObject>();
    }

    /// <summary>
    /// Undoes OnRegister's subscriptions so a later playFullVideoDataSgnal no longer reaches this
    /// view, then unloads unused assets and forces a collection.
    /// </summary>
    protected override void OnUnRegister()
    {
        hideTargetParent = null;
        transitionParent = null;
        grayBg = null;

        showEffectDic.Clear();

        UnSubscribeFromBackButtonEvent();
        gameData.playFullVideoDataSgnal.RemoveListener(InitVideoData);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        base.OnUnRegister();
    }
    /// <summary>
    /// Root of every object the replay creates; InitVideoData builds it and StopVideoAndBack
    /// destroys it with all its children.
    /// </summary>
    private GameObject environmentParent;

    /// <summary>
    /// Both closeVideo and the coroutine handle guard the call, so the end of the dance, the back
    /// button and repeated presses start StopVideoAndBack at most once until it resets them.
    /// </summary>
    public void CloseVideoPopup()
    {
        if (closeVideo == false)
        {
            closeVideo = true;
            if (closeVideoCoroutine == null)
                closeVideoCoroutine = StartCoroutine(StopVideoAndBack());
        }
    }

    private bool initVideoData = false;
    private RecordVideoData recordVideoData;

    /// <summary>
    /// Ignored while isPlayingRecord is set, so a second signal during a replay is dropped. The
    /// Init calls run in order: InitSceneModels sets curSceneLight before SetColorGray in
    /// InitCharacterData needs it, and characters come last so only the scene and the crews get the
    /// gray tint.
    /// </summary>
    void InitVideoData(RecordVideoData data)
    {
        if (gameData.isPlayingRecord)
        {
            return;
        }
        isPause = false;
        gameData.processRecordVideoSignal.Dispatch(true);
        gameData.isPlayingRecord = true;
        soundManager.PauseSoundLayer(SoundLayer.Music);
        recordVideoData = data;
        if (hideTargetParent != null)
        {
            hideTargetParent.SetActive(false);
        }
        if (grayBg != null)
        {
            grayBg.transform.localScale = Vector3.zero;
        }
        // Built at the origin so every piece is placed at its plain world offset; the whole tree
        // is moved afterwards.
        environmentParent = new GameObject("environmentParent_New");

        //环境数据初始化
        environmentParent.transform.position = Vector3.zero;
        environmentParent.transform.rotation = Quaternion.identity;
        environmentParent.transform.localScale = Vector3.one;
        InitCameraData();
        InitSceneModels();
        InitAnimData();
        InitDanceEffectData();
        InitCharacterData();

        // Moving the root last keeps every child's offset, so a crew placed at (2, 0, 3) ends at
        // (1002, 0, 3).
        environmentParent.transform.position = Vector3.right * 1000;
        haveVote = false;
        StartCoroutine(ShowVideoPopupCoro());
    }
    /// <summary>
    /// Enabled and disabled in ShowVideoPopupCoro; StartPlayCameraAnim moves it every frame.
    /// </summary>
    private Camera mainCamera;
    private GameObject cameraAnimParent;
    /// <summary>
    /// The camera rig is placed relative to environmentParent; the cameraAnim prefab supplies the
    /// animated Camera001 and Camera001.Target transforms that StartPlayCameraAnim follows.
    /// </summary>
    void InitCameraData()
    {
        GameObject prefab = Resources.Load("Show/ShowRecordCamera", typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            return;
        }
        GameObject clone = GameObject.Instantiate(prefab);
        mainCamera = clone.GetComponentInChildren<Camera>();
        clone.transform.SetParent(environmentParent.transform);
        mainCamera.transform.parent.localPosition = new Vector3(-0.0033f, 1.296504f, 5.730361f);
        mainCamera.transform.parent.localEulerAngles = new Vector3(10, -180, 0);
        mainCamera.transform.localPosition = Vector3.zero;
        mainCamera.transform.localEulerAngles = new Vector3(-6.712006f, 0.00124f, -0.00021f);

        GameObject animPrefab = Resources.Load("Show/cameraAnim", typeof(GameObject)) as GameObject;
        if (animPrefab == null)
        {
            return;
        }
        cameraAnimParent = GameObject.Instantiate(animPrefab);
        cameraAnimParent.transform.SetParent(environmentParent.transform);

    }

    /// <summary>
    /// Holds every dancer, the crews first and then the main girl and boy, so StartPlayDance sends
    /// each move to all of them.
    /// </summary>
    private List<CCCharacterControl> CrewCharacterControl;
    private CCCharacterControl mainGirlCharacter;
    private CCCharacterControl mainBoyCharacter;

    void InitCharacterData()
    {
        CrewCharacterControl = new List<CCCharacterControl>();
        int index = 0;
        // Crew members are stored in pairs in crewCharacterData, at indices 2n and 2n+1 for
        // position n. Building stops at the first position with no full pair; the gray tint and the
        // main couple below still follow.
        foreach (Vector3 pos in gameData.crewsPosData)
        {
            // With 5 entries and 4 positions, positions 0 and 1 take entries 0 to 3; at position
            // 2, 2*2+1 = 5 is not below 5, so the loop stops and entry 4 stays unused.
            if ((index * 2 + 1) >= recordVideoData.crewCharacterData.Count)
            {
                break;
            }
            Transform trans = new GameObject("crews_").transform;
            // Set before the SetParent below, which keeps world position, so pos becomes the local
            // offset under the untransformed root.
            trans.position = pos;
            
            CCCharacterSaveData boySaveData = new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.crewCharacterData[index * 2]));
            CCCharacterSaveData girlSaveData = new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.crewCharacterData[index * 2 + 1]));

            CCCharacterControl boy = CCCharacterControl.CreateCharacter(boySaveData, trans);
            boy.Animation.SetAnimatorController("party_boy_animator");
            boy.Animation.SetAutoSwithEnable(false);
            boy.InitShadow();
            CrewCharacterControl.Add(boy);
            CCCharacterControl girl = CCCharacterControl.CreateCharacter(girlSaveData, trans);
            girl.Animation.SetAnimatorController("party_girl_animator");
            girl.Animation.SetAutoSwithEnable(false);
            girl.Dress.SetMakeup(girlSaveData.m_MakeupData);
            girl.InitShadow();
            FaceMorphControl.ChangeColor(1, girl.Dress.body);
            CrewCharacterControl.Add(girl);
            index++;
            trans.SetParent(environmentParent.transform);
        }
        // Runs after the crews are parented and before the main couple exist, so the couple keeps
        // its original colours.
        SetColorGray();
        CCCharacterSaveData mainGirlSaveData =
            new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.girlCharacterData));
        
        
        CCCharacterSaveData mainBoySaveData =
            new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.boyCharacterData));
        
        Transform mainTransform = new GameObject("maincharacters").transform;
        mainTransform.position = Vector3.zero;
        mainGirlCharacter = CCCharacterControl.CreateCharacter(mainGirlSaveData, mainTransform);
        mainGirlCharacter.Animation.SetAnimatorController("party_main_girl_animator");
        Debug.LogError(mainGirlSaveData.m_MakeupData.GetJsonData().ToJson());
        mainGirlCharacter.Dress.SetMakeup(mainGirlSaveData.m_MakeupData);
        mainGirlCharacter.InitShadow();
        mainBoyCharacter = CCCharacterControl.CreateCharacter(mainBoySaveData, mainTransform);
        mainBoyCharacter.Animation.SetAnimatorController("party_main_boy_animator");
        mainBoyCharacter.InitShadow();
        mainTransform.SetParent(environmentParent.transform);
        // Added after the crews, so the list still holds the couple even when no crew pair was
        // built.
        CrewCharacterControl.Add(mainGirlCharacter);
        CrewCharacterControl.Add(mainBoyCharacter);

    }
    
    /// <summary>
    /// Tints every material with a _Color property to 70% of its colour with alpha forced to 1, so
    /// (1, 0.5, 0.2, 0.8) becomes (0.7, 0.35, 0.14, 1).
    /// </summary>
    void SetColorGray()
    {
        if (environmentParent == null)
        {
            return;
        }
        Renderer[] render = environmentParent.GetComponentsInChildren<Renderer>();

        curSceneLight.SetActive(false);
        foreach (Renderer r in render)
        {
            // Renderer.materials hands back per-renderer instances, so the tint changes only these
            // renderers and not the shared assets; the array is written back at the end.
            Material[] materials = r.materials;
            foreach (Material mat in materials)
            {
                if (mat.HasProperty("_Color") == false)
                {
                    continue;
                }
                Color originColor = mat.GetColor("_Color");
                Color grayColor = originColor * 0.7f;
                grayColor.a = 1;
                mat.SetColor("_Color", grayColor);
            }
            r.materials = materials;
        }
        curSceneLight.SetActive(true);
    }

    private GameObject curSceneLight;
    private GameObject curCurtainParent;
    private GameObject curMusicParent;
    /// <summary>
    /// Loads the dance_scene base plus each listed resource path under the root, skipping blank or
    /// unloadable paths.
    /// </summary>
    void InitSceneModels()
    {
        if (recordVideoData == null)
        {
            return;
        }
        GameObject curtainStage = CCLoad.LoadGameObject("dance_scene", environmentParent.transform, true);

        for (int i = 0; i < recordVideoData.sceneModels.Count; i++)
        {
            if (string.IsNullOrEmpty(recordVideoData.sceneModels[i]))
            {
                continue;
            }
            GameObject prefab = Resources.Load(recordVideoData.sceneModels[i], typeof(GameObject)) as GameObject;
           
            if (prefab == null)
            {
                continue;
            }
            GameObject clone = GameObject.Instantiate(prefab);
            clone.transform.SetParent(environmentParent.transform);
            // The light test is case-sensitive and the audio test is not; a later match replaces
            // an earlier one, and a name matching both counts as the light.
            if (clone.transform.name.Contains("dance_light"))
            {
                curSceneLight = clone;
            }
            else if (clone.transform.name.ToLower().Contains("audio"))
            {
                curMusicParent = clone;
            }
        }
    }

    private List<int> animIndexList;
    /// <summary>
    /// The list is kept and cleared rather than replaced. Negative entries are dropped, so [3, -1,
    /// 0, 5] becomes [3, 0, 5]; a null record or list leaves it empty, and the dance loop then
    /// plays no moves.
    /// </summary>
    void InitAnimData()
    {
        if(animIndexList == null)
            animIndexList = new List<int>();
        else
        {
            animIndexList.Clear();
        }
        if (recordVideoData == null)
        {
            return;
        }
        if (recordVideoData.animOrderIndex == null)
        {
            return;
        }
        for (int i = 0; i < recordVideoData.animOrderIndex.Count; i++)
        {
            if (recordVideoData.animOrderIndex[i] < 0)
            {
                continue;
            }
            animIndexList.Add(recordVideoData.animOrderIndex[i]);
        }

    }

    private List<RecordEffectData> effectDataList;
    private Transform roseParticle;
    private bool hasAddMakeupData = false;
    /// <summary>
    /// Each entry reads as time,category,index: "12,3,1" gives an effect fired on tick 12 for
    /// (PartyCategory)3, item 1. Blank entries and entries whose first three fields don't parse as
    /// integers are skipped, and fields past the third are ignored.
    /// </summary>
    void InitDanceEffectData()
    {
        effectDataList = new List<RecordEffectData>();
        if (recordVideoData == null || recordVideoData.danceEffectData == null)
        {
            return;
        }
        for (int i = 0; i < recordVideoData.danceEffectData.Count; i++)
        {
            if (string.IsNullOrEmpty(recordVideoData.danceEffectData[i]))
            {
                continue;
            }
            string[] infos = recordVideoData.danceEffectData[i].Split(',');
            int timeIndex = -1;
            if (!int.TryParse(infos[0],out timeIndex))
            {
                continue;
            }
            int category = -1;
            if (!int.TryParse(infos[1], out category))
            {
                continue;
            }
            int index = -1;
            if (!int.TryParse(infos[2], out index))
            {
                continue;
            }
            effectDataList.Add(new RecordEffectData(timeIndex, (PartyCategory)category, index));
        }
        
    }
    
    /// <summary>
    /// Only drops references; the objects themselves go when StopVideoAndBack destroys
    /// environmentParent.
    /// </summary>
    void ClearVideoData()
    {
        roseParticle = null;
        if (effectDataList != null)
        {
            for (int i = 0; i < effectDataList.Count; i++)
            {
                effectDataList[i] = null;
            }
        }
        effectDataList = null;
        animIndexList = null;
        curCurtainParent = null;
        curMusicParent = null;

        mainCamera = null;
        cameraAnimParent = null;
    }

    Coroutine playDanceCoro = null;

    /// <summary>
    /// Touch is off and mainCamera is disabled for the 2-second transition, a wait that follows
    /// Time.timeScale. The video UI appears only once the dance coroutine is running.
    /// </summary>
    IEnumerator ShowVideoPopupCoro()
    {
        GameMainController.Instance.SetTouchEnable(false);
        mainCamera.enabled = false;
        transitionParent.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(2);
        transitionParent.transform.localScale = Vector3.zero;
        mainCamera.enabled = true;
        gameData.isPlayingRecord = true;
        playDanceCoro = StartCoroutine(StartPlayDance());
        GameMainController.Instance.SetTouchEnable(true);
        videoUIPanel.transform.localScale = Vector3.one;
    }

    bool animIsPlaying = false;
    bool isCameraAnimPlaying = false;

    IEnumerator StartPlayDance()
    {
        gameData.canPlayDanceEffect = true;
        animIsPlaying = true;
        // 添加动作帧数
        timeRecord = 0;

        // Started by name because StopCoroutine with a string stops only coroutines started that
        // way, as ReplayVideo and StopVideoAndBack rely on. Its 0.1 s ticks count from here, so
        // the music starting 0.5 s later lines up with tick 5, and timeIndex 12 fires 0.7 s into
        // the music.
        StartCoroutine("StartPlayDanceEffect");
        isPlayingVideo = true;
        isCameraAnimPlaying = true;
        // StartCoroutine runs StartPlayCameraAnim up to its first yield, so mainCamera takes the
        // FreeCamera pose once. Clearing the flag at once makes that loop exit when it resumes,
        // well before the flag is set again 0.5 s later for camera01.
        StartCoroutine(StartPlayCameraAnim(0));
        
        isCameraAnimPlaying = false;
        yield return new WaitForSeconds(0.5f);
        PlayAnimBgMusic();

        isCameraAnimPlaying = true;
        StartCoroutine(StartPlayCameraAnim(1));
        // From here until the moves end, PauseAnimBgMusic is allowed to pause and resume the
        // music.
        isProcessDance = true;
        for (int i = 0; i < animIndexList.Count; i++)
        {
            if (animIndexList[i] < 0)
            {
                continue;
            }
            // Every dancer gets the same trigger and Blend value, such as Blend 5 for move 5, so
            // the crews and the couple dance in step.
            foreach (CCCharacterControl control in CrewCharacterControl)
            {
                control.Animation.animator.SetTrigger("PlayDance");
                control.Animation.animator.SetFloat("Blend", animIndexList[i]);
            }
            //播放动作是，要求等该动作播完一遍才算完成
            while (true)
            {
                // Only the main girl's layer 0 is watched. The code waits first until she enters
                // Blend Tree and then until she leaves it, so each move lasts one pass of her
                // state and the next move is not sent early.
                AnimatorStateInfo info = mainGirlCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0);
                if (info.IsName("Blend Tree"))
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            while (true)
            {
                if (mainGirlCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree") == false)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }

        }
        // The music stops at once here. With animIsPlaying false the effect loop ends at its next
        // tick, and with isCameraAnimPlaying false the camera stops following.
        StopAnimBgMusic(true);
        isProcessDance = false;
        // 添加动作帧数结束
        animIsPlaying = false;

        isPlayingVideo = false;
        isCameraAnimPlaying = false;
        yield return new WaitForEndOfFrame();
        // Only the main couple gets End; 4.2 s later in all, the popup closes itself.
        mainGirlCharacter.Animation.animator.SetTrigger("End");
        mainBoyCharacter.Animation.animator.SetTrigger("End");
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForSeconds(4);
        CloseVideoPopup();
    }

    /// <summary>
    /// Restarting StartPlayDance also ends the old camera01 loop, because it clears
    /// isCameraAnimPlaying synchronously before that loop resumes. timeRecord and the music start
    /// again from zero.
    /// </summary>
    public void ReplayVideo()
    {
        if (playDanceCoro != null)
        {
            StopCoroutine(playDanceCoro);
        }
        // The effect loop restarts with the dance, so only one ticks.
        StopCoroutine("StartPlayDanceEffect");
        playDanceCoro = StartCoroutine(StartPlayDance());
    }

    /// <summary>
    /// pIndex 0 plays FreeCamera, 1 plays camera01 and 2 plays End; any other value ends the
    /// coroutine before anything moves.
    /// </summary>
    IEnumerator StartPlayCameraAnim(int pIndex)
    {
        if (cameraAnimParent == null)
        {
            Debug.LogError("cameraAnimParent is null !");
            yield break;
        }
        Animator cameraAnimator = cameraAnimParent.GetComponentInChildren<Animator>();
        if (cameraAnimator == null)
        {
            Debug.LogError("cameraAnimator is null !");
            yield break;
        }
        int moveCount = 0;
        // Counts the recording's moves in animIndexList. Exactly 8 selects the long camera path.
        for (int i = 0; i < animIndexList.Count; i++)
        {
            if (animIndexList[i] < 0)
            {
                continue;
            }
            moveCount++;
        }
        string stateName = string.Empty;
        switch (pIndex)
        {
            case 0:
                stateName = "FreeCamera";
                break;
            case 1:
                stateName = "camera01";
                if (moveCount == PartyData.DanceListCount)
                {
                    cameraAnimator.SetBool("longCamera", true);
                }
                else
                {
                    cameraAnimator.SetBool("longCamera", false);
                }
                break;
            case 2:
                stateName = "End";
                break;
        }
        
        if (string.IsNullOrEmpty(stateName))
        {
            yield break;
        }
        
        // Plays from normalized time 0 on layer 0, so each call restarts the clip.
        cameraAnimator.Play(stateName, 0, 0);
        Transform cameraTrans = cameraAnimParent.transform.GetChild(0).Find("Camera001");
        Transform targetTrans = cameraAnimParent.transform.GetChild(0).Find("Camera001.Target");

        // At each end of frame mainCamera copies Camera001's world position and turns toward
        // Camera001.Target; Camera001's own rotation is not copied. The loop ends only when
        // isCameraAnimPlaying is false, so that one flag stops every running copy.
        while (isCameraAnimPlaying)
        {
            mainCamera.transform.position = cameraTrans.position;
            if (pIndex != 100)
            {
                mainCamera.transform.LookAt(targetTrans);
            }
            else
            {
                Vector3 targetPoint = targetTrans.position;
                Vector3 relativePos = targetPoint - mainCamera.transform.position;
                Quaternion rotation = Quaternion.LookRotation(relativePos);
                mainCamera.transform.rotation = rotation;
            }
            yield return new WaitForEndOfFrame();
        }
    }   
   
    /// <summary>
    /// Tick counter for StartPlayDanceEffect, reset by StartPlayDance and by StopVideoAndBack.
    /// </summary>
    int timeRecord = 0;
    /// <summary>
    /// Spawned effects by key, so each effect is alive at most once and only one scene light
    /// exists.
    /// </summary>
    Dictionary<string, GameObject> showEffectDic;
    /// <summary>
    /// The first wait comes before the first check, so ticks start at 1 and an effect with
    /// timeIndex 0 or below never fires; effects sharing a tick all fire. Effects due on the tick
    /// during which animIsPlaying turns false still fire before the loop ends.
    /// </summary>
    IEnumerator StartPlayDanceEffect() 
    {
        // Cleared on each start so that a replay spawns its effects again.
        showEffectDic.Clear();
        while (true)
        {
            if (animIsPlaying)
            {
                yield return new WaitForSeconds(0.1f);

                timeRecord++;
                for (int i = 0; i < effectDataList.Count; i++)
                {
                    if (effectDataList[i].timeIndex == timeRecord)
                    {
                        OnItemClick(effectDataList[i].category, effectDataList[i].index);
                    }
                }
            }
            else
            {
                break;
            }

        }
    }

    void OnItemClick(PartyCategory category, int index)
    {
        string key = string.Empty;
        if (category != PartyCategory.SceneLight)
        {
            // Category 3, index 1 gives effect_3_1; a live object under that key means the effect
            // is already showing, so nothing more is spawned.
            key = string.Format("effect_{0}_{1}", (int)category, index);
            if (showEffectDic.ContainsKey(key) && showEffectDic[key] != null)
            {
                return;
            }
        }
        else
        {
            // Scene lights share one key, so a new light destroys the current one and takes its
            // place.
            key = "Light";
            if (showEffectDic.ContainsKey(key) && showEffectDic[key] != null)
            {
                Destroy(showEffectDic[key]);
            }
        }
       
        string prefabName = category.GetItemScenePrefabsName(index);
        GameObject clone = CCLoad.LoadGameObject(prefabName, environmentParent.transform, true);
        if (clone == null)
        {
            return;
        }
        if (showEffectDic.ContainsKey(key) == false)
        {
            showEffectDic.Add(key, clone);
        }
        else
        {
            showEffectDic[key] = clone;
        }
        
        ParticleSystem[] particleSystemArray = clone.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystemArray)
        {
            ps.Play();
        }

        // Sound plays only when the spawned root object itself carries an AudioSource.
        AudioSource audio = clone.GetComponent<AudioSource>();
        if (audio != null)
        {
            CCSound.Play(clone, false);
        }

        PartyEffect partyEffect =  clone.GetComponent<PartyEffect>();
        if (partyEffect != null)
        {
            // Effects flagged flowCharacter get the main girl's transform.
            if (partyEffect.flowCharacter)
            {
                partyEffect.Flower = mainGirlCharacter.transform;
            }
        }
    }

    Coroutine closeVideoCoroutine = null;

    /// <summary>
    /// The playback flags are cleared before the coroutines are stopped, so the camera loops, which
    /// have no stored handle, also end.
    /// </summary>
    IEnumerator StopVideoAndBack()
    {
        if (isPause)
        {
            isPause = false;
            GameMainController.Instance.ResumeGame();
            // PauseAnimBgMusic(false) below comes after the music is cleared, so the object sounds
            // the pause held are let go here.
            CCSound.UnPauseGameObjectSound();
        }
        animIsPlaying = false;
        isCameraAnimPlaying = false;
        recordVideoData = null;
        if (playDanceCoro != null)
        {
            StopCoroutine(playDanceCoro);
        }
        StopCoroutine("StartPlayDanceEffect");
        // The music layer was paused in InitVideoData and is resumed here.
        soundManager.UnPauseSoundLayer(SoundLayer.Music);
        soundManager.StopSoundLayer(SoundLayer.Main);
        
        // One frame passes between clearing the flags and ClearVideoData nulling mainCamera, which
        // the camera loops read while their flag is set.
        yield return new WaitForEndOfFrame();
        gameData.processRecordVideoSignal.Dispatch(false);
        ClearVideoData();
        if (hideTargetParent != null)
        {
            hideTargetParent.SetActive(true);
        }
        if (grayBg != null)
        {
            grayBg.transform.localScale = Vector3.one;
        }
        if (videoUIPanel != null)
        {
            videoUIPanel.transform.localScale = Vector3.zero;
        }
        // Destroys every replay object, including spawned effects, characters and the camera rig.
        Destroy(environmentParent);
        gameData.isPlayingRecord = false;
        hasAddMakeupData = false;
        closeVideo = false;
        timeRecord = 0;
        paused = false;
        isProcessDance = false;
        // Time.timeScale goes back to 1 whatever it was during the replay.
        Time.timeScale = 1;
        PauseAnimBgMusic(false);
        StopAnimBgMusic();
        soundManager.StopSoundLayer(SoundLayer.Main);
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        yield return new WaitForEndOfFrame();
        // Clearing the handle last, with closeVideo already reset, lets CloseVideoPopup close the
        // next replay.
        if (closeVideoCoroutine != null)
        {
            closeVideoCoroutine = null;
        }
    }
    #endregion
    #region DanceSound

    private bool isProcessDance = false;

    /// <summary>
    /// Volume 1 undoes an earlier fade and time 0 restarts the track; nothing plays when sound is
    /// off or no audio object was loaded.
    /// </summary>
    void PlayAnimBgMusic()
    {
        if (!CCSound.GetSoundEnable())
        {
            return;
        }
        if (curMusicParent == null)
        {
            return;
        }
        AudioSource audio = curMusicParent.GetComponent<AudioSource>();
        if (audio == null)
        {
            return;
        }
        audio.volume = 1;
        audio.time = 0;
        audio.Play();
    }

    void PauseAnimBgMusic(bool pPause)
    {
        if (!CCSound.GetSoundEnable())
        {
            return;
        }
        if (curMusicParent == null)
        {
            return;
        }
        // Acts only between the camera01 start and the end of the moves in StartPlayDance.
        if (isProcessDance == false)
        {
            return;
        }
        AudioSource audio = curMusicParent.GetComponent<AudioSource>();
        if (audio == null)
        {
            return;
        }
        // Pausing also pauses every object sound through CCSound, so effect sounds stop together
        // with the music.
        if (pPause)
        {
            audio.Pause();
            CCSound.PauseGameObjectSound();
        }
        else
        {
            audio.Play();
            CCSound.UnPauseGameObjectSound();
        }
    }

    void StopAnimBgMusic(bool pAtOnece = false)
    {
        if (!CCSound.GetSoundEnable())
        {
            return;
        }
        if (curMusicParent == null)
        {
            return;
        }
        AudioSource audio = curMusicParent.GetComponent<AudioSource>();
        if (audio == null)
        {
            return;
        }
        if (!pAtOnece)
        {
            // Fades from 1 to 0 over 1 s on this object; ChangeAudioVolume applies each value and
            // stops the source at 0.
            LeanTween.value(gameObject, 1, 0, 1).setOnUpdate(ChangeAudioVolume);
        }
        else
        {
            audio.Stop();
        }
    }

    void ChangeAudioVolume(float pValue)
    {
        if (curMusicParent == null)
        {
            return;
        }
        AudioSource audio = curMusicParent.GetComponent<AudioSource>();
        if (audio == null)
        {
            return;
        }
        audio.volume = pValue;
        if (pValue == 0)
        {
            audio.Stop();
        }
    }
    #endregion
    #region Dance BUtton
    void OnBackButtonClick(CCButton button)
    {
        CloseVideoPopup();
    }

    private bool _isPause = false;
    /// <summary>
    /// The setter keeps the pause button sprite in step with the state.
    /// </summary>
    private bool isPause
    {
        get
        {
            return _isPause;
        }
        set
        {
            _isPause = value;
            int index = _isPause ? 1 : 0;
            pauseButton.GetComponent<Image>().sprite = pauseButtonSprite[index];
        }
    }

    /// <summary>
    /// The music is paused after the game is, and only while the dance is in progress; see
    /// PauseAnimBgMusic.
    /// </summary>
    void OnPauseButtonClick(CCButton button)
    {
        isPause = !isPause;
        if (isPause)
        {
            GameMainController.Instance.PauseGame();
        }
        else
        {
            GameMainController.Instance.ResumeGame();
        }
        PauseAnimBgMusic(isPause);
    }

    bool isPlayingVideo;
    bool votingFinished = true;
    #endregion

    #region BackButton
    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    /// <summary>
    /// Returning true marks the press as handled. The press is swallowed while touch is off, as
    /// during the 2-second transition, and during a replay it toggles pause instead of closing the
    /// replay. Otherwise false is returned.
    /// </summary>
    public bool HandleBackButtonPress()
    {
        if (!GameMainController.Instance.GetTouchEnable())
        {
            return true;
        }
        if (gameData.isPlayingRecord == true)
        {
            OnPauseButtonClick(pauseButton);
            return true;
        }
        return false;
    }
    #endregion
}
