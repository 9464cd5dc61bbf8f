/*
 * Drives a 0–100 scene progress bar that fills from flying star pickups. A value passed to
 * PlayStar (from the add signal, the saved unpicked amount or the S key) is split across
 * SceneStarNum stars spawned at five slots. Each star hands its share to AddStatusValue through
 * EndMoveEvent, which clamps the value, animates fill and label, and pops the title star. Reaching
 * 100 from below runs completion: popup, forceID entry, a wait for the Play state, then onFinish
 * and the finished signal. SaveProcess stores the bar value plus the value of stars not yet
 * collected, so loadStatus can drop them again. Pointer downs and drags on stars send them to the
 * bar and switch m_GameData.canRotate.
 */
using System;
using strange.extensions.signal.impl;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale;
using Debug = UnityEngine.Debug;
using StarData = TabTale.Zenmenia.StarData;
using Random = UnityEngine.Random;
using GameData = TabTale.Zenmenia.GameData;
using DragGestureSignal = TabTale.Zenmenia.DragGestureSignal;
using DownEventSignal = TabTale.Zenmenia.DownEventSignal;

public class GameProcessBarManager : GameView
{
    [SerializeField] public Text label_Value;
    [SerializeField] GameObject Effect_Complete;
    [SerializeField] GameObject Tittle_Star;
    [SerializeField] GameObject MoveStarPrefabs;
    [SerializeField] Image slider;
    [SerializeField] GameObject StarTempRoot;
    [SerializeField] GameObject ScoreRoot;

    public event Action onProcessFinished;

    [SerializeField]
    private bool m_AutoSendGift = true;

    [SerializeField]
    private bool AutoSave = true;

    public int StatusValue { get; set; }
    private int NeedAddStatusValue;
    private SceneProcessData mProcessData;

    public bool IgnoreGameState;
    string mStarParticleName = "Particle_Star_ProcessBar";
    /// <summary>
    /// Local start positions of the five drop slots, 100 units apart along x; GetRandomIndex picks
    /// an index into this array and CreatDropStar adds up to ±20 of x jitter.
    /// </summary>
    Vector3[] mStatusValueObjsPos = new Vector3[]{new Vector3(-200,-5),new Vector3(-100,-5),new Vector3(0,-5),new Vector3(100,-5),new Vector3(200,-5)};
    List<GameMoveStar> mListStars = new List<GameMoveStar>();

    public Action onFinish = delegate() { };

    public bool autoSendGift
    {
        set { m_AutoSendGift = value; }
    }

    [Inject]
    public ProcessBarAddSignal m_AddSignal { get; set; }

    [Inject]
    public ProcessBarFinishedSignal m_FinishedSingal { get; set; }

    [Inject]
    public SceneProcessSaveSignal m_ProcessSave { get; set; }

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }

    [Inject]
    public DownEventSignal downGestureSignal { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public GameData m_GameData { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_AddSignal.AddListener(PlayStar);
        m_ProcessSave.AddListener(SaveProcess);
        dragGestureSignal.AddListener(OnSceneDrag);
        downGestureSignal.AddListener(OnSceneDown);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_AddSignal.RemoveListener(PlayStar);
        m_ProcessSave.RemoveListener(SaveProcess);
        dragGestureSignal.RemoveListener(OnSceneDrag);
        downGestureSignal.RemoveListener(OnSceneDown);
    }

    
    /// <summary>
    /// Number of stars each PlayStar call splits its value into; StartPlayStar divides by it.
    /// </summary>
    public int SceneStarNum = 3;

    protected override void Start()
    {
        base.Start();
        // Captured once so StarItweenScale always eases the title star back to its resting scale,
        // even when pops overlap.
        m_TittleStarScale = Tittle_Star.transform.localScale;
        if (AutoSave)
        {
            loadStatus();
        }
    }

    void Update()
    {
        // Pressing S adds 100, which fills the bar from any value.
        if (CCInput.GetKeyDown(KeyCode.S))
        {
            PlayStar(100);
        }

        // Stars are parented under StarTempRoot, so an empty root means no star is on screen and
        // rotation is allowed again.
        if (StarTempRoot.transform.childCount == 0)
        {
            m_GameData.canRotate = true;
        }
    }

    void loadStatus()
    {
        mProcessData = m_GameData.GetSceneProcessData(m_GameData.CurSceneID);

        StatusValue = mProcessData.SceneValue;
        if (StatusValue >= 100)
        {
            StatusValue = 100;
        }

        SetStatusValue();

        // Drops the value that SaveProcess recorded as not yet collected again, so stars left
        // unpicked at save time come back as new stars.
        PlayStar(mProcessData.SceneValue_Unpick);
    }

    void SetStatusValue()
    {
        if (StatusValue >= 100)
        {
            StatusValue = 100;
        }
        // Example: StatusValue 37 gives fillAmount 0.37 and the label "37/100".
        var ratio = StatusValue/100f;
        slider.fillAmount = ratio;
        label_Value.text = string.Format("{0}/100", (int)(ratio*100));
    }

    void PlaySliderAnim(int beforeValue)
    {
        // Cancels a running fill tween so the new one starts from the bar's current, possibly
        // mid-animation, fill.
        LeanTween.cancel(slider.gameObject);

        // Duration grows with the distance left: going from 0.5 to 0.6 gives 5 × 0.1 = 0.5 s; tiny
        // or large gaps are held to 0.15–0.8 s.
        float gap = StatusValue / 100f - slider.fillAmount;
        float time = 5*gap;
        time = Mathf.Clamp(time, 0.15f, 0.8f);

        // At 100 the tween overshoots to 1.05, but the callback caps fill and label at 1, so the
        // bar shows full before the tween ends.
        float targert = StatusValue / 100f;
        if (StatusValue >= 100)
        {
            targert += 0.05f;
        }
        
        LeanTween.value(slider.gameObject, delegate(float percent)
        {
            if (percent > 1)
            {
                percent = 1;
            }
            slider.fillAmount = percent;
            label_Value.text = string.Format("{0}/100", (int)(percent*100));
        }, slider.fillAmount, targert, time)
        .setOnComplete(() =>
        {
            // True only for the call that moved the value from below 100 to 100, so the completion
            // coroutine, popup and forceID entry happen once per fill.
            if (beforeValue < 100 && StatusValue == 100)
            {
                StartCoroutine(SetComplete());
                m_MainControl.ShowPopup("FinishStarProfab", IModalMaskType.NonMasked);

                StarData.Instance.forceID.Add(gameData.CurSceneID);
            }

            if (StatusValue == 100)
            {
                Effect_Complete.SetActive(true);
            }
            else
            {
                Effect_Complete.SetActive(false);
            }

        });
    }

    void AddStatusValue(int pAddValue)
    {
        var beforeValue = StatusValue;
        StatusValue += pAddValue;
        if (StatusValue >= 100)
        {
            StatusValue = 100;
        }

        // Once the bar is full, later stars skip the fill animation but still pop the title star
        // and show a jump score.
        if (beforeValue < 100)
        {
            PlaySliderAnim(beforeValue);
        }
        StarItweenScale();
        GameJumpScore.Create(pAddValue, ScoreRoot.transform);
    }

    IEnumerator SetComplete()
    {
        SendCompleteFlurry();
        // Unless IgnoreGameState is set, completion waits frame by frame for SceneStatus.Play;
        // InitState is one place that sets it.
        if (IgnoreGameState == false)
        {
            while (GameMainController.SceneStaus != SceneStatus.Play)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        SceneCountData.Instance.Add(GameData.Instance.CurSceneID);
        onFinish();
        this.m_FinishedSingal.Dispatch();
    }

    Vector3 m_TittleStarScale;
    Coroutine mStarCoroutine;
    void StarItweenScale()
    {
        CCLoad.LoadGameObject(mStarParticleName,Tittle_Star.transform);
        // Pops to 1.3× in 0.08 s, then eases back in 0.15 s; each call also spawns a particle
        // under the title star.
        LeanTween.scale(Tittle_Star, m_TittleStarScale * 1.3f, 0.08f).setOnComplete(() =>
        {
            LeanTween.scale(Tittle_Star, m_TittleStarScale, 0.15f);
        });
    }

    public bool IsProcessFinished
    {
        get
        {
            return StatusValue == 100;
        }
    }

    /// <summary>
    /// Not random: 0 or less gives 0, 1–8 is returned unchanged, anything above 8 gives 7.
    /// </summary>
    protected int SingRoomRandomStarValue(int mAllValue)
    {
        if (mAllValue <= 0)
        {
            return 0;
        }
        if (mAllValue <= 8)
        {
            return mAllValue;
        }
        return 7;
    }

    protected int RandomStarValue(int mAllValue)
    {
        if (mAllValue <= 0)
        {
            return 0;
        }
        if (mAllValue <= 4)
        {
            return mAllValue;
        }
        if (mAllValue <= 8)
        {
            // Unity's integer Random.Range excludes the upper bound, so for 5–8 the result is 4 to
            // value−1 (5 always gives 4); above 8 it is 4 to 7.
            return UnityEngine.Random.Range(4, mAllValue);
        }
        return UnityEngine.Random.Range(4, 8);
    }


    public void PlayStar(int value)
    {
        mStarCoroutine = StartCoroutine(StartPlayStar(value));
    }

    bool IsPlayStar = false;
    bool lockstate;
    IEnumerator StartPlayStar(int allStarProfit)
    {
        // Each star's share leaves this pending total as the star is created, so GetUnusedStar
        // counts it once, from the star itself.
        NeedAddStatusValue += allStarProfit;
        // The check is on the pending total, so a call of 0 made while other value is still
        // pending spawns SceneStarNum stars worth 0 each.
        if(NeedAddStatusValue > 0)
        {
            IsPlayStar = true;
            int starsLeft = SceneStarNum;
            // Example with SceneStarNum 3 and a value of 10: the first two stars carry 10 / 3 = 3
            // each and the last carries 10 − 3 × 2 = 4, so the shares add back to the full amount.
            var starValue = allStarProfit / starsLeft;
            while (starsLeft > 0)
            {
                if (starsLeft == 1)
                {
                    starValue = allStarProfit - starValue * (SceneStarNum - 1);
                }
                starsLeft--;
                {
                    CreatDropStar(starValue);
                    NeedAddStatusValue -= starValue;
                }         
                // Stars from one call appear 0.4 s apart; IsPlayStar stays true until the last one
                // is spawned, and PlayAllFinish waits on it.
                yield return new WaitForSeconds(0.4f);
            }
            IsPlayStar = false;
        }
    }

    protected void CreatDropStar(int starValue)
    {
        var index = GetRandomIndex();
        var startPos = mStatusValueObjsPos[index];
        var endPos = Tittle_Star.transform.position;
        var xPos = UnityEngine.Random.Range(-20f, 20f);
        startPos += new UnityEngine.Vector3(xPos, 0);

        GameObject starObject = CCLoad.LoadGameObject("processbar_movestar", StarTempRoot.transform);
        starObject.SetActive(true);
        starObject.transform.localScale = Vector3.one;
        starObject.transform.localPosition = startPos;
        starObject.transform.SetAsLastSibling();
        GameMoveStar moveStar = starObject.GetComponentInChildren<GameMoveStar>();
        moveStar.init(startPos, endPos, starValue, index);

        // StartMoveEvent drops the star from mListStars, which frees its slot for GetRandomIndex;
        // EndMoveEvent passes the star's value to AddStatusValue.
        moveStar.StartMoveEvent = RemoveStar;
        moveStar.EndMoveEvent = AddStatusValue;

        mListStars.Add(moveStar);

    }

    int GetRandomIndex()
    {
        // Slots held by stars still in mListStars are excluded; when all five are held it falls
        // back to CCRandom.Range(0, 5).
        List<int> freeSlots = new List<int>(){0,1,2,3,4};
        foreach (var item in mListStars)
        {
            if (freeSlots.Contains(item.KeyIndex))
            {
                freeSlots.Remove(item.KeyIndex);
            }
        }

        var freeCount = freeSlots.Count;

        if(freeCount == 0)
        {
            return CCRandom.Range(0, 5);
        }
        
        return freeSlots[Random.Range(0, freeCount)];
    }

    public void RemoveStar(GameMoveStar pStar)
    {
        if (mListStars.Contains(pStar))
        {
            mListStars.Remove(pStar);
        }
    }

    Vector3 m_UpPos = new Vector3(10, 50, 0);
    Vector3 m_DownPos = new Vector3(0, -50, 0);
    /// <summary>
    /// Sends every waiting star to the bar: waits for spawning to end, then allows 1.5 s for the
    /// flights, or returns at once when no star is waiting.
    /// </summary>
    public IEnumerator PlayAllFinish()
    {

        while (IsPlayStar)
        {
            yield return new WaitForEndOfFrame();
        }

        var maxCount = mListStars.Count;
        var waittime = 1.5f;
        if (maxCount == 0)
        {
            yield break;
        }
        // Iterates a copy because RemoveStar, each star's StartMoveEvent, removes entries from
        // mListStars.
        var starsCopy = new List<GameMoveStar>(mListStars.ToArray());
        foreach (GameMoveStar item in starsCopy)
        {
            item.MoveToEnd();
        }
        yield return new WaitForSeconds(waittime);

    }

    void SaveProcess()
    {
        if(!AutoSave)
        {
            return;
        }
        // A full bar is saved as a reset: StatusValue drops to 0 and the stored scene data is
        // cleared, so the next load starts empty.
        if (StatusValue >= 100)
        {
            StatusValue = 0;
            mProcessData.Clear();
        }
        else
        {
            mProcessData.SceneValue = StatusValue;
            mProcessData.SceneValue_Unpick = GetUnusedStar();
        }
    }

    int GetUnusedStar()
    {
        int unusedValue = NeedAddStatusValue;
        // Counts every GameMoveStar under the UI camera, not just those in mListStars, and skips
        // stars whose value was already added.
        var items = GameMainController.UICamera.GetComponentsInChildren<GameMoveStar>();
        foreach (var item in items)
        {
            if (!item.isAdded)
            {
                unusedValue += item.m_StatusValue;
            }
        }
        return unusedValue;
    }

    public void InitState()
    {
        StatusValue = 0;
        SetStatusValue();
        // Setting Play also releases a SetComplete coroutine that is waiting on the scene status.
        GameMainController.SceneStaus = SceneStatus.Play;
    }

    void SendCompleteFlurry()
    {
        CCFlurry.CountWithLuanchInfo(string.Format("{0}_completed", CCFlurry.SceneName(m_GameData.CurSceneID)));
    }

    void OnSceneDown(FingerDownEvent pDownEvent)
    {
        // Stars under the pointer, hit-tested through the UI camera, are sent straight to the bar.
        var stars = CCCollider.GetComponents<GameMoveStar>(GameMainController.UICamera, Input.mousePosition);

        foreach (var item in stars)
        {
            item.MoveToEnd();
        }

        // Rotation is re-enabled here only when no star is left under StarTempRoot.
        CheckRotateEnable();
    }

    /// <summary>
    /// Dragging over stars collects them and blocks rotation once a star is hit; ending the drag
    /// always allows rotation again.
    /// </summary>
    void OnSceneDrag(DragGesture pDragGesture)
    {
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
            case ContinuousGesturePhase.Updated:
                var items = CCCollider.GetComponents<GameMoveStar>(GameMainController.UICamera, Input.mousePosition);
                foreach (var item in items)
                {
                    item.MoveToEnd();
                    m_GameData.canRotate = false;
                }
                break;
            case ContinuousGesturePhase.Ended:
                m_GameData.canRotate = true;
                break;
        }
    }

    void CheckRotateEnable()
    {
        if (StarTempRoot.transform.childCount == 0)
        {
            m_GameData.canRotate = true;
        }
    }
}
