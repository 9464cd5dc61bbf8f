/*
 * Runs the main store popup: it subscribes to the product-click, restore and store-state signals
 * in AddListeners and drops them in RemoveListeners, logs clicks and purchases through CCFlurry,
 * and handles the restore, close and test-mode buttons. Start picks the world position the popup
 * grows from, taken from a matching scene button, and Show and Hide scale m_ScaleRoot in or out.
 * On the map scene they also slide it out from that position and back to it. After a successful
 * restore, the purchases the billing service reports are written into the inventory and a price
 * refresh is dispatched.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// Signal carrying the string label of a clicked store entry; both store popups listen to it and
/// log the label, such as "Close" or "Main_Store".
/// </summary>
public class ProducteItemClickSingle : strange.extensions.signal.impl.Signal<string>
{

}

public class MainStoreManager : CCPopupView
{
    #region Inject

    [Inject]
    public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }

    [Inject]
    public InventoryStateModel m_Inventory { get; set; }

    [Inject]
    public ProducteItemClickSingle m_ProducteClickSingle { get; set; }

    [Inject]
    public PurchasesRestoredSignal m_RestoredSignal { get; set; }

    [Inject]
    public IAPConfigModel m_IAPConfigModel { get; set; }

    [Inject]
    public IBillingService m_BillingService { get; set; }

    [Inject]
    public StoreData m_StoreData { get; set; }

    [Inject]
    public StoreUpdateStateSignal m_UpdateStoreStateSingal { get; set; }

    [Inject]
    public NetworkCheck networkCheck { get; set; }

    [Inject]
    public RequestRestoreSignal requestRestoreSignal { get; set; }

    [SerializeField]
    GameObject m_RestoreBtn;

    [SerializeField]
    GameObject m_RemoveAdsBtn;

    [SerializeField]
    GameObject m_PosLeftBottom;

    #endregion

    /// <summary>
    /// Each subscription here has a matching removal in RemoveListeners, so the handlers stop
    /// firing once the view detaches.
    /// </summary>
    protected override void AddListeners()
    {
        m_ProducteClickSingle.AddListener(OnProductClick);
        m_RestoredSignal.AddListener(OnRestoreEvent);
        m_UpdateStoreStateSingal.AddListener(AfterPurchased);
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        m_ProducteClickSingle.RemoveListener(OnProductClick);
        m_RestoredSignal.RemoveListener(OnRestoreEvent);
        m_UpdateStoreStateSingal.RemoveListener(AfterPurchased);
        base.RemoveListeners();
    }



    CCButton mStoreBtn;
    Vector3 mTargetPos;

    /// <summary>
    /// Set before Start runs. ItemStore makes Start take the ItemStore scene button as the popup's
    /// origin; any other value makes it look for the GoStore button.
    /// </summary>
    public GameButtonID curButtonID;

    [SerializeField]
    GameObject m_ScaleRoot;

    /// <summary>
    /// World position the popup animates from on the map scene and returns to in Hide. It starts as
    /// m_PosLeftBottom's position and is replaced by a matching scene button's position if one is
    /// found.
    /// </summary>
    Vector3 StartPos;

    protected override void Start()
    {
        // Scale is forced to one before the anchor position is read, then collapsed to zero so the
        // popup stays invisible until Show grows it.
        transform.localScale = Vector3.one;
        
        StartPos = m_PosLeftBottom.transform.position;
        transform.localScale = Vector3.zero;

        if(m_RestoreBtn!=null)m_RestoreBtn.gameObject.SetActive(false);
        if (m_RemoveAdsBtn != null) m_RemoveAdsBtn.transform.localPosition = new Vector3(0, -336f, 0);

        popupkey = "store";

        // Outside test mode the god, reset and party test buttons are hidden, so their
        // OnButtonClick cases are reachable only in test mode.
        if (GameData.TestMode == false)
        {
            var buttonArry = transform.GetComponentsInChildren<CCButton>();
            foreach (var button in buttonArry)
            {
                if (button.ButtonID == GameButtonID.Store_God || button.ButtonID == GameButtonID.Store_Reset
                    || button.ButtonID == GameButtonID.Store_test_party)
                    button.gameObject.SetActive(false);
            }
        }

        // Only the first matching scene button counts. If none matches, StartPos keeps the
        // m_PosLeftBottom position set above.
        var scenebuttonArry = GameMainController.SceneManager.GetComponentsInChildren<CCButton>();
        foreach (var button in scenebuttonArry)
        {
            if (curButtonID == GameButtonID.ItemStore)
            {
                if (button.ButtonID == GameButtonID.ItemStore)
                {
                    StartPos = button.transform.position;
                    break;
                }
            }
            else
            {
                if (button.ButtonID == GameButtonID.GoStore)
                {
                    StartPos = button.transform.position;
                    break;
                }
            }
        }
        base.Start();
    }


    /// <summary>
    /// The back button logs a "Close" click and closes the popup, doing the same two steps as the
    /// Popup_Close button.
    /// </summary>
    protected override bool OnBackButtonPress()
    {
        OnProductClick("Close");
        ClosePopup();
        return true;
    }

    /// <summary>
    /// The base handler runs first for every button, then the ID picks the store action; IDs not
    /// listed get no extra handling.
    /// </summary>
    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.Store_Restore:
                {
                    Restore();
                }
                break;
            case GameButtonID.Store_God:
                {
                    GodPurchase();
                }
                break;
            case GameButtonID.Store_Reset:
                {
                    StoreReset();
                }
                break;
            case GameButtonID.Store_test_party:
                {
                    PartyGod(button);
                }
                break;
            case GameButtonID.Popup_Close:
                {
                    ClosePopup();
                    OnProductClick("Close");
                }
                break;      
        }
    }

    /// <summary>
    /// Test-only action: sets the party god flag and relabels the first Text under the pressed
    /// button.
    /// </summary>
    void PartyGod(CCButton buuton)
    {
        PartyData.Instance.partyGod = true;
        buuton.GetComponentInChildren<Text>().text = "Party God";
    }
    /// <summary>
    /// A restore request goes out only when there is a connection. Its result comes back through
    /// m_RestoredSignal to OnRestoreEvent.
    /// </summary>
    void Restore()
    {
        if (networkCheck.HasInternetConnection())
        {
            requestRestoreSignal.Dispatch();
        }
        else
        {
            GameMainController.Instance.ShowPopup("Store_NoInternet", IModalMaskType.NonMasked);
        }
    }

    /// <summary>
    /// Runs on StoreUpdateStateSignal. StoreData dispatches it after a successful purchase and
    /// GodPurchase dispatches it too, so a god purchase is also logged as a purchase.
    /// </summary>
    void AfterPurchased()
    {
        SendPurchasedFlurry();
    }

    /// <summary>
    /// Test-only action: marks every configured product as owned with quantity 1, then dispatches
    /// the price and state refresh signals.
    /// </summary>
    void GodPurchase()
    {
        foreach (var config in StoreData.Instance.m_ConfigData)
        {
            var key = config.Value.id;
            m_Inventory.SetQuantity(key, 1);
        }
        m_RequestUpdatePriceSignal.Dispatch();

        m_UpdateStoreStateSingal.Dispatch();
    }

    /// <summary>
    /// Test-only action: wipes PlayerPrefs, the asset cache and the database file under
    /// persistentDataPath/DB. In-memory state survives until the game restarts, which is why the
    /// message asks for a restart.
    /// </summary>
    void StoreReset()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        Caching.ClearCache();
        string dbpath = Application.persistentDataPath + "/DB/game.db";
        if (File.Exists(dbpath))
        {
            File.Delete (dbpath);
        }

        CCLog.ShowPopMsg("please restart the game, make sure the reset availably", 3.0f);
    }

    /// <summary>
    /// After the popup closes, the scene-lock panel is shown if the current scene is still locked.
    /// </summary>
    public override void OnDelayClose()
    {
        base.OnDelayClose();
        if (m_StoreData.IsSceneLocked(GameData.Instance.CurSceneID))
        {
            m_MainCtrl.ShowPopup("Panel_SceneLock", IModalMaskType.NonMasked);
        }
    }

    private void SendPurchasedFlurry()
    {
        CCFlurry.OnPurchase(m_MainCtrl.gameData.CurSceneID, CCStoreType.Main);
    }

    /// <summary>
    /// Null or empty labels are ignored. Otherwise the click is counted under CCFlurry's name for
    /// the current scene plus "_Mainstore", with the label as the "Click" value.
    /// </summary>
    void OnProductClick(string pItem)
    {
        if (string.IsNullOrEmpty(pItem))
            return;
        
        string name = CCFlurry.SceneName(GameData.Instance.CurSceneID) + "_Mainstore";

        CCFlurry.CountWithLuanchInfo(name, new object[]
        {
            "Click", pItem
        });
    }


    /// <summary>
    /// Off the map, m_ScaleRoot grows from zero in place. On the map it also starts at StartPos and
    /// slides to its laid-out position. Both tweens last 0.5 seconds, which is returned as the show
    /// duration.
    /// </summary>
    protected override float Show()
    {
        if (GameData.Instance.CurSceneID != GameSceneID.Map)
        {
            transform.localScale = Vector3.one;

            m_ScaleRoot.transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine);
        }
        else
        {
            // curButtonID already shaped StartPos in Start; here either value runs the same
            // scale-and-move tweens.
            if (curButtonID == GameButtonID.ItemStore)
            {
                transform.localScale = Vector3.one;

                // The laid-out position is captured before the root jumps to StartPos, because it
                // becomes the move tween's target.
                Vector3 tarPos = m_ScaleRoot.transform.position;
                m_ScaleRoot.transform.position = StartPos;
                m_ScaleRoot.transform.localScale = Vector3.zero;
                gameObject.SetActive(true);
                LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine);
                LeanTween.move(m_ScaleRoot, tarPos, 0.5f).setEase(LeanTweenType.easeInOutSine);
            }
            else
            {
                transform.localScale = Vector3.one;

                Vector3 tarPos = m_ScaleRoot.transform.position;
                m_ScaleRoot.transform.position = StartPos;
                m_ScaleRoot.transform.localScale = Vector3.zero;
                gameObject.SetActive(true);
                LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine);
                LeanTween.move(m_ScaleRoot, tarPos, 0.5f).setEase(LeanTweenType.easeInOutSine);
            }

        }
        return 0.5f;

    }

    /// <summary>
    /// Mirrors Show: m_ScaleRoot shrinks to zero, and on the map it also slides back to StartPos.
    /// The 0.5-second duration is returned either way.
    /// </summary>
    protected override float Hide()
    {
        if (GameData.Instance.CurSceneID != GameSceneID.Map)
        {
            LeanTween.scale(m_ScaleRoot, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutSine);
            return 0.5f;
        }
        else
        {
            LeanTween.scale(m_ScaleRoot, Vector3.zero, 0.5f);
            LeanTween.move(m_ScaleRoot, StartPos, 0.5f);
            return 0.5f;
        }

    }

    #region listener


    /// <summary>
    /// On success, owning the full version makes every configured product owned. Otherwise each
    /// product is checked with the billing service on its own; for example, if only spa was bought,
    /// only the spa key is set to 1. A failed restore changes nothing.
    /// </summary>
    void OnRestoreEvent(bool success)
    {
        if (success)
        {
            var product_key = StoreData.Instance.GetProductKey(GameProductID.FullVersion);
            bool isPurchased = false;

            string productId = m_IAPConfigModel.GetIAPId(product_key);
            if (m_BillingService.IsPurchased(productId))
            {
                isPurchased = true;
            }

            foreach (var config in StoreData.Instance.m_ConfigData)
            {
                string key = config.Value.id;

                string productId_2 = m_IAPConfigModel.GetIAPId(key);
                if (isPurchased || m_BillingService.IsPurchased(productId_2))
                {
                    m_Inventory.SetQuantity(key, 1);
                }
            }

            // CheckFullversion then derives bundle ownership from the updated inventory, before
            // the price refresh is dispatched.
            StoreData.Instance.CheckFullversion();

            m_RequestUpdatePriceSignal.Dispatch();
        }
    }
    #endregion
}
