/*
 * Drives the dance-design screen of a party stage. Step signals slide the skill list, the dance
 * list and two step buttons into or out of view. Dropped skill icons are animated into dance
 * slots, and the confirm button is enabled once the filled slots reach the number of available
 * dance items. Signal listeners are added in OnRegister and removed in OnUnRegister, and Start
 * replays the None step so the screen begins hidden. A slot fill runs
 * ProcessInitDanceListItemData, then ProcessEffectFinished, then checkDesignDanceOverSignal into
 * CheckDesignDanceOverEvent, which may show the button's hand tip; after each hand animation ends,
 * the tip is re-shown once unhandleTime seconds pass.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;

public class DesignDanceManager : GameView
{
    public GameObject danceListParent;
    public GameObject skillListParent;
    public GameObject PlayAnimStepButton;
    public CCButton BackToDesignStageButton;

    /// <summary>
    /// Button whose hand tip is currently shown; null means no tip, and both
    /// HideDesignDanceButtonTip and onTipFinishedEvent return early on null.
    /// </summary>
    private GameObject m_CurrTipsButtonGo;

    private List<DanceSkillData> listDanceSkillDatas;

    public GameObject tipShield;
    public GameObject effectParent;
    public GameObject particleEffect;
    public GameObject okButton;

    public float showPosY = 306f;
    public float hidePosY = 450f;

    private bool isDesignDance;

    private bool isProcessingFlurry;

    [Inject]
    public PartyStepControlSignal danceStepSignal
    {
        get;
        set;
    }

    [Inject]
    public GameData mGameData
    {
        get;
        set;
    }

    [Inject]
    public GameRecordStateModel recordStateModel
    {
        get;
        set;
    }

    [Inject]
    public GamePluginManager pluginManager
    {
        get;
        set;
    }

    [Inject]
    public GameCommonNameButtonSignal nameButtonSignal
    {
        get;
        set;
    }

    private bool isSelfStep
    {
        get;
        set;
    }

    private PartyData gameData
    {
        get
        {
            return PartyData.Instance;
        }
    }

    /// <summary>
    /// True while this guide record entry is still enabled; it then points the guide at the first
    /// skill item on entering the design step.
    /// </summary>
    private bool NeedGuideSkill
    {
        get
        {
            return GameMainController.Instance.gameRecord.GetGuideEnable("fisrt_guide_danceMove");
        }
    }

    /// <summary>
    /// Negation of another guide record entry; while it is false, filling or emptying the slots
    /// shows or hides a guide hand on the confirm button.
    /// </summary>
    private bool GuideOver
    {
        get
        {
            return !GameMainController.Instance.gameRecord.GetGuideEnable("firstguide_map_party");
        }
    }

    private bool showTip;
    private Coroutine showTipCoro;

    /// <summary>
    /// Seconds to wait after the hand animation finishes before the confirm tip is shown again.
    /// </summary>
    public float unhandleTime = 5;
    /// <summary>
    /// Exit flag for the ShowTipAfterUnhandleTime loop: the loop ends once this is true.
    /// </summary>
    private bool handledTool;

    /// <summary>
    /// Every listener added here must have a matching removal in OnUnRegister, or the handler keeps
    /// firing after this view is gone.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();
        danceStepSignal.AddListener(ProcessDanceStepEvent);
        gameData.checkDesignDanceOverSignal.AddListener(CheckDesignDanceOverEvent);
        gameData.initDanceListItemDataSignal.AddListener(ProcessInitDanceListItemData);
        gameData.showDanceStepTipSignal.AddListener(onShowTipEvent);
        gameData.hideDanceStepTipSignal.AddListener(onHideTipEvent);
        gameData.feedTipHandFinishedSignal.AddListener(onTipFinishedEvent);

        nameButtonSignal.AddListener(ProcessNameButtonClick);
    }

    void Start()
    {
        listDanceSkillDatas = new List<DanceSkillData>();

        gameData.curDanceListIndex = 0;
        // These start positions equal the hidden values ProcessDanceStepEvent uses for non-design
        // steps, so replaying None at the end of Start leaves everything where it already is.
        skillListParent.transform.SetLocal_Y(-500);
        BackToDesignStageButton.transform.SetLocal_X(-63f);
        PlayAnimStepButton.transform.SetLocal_X(63f);
        danceListParent.transform.SetLocal_Y(500);

        // Sizes the scroll view to the root canvas width, so the skill strip spans the screen at
        // any resolution.
        CanvasScaler cs = skillListParent.GetComponentInParent<CanvasScaler>();
        float width = cs.GetComponent<RectTransform>().GetWidth();

        ScrollRect skillScrollRect = skillListParent.GetComponentInChildren<ScrollRect>();
        skillScrollRect.GetComponent<RectTransform>().SetWidth(width);

        GridLayoutGroup glGroup = skillListParent.GetComponentInChildren<GridLayoutGroup>();
        // glGroup and skillGroup are the same component, fetched twice.
        GridLayoutGroup skillGroup = skillListParent.GetComponentInChildren<GridLayoutGroup>();
        // Content width is n cells plus n-1 gaps; for example, 6 cells of width 150 with spacing
        // 20 give 900 + 100 = 1000.
        float skillAllWidth = glGroup.cellSize.x * skillGroup.transform.childCount + glGroup.spacing.x * (skillGroup.transform.childCount - 1);
        skillGroup.GetComponent<RectTransform>().SetWidth(skillAllWidth);
        // Shifts the content right by its own width, and horizontalNormalizedPosition 0 then
        // scrolls the strip to its start.
        skillGroup.GetComponent<RectTransform>().localPosition = (skillAllWidth) * Vector3.right;
        skillScrollRect.horizontalNormalizedPosition = 0;

        // Starts disabled, so the button can't be clicked until CheckDesignDanceOverEvent finds
        // the slots full.
        EnableDesignDanceButton(okButton, false);
        ProcessDanceStepEvent(DanceStep.None);
    }

    protected override void OnUnRegister()
    {
        // Resets the full flag, so the next session's first full check counts as a change and
        // enables the button.
        gameData.designDanceIsFull = false;
        gameData.initDanceListItemDataSignal.RemoveListener(ProcessInitDanceListItemData);
        danceStepSignal.RemoveListener(ProcessDanceStepEvent);
        gameData.checkDesignDanceOverSignal.RemoveListener(CheckDesignDanceOverEvent);
        gameData.showDanceStepTipSignal.RemoveListener(onShowTipEvent);
        gameData.hideDanceStepTipSignal.RemoveListener(onHideTipEvent);
        gameData.feedTipHandFinishedSignal.RemoveListener(onTipFinishedEvent);

        nameButtonSignal.RemoveListener(ProcessNameButtonClick);
        
        base.OnUnRegister();
    }

    void ProcessDanceStepEvent(DanceStep pStep)
    {
        // Entering the design step tweens the skill strip up and swaps the two step buttons
        // between x = 63 and x = -63; any other step reverses this.
        isSelfStep = pStep == DanceStep.DesignDance;
        if (isSelfStep)
        {
            LeanTween.moveLocalY(skillListParent, -327f, 0.2f);
            BackToDesignStageButton.transform.SetLocal_X(63);
            PlayAnimStepButton.transform.SetLocal_X(-63);
        }
        else
        {
            LeanTween.moveLocalY(skillListParent, -500, 0.2f);
            BackToDesignStageButton.transform.SetLocal_X(-63);
            PlayAnimStepButton.transform.SetLocal_X(63);
        }

        // The dance list stays visible during both DesignDance and PlayDance and is hidden for
        // every other step.
        float danceListPosY = (pStep == DanceStep.DesignDance || pStep == DanceStep.PlayDance) ? 319 : 500;
        LeanTween.moveLocalY(danceListParent, danceListPosY, 0.2f);
        if (isSelfStep)
        {
            if (!isProcessingFlurry)
            {
                isProcessingFlurry = true;
            }

            // -1 clears any selected skill, and the strip scrolls back to its first item.
            gameData.curDanceSkillSelectSignal.Dispatch(-1);
            ScrollRect skillScrollRect = skillListParent.GetComponentInChildren<ScrollRect>();
            skillScrollRect.horizontalNormalizedPosition = 0;

            if (NeedGuideSkill)
            {
                gameData.showSkillItemTipSignal.Dispatch(0);
            }


        }
        else
        {
            // -1 hides the skill item tip when the design step is left.
            gameData.showSkillItemTipSignal.Dispatch(-1);
            HideDesignDanceButtonTip();

            if (isProcessingFlurry)
            {
                isProcessingFlurry = false;
            }

            if (pStep == DanceStep.PlayDance)
            {
                gameData.curDanceSkillIndex = -100;
                gameData.curDanceSkillSelectSignal.Dispatch(gameData.curDanceSkillIndex);
            }
        }
    }

    void CheckDesignDanceOverEvent()
    {
        // Old values are kept so that the button is touched only when the full state actually
        // changes.
        bool oldIsFull = gameData.designDanceIsFull;
        bool oldCanPlay = gameData.designDanceCanPreview;

        int filledCount = 0;
        // A negative entry marks an empty slot; for example, {2, -1, 0, 5, 1} with 4 available
        // items gives filled = 4, so the design counts as full and can be previewed.
        for (int i = 0; i < gameData.designDanceDataArray.Length; i++)
        {
            if (gameData.designDanceDataArray[i] >= 0)
            {
                filledCount++;
            }
        }

        gameData.designDanceIsFull = filledCount >= gameData.listAvailableDanceItem.Count;
        gameData.designDanceCanPreview = filledCount >= 4;

        // Without this check, every repeated check would restart the button tween and spawn
        // another particle effect.
        if (oldIsFull != gameData.designDanceIsFull)
        {
            EnableDesignDanceButton(okButton, gameData.designDanceIsFull);
            if (!GuideOver)
            {
                if (gameData.designDanceIsFull)
                {
                    GameMainController.Guide.ShowHandClick(okButton.transform.position);
                }
                else
                {
                    GameMainController.Guide.HideHandClick();
                }
            }
        }
    }

    void PingpongDesignDanceButton(GameObject buttonGo)
    {
        // Scales between its current scale and 1.1 every second and loops until LeanTween.cancel
        // is called on the button.
        LeanTween.scale(buttonGo, Vector3.one * 1.1f, 1f).setLoopPingPong();
    }

    void EnableDesignDanceButton(GameObject buttonGo, bool enabled, bool tipSelf = true)
    {
        // Cancels the ping-pong first, so the scale reset below isn't overwritten by a running
        // tween.
        LeanTween.cancel(buttonGo);
        if (!enabled)
        {
            buttonGo.transform.localScale = Vector3.one;
            buttonGo.GetComponent<Image>().raycastTarget = false;
            // The first child is shown at scale 1 while the button is disabled and collapsed to 0
            // once it is enabled.
            buttonGo.transform.GetChild(0).localScale = Vector3.one;
            if (tipSelf)
            {
                HideDesignDanceButtonTip();
            }
            return;
        }

        buttonGo.transform.localScale = Vector3.one;
        buttonGo.GetComponent<Image>().raycastTarget = true;
        buttonGo.transform.GetChild(0).localScale = Vector3.zero;

        GameObject effectGo = Instantiate(particleEffect);
        effectGo.layer = buttonGo.layer;
        effectGo.transform.localScale = Vector3.one;
        effectGo.transform.position = buttonGo.transform.position;

        // The scale is already one, so this tween works as a one-second wait before the ping-pong
        // starts.
        LeanTween.scale(buttonGo, Vector3.one * 1f, 1).setEase(LeanTweenType.easeOutElastic).onComplete =
            () => { PingpongDesignDanceButton(buttonGo); };

        if (tipSelf)
        {
            ShowDesignDanceButtonTip(buttonGo);
        }
    }

    void ProcessInitDanceListItemData(DesignDanceEffectData pData)
    {
        if (pData.fromTrans == null || pData.toTrans == null)
        {
            return;
        }

        // Flies a clone so the source item stays in place; fromTrans is then pointed at the clone,
        // so the coroutine moves and destroys only the copy.
        GameObject tempGo = Instantiate(pData.fromTrans.gameObject);
        tempGo.transform.SetParent(effectParent.transform);
        tempGo.transform.localScale = Vector3.one;
        tempGo.transform.position = pData.fromTrans.position;
        pData.fromTrans = tempGo.transform;

        StartCoroutine(ProcessEffectFinished(pData));
    }

    IEnumerator ProcessEffectFinished(DesignDanceEffectData pTargetData)
    {
        LeanTween.move(pTargetData.fromTrans.gameObject, pTargetData.toTrans.position, 0.3f);
        // The wait matches the move duration, so the slot is filled only after the icon arrives.
        yield return new WaitForSeconds(0.3f);
        {
            gameData.initDanceListItemSignal.Dispatch(pTargetData.targetIndex, pTargetData.targetImage, pTargetData.targetAnimIndex, pTargetData.isAdvanced);
            GameObject.Destroy(pTargetData.fromTrans.gameObject);
            pTargetData = null;

            // Re-runs the full check after every slot fill; this is what can enable the confirm
            // button.
            gameData.checkDesignDanceOverSignal.Dispatch();
        }
    }

    IEnumerator StartShowDragTip()
    {
        // Marks a teaching step, then waits until IsDelayShowHandTip clears. The grid's raycasts
        // are blocked while the skill tip is shown and hidden, and are restored one frame later.
        gameData.IsTeachStep = true;
        yield return new WaitForSeconds(0.3f);
        while (gameData.IsDelayShowHandTip)
        {
            yield return new WaitForEndOfFrame();
        }

        GridLayoutGroup skillGrid = skillListParent.GetComponentInChildren<GridLayoutGroup>();
        skillGrid.GetComponent<Image>().raycastTarget = false;

        gameData.showSkillItemTipSignal.Dispatch(0);
        gameData.showSkillItemTipSignal.Dispatch(-1);

        yield return new WaitForEndOfFrame();
        gameData.IsTeachStep = false;
        skillGrid.GetComponent<Image>().raycastTarget = true;
    }

    private class DanceSkillData
    {
        /// <summary>
        /// Pairs a skill's screen position and texture with the animation index it plays.
        /// </summary>
        public Vector2 targetScreenPos;
        public Texture2D targetUITexture;
        public int targetAnimIndex;

        public DanceSkillData(Vector2 pPos, Texture2D pTexture, int pIndex)
        {
            targetScreenPos = pPos;
            targetUITexture = pTexture;
            targetAnimIndex = pIndex;
        }
    }

    #region 舞蹈入口的TIP
    private void onShowTipEvent(DanceStep pStep)
    {
    }

    void onHideTipEvent(DanceStep pStep)
    {
        showTip = false;
    }

    private void ShowDesignDanceButtonTip(GameObject buttonGo)
    {
        if (buttonGo == null)
        {
            return;
        }
        // Clears any previous tip first, so only one button is tracked. Hand channel 3 gets the
        // same point twice, so the hand taps in place.
        HideDesignDanceButtonTip();

        m_CurrTipsButtonGo = buttonGo;
        gameData.showFeedTipHandSignal.Dispatch(3, false, new Vector3[2] { buttonGo.transform.position, buttonGo.transform.position });
    }

    private void HideDesignDanceButtonTip()
    {
        if (m_CurrTipsButtonGo == null)
        {
            return;
        }

        // Clearing the button first makes onTipFinishedEvent ignore later finish events, and
        // stopping the coroutine cancels a pending re-show.
        m_CurrTipsButtonGo = null;
        gameData.hideFeedTipHandSignal.Dispatch(3);
        handledTool = false;
        if(showTipCoro != null)
        {
            StopCoroutine(showTipCoro);
        }
    }

    private void onTipFinishedEvent(int pIndex)
    {
        // Only channel 3, the confirm-button tip, is handled. Any running countdown is stopped
        // first, so only one timer is live at a time.
        if (pIndex != 3) return;

        if (m_CurrTipsButtonGo == null)
        {
            return;
        }

        if(showTipCoro != null)
        {
            StopCoroutine(showTipCoro);
        }
        showTipCoro = StartCoroutine(ShowTipAfterUnhandleTime());
    }

    IEnumerator ShowTipAfterUnhandleTime()
    {
        // For example, with unhandleTime 5 and a finish at t = 12, the tip is shown on the first
        // frame after t = 17, and setting handledTool then ends the loop.
        float time = Time.time + unhandleTime;
        handledTool = false;
        bool shown = false;
        while (!handledTool)
        {
            if (time < Time.time && !shown)
            {
                ShowDesignDanceButtonTip(m_CurrTipsButtonGo);
                handledTool = true;
                shown = true;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    #endregion

    void ProcessNameButtonClick(string pButtonName)
    {
        // The preview and completion buttons dismiss the confirm tip; every other name is ignored.
        switch (pButtonName)
        {
            case "PlayDancePreivew":
            case "DanceComplete":
                {
                    HideDesignDanceButtonTip();
                }
                break;
        }
    }
}
