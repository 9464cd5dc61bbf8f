/*
 * Runs a mini store popup that keeps a single product button. The static MiniType, set before the
 * popup starts, chooses that button and its product key: Normal chooses by current scene, and each
 * dance type has its own button and key. InitButton then destroys every other product button and
 * hides the full-version one. Clicks and purchases are logged, and after a purchase the popup
 * closes once AdManager has no product for the key or that product's view count has reached its
 * price count. The go-store button closes this popup and opens the main store popup.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using TioSdk; 

/// <summary>
/// Chooses which single product the mini store shows; Normal leaves the choice to the current
/// scene.
/// </summary>
public enum CCMiniStoreType
{
    Normal, 
    DanceTime,
    DanceMove,
    DancePack,
}

public class MiniStoreManager : CCPopupView
{
    #region Inject

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public StoreData m_StoreData { get; set; }

    [Inject]
    public ProducteItemClickSingle m_ProducteClickSingle { get; set; }

    [Inject]
    public StoreUpdateStateSignal m_UpdateStoreStateSingal { get; set; }
    #endregion

    protected override void AddListeners()
    {
        m_ProducteClickSingle.AddListener(OnProductClick);
        m_UpdateStoreStateSingal.AddListener(AfterPurchased);
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        m_ProducteClickSingle.RemoveListener(OnProductClick);
        m_UpdateStoreStateSingal.RemoveListener(AfterPurchased);
        base.RemoveListeners();
    }

    [SerializeField]
    GameObject m_ScaleRoot;
    [SerializeField]
    GameObject m_AllItems;
    [SerializeField]
    GameObject m_HairSalon;
    [SerializeField]
    GameObject m_Spa;
    [SerializeField]
    GameObject m_CoverShoot;
    [SerializeField]
    GameObject m_DancePack;
    [SerializeField]
    GameObject m_DanceMove;
    [SerializeField]
    GameObject m_DanceTime;
    [SerializeField]
    GameObject m_FullVersion;

    /// <summary>
    /// Static, so the value carries over between popups. It picks the analytics name in
    /// OnProductClick and the store type reported on purchase.
    /// </summary>
    public static CCStoreType MiniStoreType = CCStoreType.ItemMini;

    /// <summary>
    /// Read once, in Start through InitButton, so it must be set before the popup starts.
    /// </summary>
    public static CCMiniStoreType MiniType = CCMiniStoreType.Normal;

    /// <summary>
    /// The one product button that is kept; InitButton destroys every other button in its list.
    /// </summary>
    GameObject m_ShowButton;

    protected override void Start()
    {
        base.Start();
        popupkey = "store";
        InitButton();
    }

    string m_ProductKey;

    /// <summary>
    /// Sets m_ShowButton and m_ProductKey, then hides the full-version button, centres the kept
    /// button and destroys the rest. Example: with DanceMove, m_DanceMove is shown at the local
    /// origin and the other product buttons are destroyed.
    /// </summary>
    void InitButton()
    {
        switch (MiniType)
        {
            case CCMiniStoreType.Normal:
                InitNormalButton();
                break;
            case CCMiniStoreType.DanceTime:
                m_ShowButton = m_DanceTime;
                m_ProductKey = "com.zenmenia.promqueen.dancetime";
                break;
            case CCMiniStoreType.DanceMove:
                m_ShowButton = m_DanceMove;
                m_ProductKey = "com.zenmenia.promqueen.dancemoves";
                break;
            case CCMiniStoreType.DancePack:
                m_ShowButton = m_DancePack;
                m_ProductKey = "com.zenmenia.promqueen.dancepack";
                break;
        }

        // m_FullVersion is hidden rather than destroyed, and DestoryButton skips whichever button
        // is m_ShowButton.
        m_FullVersion.gameObject.SetActive(false);
        m_ShowButton.SetActive(true);
        m_ShowButton.transform.localPosition = new Vector3(0, 0, 0);

        DestoryButton(m_HairSalon);
        DestoryButton(m_Spa);
        DestoryButton(m_CoverShoot);

        DestoryButton(m_DancePack);
        DestoryButton(m_DanceMove);
        DestoryButton(m_DanceTime);

        DestoryButton(m_AllItems);
    }

    /// <summary>
    /// The Spa, CoverShoot and HairSalon scenes get their own button and key. Any other scene falls
    /// back to m_AllItems, and m_ProductKey is left unset.
    /// </summary>
    void InitNormalButton()
    {
        switch (GameData.Instance.CurSceneID)
        {
            case GameSceneID.Spa:
                m_ShowButton = m_Spa;
                m_ProductKey = "com.zenmenia.promqueen.spa"; 
                return;
            case GameSceneID.CoverShoot:
                m_ShowButton = m_CoverShoot;
                m_ProductKey = "com.zenmenia.promqueen.covershoot";
                return;
            case GameSceneID.HairSalon:
                m_ShowButton = m_HairSalon;
                m_ProductKey = "com.zenmenia.promqueen.hairsalon";
                return;
        }
        m_ShowButton = m_AllItems;
    }

    /// <summary>
    /// Comparing with m_ShowButton keeps the selected button alive while the others in InitButton's
    /// list are destroyed.
    /// </summary>
    void DestoryButton(GameObject button)
    {
        if (button != m_ShowButton)
        {
            Destroy(button);
        }
    }

    void SetFullVersionButton()
    {
        if (m_ShowButton == m_FullVersion)
        {
            m_ShowButton.transform.localPosition = new Vector3(0, 2, 0);
        }
        else
        {
            m_FullVersion.transform.localPosition = new Vector3(0, 111, 0);
        }
    }

    protected override bool OnBackButtonPress()
    {
        OnProductClick("Close");
        ClosePopup();
        return true;
    }

    /// <summary>
    /// Unlike the main store, this handler does not call the base handler; only the close and
    /// go-store buttons are handled.
    /// </summary>
    protected override void OnButtonClick(CCButton button)
    {
        switch (button.ButtonID)
        {
            case GameButtonID.Popup_Close:
                {
                    ClosePopup();
                    OnProductClick("Close");
                }
                break;

            // Closes this view before opening the main store popup, and logs the action as a
            // "Main_Store" click.
            case GameButtonID.Store_Gostore :
                {
                    _view.Close();
                    m_MainControl.ShowPopup("Panel_MainStore", IModalMaskType.NonMasked);
                    OnProductClick("Main_Store");
                }
                break;
        }
    }

    /// <summary>
    /// Runs on StoreUpdateStateSignal. It closes when AdManager has no product for m_ProductKey or
    /// that product's viewCount has reached its priceCount; for example, viewCount 1 of priceCount
    /// 2 leaves the popup open.
    /// </summary>
    void AfterPurchased()
    {
        SendPurchasedFlurry();

        AdManager.AdProduct product = AdManager.Instance.GetProduct(m_ProductKey);
        if (product == null || product.viewCount >= product.priceCount)
        {
            ClosePopup();
        }
    }

    /// <summary>
    /// PartyEntrance is excluded from the lock check, so closing there never shows the scene-lock
    /// panel.
    /// </summary>
    public override void OnDelayClose()
    {
        base.OnDelayClose();
        if (GameData.Instance.CurSceneID != GameSceneID.PartyEntrance)
        {
            if (m_StoreData.IsSceneLocked(GameData.Instance.CurSceneID))
            {
                m_MainCtrl.ShowPopup("Panel_SceneLock", IModalMaskType.NonMasked);
            }
        }
        
    }

    private void SendPurchasedFlurry()
    {
        CCFlurry.OnPurchase(m_MainCtrl.gameData.CurSceneID, MiniStoreType);
    }


    /// <summary>
    /// The store type picks the name suffix, Items or Activity. Any other type leaves the name
    /// empty, and nothing is logged.
    /// </summary>
    void OnProductClick(string pItem)
    {
        if (string.IsNullOrEmpty(pItem))
            return;

        string name = string.Empty;

        if(MiniStoreType ==  CCStoreType.ItemMini)
            name = CCFlurry.SceneName(GameData.Instance.CurSceneID) + "_ItemsMinistore";
        else if(MiniStoreType ==  CCStoreType.ActivityMini)
            name = CCFlurry.SceneName(GameData.Instance.CurSceneID) + "_ActivityMinistore";


        if (string.IsNullOrEmpty(name))
            return;

        CCFlurry.CountWithLuanchInfo(name, new object[]
        {
            "Click", pItem
        });
    }

  
    /// <summary>
    /// Always a plain 0.5-second scale-in with no movement, whatever the scene.
    /// </summary>
    protected override float Show()
    {
        transform.localScale = Vector3.one;

        m_ScaleRoot.transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine);
        return 0.5f;
    }

    protected override float Hide()
    {
        LeanTween.scale(m_ScaleRoot, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutSine);
        return 0.5f;
    }
}
