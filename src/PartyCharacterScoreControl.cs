/*
 * Runs the party score screen, which has two flows. Play staggers the PartyCharacterScoreItem
 * animations and then enters the Party scene. Each ProcessBarAddSignal value is added to a queue,
 * and StartPlayStar spends that queue in chunks, spawning one flying star per chunk every 0.4 s.
 * Each star takes one of five start slots, has RemoveStar and AddStatusValue hooked to its start
 * and end events, and stays in mListStars until removed. Tapping or dragging over stars calls
 * MoveToEnd on them. PlayAllFinish waits for spawning to stop, then pushes every remaining star to
 * its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class PartyCharacterScoreControl : GameView
{
    [SerializeField]
    private PartyCharacterScoreItem[] m_ScoreIterms;

    [SerializeField]
    public Text label_Value;
    [SerializeField]
    private GameObject Tittle_Star;
    [SerializeField]
    private GameObject MoveStarPrefabs;
    [SerializeField]
    private GameObject StarTempRoot;
    
    private string mStarParticleName = "Particle_Star_ProcessBar";

    /// <summary>
    /// Start offsets under StarTempRoot for the five spawn slots, 100 apart on one row; the chosen
    /// index also becomes the star's KeyIndex.
    /// </summary>
    private Vector3[] mStatusValueObjsPos = new Vector3[] {
        new Vector3(-200, -5),
        new Vector3(-100, -5),
        new Vector3( 0  , -5),
        new Vector3( 100, -5),
        new Vector3( 200,-5)
    };
    
    /// <summary>
    /// Stars spawned and not yet passed to RemoveStar; GetRandomIndex reads their KeyIndex to find
    /// free slots.
    /// </summary>
    private List<GameMoveStar> mListStars = new List<GameMoveStar>();
    /// <summary>
    /// Amount still to be spent on stars. It is a field, so when PlayStar stops a running loop, the
    /// unspent remainder carries into the next loop.
    /// </summary>
    private int NeedAddStatusValue;
    
    private SceneProcessData mProcessData;
    private Coroutine mStarCoroutine;
    /// <summary>
    /// True while StartPlayStar's spawning loop runs; PlayAllFinish waits on it.
    /// </summary>
    private bool IsPlayStar;
    
    public System.Action onFinish = () => { };
    
    public int StatusValue { get; set; }

    [Inject] public TabTale.Zenmenia.GameData m_GameData {get;set;}
    [Inject] public ProcessBarAddSignal m_AddSignal { get; set; }
    [Inject] public DragGestureSignal dragGestureSignal { get; set; }
    [Inject] public DownEventSignal downGestureSignal { get; set; }

    public PartyCharacterScoreControl() { }

    #region inherited
    protected override void AddListeners()
    {
        base.AddListeners();
        m_AddSignal.AddListener(PlayStar);
        dragGestureSignal.AddListener(OnSceneDrag);
        downGestureSignal.AddListener(OnSceneDown);
    }

    protected override void RemoveListeners() {

        base.RemoveListeners();
        m_AddSignal.RemoveListener(PlayStar);
        dragGestureSignal.RemoveListener(OnSceneDrag);
        downGestureSignal.RemoveListener(OnSceneDown);

    }

    protected override void Start() {

        base.Start();

    }

    void Update() {

        // Pressing S queues 100 through the same path the signal uses.
        if (CCInput.GetKeyDown(KeyCode.S)) {
            PlayStar(100);
        }

    }
    #endregion

    public void Play() {
        StartCoroutine(PlayScore());
    }

    private IEnumerator PlayScore() {
        // Items start 0.3 s apart and run at the same time; the scene switch comes 3 s after the
        // last one starts, not after all of them finish.
        foreach(var item in m_ScoreIterms) {
            StartCoroutine(item.Play());
            yield return new WaitForSeconds(0.3f);
        }
        yield return new WaitForSeconds(3f);
        GameMainController.EnterScene(GameSceneID.Party);
    }

    /// <summary>
    /// 直接加分数
    /// </summary>
    /// <param name="pAddValue"></param>
    void AddStatusValue(int pAddValue)
    {
        StatusValue += pAddValue;

        label_Value.text = string.Format("{0}", StatusValue);
        StartCoroutine(StarItweenScale());
    }

    IEnumerator StarItweenScale()
    {
        // Exact equality: the gift sound plays only when the total lands on 100. For example, 98 +
        // 7 = 105 gets the normal sound.
        if (StatusValue == 100) {
            CCSound.Play(GameAudioType.Gift_Effect);
        }
        else {
            CCSound.Play(GameAudioType.Button_Complete);
        }

        // Cancelling first lets rapid hits restart the pulse instead of stacking scale tweens on
        // Tittle_Star.
        LeanTween.cancel(Tittle_Star);
        LeanTween.scale(Tittle_Star, Vector3.one * 1.1f, 0.15f).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.15f);
        LeanTween.scale(Tittle_Star, Vector3.one, 0.15f).setEase(LeanTweenType.easeOutQuad);
    }

    /// <summary>
    /// Chunk size in Singroom is the whole remainder when it is 1–8, otherwise 7. For example, 100
    /// queued gives fourteen stars of 7 (98) and then one of 2.
    /// </summary>
    protected int SingRoomRandomStarValue(int mAllValue) {

        if (mAllValue <= 0) {
            return 0;
        }
        if (mAllValue <= 8) {
            return mAllValue;
        }

        return 7;
    }

    /// <summary>
    /// Elsewhere the whole remainder is used up to 20. Up to 40 the chunk is Random.Range(20, n),
    /// which excludes n, so 30 gives 20–29 and leaves 1–10. Above 40 the chunk is 20–39. For
    /// example, 100 could split as 35, 22, 30, 13.
    /// </summary>
    protected int RandomStarValue(int mAllValue) {
        if (mAllValue <= 0) {
            return 0;
        }
        if (mAllValue <= 20) {
            return mAllValue;
        }
        if (mAllValue <= 40) {
            return Random.Range(20, mAllValue);
        }
        else {
            return Random.Range(20, 40);
        }
    }

    /// <summary>
    /// Restarts the spawn loop so only one runs at a time; the new amount adds to whatever the
    /// stopped loop left in NeedAddStatusValue.
    /// </summary>
    public void PlayStar(int value) {
        if (mStarCoroutine != null) {
            StopCoroutine(mStarCoroutine);
        }

        mStarCoroutine = StartCoroutine(StartPlayStar(value));
    }

    private IEnumerator StartPlayStar(int allStarProfit) {

        NeedAddStatusValue += allStarProfit;

        // Nothing queued spawns nothing; a loop stopped by PlayStar had nothing left to spawn either,
        // so IsPlayStar is cleared.
        if (NeedAddStatusValue <= 0) {
            IsPlayStar = false;
            yield break;
        }
        IsPlayStar = true;
        // Each pass spends one chunk, spawns one star worth it, and waits 0.4 s; a PlayStar call
        // during the wait stops the loop and rolls the remainder into the new one.
        while (NeedAddStatusValue > 0) {
            int starValue;
            if (m_GameData.CurSceneID == GameSceneID.Singroom) {
                starValue = SingRoomRandomStarValue(NeedAddStatusValue);
            }
            else {
                starValue = RandomStarValue(NeedAddStatusValue);
            }

            NeedAddStatusValue -= starValue;

            CreatDropStar(starValue);
            m_GameData.canRotate = false;

            yield return new WaitForSeconds(.4f);
        }
        IsPlayStar = false;
    }

    protected void CreatDropStar(int starValue) {
        // The slot index sets the start offset and is stored as the star's KeyIndex, so the slot
        // stays taken until RemoveStar runs.
        int mTempVlueChoose = GetRandomIndex();
        Vector3 mRandomStartPos = mStatusValueObjsPos[mTempVlueChoose];
        // The end is Tittle_Star's world position while the start is a local offset under
        // StarTempRoot; init receives both as they are.
        Vector3 mEndPos = Tittle_Star.transform.position;

        float mRandomX = UnityEngine.Random.Range(-20f, 20f);

        mRandomStartPos = mRandomStartPos + new Vector3(mRandomX, 0, 0);

        GameObject mStarTemp = GameObject.Instantiate(MoveStarPrefabs);
        mStarTemp.transform.parent = StarTempRoot.transform;
        mStarTemp.SetActive(true);
        // Assigning transform.parent keeps the world transform, so scale and position are set
        // afterwards in StarTempRoot's local space.
        mStarTemp.transform.localScale = Vector3.one;
        mStarTemp.transform.localPosition = mRandomStartPos;

        mStarTemp.transform.SetAsLastSibling();

        GameMoveStar mMoveStar = mStarTemp.GetComponentInChildren<GameMoveStar>();
        mMoveStar.init(mRandomStartPos, mEndPos, starValue, mTempVlueChoose);

        mMoveStar.StartMoveEvent = RemoveStar;
        mMoveStar.EndMoveEvent = AddStatusValue;

        mListStars.Add(mMoveStar);
        
    }

    private int GetRandomIndex() {
        int index = 0;
        List<int> mCanUseList;
        List<int> mThisTimeIndexList = new List<int>();
        mThisTimeIndexList.Add(0);
        mThisTimeIndexList.Add(1);
        mThisTimeIndexList.Add(2);
        mThisTimeIndexList.Add(3);
        mThisTimeIndexList.Add(4);
        // mCanUseList is the same list, not a copy. Removing occupied slots leaves the free ones;
        // for example, stars in slots 1 and 3 leave {0, 2, 4}.
        mCanUseList = mThisTimeIndexList;

        foreach (GameMoveStar mTempStart in mListStars) {
            if (mCanUseList.Contains(mTempStart.KeyIndex)) {
                mCanUseList.Remove(mTempStart.KeyIndex);
            }
        }

        int mCanUseCount = mCanUseList.Count;

        if (mCanUseCount == 0) {
            // With all five slots occupied this falls back to CCRandom, so two live stars can
            // share a slot.
            return CCRandom.Range(0, 5);
        }

        index = mCanUseList[UnityEngine.Random.Range(0, mCanUseCount)];

        return index;
    }

    public void RemoveStar(GameMoveStar pStar) {
        if (mListStars.Contains(pStar)) {
            mListStars.Remove(pStar);
        }
    }

    /// <summary>
    /// Coroutine for callers to yield on. It polls each frame while spawning continues, then sends
    /// every tracked star to its end and waits a fixed 1.5 s; with no stars it ends at once.
    /// </summary>
    public IEnumerator PlayAllFinish() {
        while (true) {
            if (IsPlayStar) {
                yield return new WaitForEndOfFrame();
            } else {
                // Iterates a copy, so if a MoveToEnd call leads to RemoveStar, mListStars can
                // shrink without breaking the loop.
                List<GameMoveStar> mMoveToEndList = new List<GameMoveStar>(mListStars.ToArray());

                if (mListStars.Count == 0) {
                    break;
                }

                foreach (GameMoveStar mTempStart in mMoveToEndList) {
                    mTempStart.MoveToEnd();
                }

                float waitTime = 1.5f;

                yield return new WaitForSeconds(waitTime);
                break;
            }
        }
    }

    #region input event

    private void OnSceneDown(FingerDownEvent pDownEvent) {
        // Hit-tests through the UI camera at the current mouse position and sends each star found
        // to its end.
        List<GameMoveStar> mGameMoveStarList = CCCollider.GetComponents<GameMoveStar>(GameMainController.UICamera, Input.mousePosition);

        foreach (GameMoveStar mChild in mGameMoveStarList) {
            mChild.MoveToEnd();
        }
    }

    private void OnSceneDrag(DragGesture pDragGesture) {
        ContinuousGesturePhase pGesturePhase = pDragGesture.Phase;
        switch (pGesturePhase) {
            case ContinuousGesturePhase.Started:
            case ContinuousGesturePhase.Updated:
                List<GameMoveStar> mGameMoveStarList = CCCollider.GetComponents<GameMoveStar>(GameMainController.UICamera, Input.mousePosition);

                foreach (GameMoveStar mChild in mGameMoveStarList) {
                    mChild.MoveToEnd();

                    // Touching a star while dragging also clears canRotate, as spawning does.
                    m_GameData.canRotate = false;
                }

                break;
            case ContinuousGesturePhase.Ended:
                break;
        }
    }
    #endregion

}
