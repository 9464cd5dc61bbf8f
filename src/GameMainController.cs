/*
 * Acts as the game-wide hub attached to a scene object. In Start it publishes itself as the static
 * Instance, copies the install flag from the injected record into game data, may hold back
 * interstitials during the first session, and attaches a CCBehavior child. Static accessors for
 * the UI camera, UI canvas and scene manager look their objects up lazily and cache them on
 * Instance, so they work only after Start has run. Other members wrap touch masking, popups, the
 * activity indicator, time scale, social-service authentication and leaderboards, plus achievement
 * counters that are kept in the record and add fans to game data. A static extension class maps
 * scene IDs to scene names and analytics names, and maps names back to IDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using DG.Tweening;
using UnityEngine;
using strange.extensions.injector;
using Zenmenia.Service.PopUp;
using Zenmenia.Service.SceneSwitch;
using Zenmenia.Service;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameMainController : GameView
{
    public static GameMainController Instance;

    /// <summary>
    /// Reads through Instance, so it throws a NullReferenceException if accessed before Start has
    /// assigned Instance.
    /// </summary>
    public static TabTale.Zenmenia.GameRecordStateModel Record
    {
        get { return GameMainController.Instance.gameRecord; }
    }

    [Inject]
    public TabTale.Zenmenia.GameRecordStateModel gameRecord { get; set; }

    [Inject]
    public TabTale.Zenmenia.GameData gameData { get; set; }

    [Inject]
    public TabTale.NetworkCheck networkCheck { get; set; }

    [Inject]
    public IModalityManager m_PopManager { get; set; }

    [Inject]
    public UpdateRvButtonSignal refreshRvSignal { get; set; }

    public CCInterstitialControl Interstitial
    {
        get { return m_Interstitial; }
    }

    [Inject]
    public SceneStatusChangedSingal m_StatusChangedSignal { get; set; }
    public Camera m_UICamera;
    public GameObject m_CanvasUI;
    public CCSceneBase m_SceneManager;

    /// <summary>
    /// The setter stores the value first and then dispatches it on the signal injected into
    /// Instance. Every assignment notifies listeners, even when the value is unchanged.
    /// </summary>
    public static SceneStatus SceneStaus
    {
        get { return m_SceneStaus; }
        set
        {
            m_SceneStaus = value;
            GameMainController.Instance.m_StatusChangedSignal.Dispatch(value);
        }
    }

    /// <summary>
    /// The field is static, so the status is shared rather than per object; it starts as Play.
    /// </summary>
    protected static SceneStatus m_SceneStaus = SceneStatus.Play;

    /// <summary>
    /// Returns true for every status except Play, so with the initial Play value it returns false.
    /// </summary>
    public static bool StatusEnableTouch()
    {
        return m_SceneStaus != SceneStatus.Play;
    }


    protected override void AddListeners()
    {
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }

    private Transform canvasDialogTrans;
    private static CCGuideManager m_Guide;

    [SerializeField]
    private ScreenMaskControl m_ScreenMask;
    [SerializeField]
    private FingerGestures m_FingerGestures;
    [SerializeField]
    private CCInterstitialControl m_Interstitial;

    protected override void Start()
    {
        // Every static accessor below goes through Instance, so it is assigned before anything
        // else in Start runs.
        GameMainController.Instance = this;
        base.Start();

        // The record's flag is copied into game data before gameData.Init runs further down.
        gameData.AppIsNewInstalled = gameRecord.AppIsNewInstalled;
        Debug.LogWarning("Is App New Installed ? " + gameData.AppIsNewInstalled + " Current Version : " + gameRecord.AppVersion);

        // Interstitials are allowed by default. In the first session (SessionNumber 1) they are
        // blocked, and the coroutine lifts the block after 180 seconds.
        shouldShowInsterstitial = true;
        if (CCBehavior.SessionNumber == 1)
        {
            shouldShowInsterstitial = false;
            StartCoroutine(LimitInsterstitialShow());
        }

        //初始化游戏数据
        gameData.Init();

        AddBehavior();
    }
    /// <summary>
    /// 添加统计行为
    /// </summary>
    void AddBehavior()
    {
        GameObject goBehavior = new GameObject("BehaviorInfo");
        goBehavior.transform.parent = transform;
        goBehavior.AddComponent<CCBehavior>();

    }
    void OnApplicationQuit()
    {
        SendAppClosedFlurry();
    }

    /// <summary>
    /// Only the transition into pause reports a close; resuming sends nothing.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            SendAppClosedFlurry();
        }
    }

    /// <summary>
    /// Counts App_Closed through CCFlurry, passing the parameters from the current scene manager's
    /// GetEntryProgressFlurry. The count is skipped when no CCSceneBase can be found, which the
    /// SceneManager getter checks with FindObjectOfType.
    /// </summary>
    private void SendAppClosedFlurry()
    {
        if (SceneManager == null)
            return;

        CCFlurry.Count("App_Closed", SceneManager.GetEntryProgressFlurry().ToArray());
    }

    private bool mIndicatorIsShowing = false;
    private string indicatorText = string.Empty;

    /// <summary>
    /// mIndicatorIsShowing pairs start with stop. A second start while the indicator shows is
    /// ignored, and a stop with nothing showing does nothing, so the native indicator is started
    /// and stopped at most once per cycle.
    /// </summary>
    public void StartActivityIndicator(string pIndicatorText)
    {
        if (mIndicatorIsShowing)
            return;

        mIndicatorIsShowing = true;

        indicatorText = pIndicatorText;

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
    }

    public void StopActivityIndicator()
    {
        if (!mIndicatorIsShowing)
            return;

        mIndicatorIsShowing = false;

        indicatorText = string.Empty;

        Handheld.StopActivityIndicator();
    }


    /// <summary>
    /// On Android and iOS it checks the pointer of the first touch, so it needs at least one active
    /// touch when read. On other platforms the mouse pointer is tested.
    /// </summary>
    public bool IsUITouched
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
            }
            else {
                return EventSystem.current.IsPointerOverGameObject();
            }
        }
    }

    public bool shouldShowInsterstitial { get; set; }
    /// <summary>
    /// Polls at the end of each frame until Time.time passes the deadline. Time.time is scaled
    /// time, so while PauseGame holds timeScale at 0 the 180 seconds do not run down.
    /// </summary>
    private IEnumerator LimitInsterstitialShow()
    {

        float pLimitTime = Time.time + 180f;

        while (pLimitTime > Time.time)
        {
            yield return new WaitForEndOfFrame();
        }

        shouldShowInsterstitial = true;
    }

    /// <summary>
    /// While sceneSwitchControl is non-null, further calls return without effect, so only one
    /// switch object exists until the field is set back to null.
    /// </summary>
    public static void EnterScene(GameSceneID ID)
    {
        if (GameMainController.sceneSwitchControl != null)
            return;

        GameMainController.sceneSwitchControl = SceneSwitchControl.Create(ID);
    }

    #region Scene Switch Control
    public static SceneSwitchControl sceneSwitchControl;
    #endregion

    #region ScreenMask Control
    public void SetTouchEnable(bool enable)
    {
        m_ScreenMask.SetTouchEnable(enable);
    }
    public bool GetTouchEnable()
    {
        return !m_ScreenMask.IsMaskPresent;
    }
    #endregion
    #region Finger Control
    public void SetFingerEnable(bool enable)
    {
        m_FingerGestures.enabled = enable;
    }
    #endregion
    #region PopUp Control
    public void ShowPopup(string name)
    {
        m_PopManager.Add(new AppModalHandle(name), true, false);
    }

    public void ShowPopup(string name, IModalMaskType maskType)
    {
        m_PopManager.Add(new AppModalHandle(name, maskType), true, false);
    }

    public bool isPopupShowing
    {
        get
        {
            return m_PopManager.IsModalPresent;
        }
    }

    #endregion

    #region Camera & Canvas & SceneManger
    /// <summary>
    /// Looks the camera up by the UICamera tag on first use and then caches it on Instance;
    /// assigning a value replaces the cache. If no tagged object exists, calling GetComponent on
    /// the null result throws.
    /// </summary>
    public static Camera UICamera
    {
        get
        {
            if (Instance.m_UICamera == null)
                Instance.m_UICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

            return Instance.m_UICamera;
        }
        set { Instance.m_UICamera = value; }
    }

    public static GameObject Canvas_UI
    {
        get
        {
            if (Instance.m_CanvasUI == null)
                Instance.m_CanvasUI = GameObject.FindWithTag("Canvas_UI");

            return Instance.m_CanvasUI;
        }
        set { Instance.m_CanvasUI = value; }
    }

    /// <summary>
    /// Falls back to the first CCSceneBase found in the loaded scenes. It returns null when none
    /// exists, a case that SceneManagerRoot and SendAppClosedFlurry both check.
    /// </summary>
    public static CCSceneBase SceneManager
    {
        get
        {
            if (Instance.m_SceneManager == null)
                Instance.m_SceneManager = GameObject.FindObjectOfType<CCSceneBase>();

            return Instance.m_SceneManager;
        }
        set { Instance.m_SceneManager = value; }
    }

    public static Transform SceneManagerRoot
    {
        get
        {
            return SceneManager == null ? null : SceneManager.transform;
        }

    }
    #endregion

    #region view flow guide

    /// <summary>
    /// Created once and kept in a static field. It finds the Canvas_UI-tagged object directly
    /// rather than through Canvas_UI, so m_CanvasUI is not filled here. Without that object, the
    /// first Canvas under the UI camera becomes the parent.
    /// </summary>
    public static CCGuideManager Guide
    {
        get
        {
            if (m_Guide == null)
            {
                GameObject canvasGO = GameObject.FindGameObjectWithTag("Canvas_UI");
                Transform rootNode = canvasGO == null ? null : canvasGO.transform;
                if (rootNode == null)
                {
                    rootNode = UICamera.GetComponentInChildren<Canvas>().transform;
                }

                m_Guide = CCGuideManager.Create(rootNode);
            }
            return m_Guide;
        }
    }

    #endregion

    /// <summary>
    /// Finds the object named DialogCanvas, takes the mask image of its ModalsCanvas child, keeps
    /// the RGB and replaces only the alpha. With the default 0 the mask becomes fully transparent.
    /// </summary>
    public static void SetCommonMaskAlpha(float pAlpha = 0.0f)
    {
        GameObject mask = GameObject.Find("DialogCanvas").GetComponentInChildren<ModalsCanvas>().mask;
        Image maskImage = mask.GetComponent<Image>();
        Color tempColor = maskImage.color;
        maskImage.color = new Color(tempColor.r, tempColor.g, tempColor.b, pAlpha);
    }

    /// <summary>
    /// Uses the same lookup to write the fixed alpha 0.643137264 back. Both mask methods throw if
    /// no object named DialogCanvas exists.
    /// </summary>
    public static void ResetCommonMaskAlpha()
    {
        GameObject mask = GameObject.Find("DialogCanvas").GetComponentInChildren<ModalsCanvas>().mask;
        Image maskImage = mask.GetComponent<Image>();
        Color tempColor = maskImage.color;
        maskImage.color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.643137264f);
    }

    private float CurTimeScale = 1;
    /// <summary>
    /// Saves the current scale so ResumeGame can restore it. For example, 1 is saved, the scale is
    /// set to 0, and ResumeGame sets it back to 1.
    /// </summary>
    public void PauseGame()
    {
        CurTimeScale = Time.timeScale;
        Time.timeScale = 0f;
    }
    public void ResumeGame()
    {
        Time.timeScale = CurTimeScale;
    }


    private bool m_OnFocus;
    DateTime m_LoseFocusTime;
    /// <summary>
    /// Losing focus records the time. Regaining focus after more than five minutes clears the
    /// rewarded-video release state in GameData and dispatches the refresh signal if it was
    /// injected. Before any focus loss, m_LoseFocusTime holds DateTime's default value, so the
    /// first focus gain exceeds five minutes and triggers the clear.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            if ((DateTime.Now - m_LoseFocusTime).TotalMinutes > 5)
            {
                TabTale.Zenmenia.GameData.Instance.ClearRvRelease();
                if (refreshRvSignal != null) refreshRvSignal.Dispatch();
            }
        }
        else
        {
            m_LoseFocusTime = DateTime.Now;
        }
    }

    public RecordVideoData CreateRandomVideoData()
    {
        return new RecordVideoData();
    }


    #region GameCenter
    [Inject]
    public ISocialService socialService { get; set; }
    [Inject]
    public TabTale.LeaderboardConfigModel leaderboardConfigModel { get; set; }
    [Inject]
    public RequestShowLeaderboardSignal showLeaderboardSignal { get; set; }
    [Inject]
    public RequestShowAchievementsSignal showAchievementsSignal { get; set; }
    bool hasAuthenticated = false;

    /// <summary>
    /// The handler is subscribed before the coroutine starts, so an authentication result raised by
    /// Init is received.
    /// </summary>
    public void ProcessAuthenticateGameCenter()
    {
        socialService.onAuthenticateEvent += onAuthenticateEvent;
        StartCoroutine(AuthenticateGameCenter());
    }

    /// <summary>
    /// Checks the connection every half second with no time limit. Once connected, it calls Init
    /// only when not already authenticated; the result arrives through onAuthenticateEvent.
    /// </summary>
    private IEnumerator AuthenticateGameCenter()
    {
        bool hasConnection = networkCheck.HasInternetConnection();
        while (!hasConnection)
        {
            yield return new WaitForSeconds(.5f);
            hasConnection = networkCheck.HasInternetConnection();
        }
        if (!socialService.IsAuthenticated)
        {
            socialService.Init();
        }
    }

    /// <summary>
    /// On success it pushes the current CharacterFans to leaderboard_prom_queen and caches the
    /// authentication state in hasAuthenticated. A failure is only logged.
    /// </summary>
    private void onAuthenticateEvent(bool success)
    {
        Debug.LogWarning("onAuthenticateEvent " + success);
        if (success)
        {
            //同步排行榜数据
            SetLeaderboardScore("leaderboard_prom_queen", gameData.CharacterFans);

            hasAuthenticated = socialService.IsAuthenticated;
        }
    }

    /// <summary>
    /// There are three outcomes. With no connection, Store_NoInternet is shown. When connected and
    /// authenticated, the show signal is dispatched. When connected but not authenticated,
    /// authentication starts and NoSocialServicePopup is shown in the same call. ShowAchievements
    /// follows the same path with the achievements signal.
    /// </summary>
    public void ShowLeaderboard()
    {
        if (networkCheck.HasInternetConnection())
        {
            Debug.Log("PassedConnectionCheck");
            if (socialService.IsAuthenticated)
            {
                Debug.Log("LeaderBoardButton.IsAuthenticated");
                showLeaderboardSignal.Dispatch();
            }
            else {
                socialService.Authenticate();
                ShowPopup("NoSocialServicePopup", IModalMaskType.NonMasked);
            }
        }
        else
        {
            ShowPopup("Store_NoInternet", IModalMaskType.NonMasked);
        }
    }

    public void ShowAchievements()
    {
        if (networkCheck.HasInternetConnection())
        {
            Debug.LogError("PassedConnectionCheck");
            if (socialService.IsAuthenticated)
            {
                Debug.LogError("LeaderBoardButton.IsAuthenticated");
                showAchievementsSignal.Dispatch();
            }
            else {
                socialService.Authenticate();
                ShowPopup("NoSocialServicePopup", IModalMaskType.NonMasked);
            }
        }
        else
        {
            ShowPopup("Store_NoInternet", IModalMaskType.NonMasked);
        }
    }

    public void SetAchievementProgress(string pAchieveName, int pProgress)
    {
    }

    /// <summary>
    /// Translates the name into a platform leaderboard ID through the config model before
    /// submitting the score.
    /// </summary>
    public void SetLeaderboardScore(string pLeaderboardName, int pScore)
    {
        string aLeaderboardID = leaderboardConfigModel.GetLeaderboardId(pLeaderboardName);
        socialService.SetPlayerScore(aLeaderboardID, pScore);
    }


    #region Dress-Up
    /// <summary>
    /// Duplicate dress ids return before anything is counted. Because the list grows by one per new
    /// id, the switch matches exactly when the 10th, 50th or 150th distinct id is recorded, adding
    /// 5, 50 or 100 fans; any other count adds nothing.
    /// </summary>
    public void SetDressupAchievements(string pDressId)
    {
        if (gameRecord.dressupAchievementsList.Contains(pDressId))
            return;

        gameRecord.dressupAchievementsList.Add(pDressId);
        // Assigns the list back through the property so its setter runs with the updated list. Add
        // alone changes the list without going through the setter.
        gameRecord.dressupAchievementsList = gameRecord.dressupAchievementsList;


        string aAchievementName = string.Empty;
        switch (gameRecord.dressupAchievementsList.Count)
        {
            case 10:
                aAchievementName = "achievement_fashionista_i";
                gameData.CharacterFans += 5;
                break;
            case 50:
                aAchievementName = "achievement_fashionista_ii";
                gameData.CharacterFans += 50;
                break;
            case 150:
                aAchievementName = "achievement_fashionista_iii";
                gameData.CharacterFans += 100;
                break;
        }

        if (!string.IsNullOrEmpty(aAchievementName))
            Debug.LogError("Achievement " + aAchievementName);
    }
    #endregion

    #region Makeup
    /// <summary>
    /// Follows the dress-up pattern with makeup ids. The 10th, 30th and 80th distinct ids add 5, 50
    /// and 100 fans.
    /// </summary>
    public void SetMakeupAchievements(string pMakeupId)
    {
        if (gameRecord.makeupAchievementsList.Contains(pMakeupId))
            return;

        gameRecord.makeupAchievementsList.Add(pMakeupId);
        gameRecord.makeupAchievementsList = gameRecord.makeupAchievementsList;

        string aAchievementName = string.Empty;
        switch (gameRecord.makeupAchievementsList.Count)
        {
            case 10:
                aAchievementName = "achievement_makeovermagician_i";
                gameData.CharacterFans += 5;
                break;
            case 30:
                aAchievementName = "achievement_makeovermagician_ii";
                gameData.CharacterFans += 50;
                break;
            case 80:
                aAchievementName = "achievement_makeovermagician_iii";
                gameData.CharacterFans += 100;
                break;
        }

        if (!string.IsNullOrEmpty(aAchievementName))
            Debug.LogError("Achievement " + aAchievementName);
    }
    #endregion

    #region NailSalon
    /// <summary>
    /// Follows the same pattern for nail ids. The 2nd, 10th and 20th distinct ids add 5, 10 and 20
    /// fans.
    /// </summary>
    public void SetNailSalonAchievements(string pNailID)
    {
        if (gameRecord.nailAchievementsList.Contains(pNailID))
            return;

        gameRecord.nailAchievementsList.Add(pNailID);
        gameRecord.nailAchievementsList = gameRecord.nailAchievementsList;

        string aAchievementName = string.Empty;
        switch (gameRecord.nailAchievementsList.Count)
        {
            case 2:
                aAchievementName = "achievement_nailfreak_i";
                gameData.CharacterFans += 5;
                break;
            case 10:
                aAchievementName = "achievement_nailfreak_ii";
                gameData.CharacterFans += 10;
                break;
            case 20:
                aAchievementName = "achievement_nailfreak_iii";
                gameData.CharacterFans += 20;
                break;
        }

        if (!string.IsNullOrEmpty(aAchievementName))
            Debug.LogError("Achievement " + aAchievementName);
    }
    #endregion

    #region dance
    /// <summary>
    /// Follows the same pattern with integer move indices. The 3rd, 8th and 16th distinct indices
    /// add 5, 50 and 100 fans.
    /// </summary>
    public void SetDanceMovesAchievements(int pIndex)
    {
        if (gameRecord.danceMovesAchievementsList.Contains(pIndex))
            return;

        gameRecord.danceMovesAchievementsList.Add(pIndex);
        gameRecord.danceMovesAchievementsList = gameRecord.danceMovesAchievementsList;

        string aAchievementName = string.Empty;
        switch (gameRecord.danceMovesAchievementsList.Count)
        {
            case 3:
                aAchievementName = "achievement_choreographystar_i";
                gameData.CharacterFans += 5;
                break;
            case 8:
                aAchievementName = "achievement_choreographystar_ii";
                gameData.CharacterFans += 50;
                break;
            case 16:
                aAchievementName = "achievement_choreographystar_iii";
                gameData.CharacterFans += 100;
                break;
        }

        if (!string.IsNullOrEmpty(aAchievementName))
            Debug.LogError("Achievement " + aAchievementName);
    }
    #endregion

    #region hair
    /// <summary>
    /// Keeps a running total under HairSalonAchievements instead of a set of ids, so repeats count.
    /// The key is seeded with 0 on first use. A tier matches only on exact equality: with pNum 2, a
    /// total going from 6 to 8 grants the second tier, while one going from 1 to 3 matches no case.
    /// </summary>
    public void SetHairSalonAchievements(int pNum)
    {
        string _key = "HairSalonAchievements";
        if (!gameRecord.HasKey(_key))
        {
            gameRecord.SetData(_key, 0);
        }
        // The clamp keeps the total from dropping below 0 when pNum is negative; for example, a
        // total of 1 with pNum -3 stores 0.
        int aNum = Mathf.Clamp(gameRecord.GetInt(_key) + pNum, 0, int.MaxValue);
        gameRecord.SetData(_key, aNum);

        string aAchievementName = string.Empty;
        switch (aNum)
        {
            case 2:
                aAchievementName = "achievement_hair_master_i";
                gameData.CharacterFans += 5;
                break;
            case 8:
                aAchievementName = "achievement_hair_master_ii";
                gameData.CharacterFans += 50;
                break;
            case 16:
                aAchievementName = "achievement_hair_master_iii";
                gameData.CharacterFans += 100;
                break;
        }

        if (!string.IsNullOrEmpty(aAchievementName))
            Debug.LogError("Achievement " + aAchievementName);
    }
    #endregion

    /// <summary>
    /// A lower league number reaches more tiers, and the keys are stored with 0 only to mark their
    /// presence for HasKey. Each tier is checked independently, so pLeague 15 grants in one call
    /// every tier not yet held: 5+100+1000=1105 fans, returning true. A value of 90 grants nothing,
    /// and a negative value returns false before any check.
    /// </summary>
    public bool SetLeagueAchievements(int pLeague)
    {
        if (pLeague < 0) return false;

        bool aAchieve = false;

        if (pLeague <= 80 && !gameRecord.HasKey("LeagueAchievements_3"))
        {
            gameRecord.SetData("LeagueAchievements_3", 0);
            Debug.LogError("Achievement achievement_royal_couple_i");
            gameData.CharacterFans += 5;
            aAchieve = true;
        }

        if (pLeague <= 60 && !gameRecord.HasKey("LeagueAchievements_2"))
        {
            gameRecord.SetData("LeagueAchievements_2", 0);
            Debug.LogError("Achievement achievement_royal_couple_ii");
            gameData.CharacterFans += 100;
            aAchieve = true;
        }

        if (pLeague <= 20 && !gameRecord.HasKey("LeagueAchievements_1"))
        {
            gameRecord.SetData("LeagueAchievements_1", 0);
            Debug.LogError("Achievement achievement_royal_couple_iii");
            gameData.CharacterFans += 1000;
            aAchieve = true;
        }

        return aAchieve;
    }
    #endregion
}

public static class GameSceneIDExtensions
{
    /// <summary>
    /// Returns the scene name for each mapped ID across two switches. Any other value, such as
    /// None, yields the string "null" rather than a null reference.
    /// </summary>
    public static string GetSceneName(this GameSceneID ID)
    {
        switch (ID)
        {
            case GameSceneID.CoverPage:
                return "CoverPage";
            case GameSceneID.Clinic:
                return "Clinic";
            case GameSceneID.Singroom:
                return "Sing";
            case GameSceneID.HomePlay:
                return "HomePlay";
            case GameSceneID.Feed:
                return "Feed";
            case GameSceneID.Party:
                return "Party";
            case GameSceneID.PartyEntrance:
                return "PartyEntrance";
            case GameSceneID.CoverShoot:
                return "CoverShoot";
            case GameSceneID.MakeUp:
                return "Makeup";
            case GameSceneID.HairSalon:
                return "HairSalon";
            case GameSceneID.PersonalShopper:
                return "PersonalShopper";
            case GameSceneID.Dress_Boy:
                return "Dress_Boy";
            case GameSceneID.Dress_Girl:
                return "Dress_Girl";
            case GameSceneID.FaceMorph:
                return "FaceMorph";
            case GameSceneID.NailSalon:
                return "NailSalon";
        }

        switch (ID)
        {
            case GameSceneID.Map:
                return "Map";
            case GameSceneID.Spa:
                return "Spa";
            case GameSceneID.Dress:
                return "Dress";
        }

        return "null";
    }

    /// <summary>
    /// Returns the label used for analytics. Party and PartyEntrance both report Prom, while IDs
    /// such as Clinic, Feed or Dress fall through to "null".
    /// </summary>
    public static string GetFlurrySceneName(this GameSceneID ID)
    {
        switch (ID)
        {
            case GameSceneID.MakeUp:
                return "MU";
            case GameSceneID.Dress_Girl:
                return "DU";
            case GameSceneID.Dress_Boy:
                return "Boy DU";
            case GameSceneID.CoverShoot:
                return "Cover Shoot";
            case GameSceneID.HairSalon:
                return "Hair Salon";
            case GameSceneID.FaceMorph:
                return "Face";
            case GameSceneID.Party:
                return "Prom";
            case GameSceneID.PartyEntrance:
                return "Prom";
            case GameSceneID.NailSalon:
                return "Nail Salon";
        }

        switch (ID)
        {
            case GameSceneID.Map:
                return "Map";
            case GameSceneID.CoverPage:
                return "Cover";
            case GameSceneID.Spa:
                return "Spa";
        }
        return "null";
    }

    /// <summary>
    /// Compares lowercase forms, so "makeup" and "MAKEUP" both give MakeUp. It returns the first
    /// value in Enum.GetValues order whose name matches, or None when none does. Because unmapped
    /// values all map to "null", passing "null" returns the first unmapped value. A null sceneName
    /// throws on ToLower.
    /// </summary>
    public static GameSceneID GetSceneID(this string sceneName)
    {
        foreach (GameSceneID ID in Enum.GetValues(typeof(GameSceneID)))
        {
            if (GetSceneName(ID).ToLower() == sceneName.ToLower())
                return ID;
        }

        return GameSceneID.None;
    }
}
