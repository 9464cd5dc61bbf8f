/*
 * Runs the gold bag UI: it shows the player's coin count, handles buy requests from buttons, plays
 * coin-flight animations and then charges the stored gold. A GoldBuySignal carrying a button
 * triggers OnBuy. OnBuy looks up the price for the current scene and the button's lock kind,
 * checks and deducts the displayed count, and starts PlayGoldAnim. Only after the animation is the
 * real gold model charged and GoldBugUpdataPrice dispatched with the same button. The displayed
 * count and the real count are kept apart. Owning the AllItems product makes purchases free and
 * the display read 999+.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

/// <summary>
/// Signal whose payload is the button the purchase is for.
/// </summary>
public class GoldBuySignal : strange.extensions.signal.impl.Signal<ButtonStateControl> { }

public class GoldBugUpdataPrice : strange.extensions.signal.impl.Signal<ButtonStateControl> { }
public class SceneGoldPlayControl : GameView {
    [SerializeField]
    private Text m_GoldCount;
    [SerializeField]
    private GameObject m_Glod;
    [SerializeField]
    private Transform m_Panel;
    [SerializeField]
    private Transform m_FlyTextPos;
    private Vector3 mGoldOriginPos;
    /// <summary>
    /// Cached reference found lazily under the scene manager root; Create does not set it.
    /// </summary>
    private static SceneGoldPlayControl _this;
    [Inject]
    public GoldBuySignal mGoldBuySignal { get; set; }
    [Inject]
    public GoldBugUpdataPrice mUpdataPriceSignal { get; set; }
    [Inject]
    public GameGoldModel mGoldModel { get; set; }

    [Inject]
    public CCCharacterManager m_CharacterMgr { get; set; }

    [Inject]
    public GameMainController m_MainCtrl { get; set; }


    [Inject]
    public StoreData m_StoreData { get; set; }

    [Inject]
    public StoreUpdatePriceSignal m_StorePriceUpdate { get; set; }

    public Vector2 panleLoclPosition
    {
        set { m_Panel.localPosition = value; }
    }

    public static SceneGoldPlayControl Create()
    {
        // Loads the bag prefab as a child of the UI camera's transform.
        return CCLoad.LoadResource<SceneGoldPlayControl>("Gold_Bag_Canvas", GameMainController.UICamera.transform);
    }

    public static SceneGoldPlayControl Instance
    {
        get
        {
            // Caches the first SceneGoldPlayControl found among the root's children; when none
            // exists it stays null and is searched for again on the next access.
            if(_this == null) _this = GameMainController.SceneManagerRoot.GetComponentInChildren<SceneGoldPlayControl>();
            return _this;
        }
    }
    private int _mGold;
    private int _mRealGold;

    /// <summary>
    /// Setting the displayed count also refreshes the label, which shows 999+ instead of the number
    /// when AllItems is owned; an exception during the update is logged, not thrown.
    /// </summary>
    private int mCurGold
    {
        set
        {
            try
            {
                _mGold = value;
                if(m_StoreData.IsPurchased(GameProductID.AllItems)){
                    m_GoldCount.text = "999+";
                }else{
                    m_GoldCount.text = _mGold.ToString();
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }
        }
        get
        {
            return _mGold;
        }
    }

    protected override void AddListeners()
    {
        mGoldBuySignal.AddListener(OnBuy);
        m_StorePriceUpdate.AddListener(StorePriceUpdate);
        base.AddListeners();

        // Init waits until the end of the frame before recording the coin icon's world position
        // and loading the gold count.
        StartCoroutine(Init());
    }
    protected override void RemoveListeners()
    {
        mGoldBuySignal.RemoveListener(OnBuy);
        m_StorePriceUpdate.RemoveListener(StorePriceUpdate);
        base.RemoveListeners();
    }

    private void StorePriceUpdate()
    {
        if(m_StoreData.IsPurchased(GameProductID.AllItems)){
            // Only the display changes here, and with AllItems owned the setter shows 999+ anyway.
            mCurGold = 999;
        }
    }

    private IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
        mGoldOriginPos = m_Glod.transform.position;

        _mRealGold = mGoldModel.Gold;
        mCurGold = _mRealGold;
    }

    /// <summary>
    /// 购买 检查是否够钱 够钱则购买
    /// </summary>
    /// <param name="pbtn">Pbtn.</param>
    private void OnBuy(ButtonStateControl pbtn)
    {
        int price = GetPrice(pbtn);
        // CheckCanBuy also deducts the price from the displayed count when it succeeds, so it runs
        // once per purchase.
        if (!CheckCanBuy(price))
        {
            m_MainCtrl.ShowPopup("unenough_gold");            
            return;
        }
        StartCoroutine(PlayGoldAnim(pbtn, price));
    }

    /// <summary>
    /// Unlocks the button's item without any coin check or charge by dispatching the price-update
    /// signal at once; touch is disabled and re-enabled within the same call.
    /// </summary>
    public IEnumerator GetFreeBuy(ButtonStateControl pBtn){
        GameMainController.Instance.SetTouchEnable(false);
        mUpdataPriceSignal.Dispatch(pBtn);
        GameMainController.Instance.SetTouchEnable(true);
        yield break;
    }

    /// <summary>
    /// 金币飞行动画.
    /// </summary>
    /// <returns>The move.</returns>
    /// <param name="pTargetPos">金币飞行的终点.</param>
    private IEnumerator GoldMoveAnim(Vector3 pTargetPos) {
        float animeTime = 0.8f;
        GameObject gold = CCLoad.LoadGameObject("Gold_Prefab", transform);
        gold.transform.localScale = Vector3.one * 0.8f;
        gold.transform.position = mGoldOriginPos;
        // Both tweens share ease and duration, so the coin shrinks from 0.8 to 0.3 scale as it
        // reaches the target.
        LeanTween.move(gold, pTargetPos, animeTime).setEase(LeanTweenType.easeInCubic);
        LeanTween.scale(gold, Vector3.one * 0.3f, animeTime).setEase(LeanTweenType.easeInCubic);

        yield return new WaitForSeconds(animeTime);

        Destroy(gold);
    }

    /// <summary>
    /// 获取价格
    /// </summary>
    /// <returns>The price.</returns>
    /// <param name="pBtn">Pbtn.</param>
    private int GetPrice(ButtonStateControl pBtn) {

        // The price comes from the current scene's entry, not from anything stored on the button.
        DressGoldData data = SceneGoldData.Instance.GetGoldData(GameMainController.Instance.gameData.CurSceneID);

        // Order matters: a button flagged both foreverLock and isRVLovk is charged lockPrice.
        if (pBtn.foreverLock)
        {
            return data.lockPrice;
        }

        if (pBtn.isRVLovk)
        {
            return data.rvPrice;
        }
        // E.g. in Dress_Nightclub a button with neither flag costs 100, an isRVLovk one 40 and a
        // foreverLock one 60.
        return data.freePrice;
    }

    /// <summary>
    /// 检查是否可以购买
    /// </summary>
    /// <returns><c>true</c> if this instance check can buy the specified pPrice; otherwise, <c>false</c>.</returns>
    /// <param name="pPrice">P price.</param>
    private bool CheckCanBuy(int pPrice) {
        int price = pPrice;

        // With AllItems owned the price counts as 0, so the check passes and the display is not
        // reduced.
        if(m_StoreData.IsPurchased(GameProductID.AllItems)){
            price = 0;
        }

        if (mCurGold < price)
        {
            return false;
        }
        //扣除全局的金币
        mCurGold -= price;
        // Worked: 100 shown and a 60 price leaves 40, not below 40, so no event; 90 and 60 leaves
        // 30 and logs the low-balance event with the scene name.
        if (mCurGold < GetCheapPrice())
        {
            CCFlurry.CountWithLuanchInfo("Coins_Balance_Less_Than_Cheapest_Item",
                "Scene", CCFlurry.SceneName(GameData.Instance.CurSceneID));
        }
        return true;
    }

    /// <summary>
    /// 扣除该场景资料库的金币
    /// </summary>
    /// <param name="pPrice">P price.</param>
    /// <param name="pBtn">P button.</param>
    private IEnumerator PlayGoldAnim(ButtonStateControl pBtn, int pPrice) {
        // Touch stays disabled for the whole animation and is re-enabled only after the charge and
        // dispatch.
        GameMainController.Instance.SetTouchEnable(false);
        //一个金币飞行20块

        int count = pPrice / 20;
        // Integer division sets the coin count: a 60 price flies 3 coins and a 100 price 5, while
        // prices under 20 fly none. Each coin shows a "-20" label. All but the last start 0.25 s
        // apart without waiting; the last is awaited, so the charge follows its arrival.
        while (count >= 1)
        {
            //播放20 动画
            FlyNumberControl.Create("-20", m_FlyTextPos, false);

            if (count == 1)
            {                
                yield return StartCoroutine(GoldMoveAnim(pBtn.transform.position));
            }
            else
            {
                StartCoroutine(GoldMoveAnim(pBtn.transform.position));
                yield return new WaitForSeconds(0.25f);
            }

            count--;
        }

        // 動畫完 才扣錢和刷新價格

        if(!m_StoreData.IsPurchased(GameProductID.AllItems)){
            // The real gold model is charged only here, after the animation, and not at all with
            // AllItems owned; the display was already reduced in CheckCanBuy.
            _mRealGold -= pPrice;
            mGoldModel.Gold = _mRealGold;             
        }

        // The signal is dispatched whether or not AllItems is owned, so listeners refresh the
        // button in both cases.
        mUpdataPriceSignal.Dispatch(pBtn);
        GameMainController.Instance.SetTouchEnable(true);
    }

    /// <summary>
    /// 获取按钮底图的位置
    /// </summary>
    /// <returns>The gold position.</returns>
    /// <param name="pBtn">Pbtn.</param>
    private Vector3 btnGoldPos(ButtonStateControl pBtn)
    {
        // Without a gold object the button's own position is returned.
        if (pBtn.m_GoldObj == null)
        {
            return pBtn.transform.position;
        }

        // A temporary child placed 22 local units left of the gold object turns that offset into a
        // world position; it is destroyed after the read.
        GameObject trans = new GameObject();
        trans.transform.parent = pBtn.m_GoldObj.transform;
        trans.transform.localPosition = Vector3.left * 22;

        Vector3 pos = trans.transform.position;

        Destroy(trans);
        return pos;
        
    }

    /// <summary>
    /// 这里写死 每个场景最便宜的价格 = 40 不记录资料库
    /// </summary>
    /// <returns>The cheap price.</returns>
    private int GetCheapPrice () {
        // Matches the lowest price in SceneGoldData's table.
        return 40;
    }
}
