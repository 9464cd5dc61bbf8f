/*
 * Runs a scene change behind a transition overlay that survives level loads. Create loads the
 * overlay prefab and records the current and target scenes, and Start then drives LoadScene.
 * LoadScene disables touch and clears the current scene's controller references. It then loads an
 * intermediate Empty scene to free assets, may show an interstitial, and loads the target. After
 * waiting while GameKeepTransitionSignal holds it, it re-enables touch, dispatches
 * GameLoadLevelFinishedSignal and destroys itself.
 */
using System;
using System.Collections;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;

public class SceneSwitchControl : TabTale.GameView
{

    private const string targetSceneTransitionResName = "UI Scene Transition";
    private bool mIsInterstitlaAdClosed;
    private bool m_SoundEnable;
    private bool m_OnKeepTransition = false;
    [Inject]
    public GameKeepTransitionSignal m_KeepSignal { get; set; }
    [Inject]
    public GameLoadLevelFinishedSignal m_FishedSignal { get; set; }
    [Inject]
    public GameMainController m_MainControl { get; set; }
    [SerializeField]
    private Transform m_LeftTrans;
    [SerializeField]
    private Transform m_RightTrans;
    [SerializeField]
    private Transform m_Logo;
    [SerializeField]
    private GameObject m_Loading;

    private GameSceneID m_FromSceneID;
    private GameSceneID m_EnterSceneID;

    public static SceneSwitchControl Create(GameSceneID ID)
    {
        SceneSwitchControl control = CCLoad.Load<SceneSwitchControl>("UI Scene Transition", null);
        control.SetEnterSceneID(ID);
        return control;
    }

    public void SetEnterSceneID(GameSceneID ID)
    {
        // The source scene must be read before LoadScene sets CurSceneID to the target, because it
        // decides whether an interstitial is shown.
        this.m_FromSceneID = TabTale.Zenmenia.GameData.Instance.CurSceneID;
        this.m_EnterSceneID = ID;
    }

    protected override void Awake()
    {
        base.Awake();
        // The panels start 700 units off each side and the logo 800 units above, out of view until
        // ShowBg slides them in.
        this.m_LeftTrans.SetLocal_X(-700f);
        this.m_RightTrans.SetLocal_X(700f);
        this.m_Logo.SetLocal_Y(800f);
    }

    private IEnumerator ShowBg()
    {
        yield return new WaitForEndOfFrame();
        // The panels are moved to their closed position so InitUIs measures lines against the
        // final layout, then moved back off-screen before they tween in.
        m_LeftTrans.SetLocal_X(0);
        m_RightTrans.SetLocal_X(0);
        GetComponent<SceneSwitchUISetting>().InitUIs();
        m_LeftTrans.SetLocal_X(-700);
        m_RightTrans.SetLocal_X(700);
        LeanTween.moveLocalX(m_LeftTrans.gameObject, 0, 0.5f).setEase(LeanTweenType.easeInQuad);
        LeanTween.moveLocalX(m_RightTrans.gameObject, 0, 0.5f).setEase(LeanTweenType.easeInQuad).setOnComplete(delegate () {
            m_Loading.gameObject.SetActive(true);
        });
        yield return new WaitForSeconds(0.3f);
        LeanTween.moveLocalY(m_Logo.gameObject, 108, 0.8f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.8f);
    }

    private IEnumerator HideBg()
    {
        m_Loading.gameObject.SetActive(false);
        LeanTween.moveLocalY(m_Logo.gameObject, 800, 0.5f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.3f);
        LeanTween.moveLocalX(m_LeftTrans.gameObject, -700, 0.5f).setEase(LeanTweenType.easeInQuad);
        LeanTween.moveLocalX(m_RightTrans.gameObject, 700, 0.5f).setEase(LeanTweenType.easeInQuad);
        yield return new WaitForSeconds(0.5f);
    }

    protected  override void Start()
    {
        base.Start();
        this.StartCoroutine(this.LoadScene());
    }

    private IEnumerator LoadScene()
    {
        // Keeps the overlay alive across both level loads; it is destroyed explicitly at the end.
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        this.m_KeepSignal.AddListener(OnKeepTransition);
        GameMainController.SceneStaus = SceneStatus.Ready;
        GameMainController.Instance.SetTouchEnable(false);
        // The scene manager is notified and the static references are cleared before the Empty
        // load, so they don't point at objects from the unloaded scene.
        GameMainController.SceneManager.OnChangeScene();
        GameMainController.SceneManager = null;
        GameMainController.Canvas_UI = null;
        GameMainController.UICamera = null;
        // Loading an Empty scene first lets UnloadUnusedAssets release the old scene's assets
        // before the target scene loads.
        Application.LoadLevel("Empty");
        while (Application.isLoadingLevel)
        {
            yield return new WaitForEndOfFrame();
        }
        Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(0.5f);
        // No interstitial is shown when leaving the cover page, and Show1 may also skip it on its
        // own checks.
        if(m_FromSceneID != GameSceneID.CoverPage)
        {
            yield return m_MainControl.Interstitial.Show1();
        }
        TabTale.Zenmenia.GameData.Instance.SetCurSceneID(this.m_EnterSceneID);
        Application.LoadLevel(this.m_EnterSceneID.GetSceneName());
        while (Application.isLoadingLevel)
        {
            yield return new WaitForEndOfFrame();
        }
        // Another component can dispatch true on GameKeepTransitionSignal to hold the transition
        // here until it dispatches false.
        while (m_OnKeepTransition)
        {
            yield return new WaitForEndOfFrame();
        }
        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();
        if (EventSystem.current != null)
            EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
        GameMainController.SceneStaus = SceneStatus.Play;
        GameMainController.Instance.SetTouchEnable(true);
        this.m_FishedSignal.Dispatch();
        this.m_KeepSignal.RemoveListener(OnKeepTransition);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    private void OnKeepTransition(bool value)
    {
        m_OnKeepTransition = value;
    }
}
