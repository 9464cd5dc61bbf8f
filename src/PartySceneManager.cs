/*
 * Runs the party stage as a step machine: each DanceStep sent on partyStepSignal reaches
 * PartyStepCommond, which ignores a repeat of the current step, moves the crew and the lead couple
 * on or off stage, places the camera and starts that step's work. Starting play dispatches Start,
 * which one frame later moves on to DesignStage; buttons, the back key, closed popups and other
 * senders dispatch the later steps. During PlayDance one coroutine drives every character's
 * animator through the designed move list, while a tenth-second timer counts curTimeIndex, which
 * effect picks and one screenshot are keyed to. Finishing saves the recorded video data and sets
 * category scores, fan gains and trophies from the finished count, all held in the shared
 * PartyData singleton.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using TioSdk;
using UnityEngine;
using UnityEngine.UI;

public class PartySceneManager : CCSceneBase
{
    /// <summary>
    /// The player's girl, taken from the character manager in LoadCharacter; the boy below is
    /// loaded under the same parent so moving that parent moves both, and PlayEnd destroys the boy.
    /// </summary>
    private CCCharacterControl mainCharacter;
    private CCCharacterControl boyCharacter;
    /// <summary>
    /// Crew characters, one boy then one girl for each crew position, filled in LoadCharacter and
    /// animated together with the couple through crew-mapped blend indices.
    /// </summary>
    private List<CCCharacterControl> othercharacterControl = null;
    /// <summary>
    /// JSON of each crew character's save data, in the same order as othercharacterControl;
    /// RecordCharacterData copies it into the recording so playback can rebuild the same crew.
    /// </summary>
    private List<string> crewsSaveData = null;
    private Camera mMainCamera;

    /// <summary>
    /// Its children are indexed by filled dance slot, and each child's Image fillAmount shows how
    /// far that move has played.
    /// </summary>
    [SerializeField]
    private GameObject animPlayProcessUI;
    /// <summary>
    /// Blinked on and off every half second by StartRecordTime while the dance plays, and hidden
    /// when it stops.
    /// </summary>
    [SerializeField]
    private GameObject tipEffect;
    [SerializeField]
    private PartyScoreControl scoreControl;
    [SerializeField]
    private PartyLyoutControl layoutControl;
    [SerializeField]
    private GameObject cameraAnimParent;
    /// <summary>
    /// Child 0 is the video dialog and child 1 the final score countdown; both are shown and hidden
    /// by scaling between zero and one, while the parent slides on its local Y.
    /// </summary>
    [SerializeField]
    private GameObject JudjeParent;

    /// <summary>
    /// Reassigned from layoutControl.m_Scene_music on each play or pause, so it follows the music
    /// the player picked in the layout.
    /// </summary>
    private GameObject curMusicParent;
    [SerializeField]
    private GameObject environmentParent;
    [SerializeField]
    private PartyBouquesePanel bouquesePanel;
    private PartyEffectControl effectControl;
    /// <summary>
    /// Loop guard for StartPlayCameraAnim: while true, the camera follows the animated rig each
    /// frame; clearing it ends the following loop.
    /// </summary>
    private bool isCameraAnimPlaying = false;

    [SerializeField]
    private GameObject m_BackButton;
    /// <summary>
    /// Set when the Finished step runs, so PlayEnd clears category scores only after a completed
    /// dance.
    /// </summary>
    private bool haveFinishScene = false;
    private Transform otherCrewsRoot;
    /// <summary>
    /// Bouquet, headDress and CrownEffect are created or hidden in showGetCrown and undone in
    /// PlayEnd.
    /// </summary>
    private Animator Bouquet;
    private GameObject headDress;
    private GameObject CrownEffect;
    private Coroutine PlayDanceCoroutine;
    /// <summary>
    /// Set at the end of ShowFinalScoreDialog; until then the back key in the ShowFinalScore step
    /// is passed on by returning false.
    /// </summary>
    private bool haveShowScore = false;
    /// <summary>
    /// Dress resource paths added to the couple in showGetCrown and removed again in PlayEnd.
    /// </summary>
    private string Girl_Crown = "getpride/girl_crown";
    private string Boy_Crown = "getpride/boy_crown";
    private string prizeEffect = "CongratulationParticleParent";

    [Inject]
    public PartyStepControlSignal partyStepSignal { get; set; }

    [Inject]
    public GameShowRateUsSignal showRateUsSignal { get; set; }

    [Inject]
    public GameCloseRateUsSignal closeRateUsSignal { get; set; }

    /// <summary>
    /// Shortcut to the PartyData singleton, which holds the current step, the designed dances, the
    /// scores and the recording being built.
    /// </summary>
    private PartyData gameData
    {
        get { return PartyData.Instance; }
    }

    /// <summary>
    /// True once the first-time party guide key is no longer enabled in the record; while false,
    /// every step change hides the guide.
    /// </summary>
    bool GuideOver
    {
        get
        {
            return !m_Record.GetGuideEnable("firstguide_map_party");
        }
    }

    protected override void SceneTimeStart()
    {
    }

    protected override void SceneTimeEnd()
    {
        // The lock state is read again at scene end so the duration key matches the lock state on
        // exit.
        m_SceneLocked = m_StoreData.IsCurSceneLock;
        CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
    }

    /// <summary>
    /// Resets per-visit state: the step is None so the first Start dispatch isn't dropped as a
    /// repeat, both judge panels are scaled to zero, and the rewarded-video and purchase flags are
    /// cleared because CalcuateScore adds dance bonus points for them.
    /// </summary>
    protected override void OnRegister()
    {
        gameData.curDanceStep = DanceStep.None;
        othercharacterControl = new List<CCCharacterControl>();
        crewsSaveData = new List<string>();
        gameData.recordVideoTempTexture = null;
        SetJudgeEnAble(false, 0);
        SetJudgeEnAble(false, 1);
        IsPauseGame = false;
        effectControl = GetComponent<PartyEffectControl>();
        if (effectControl != null)
        {
            effectControl.OnSelectEffect = OnSelectEffect;
        }
        gameData.UseRvInDance = false;
        gameData.UseIapInDance = false;
        base.OnRegister();
    }

    protected override void AddListeners()
    {
        // Each listener added here is removed in RemoveListeners, so step, dance-preview and
        // rate-us events reach this scene only while it is registered.
        partyStepSignal.AddListener(PartyStepCommond);
        gameData.curDanceShowAnimSignal.AddListener(ProcessDanceSkillItemSelectEvent);
        closeRateUsSignal.AddListener(OnRateUsClose);
        base.AddListeners();
    }
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        partyStepSignal.RemoveListener(PartyStepCommond);
        gameData.curDanceShowAnimSignal.RemoveListener(ProcessDanceSkillItemSelectEvent);
        closeRateUsSignal.RemoveListener(OnRateUsClose);
    }

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
        // Global background music is paused on load; the stage's own music starts only when the
        // dance begins, in PlayAnimBgMusic.
        CCSound.PauseBgMusic();
    }

    /// <summary>
    /// Undoes the prize state from showGetCrown (headdress shown again, bouquet and particle
    /// destroyed, crowns removed), drops the boy, and puts the couple's parent back at x 0 because
    /// HideOrShowCharacters may have left it at -1000.
    /// </summary>
    protected override void PlayEnd()
    {
        if (headDress != null)
        {
            headDress.SetActive(true);
        }
        if (Bouquet != null)
        {
            Destroy(Bouquet.gameObject);
        }
        if (CrownEffect != null)
        {
            Destroy(CrownEffect);
        }
        IsPauseGame = false;
        mainCharacter.Dress.RemoveDress(Girl_Crown);
        boyCharacter.Dress.RemoveDress(Boy_Crown);
        if (boyCharacter != null)
        {
            Destroy(boyCharacter.gameObject);
            boyCharacter = null;
        }
        mainCharacter.transform.parent.SetLocal_X(0);
        if (haveFinishScene)
        {
            gameData.ClearCategoryScore();
        }

        CCSound.ResumBgMusic();
        base.PlayEnd();
    }

    /// <summary>
    /// Characters are loaded after the base setup; the camera is cached here because the step
    /// handler and camera tweens move it directly.
    /// </summary>
    protected override void PlayInit()
    {
        base.PlayInit();
        LoadCharacter();
        mMainCamera = Camera.main;
        layoutControl.OnSelectCategory = OnSelectCategory;
    }

    /// <summary>
    /// Routes closed popups: the save-video popup leads to ViewVideo, the pause popup resumes play,
    /// rate-us goes to the map and the store popup leads to GetPride.
    /// </summary>
    protected override void OnPopupClosed(string popupkey)
    {
        if (popupkey.Equals("SaveVideoPopup"))
            partyStepSignal.Dispatch(DanceStep.ViewVideo);
        else if (popupkey.Equals("PausePopup"))
        {
            IsPauseGame = false;
            PauseAnimBgMusic(false);
        }
        else if (popupkey.Equals("RateUs"))
        {
            GameMainController.EnterScene(GameSceneID.Map);
        }
        else if (popupkey.Equals("store_fullversion"))
        {
            partyStepSignal.Dispatch(DanceStep.GetPride);
        }
    }

    private void OnRateUsClose()
    {
        GameMainController.EnterScene(GameSceneID.Map);
    }

    /// <summary>
    /// Records an effect pick only during PlayDance as "time,category,index"; for example,
    /// curTimeIndex 37, category value 2 and index 4 give "37,2,4", so playback can replay it at
    /// the same tick.
    /// </summary>
    private void OnSelectEffect(PartyCategory category, int index)
    {
        if (gameData.curDanceStep != DanceStep.PlayDance)
            return;
        string data = gameData.curTimeIndex.ToString() + "," + ((int)category).ToString() + "," + index.ToString();
        gameData.curRecordVideoData.danceEffectData.Add(data);
    }

    /// <summary>
    /// Only in DesignStage, tweens the camera over 0.6 s to a preset view for the tapped category;
    /// Music keeps the current view, and earlier camera tweens are cancelled first so quick taps
    /// don't fight each other.
    /// </summary>
    private void OnSelectCategory(PartyCategoryButton button)
    {
        if (gameData.curDanceStep != DanceStep.DesignStage)
            return;
        Vector3 targetPos = Vector3.zero;
        Vector3 targetRot = Vector3.zero;
        bool needChange = false;
        switch (button.category)
        {
            case PartyCategory.Bg:
                targetPos = new Vector3(-1.63f, 1.41f, 7.21f);
                targetRot = new Vector3(0f, 180f, 0f);
                needChange = true;
                break;
            case PartyCategory.Floor:
                targetPos = new Vector3(-0.55f, 1.785f, 6.456f);
                targetRot = new Vector3(12.6f, 180f, 0f);
                needChange = true;
                break;
            case PartyCategory.Audio:
                targetPos = new Vector3(-0.55f, 2.12f, 5.3f);
                targetRot = new Vector3(4.5f, 180f, 0f);
                needChange = true;
                break;
            case PartyCategory.Light:
                targetPos = new Vector3(-0.55f, 2.01f, 5.89f);
                targetRot = new Vector3(8.43f, 180f, 0f);
                needChange = true;
                break;
            case PartyCategory.Music:
                needChange = false;
                break;
            default:
                break;
        }
        if (needChange)
        {
            LeanTween.cancel(mMainCamera.gameObject);
            LeanTween.moveLocal(mMainCamera.gameObject, targetPos, 0.6f).setEase(LeanTweenType.easeInOutQuad);
            LeanTween.rotateLocal(mMainCamera.gameObject, targetRot, 0.6f).setEase(LeanTweenType.easeInOutQuad);
        }
    }

    protected override void PlayStart()
    {
        base.PlayStart();
        // Starts the step machine; PartyStepCommond then schedules DesignStage one frame later.
        partyStepSignal.Dispatch(DanceStep.Start);
    }

    /// <summary>
    /// Builds the cast: the boy goes under the main character's parent, and under a new root inside
    /// environmentParent each position in crewsPosData gets a holder with one random boy and one
    /// random girl, the girls using the main character's front and back hair indices.
    /// </summary>
    private void LoadCharacter()
    {
        mainCharacter = m_CharacterManager.MainCharacter;
        mainCharacter.Animation.SetAnimatorController("party_main_girl_animator");
        boyCharacter = m_CharacterManager.LoadCharacter(GameCharacterID.Boy, mainCharacter.transform.parent);
        boyCharacter.Animation.SetAnimatorController("party_main_boy_animator");
        boyCharacter.Animation.SetAutoSwithEnable(false);
        boyCharacter.InitShadow();
        // The crew root exists so HideOrShowCharacters can move every crew member at once by
        // setting one local X.
        otherCrewsRoot = new GameObject("Root_").transform;
        otherCrewsRoot.SetParent(environmentParent.transform);
        foreach (Vector3 crewPos in gameData.crewsPosData)
        {
            Transform crewTrans = new GameObject("crews_").transform;
            crewTrans.parent = otherCrewsRoot;
            crewTrans.localPosition = crewPos;
            CCCharacterSaveData boySaveData = CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Boy, 0, 0);
            CCCharacterControl boyCharacterControl = CCCharacterControl.CreateCharacter(boySaveData, crewTrans);
            boyCharacterControl.Animation.SetAnimatorController("party_boy_animator");
            boyCharacterControl.Animation.SetAutoSwithEnable(false);
            boyCharacterControl.InitShadow();
            othercharacterControl.Add(boyCharacterControl);
            crewsSaveData.Add(boySaveData.GetJsonData().ToJson());

            //随机生成女孩数据
            CCCharacterSaveData girlSaveData = CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Girl, mainCharacter.GetHairFrontIndex(), mainCharacter.GetHairBackIndex());
            // Makeup from the random save data is applied by hand after creation.
            CCCharacterControl girlCharacterControl = CCCharacterControl.CreateCharacter(girlSaveData, crewTrans);
            girlCharacterControl.Dress.SetMakeup(girlSaveData.m_MakeupData);
            girlCharacterControl.Animation.SetAnimatorController("party_girl_animator");
            girlCharacterControl.Animation.SetAutoSwithEnable(false);
            girlCharacterControl.InitShadow();

            FaceMorphControl.ChangeColor(1, girlCharacterControl.Dress.body);

            othercharacterControl.Add(girlCharacterControl);
            crewsSaveData.Add(girlSaveData.GetJsonData().ToJson());
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// When the app comes back to the foreground during PlayDance, the pause popup is opened so the
    /// dance doesn't continue unseen; this is skipped in the macOS editor.
    /// </summary>
    void OnApplicationPause(bool pPause)
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
            return;
        if (gameData.curDanceStep != DanceStep.PlayDance)
            return;
        if (pPause == false)
            PauseGame();
    }

    /// <summary>
    /// The central step handler: a repeat of the current step returns at once, and curDanceStep is
    /// set before any work, so coroutines that poll it, such as the StartRecordTime loop, see the
    /// new step.
    /// </summary>
    private void PartyStepCommond(DanceStep step)
    {
        if (gameData.curDanceStep == step)
        {
            return;
        }
        gameData.curDanceStep = step;
        HideOrShowCharacters(step);
        if (!GuideOver)
            GameMainController.Guide.Hide();
        switch (step)
        {
            case DanceStep.None:
                break;

            case DanceStep.Start:
                // Start sets a fixed camera pose, then StartCheckStarNnum moves on to DesignStage
                // one frame later.
                mMainCamera.transform.localPosition = new Vector3(-0.55f, 1.245f, 6.9f);
                mMainCamera.transform.localEulerAngles = new Vector3(0, -180, 0);
                StartCoroutine(StartCheckStarNnum());
                break;
            case DanceStep.DesignStage:
                // This pose equals the Bg view in OnSelectCategory, so category tweens start from
                // a known camera.
                mMainCamera.transform.localPosition = new Vector3(-1.63f, 1.41f, 7.21f);
                mMainCamera.transform.localEulerAngles = new Vector3(0, 180, 0);
                mainCharacter.Animation.animator.Play("Idle", 0, 0);
                boyCharacter.Animation.animator.Play("Idle", 0, 0);
                foreach (var item in othercharacterControl)
                {
                    item.Animation.animator.Play("Idle", 0, 0);
                }
                if (m_Record.GetGuideEnable("firstguide_map_party"))
                    CCFlurry.Count("FirstTimeFlow_11_Prom_Venue_Design_Enter");
                break;

            case DanceStep.DesignDance:
                mMainCamera.transform.localPosition = new Vector3(-0.097f, 1.729f, 6.033f);
                mMainCamera.transform.localEulerAngles = new Vector3(11.3f, 180, 0);
                // Every dance slot is cleared with null and its progress bar reset to 0 before the
                // design-over check is sent.
                for (int i = 0; i < PartyData.DanceListCount; i++)
                {
                    gameData.setDanceItemListItemDataSignal.Dispatch(i, null);
                }
                gameData.checkDesignDanceOverSignal.Dispatch();
                for (int i = 0; i < PartyData.DanceListCount; i++)
                {
                    SetAnimPlayProgressUI(i, 0);
                }
                mainCharacter.Animation.animator.Play("Idle", 0, 0);
                boyCharacter.Animation.animator.Play("Idle", 0, 0);
                foreach (var item in othercharacterControl)
                {
                    item.Animation.animator.Play("Idle", 0, 0);
                }
                if (m_Record.GetGuideEnable("firstguide_map_party"))
                    CCFlurry.Count("FirstTimeFlow_12_Prom_Dance_Design_Enter");
                break;

            case DanceStep.PlayDance:
                mainCharacter.Animation.animator.Play("Idle", 0, 0);
                boyCharacter.Animation.animator.Play("Idle", 0, 0);
                foreach (var item in othercharacterControl)
                {
                    item.Animation.animator.Play("Idle", 0, 0);
                }
                // A fresh recording is created before the Record methods fill it, and
                // OnSelectEffect appends to it while the dance plays.
                gameData.curRecordVideoData = new RecordVideoData();
                RecordCharacterData();
                RecordSceneModelsData();
                RecordCharacterAnims();
                StarData.Instance.Clear();
                PlayDanceCoroutine = this.StartCoroutine(StartPlayDanceAnims());
                if (m_Record.GetGuideEnable("firstguide_map_party"))
                    CCFlurry.Count("FirstTimeFlow_13_Prom_Dance_Play_Enter");
                break;

            case DanceStep.Finished:
                // The guide is marked finished once; AddFinishedCount runs before CalcuateScore,
                // which picks its case from FinishedCount, and SaveVideoData runs before scoring,
                // so the saved fansNum is the count before this run's gain.
                if (m_Record.GetGuideEnable("firstguide_map_party"))
                {
                    m_Record.SetGuideFinished("firstguide_map_party");
                }
                gameData.AddFinishedCount();
                SaveVideoData();
                CalcuateScore();
                StartCoroutine(DelayShowVideoPopup());
                haveFinishScene = true;
                break;

            case DanceStep.ShowFinalScore:
                StartCoroutine(ShowFinalScoreDialog());
                break;

            case DanceStep.ViewVideo:
                StartCoroutine(ShowVideoDialog());
                break;

            case DanceStep.GetPride:
                // The bouquet panel is shown, and closing its center part calls showGetCrown.
                bouquesePanel.ShowFlower();
                bouquesePanel.OnCloseCenter = showGetCrown;
                break;

            case DanceStep.ShowStore:
                m_MainController.ShowPopup("store_fullversion");
                // A first-finish analytics event is counted only when FinishedCount is exactly 1.
                if (gameData.FinishedCount == 1)
                    CCFlurry.Count("FirstTimeFlow_16a_Prom_Special_offer_Impression");
                break;
            case DanceStep.Replay:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Puts crowns on the couple, hides the girl's headdress so it doesn't clash with the crown,
    /// plays the bouquet animation on both and on a loaded bouquet, and shows the prize particle;
    /// rate-us follows after four seconds.
    /// </summary>
    void showGetCrown()
    {

        mainCharacter.Dress.AddDress(Girl_Crown);
        boyCharacter.Dress.AddDress(Boy_Crown);
        headDress = mainCharacter.Dress.GetDressObject(DressCategory.HeadDress);
        if (headDress != null)
        {
            headDress.SetActive(false);
        }

        mainCharacter.Animation.animator.SetBool("wave", false);
        boyCharacter.Animation.animator.SetBool("wave", false);
        mainCharacter.Animation.animator.Play("bouquets", 0, 0f);
        boyCharacter.Animation.animator.Play("bouquets", 0, 0f);
        Bouquet = CCLoad.Load<Animator>("getpride/bouquets", mainCharacter.gameObject.transform);
        Bouquet.Play("bouquets", 0, 0f);
        CCSound.Play("8.07");
        CCSound.Play(Bouquet.gameObject, "entrance_character");
        Canvas canvas = gameObject.GetComponentInChildren<Canvas>();
        // The particle is loaded under the first Canvas found among this object's children.
        CrownEffect = CCLoad.LoadGameObject(prizeEffect, canvas.transform, true);
        CrownEffect.GetComponent<ParticleSystem>().Play();
        StartCoroutine(delayShowRateUs());
    }

    /// <summary>
    /// After four seconds, shows the back button and asks for the rate-us popup; closing it sends
    /// the player to the map.
    /// </summary>
    IEnumerator delayShowRateUs()
    {
        yield return new WaitForSeconds(4);
        m_BackButton.SetActive(true);
        showRateUsSignal.Dispatch();
    }

    IEnumerator DelayShowVideoPopup()
    {
        yield return new WaitForSeconds(1f);
        m_MainController.ShowPopup("ShowViewVideoUIPrefab");
    }

    /// <summary>
    /// Crew sit at x -1000 in Start, DesignStage and DesignDance; the couple sit there only in
    /// Start and DesignStage, so DesignDance shows the couple alone and PlayDance onward shows
    /// everyone at x 0.
    /// </summary>
    void HideOrShowCharacters(DanceStep step)
    {
        Debug.LogError("-------" + step);
        float otherCrewPosX = 0;
        if (step == DanceStep.Start || step == DanceStep.DesignStage || step == DanceStep.DesignDance)
        {
            otherCrewPosX = -1000;
        }
        otherCrewsRoot.SetLocal_X(otherCrewPosX);
        if (step == DanceStep.DesignStage || step == DanceStep.Start)
        {
            mainCharacter.transform.parent.SetLocal_X(-1000);
        }
        else
            mainCharacter.transform.parent.SetLocal_X(0);
    }

    /// <summary>
    /// Dispatches DesignStage one frame later instead of from inside the Start handler.
    /// </summary>
    IEnumerator StartCheckStarNnum()
    {
        yield return new WaitForEndOfFrame();
        partyStepSignal.Dispatch(DanceStep.DesignStage);
    }

    /// <summary>
    /// The back-to-stage and Next buttons go through an interstitial first; the others act at once.
    /// </summary>
    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.Party_BackToDesignStage:
                MiniStoreManager.MiniType = CCMiniStoreType.DancePack;
                StartCoroutine(SwitchWithInterstitial(DanceStep.DesignStage));
                break;

            case GameButtonID.Party_PlayDance:
                partyStepSignal.Dispatch(DanceStep.PlayDance);
                break;

            case GameButtonID.Party_PauseDance:
                PauseGame();
                break;

            case GameButtonID.Party_ShowVideo:
                StartCoroutine(HideVideoDialogAndShowVideo());
                break;

            case GameButtonID.Close_VideoPopup:
                break;

            case GameButtonID.Scene_Next:
                StartCoroutine(SwitchWithInterstitial(DanceStep.DesignDance));
                break;
        }
    }

    /// <summary>
    /// isSwitch drops overlapping requests; touch is blocked and the stage music paused while the
    /// interstitial runs, and the step is dispatched only after it finishes.
    /// </summary>
    IEnumerator SwitchWithInterstitial(DanceStep step)
    {
        if (isSwitch)
        {
            yield break;
        }
        isSwitch = true;
        m_MainController.SetTouchEnable(false);
        PauseAnimBgMusic(true);
        yield return m_MainController.Interstitial.Show();
        PauseAnimBgMusic(false);
        m_MainController.SetTouchEnable(true);
        isSwitch = false;
        partyStepSignal.Dispatch(step);
    }

    private bool isSwitch = false;
    private bool IsPauseGame = false;

    /// <summary>
    /// IsPauseGame stops the popup opening twice; it is cleared when the pause popup closes, in
    /// OnRegister and in PlayEnd.
    /// </summary>
    void PauseGame()
    {
        if (IsPauseGame)
            return;
        AdManager.Instance.showAd(AdManager.SHOW_AD_TYPE.BUTTON);
        IsPauseGame = true;
        m_MainController.ShowPopup("PausePopup");
        PauseAnimBgMusic(true);
    }

    /// <summary>
    /// Previews a picked move during DesignDance: indices 0 to 22 set the Blend value and restart
    /// the Blend Tree on the couple, and each crew member gets the crew index from
    /// GetCrewAnimIndex.
    /// </summary>
    private void ProcessDanceSkillItemSelectEvent(int pAnimIndex)
    {
        if (gameData.curDanceStep != DanceStep.DesignDance)
            return;
        if (mainCharacter == null)
        {
            return;
        }

        if (pAnimIndex < 0 || pAnimIndex > 22)
        {
            return;
        }

        Debug.LogWarning(mainCharacter.Animation.animator.GetFloat("Blend") + "+" + pAnimIndex);
        mainCharacter.Animation.animator.SetFloat("Blend", pAnimIndex);
        mainCharacter.Animation.animator.Play("Blend Tree", 0, 0);

        boyCharacter.Animation.animator.SetFloat("Blend", pAnimIndex);
        boyCharacter.Animation.animator.Play("Blend Tree", 0, 0);

        foreach (var item in othercharacterControl)
        {
            item.Animation.animator.SetFloat("Blend", gameData.GetCrewAnimIndex(pAnimIndex));
            item.Animation.animator.Play("Blend Tree", 0, 0);
        }
    }

    /// <summary>
    /// Makes SaveVideoData run at most once per scene instance.
    /// </summary>
    bool HaveSaveVideo = false;
    private const string VideoDataIndex = "Video_Index";
    /// <summary>
    /// Keeps a persistent count of saved videos: when the key is missing it is stored as 0, read
    /// back and raised to 1, so the first video gets showTimesIndex 1.
    /// </summary>
    void SaveVideoData()
    {
        if (HaveSaveVideo)
            return;
        HaveSaveVideo = true;
        int showIndex = 0;
        if (!m_Record.HasKey(VideoDataIndex))
        {
            m_Record.SetData(VideoDataIndex, showIndex);
        }
        showIndex = m_Record.GetInt(VideoDataIndex);
        showIndex++;
        Debug.LogWarning("Show Video Total Num " + showIndex);
        gameData.curRecordVideoData.showTimesIndex = showIndex;
        m_Record.SetData(VideoDataIndex, showIndex);

        //随机生成点赞数
        gameData.curRecordVideoData.likesNum = UnityEngine.Random.Range(15, 41);
        gameData.curRecordVideoData.timeBaseFactor = UnityEngine.Random.Range(60, 101);
        gameData.curRecordVideoData.saveTime = System.DateTime.Now.ToString();
        gameData.curRecordVideoData.fansNum = m_GameData.CharacterFans;
        gameData.curRecordVideoData.preViewTexturePath = "videoImage_" + CCTool.RecordCurTime();
        gameData.curRecordVideoData.isMy = true;
        // Writes the screenshot texture, which StartRecordTime may have captured, under the
        // preview path just stored in the recording.
        CCLoad.SaveTextureToPersistentDataPath(gameData.recordVideoTempTexture, gameData.curRecordVideoData.preViewTexturePath);
        {
            // One Clone result is appended to the player's video list and a Clone of that is
            // stored as the last video before the video data is saved.
            var copySaveData = gameData.curRecordVideoData.Clone();
            VideoData.Instance.AllVideosData.myDanceVideoData.Add(copySaveData);
            VideoData.Instance.AllVideosData.lastDanceVideoData = copySaveData.Clone();
            VideoData.Instance.SaveNewVideosData();
        }
    }

    /// <summary>
    /// The first five finishes use fixed scores, fan gains and trophies; from the sixth on, scores
    /// are random. TrophiesNum is reset to 0 first, and each path raises Like by 20, capped at 100
    /// (90 becomes 100).
    /// </summary>
    private void CalcuateScore()
    {
        int finishedCount = gameData.FinishedCount;
        gameData.TrophiesNum = 0;
        if (finishedCount < 6)
        {
            switch (finishedCount)
            {
                case 1:
                    gameData.SetCategoryScore(PartyScoreCategory.GirlStyle, 80);
                    gameData.SetCategoryScore(PartyScoreCategory.BoyStyle, 20);
                    gameData.SetCategoryScore(PartyScoreCategory.Dance, 75);
                    // The first finish sets fans to exactly 337, so the shown gain is 337 minus
                    // the previous count; later fixed cases add to the count.
                    gameData.CurShowAddFunsNum = 337 - m_GameData.CharacterFans;
                    m_GameData.CharacterFans = 337;
                    gameData.TrophiesNum = 2;
                    break;

                case 2:
                    gameData.SetCategoryScore(PartyScoreCategory.GirlStyle, 90);
                    gameData.SetCategoryScore(PartyScoreCategory.BoyStyle, 20);
                    gameData.SetCategoryScore(PartyScoreCategory.Dance, 90);
                    m_GameData.CharacterFans += 712;
                    gameData.CurShowAddFunsNum = 712;
                    gameData.TrophiesNum = 3;
                    break;

                case 3:
                    gameData.SetCategoryScore(PartyScoreCategory.GirlStyle, 70);
                    gameData.SetCategoryScore(PartyScoreCategory.BoyStyle, 55);
                    gameData.SetCategoryScore(PartyScoreCategory.Dance, 80);
                    m_GameData.CharacterFans += 970;
                    gameData.CurShowAddFunsNum = 970;
                    gameData.TrophiesNum = 2;
                    break;

                case 4:
                    gameData.SetCategoryScore(PartyScoreCategory.GirlStyle, 55);
                    gameData.SetCategoryScore(PartyScoreCategory.BoyStyle, 50);
                    gameData.SetCategoryScore(PartyScoreCategory.Dance, 40);
                    m_GameData.CharacterFans += 125;
                    gameData.CurShowAddFunsNum = 125;
                    gameData.TrophiesNum = 1;
                    break;

                case 5:
                    gameData.SetCategoryScore(PartyScoreCategory.GirlStyle, 85);
                    gameData.SetCategoryScore(PartyScoreCategory.BoyStyle, 65);
                    gameData.SetCategoryScore(PartyScoreCategory.Dance, 95);
                    m_GameData.CharacterFans += 1500;
                    gameData.CurShowAddFunsNum = 1500;
                    gameData.TrophiesNum = 3;
                    break;

                default:
                    break;
            }

            int likeValue = gameData.GetCategoryScore(PartyScoreCategory.Like) + 20;
            likeValue = Mathf.Clamp(likeValue, 0, 100);
            gameData.SetCategoryScore(PartyScoreCategory.Like, likeValue);
        }
        else
        {
            // Each style score adds 40 to 70 to its stored value and is clamped; for example 60
            // plus 55 is 115, stored as 100.
            int girlScore = gameData.GetCategoryScore(PartyScoreCategory.GirlStyle) + UnityEngine.Random.Range(40, 71); ;
            girlScore = Mathf.Clamp(girlScore, 0, 100);
            gameData.SetCategoryScore(PartyScoreCategory.GirlStyle, girlScore);

            int boyScore = gameData.GetCategoryScore(PartyScoreCategory.BoyStyle) + UnityEngine.Random.Range(40, 71);
            boyScore = Mathf.Clamp(boyScore, 0, 100);
            gameData.SetCategoryScore(PartyScoreCategory.BoyStyle, boyScore);

            int danceScore = UnityEngine.Random.Range(40, 71);
            // The dance score adds 20 when a rewarded video was used and 35 for a purchase; 60
            // plus 20 plus 35 is 115, clamped to 100.
            danceScore += gameData.UseRvInDance ? 20 : 0;
            danceScore += gameData.UseIapInDance ? 35 : 0;
            danceScore = Mathf.Clamp(danceScore, 0, 100);
            gameData.SetCategoryScore(PartyScoreCategory.Dance, danceScore);

            int likeValue = gameData.GetCategoryScore(PartyScoreCategory.Like) + 20;
            likeValue = Mathf.Clamp(likeValue, 0, 100);
            gameData.SetCategoryScore(PartyScoreCategory.Like, likeValue);

            // The gain is the score share times BaseFunsGaim, truncated, plus finishedCount times
            // ShowFactor; a total of 300 out of a max of 400 with a base of 1000 gives 750 before
            // the count term.
            gameData.CurShowAddFunsNum = (int)(((float)gameData.CategoryTotalScore() / (float)gameData.CategoryMaxScore) * (float)gameData.BaseFunsGaim) + finishedCount * gameData.ShowFactor;
            m_GameData.CharacterFans += gameData.CurShowAddFunsNum;
            int totalScore = PartyData.Instance.CategoryTotalScore();
            // Totals up to 150 earn one trophy, up to 300 two and up to 400 three; a total above
            // 400 keeps the 0 set at the top.
            if (totalScore <= 150)
            {
                gameData.TrophiesNum = 1;
            }
            else if (totalScore <= 300)
            {
                gameData.TrophiesNum = 2;
            }
            else if (totalScore <= 400)
            {
                gameData.TrophiesNum = 3;
            }
        }
    }

    /// <summary>
    /// pIndex must be a valid child of animPlayProcessUI; pVaule is shown as the fill amount.
    /// </summary>
    void SetAnimPlayProgressUI(int pIndex, float pVaule)
    {
        animPlayProcessUI.transform.GetChild(pIndex).GetComponent<Image>().fillAmount = pVaule;
    }

    void RecordCharacterData()
    {
        CCCharacterSaveData saveData = mainCharacter.GetSaveData();
        gameData.curRecordVideoData.girlCharacterData = saveData.GetJsonData().ToJson();
        CCCharacterSaveData boySaveData = boyCharacter.GetSaveData();
        gameData.curRecordVideoData.boyCharacterData = boySaveData.GetJsonData().ToJson();

        // The list is copied, so the recording holds its own list of crew JSON.
        gameData.curRecordVideoData.crewCharacterData = new List<string>(crewsSaveData);
    }

    /// <summary>
    /// Adds one prefab name per category in the layout's dictionary, in the dictionary's order.
    /// </summary>
    void RecordSceneModelsData()
    {
        PartyLyoutControl lyoutControl = GetComponentInChildren<PartyLyoutControl>();
        if (lyoutControl != null)
        {
            Dictionary<PartyCategory, int> dic = lyoutControl.PartyDict;
            foreach (var key in dic.Keys)
            {
                string prefabName = key.GetItemScenePrefabsName(dic[key]);
                gameData.curRecordVideoData.sceneModels.Add(prefabName);
            }
        }
    }

    /// <summary>
    /// Negative entries are empty slots and are skipped; each filled move counts toward
    /// achievements and goes into the recording in slot order.
    /// </summary>
    void RecordCharacterAnims()
    {
        for (int i = 0; i < gameData.designDanceDataArray.Length; i++)
        {
            if (gameData.designDanceDataArray[i] < 0)
            {
                continue;
            }
            m_MainController.SetDanceMovesAchievements(gameData.designDanceDataArray[i]);
            gameData.curRecordVideoData.animOrderIndex.Add(gameData.designDanceDataArray[i]);
        }
    }

    /// <summary>
    /// Waits a frame, starts the music, the timer and camera clip 1, then for each filled slot
    /// triggers the move on every character, waits until the main animator enters the Blend Tree
    /// and feeds its normalizedTime to the progress bar until it leaves.
    /// </summary>
    IEnumerator StartPlayDanceAnims()
    {
        yield return new WaitForEndOfFrame();
        PlayAnimBgMusic();
        tipEffect.SetActive(false);
        this.StartCoroutine(StartRecordTime());
        int curItemIndex = 0;
        isCameraAnimPlaying = true;
        StartCoroutine(StartPlayCameraAnim(1));
        Animator mainAnimator = mainCharacter.Animation.animator;
        // curItemIndex counts only filled slots, so slots [3, -1, 7] play move 3 on bar 0 and move
        // 7 on bar 1.
        int curDancePosIndex = 0;
        while (curDancePosIndex < gameData.designDanceDataArray.Length)
        {
            if (gameData.designDanceDataArray[curDancePosIndex] >= 0)
            {
                mainAnimator.SetTrigger("PlayDance");
                mainAnimator.SetFloat("Blend", gameData.designDanceDataArray[curDancePosIndex]);

                boyCharacter.Animation.animator.SetTrigger("PlayDance");
                boyCharacter.Animation.animator.SetFloat("Blend", gameData.designDanceDataArray[curDancePosIndex]);

                foreach (var item in othercharacterControl)
                {
                    item.Animation.animator.SetTrigger("PlayDance");
                    item.Animation.animator.SetFloat("Blend", gameData.GetCrewAnimIndex(gameData.designDanceDataArray[curDancePosIndex]));
                }
                while (!mainAnimator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
                {
                    yield return new WaitForEndOfFrame();
                }
                while (mainCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
                {
                    SetAnimPlayProgressUI(curItemIndex, mainCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                    yield return new WaitForEndOfFrame();
                }
                curItemIndex++;
            }
            curDancePosIndex++;
        }
        yield return new WaitForEndOfFrame();
        PauseAnimBgMusic(true);
        // The 0.2 s wait after clearing the flag lets the first camera follower see false and stop
        // before the flag is set again for clip 2; set back to back, the first loop would keep
        // running.
        isCameraAnimPlaying = false;
        mainAnimator.SetTrigger("End");
        boyCharacter.Animation.animator.SetTrigger("End");
        yield return new WaitForSeconds(0.2f);
        CCSound.Play("8.07");
        isCameraAnimPlaying = true;
        StartCoroutine(StartPlayCameraAnim(2));
        yield return new WaitForSeconds(3f);
        CCSound.ResumBgMusic();
        // Dispatching Finished changes curDanceStep, which also ends the StartRecordTime loop.
        partyStepSignal.Dispatch(DanceStep.Finished);
    }

    /// <summary>
    /// Ticks every 0.1 s while the step is PlayDance, toggling the tip effect when the tick is a
    /// multiple of 5, which is every half second, and takes one square screenshot, Screen.height/2
    /// on a side, at a random tick.
    /// </summary>
    IEnumerator StartRecordTime()
    {
        gameData.curTimeIndex = 0;
        int danceAnimTotalNum = 0;
        for (int i = 0; i < gameData.designDanceDataArray.Length; i++)
        {
            if (gameData.designDanceDataArray[i] < 0)
                continue;
            danceAnimTotalNum++;
        }
        // With four filled moves the value is 55*4-100 = 120, so the capture tick falls in 30 to
        // 119.
        danceAnimTotalNum = 55 * danceAnimTotalNum - 100;
        int randomCaptureTime = UnityEngine.Random.Range(danceAnimTotalNum / 4, danceAnimTotalNum);
        Debug.LogWarning(danceAnimTotalNum + " random capture time " + randomCaptureTime);
        while (gameData.curDanceStep == DanceStep.PlayDance)
        {
            yield return new WaitForSeconds(0.1f);
            if (gameData.curTimeIndex % 5 == 0)
            {
                tipEffect.SetActive(!tipEffect.activeSelf);
            }
            gameData.curTimeIndex += 1;
            if (randomCaptureTime == gameData.curTimeIndex)
            {
                gameData.recordVideoTempTexture = CCLoad.GetScreenShotWithRect(new Rect(0, 0, Screen.height / 2, Screen.height / 2), null, TextureFormat.RGB24);
                Debug.LogError("Screen Shot Scapture " + gameData.curTimeIndex);
            }
        }
        tipEffect.SetActive(false);
        gameData.curRecordVideoData.DebugDatas();
    }

    /// <summary>
    /// Chooses a clip by index, with longCamera set on clip 1 only when every slot holds a move,
    /// then each frame copies the rig's Camera001 position to the main camera and aims it at
    /// Camera001.Target until isCameraAnimPlaying is cleared.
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

        int danceAnimTotalNum = 0;
        for (int i = 0; i < gameData.designDanceDataArray.Length; i++)
        {
            if (gameData.designDanceDataArray[i] < 0)
                continue;
            danceAnimTotalNum++;
        }

        string playClipName = string.Empty;
        switch (pIndex)
        {
            case 0:
                playClipName = "FreeCamera";
                break;

            case 1:
                playClipName = "camera01";
                if (danceAnimTotalNum == PartyData.DanceListCount)
                {
                    cameraAnimator.SetBool("longCamera", true);
                }
                else
                {
                    cameraAnimator.SetBool("longCamera", false);
                }
                break;

            case 2:
                playClipName = "bouquets";
                break;

            default:
                break;
        }

        // An index with no clip ends here without touching the camera.
        if (string.IsNullOrEmpty(playClipName))
            yield break;

        cameraAnimator.Play(playClipName, 0, 0);
        Transform mainCameraTarget = cameraAnimParent.transform.GetChild(0).Find("Camera001");
        Transform mainCameraLook = cameraAnimParent.transform.GetChild(0).Find("Camera001.Target");
        while (isCameraAnimPlaying)
        {
            mMainCamera.transform.position = mainCameraTarget.position;
            if (pIndex != 100)
                mMainCamera.transform.LookAt(mainCameraLook);
            else
            {
                Vector3 direction = mainCameraLook.position - mMainCamera.transform.position;
                Quaternion rotation = Quaternion.LookRotation(direction);
                mMainCamera.transform.rotation = rotation;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Shows or hides one judge panel child by scaling it to one or zero.
    /// </summary>
    void SetJudgeEnAble(bool enable, int childOrder)
    {
        Vector3 scale = enable ? Vector3.one : Vector3.zero;
        JudjeParent.transform.GetChild(childOrder).localScale = scale;
    }

    /// <summary>
    /// Slides the judge panel up, then pops in the video dialog, with touch blocked until the
    /// animation ends.
    /// </summary>
    IEnumerator ShowVideoDialog()
    {
        m_MainController.SetTouchEnable(false);
        LeanTween.moveLocalY(JudjeParent, 0f, 0.2f);
        yield return new WaitForSeconds(0.4f);
        LeanTween.scale(JudjeParent.transform.GetChild(0).gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
        CCSound.Play(GameAudioType.Story_Move);
        yield return new WaitForSeconds(0.2f);
        m_MainController.SetTouchEnable(true);
    }

    /// <summary>
    /// Shrinks the video dialog, slides the panel down to -400, and then requests playback of
    /// random video data.
    /// </summary>
    IEnumerator HideVideoDialogAndShowVideo()
    {
        if (gameData.FinishedCount == 1)
            CCFlurry.Count("FirstTimeFlow_15_Prom_Voting");
        m_MainController.SetTouchEnable(false);
        LeanTween.scale(JudjeParent.transform.GetChild(0).gameObject, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
        CCSound.Play(GameAudioType.Story_Scale);
        yield return new WaitForSeconds(0.3f);
        LeanTween.moveLocalY(JudjeParent, -400, 0.2f);
        yield return new WaitForSeconds(0.2f);
        m_MainController.SetTouchEnable(true);
        gameData.playRecordVideoByVideoDataSignal.Dispatch(RecordVideoData.CreateRandomVideoData());
    }

    /// <summary>
    /// Sets both characters waving, shows the panel, counts down 3, 2, 1, 0 with one tick sound a
    /// second, hides it, then shows the score control and allows the rank popup.
    /// </summary>
    IEnumerator ShowFinalScoreDialog()
    {
        if (gameData.FinishedCount == 1)
            CCFlurry.Count("FirstTimeFlow_17_Prom_Scores");
        mainCharacter.Animation.animator.SetBool("wave", true);
        boyCharacter.Animation.animator.SetBool("wave", true);
        Text titleText = JudjeParent.transform.GetChild(1).Find("Text_Content").GetComponent<Text>();
        titleText.text = "3";
        m_MainController.SetTouchEnable(false);
        LeanTween.moveLocalY(JudjeParent, 0f, 0.4f);
        yield return new WaitForSeconds(0.6f);
        LeanTween.scale(JudjeParent.transform.GetChild(1).gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
        CCSound.Play(GameAudioType.Story_Move);
        yield return new WaitForSeconds(0.2f);
        CCSound.Play("6.01");
        yield return new WaitForSeconds(1f);
        CCSound.Play("6.01");
        titleText.text = "2";
        yield return new WaitForSeconds(1f);
        CCSound.Play("6.01");
        titleText.text = "1";
        yield return new WaitForSeconds(1f);
        CCSound.Play("6.01");
        titleText.text = "0";
        yield return new WaitForSeconds(0.1f);
        LeanTween.scale(JudjeParent.transform.GetChild(1).gameObject, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
        CCSound.Play(GameAudioType.Story_Scale);
        yield return new WaitForSeconds(0.3f);
        LeanTween.moveLocalY(JudjeParent, -400, 0.4f);
        yield return new WaitForSeconds(0.4f);
        m_MainController.SetTouchEnable(true);
        scoreControl.gameObject.SetActive(true);
        RankPopControl.ShowEnable = true;
        // From here on the back key can close the score popup.
        haveShowScore = true;
    }

    /// <summary>
    /// Does nothing when sound is off or no music object or AudioSource is found; otherwise pauses
    /// or plays the stage music together with the game object sounds.
    /// </summary>
    private void PauseAnimBgMusic(bool pPause)
    {
        if (!CCSound.GetSoundEnable())
            return;
        curMusicParent = layoutControl.m_Scene_music;
        if (curMusicParent == null)
            return;
        var audioCom = curMusicParent.GetComponent<AudioSource>();
        if (audioCom == null)
            return;
        if (pPause)
        {
            audioCom.Pause();
            CCSound.PauseGameObjectSound();
        }
        else
        {
            audioCom.Play();
            CCSound.UnPauseGameObjectSound();
        }
    }

    //bug 里需求在动作开始时才播放背景
    private void PlayAnimBgMusic()
    {
        // Restarts the chosen stage music from time 0 at full volume; StartPlayDanceAnims calls
        // this as the first move begins.
        if (!CCSound.GetSoundEnable())
            return;
        curMusicParent = layoutControl.m_Scene_music;
        if (curMusicParent == null)
            return;
        AudioSource audioCom = curMusicParent.GetComponentInChildren<AudioSource>();
        if (audioCom == null)
            return;
        audioCom.volume = 1;
        audioCom.time = 0;
        audioCom.Play();
    }

    /// <summary>
    /// Returning true consumes the back key: design goes back to the stage, play opens pause, video
    /// view skips to playback unless a recording is playing, and steps without a case use the base
    /// behavior.
    /// </summary>
    protected override bool OnBackButtonPress()
    {
        switch (gameData.curDanceStep)
        {
            case DanceStep.DesignDance:
                StartCoroutine(SwitchWithInterstitial(DanceStep.DesignStage));
                return true;
            case DanceStep.PlayDance:
                PauseGame();
                return true;
            case DanceStep.Finished:
                return true;
            case DanceStep.ViewVideo:
                if (gameData.isPlayingRecord)
                {
                    return false;
                }
                StartCoroutine(HideVideoDialogAndShowVideo());
                return true;
            case DanceStep.ShowFinalScore:
                if (!haveShowScore)
                    return false;
                scoreControl.ClosePopup();
                return true;
            case DanceStep.GetPride:
                return true;
            default:
                return base.OnBackButtonPress();
        }
    }
}
