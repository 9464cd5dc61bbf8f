/*
 * Popup for a locked scene that animates in by scaling its root up from zero. On showing it starts
 * three coroutines. On the first show since ShowTime was cleared, it swaps itself for the mini
 * store after 0.3 s. It also pulses the back button, and on the cover page it counts down the
 * daily lock time, closing itself when the time runs out. Both back paths send the player to the
 * Map scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TabTale;

public class SceneLockManager : CCPopupView
{
    [SerializeField]
    protected CCButton m_BackButton;

    /// <summary>
    /// Counts shows since ClearShowTime. ShowMiniStore acts only while this is 0, so the automatic
    /// mini store opens once per clear.
    /// </summary>
    static private int ShowTime = 0;

    public static void ClearShowTime()
    {
        SceneLockManager.ShowTime = 0;
    }

    protected override void Awake()
    {
        base.Awake();
        // Routes back-button clicks into OnButtonClick, which handles them by ButtonID.
        m_BackButton.onClick = this.OnButtonClick;
    }

    protected override void Start()
    {
        base.Start();
    }


    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.Store_Ministore:
            {
                // Marks the popup closed, so a pending ShowMiniStore coroutine won't open the mini
                // store a second time.
                _view.Close();
                m_status = PopupStatus.Close;
                MiniStoreManager.MiniType = CCMiniStoreType.Normal;
                m_MainCtrl.ShowPopup("Panel_MiniStore", IModalMaskType.NonMasked);
                MiniStoreManager.MiniStoreType = CCStoreType.ActivityMini;
                break;
            }
            case GameButtonID.Scene_Back:
            {
                // Stops the countdown and any pending mini-store coroutine before leaving for the
                // Map scene.
                StopAllCoroutines();
                CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.Map);
                GameMainController.EnterScene(GameSceneID.Map);
                break;
            }
            default:
                break;
        }
    }

    protected override bool OnBackButtonPress()
    {
        // While touch is disabled, for example during SceneSwitchControl's load, the back press is
        // swallowed by returning true without acting.
        if (!m_MainCtrl.GetTouchEnable())
            return true;
        StopAllCoroutines();
        CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.Map);
        GameMainController.EnterScene(GameSceneID.Map);
        ClosePopup();
        return true;
    }

    public override void OnDelayClose()
    {
        base.OnDelayClose();
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(ShowMiniStore());
        StartCoroutine(ShowBackGuide());
        StartCoroutine(InitCountDown());
    }

    private IEnumerator InitCountDown()
    {
        // Outside the cover page, or when there is no Text child, the countdown object is hidden
        // and nothing ticks.
        if (m_TimeCountDown != null)
        {
            if (m_MainCtrl.gameData.CurSceneID != GameSceneID.CoverPage)
            {
                m_TimeCountDown.SetActive(false);
                yield break;
            }
            UnityEngine.UI.Text text = m_TimeCountDown.GetComponentInChildren<Text>();
            if (text == null)
            {
                m_TimeCountDown.SetActive(false);
                yield break;
            }
        
            while (true)
            {
                TimeSpan span = DailySceneLockData.Instance.GetTimeSpan();
                // Once the lock period has expired, the popup asks for a price update and closes
                // itself.
                if (span.TotalSeconds <= 0)
                {
                    m_RequestUpdatePriceSignal.Dispatch();
                    this.ClosePopup();
                    break;
                }
                // Shows hours, minutes and seconds with two digits each, so 1 h 5 min 9 s becomes
                // 01:05:09. Whole days are not part of the display.
                text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
                yield return new WaitForSeconds(1f);
            }
        }
    }

    private IEnumerator ShowMiniStore()
    {
        // ShowTime is 0 only on the first show since ClearShowTime, so this block runs once per
        // clear.
        if (SceneLockManager.ShowTime == 0)
        {
            SceneLockManager.ShowTime += 1;
            if(SceneLockManager.ShowTime > 100)
            {
                SceneLockManager.ShowTime = 100;
            }
            yield return new WaitForSeconds(0.3f);
            // If the popup was closed during the 0.3 s wait, the mini store is not opened.
            if (m_status != PopupStatus.Close)
            {
                _view.Close();
                MiniStoreManager.MiniType = CCMiniStoreType.Normal;
                m_MainCtrl.ShowPopup("Panel_MiniStore", IModalMaskType.NonMasked);
                MiniStoreManager.MiniStoreType = CCStoreType.ActivityMini;
            }
        }
    }

    private IEnumerator ShowBackGuide()
    {
        yield return new WaitForSeconds(1f);
        // Starting 1 s after the popup shows, the back button pulses between normal and 1.1× scale
        // and keeps looping.
        LeanTween.scale(m_BackButton.gameObject, Vector3.one * 1.1f, 1f).setLoopPingPong();
    }
    [SerializeField]
    protected GameObject m_TimeCountDown;

    [Inject]
    public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }

    [SerializeField]
    protected GameObject m_ScaleRoot;
    protected override float Show()
    {
        transform.localScale = Vector3.one;
        // The content root starts at zero scale and grows to full size over 0.5 s. The returned
        // 0.5 matches that animation length.
        m_ScaleRoot.transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine);
        return 0.5f;

    }
    protected override float Hide()
    {
        // There is no hide animation, so the hide duration reported is zero.
        return 0;
    }
}
