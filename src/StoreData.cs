/*
 * Holds the store's product catalogue and decides what the player owns. Start sets the static
 * Instance and fills m_ConfigData. Ownership is checked in the inventory first, then with the
 * billing service, and products the billing service reports are copied into the inventory. Bundles
 * are derived: dance moves plus dance time grant the dance pack, and owning all the main packs
 * plus no-ads grants the full version and every product. A successful purchase goes through
 * OnPurchasedDone, which writes ownership and then dispatches the price and state signals that the
 * store popups listen to.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale;
using System;
using TabTale.Zenmenia;
using TioSdk;
using TioSdk.Android;

public class StoreData : GameView
{
    #region private member vars
    /// <summary>
    /// Assigned in Start. Instance is null until then, so the store popups depend on this view
    /// having started first.
    /// </summary>
    static StoreData _this;
    #endregion

    #region public member vars
    /// <summary>
    /// Maps each product ID to its config. InitInfo fills it with Add, which throws on a duplicate
    /// key, so InitInfo must run only once per instance.
    /// </summary>
    public Dictionary<GameProductID, StoreConfigData> m_ConfigData = new Dictionary<GameProductID, StoreConfigData>();
    #endregion

    #region static properties
    public static StoreData Instance
    {
        get { return _this; }
    }
    #endregion

    #region inject
    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public IBillingService m_BillingService { get; set; }

    [Inject]
    public PurchasesRestoredSignal purchaseRestoredSingal { get; set; }

    [Inject]
    public IAPPurchaseDoneSignal m_PurchaseDoneSignal { get; set; }

    [Inject]
    public ItemConfigModel m_ItemConfigModel { get; set; }

    [Inject]
    public IAPConfigModel m_IAPConfigModel { get; set; }

    [Inject]
    public InventoryStateModel m_Inventory { get; set; }

    [Inject]
    public StoreUpdatePriceSignal m_UpdateStorePriceSingal { get; set; }

    [Inject]
    public StoreUpdateStateSignal m_UpdateStoreStateSingal { get; set; }
    #endregion

    #region  Event Handler
    protected override void Start()
    {
        base.Start();
        _this = this;
        InitInfo();
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_PurchaseDoneSignal.AddListener(OnPurchasedDone);
    }
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_PurchaseDoneSignal.RemoveListener(OnPurchasedDone);
    }
    #endregion

    #region  Event handel

    /// <summary>
    /// Registers every product's config, flagging full version and no-ads with noAdsIap, and
    /// registers the ad products with AdManager.
    /// </summary>
    protected void InitInfo()
    {
        //Full Version
        StoreConfigData fulldata = new StoreConfigData("com.zenmenia.promqueen.fullversion", "fullversion");
        fulldata.noAdsIap = true;
        m_ConfigData.Add(GameProductID.FullVersion, fulldata);

        // Hair Salon
        StoreConfigData hairsalondata = new StoreConfigData("com.zenmenia.promqueen.hairsalon", "hairsalon");
        m_ConfigData.Add(GameProductID.HairSalon, hairsalondata);

        // Cover Shoot
        StoreConfigData covershootdata = new StoreConfigData("com.zenmenia.promqueen.covershoot", "covershoot");
        m_ConfigData.Add(GameProductID.CoverShoot, covershootdata);

        // Dance Moves
        StoreConfigData dancemovedata = new StoreConfigData("com.zenmenia.promqueen.dancemoves", "dancemoves");
        m_ConfigData.Add(GameProductID.DanceMoves, dancemovedata);

        // Dance Time
        StoreConfigData dancetimedata = new StoreConfigData("com.zenmenia.promqueen.dancetime", "dancetime");
        m_ConfigData.Add(GameProductID.DanceTime, dancetimedata);

        // Dance Pack
        StoreConfigData dancepackdata = new StoreConfigData("com.zenmenia.promqueen.dancepack", "dancepack");
        m_ConfigData.Add(GameProductID.UltimateDance, dancepackdata);

        // Spa
        StoreConfigData spadata = new StoreConfigData("com.zenmenia.promqueen.spa", "Spa");
        m_ConfigData.Add(GameProductID.Spa, spadata);

        //All Items
        StoreConfigData allitemsdata = new StoreConfigData("com.zenmenia.promqueen.allitems", "allitems");
        m_ConfigData.Add(GameProductID.AllItems, allitemsdata);

        //No ads
        StoreConfigData noadsdata = new StoreConfigData("com.zenmenia.promqueen.noads", "noads");
        noadsdata.noAdsIap = true;
        m_ConfigData.Add(GameProductID.NoAds, noadsdata);

        //------Tioads
        AdManager.Instance.AddProduct(new AdManager.AdProduct(
            "com.zenmenia.promqueen.hairsalon", 1, 5, "hairsalon"));
        AdManager.Instance.AddProduct(new AdManager.AdProduct(
             "com.zenmenia.promqueen.covershoot", 1, 5, "covershoot"));
        AdManager.Instance.AddProduct(new AdManager.AdProduct(
             "com.zenmenia.promqueen.dancetime", 1, 2, "dancetime"));
        AdManager.Instance.AddProduct(new AdManager.AdProduct(
            "com.zenmenia.promqueen.spa", 1, 5, "spa"));
        //--------
        //Send analysis
        try
        {
            // The device info upload starts only when the reported SDK level is below 29. Any
            // exception from the platform query or from starting the coroutine is logged and does
            // not stop InitInfo.
            var deviceSystems = new BuildVersion();
            if (deviceSystems.SDK_INT < 29)
            {
                StartCoroutine(Analysis.UploadDeviceInfo());
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Returns the product's id string. For an ID that isn't registered it logs an error and
    /// returns an empty string.
    /// </summary>
    public string GetProductKey(GameProductID ID)
    {
        if (m_ConfigData.ContainsKey(ID))
        {
            return m_ConfigData[ID].id;
        }


        Debug.LogError (string.Format("{0} is exist in StoreData",ID));
        return string.Empty;
    }

    /// <summary>
    /// The inventory is checked first. A product the billing service reports as owned but the
    /// inventory lacks is written in with quantity 1, so later checks succeed on the inventory
    /// path.
    /// </summary>
    bool IsPurchasedProduct(GameProductID ID)
    {
        string product_key = Instance.GetProductKey(ID);
        string product_iap =  m_IAPConfigModel.GetIAPId (product_key);

        if (m_Inventory.HasItem(product_key))
        {
            return true;
        }
        if (m_BillingService.IsPurchased(product_iap))
        {
            if (!m_Inventory.HasItem(product_key))
                m_Inventory.SetQuantity(product_key, 1);
            return true;
        }


        return false;
    }

    /// <summary>
    /// Owning the full version answers true for every ID. Otherwise CheckFullversion runs first,
    /// and may grant the full version and all products from the owned parts, before ID itself is
    /// checked.
    /// </summary>
    public bool IsPurchased(GameProductID ID)
    {
        if (IsPurchasedProduct(GameProductID.FullVersion))
        {
            return true;
        }
        else
        {
            CheckFullversion();
        }

        return IsPurchasedProduct(ID);
    }

    /// <summary>
    /// Example: if hair salon, cover shoot, spa, dance pack, all items and no-ads are all owned,
    /// the full version and every configured product are set to 1. CheckPartyData runs first, so
    /// owning dance moves and dance time is enough for the dance pack.
    /// </summary>
    public void CheckFullversion()
    {
        if (IsPurchasedProduct(GameProductID.FullVersion))
            return;
        
        CheckPartyData();

        // && stops at the first product not owned, but each owned product checked before it may
        // already have been copied into the inventory.
        if (IsPurchasedProduct(GameProductID.HairSalon)
            && IsPurchasedProduct(GameProductID.CoverShoot)
            && IsPurchasedProduct(GameProductID.Spa)
            && IsPurchasedProduct(GameProductID.UltimateDance)
        && IsPurchasedProduct(GameProductID.AllItems)
        && IsPurchasedProduct(GameProductID.NoAds))
        {
            string product_key = Instance.GetProductKey(GameProductID.FullVersion);
            m_Inventory.SetQuantity(product_key, 1);

            foreach (var config in Instance.m_ConfigData)
            {
                string key = config.Value.id;
                m_Inventory.SetQuantity(key, 1);
            }
        }
    }

    /// <summary>
    /// Owning both dance moves and dance time grants the dance pack; if the pack is already owned,
    /// nothing is done.
    /// </summary>
    void CheckPartyData()
    {
        if (IsPurchasedProduct(GameProductID.UltimateDance))
            return;

        if (IsPurchasedProduct(GameProductID.DanceMoves)
            && IsPurchasedProduct(GameProductID.DanceTime))
        {
            string product_Party = Instance.GetProductKey(GameProductID.UltimateDance);
            m_Inventory.SetQuantity(product_Party, 1);

            string product_key = Instance.GetProductKey(GameProductID.DanceMoves);
            m_Inventory.SetQuantity(product_key, 1);

            string product_key_2 = Instance.GetProductKey(GameProductID.DanceTime);
            m_Inventory.SetQuantity(product_key_2, 1);
        }
    }

    /// <summary>
    /// An item is unlocked when it has no product, its product is owned, it is temporarily
    /// released, or GetItemCount is positive. It is locked only when all four checks fail.
    /// </summary>
    public bool IsItemLocked(GameItemID ID)
    {
        GameProductID pid = gameData.GetItemPruductID(ID);
        if (pid == GameProductID.None)
            return false;
        if (IsPurchased(pid))
            return false;
        if (gameData.IsTempReleased(ID))
            return false;
        if (GetItemCount(ID) > 0)
            return false;
        return true;

    }

    /// <summary>
    /// Same rule for a product ID and a release key string, without the item count check.
    /// </summary>
    public bool IsItemLocked(GameProductID pProductID, string pRVStr)
    {
        if (pProductID == GameProductID.None)
            return false;
        if (IsPurchased(pProductID))
            return false;
        if (gameData.IsTempReleased(pRVStr))
            return false;

        return true;

    }

    public bool IsCurSceneLock
    {
        get
        {
            return IsSceneLocked(gameData.CurSceneID);
        }
    }

    /// <summary>
    /// PartyEntrance is open when StarData allows entry, and otherwise needs the dance pack.
    /// CoverShoot, Spa and HairSalon need their own products, and scenes not listed are never
    /// locked.
    /// </summary>
    public bool IsSceneLocked(GameSceneID pSceneID)
    {
        switch (pSceneID)
        {
            case GameSceneID.PartyEntrance:
                if (StarData.Instance.PartyEnterEnable)
                {
                    return false;
                }
                else
                {
                    if (!IsPurchased(GameProductID.UltimateDance))
                        return true;
                }
                break;
            case GameSceneID.CoverShoot:
                if (!IsPurchased(GameProductID.CoverShoot))
                    return true;
                break;
            case GameSceneID.Spa:
                if (!IsPurchased(GameProductID.Spa))
                    return true;
                break;
            case GameSceneID.HairSalon:
                if (!IsPurchased(GameProductID.HairSalon))
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// Returns -1 instead of the stored count when the full version is owned.
    /// </summary>
    public int GetItemCount(GameItemID ID)
    {

        int nQ = gameData.GetItemCount(ID.ToString());
        if (IsPurchased(GameProductID.FullVersion))
            return -1;
        return nQ;
    }

    void AddBehavior()
    {
        var go = new GameObject("BehaviorInfo");
        go.transform.parent = this.transform;
        go.AddComponent<CCBehavior>();
    }

    /// <summary>
    /// Only successful purchases go on. The dance pack expands first, then the full version, then
    /// bundles are derived, and only then are both signals dispatched, so listeners see the updated
    /// inventory.
    /// </summary>
    private void OnPurchasedDone(PurchaseIAPResult result)
    {
        if (result.result != EPurchaseIAPResult.Success)
            return;

        BuyDancePack();
        BuyFullVersion();

        CheckFullversion();

        m_UpdateStorePriceSingal.Dispatch();
        m_UpdateStoreStateSingal.Dispatch();
    }

    /// <summary>
    /// If the full version is owned, every configured product is set to 1. Otherwise only products
    /// the billing service reports individually are set, the same rule OnRestoreEvent applies after
    /// a restore.
    /// </summary>
    private void BuyFullVersion()
    {
        var product_key = Instance.GetProductKey(GameProductID.FullVersion);
        bool isPurchased = false;

        string productId = m_IAPConfigModel.GetIAPId(product_key);
        if (m_BillingService.IsPurchased(productId))
        {
            isPurchased = true;
        }

        foreach (var config in Instance.m_ConfigData)
        {
            string key = config.Value.id;

            string productId_2 = m_IAPConfigModel.GetIAPId(key);
            if (isPurchased || m_BillingService.IsPurchased(productId_2))
            {
                m_Inventory.SetQuantity(key, 1);
            }
        }
    }

    /// <summary>
    /// A billed dance pack grants dance moves and dance time. The pack's own key is set afterwards
    /// by BuyFullVersion's loop.
    /// </summary>
    private void BuyDancePack()
    {
        var product_key = Instance.GetProductKey(GameProductID.UltimateDance);
        bool isPurchased = false;

        string productId = m_IAPConfigModel.GetIAPId(product_key);
        if (m_BillingService.IsPurchased(productId))
        {
            isPurchased = true;
        }

        if (isPurchased)
        {
            string product_key_1 = Instance.GetProductKey(GameProductID.DanceMoves);
            m_Inventory.SetQuantity(product_key_1, 1);

            string product_key_2 = Instance.GetProductKey(GameProductID.DanceTime);
            m_Inventory.SetQuantity(product_key_2, 1);
        }
       
    }

    public ItemConfigData GetItemData(string itemId)
    {
        ItemConfigData itemConfigData = m_ItemConfigModel.GetItem(itemId);

        return itemConfigData;
    }

    //Get price string 
    public string GetPriceString(string itemId)
    {
        // A null or empty item ID gives an empty string. Otherwise the item ID is mapped to its
        // IAP ID and the billing service's localized price string is returned.
        if (string.IsNullOrEmpty(itemId))
        {
            return string.Empty;
        }

        string productId = m_IAPConfigModel.GetIAPId(itemId);
        string itemPrice = m_BillingService.GetLocalizedPriceString(productId);

        return itemPrice;
    }

    /// <summary>
    /// Calls CallbackHandler.Update once per frame while this view is enabled.
    /// </summary>
    void Update()
    {
        CallbackHandler.Update();
    }
    #endregion
}
