/*
 * Tracks a one-hour lock stored in the game record and shows its countdown on screen.
 * DailySceneLockData is a lazily created singleton that loads the unlock time and a "popup shown"
 * flag on first use. When no time is saved, it seeds one hour in the past, so a fresh record
 * starts unlocked. SaveTime pushes the unlock an hour ahead and clears the flag.
 * MapGiftCountTimeView checks the store lock for its scene and counts down each second until zero,
 * then dispatches a price update. It destroys itself once the store reports the scene unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using UnityEngine.UI;
using System;
using System.Globalization;

public class DailySceneLockData
{
    private static DailySceneLockData _this;

    private const float CountDownTime = 1;

    public static DailySceneLockData Instance
    {
        get
        {
            if(_this == null)
            {
                _this = new DailySceneLockData();
            }

            return _this;
        }
    }

    private DateTime m_UnlockTime;

    private bool m_PopShowed;

    private DailySceneLockData() { Init(); }

    private void Init()
    {
        string time = GameMainController.Record.GetString("Personal_LockTime");
        m_PopShowed = GameMainController.Record.GetBool("Personal_LockTime_Showed");

        if (string.IsNullOrEmpty(time))
        {
            string iTime = DateTime.Now.AddHours(-1).ToString("G", CultureInfo.InvariantCulture);
            GameMainController.Record.SetData("Personal_LockTime", iTime);
            GameMainController.Record.SetData("Personal_LockTime_Showed", false);

            time = iTime;
            m_PopShowed = false;
        }

        // Read back with DateTime.Parse, matching the "G" text written with the invariant culture,
        // so a change of the device's language between sessions reads the same time.
        m_UnlockTime = DateTime.Parse(time, CultureInfo.InvariantCulture);
    }

    public DateTime GetTime() { return m_UnlockTime; }

    public void SaveTime()
    {
        // The lock always lasts one hour from the moment of the call; the "popup shown" flag is
        // reset with it so the popup can appear again after this unlock.
        m_UnlockTime = DateTime.Now.AddHours(1);
        string iTime = m_UnlockTime.ToString("G", CultureInfo.InvariantCulture);

        GameMainController.Record.SetData("Personal_LockTime", iTime);
        m_PopShowed = false;
        GameMainController.Record.SetData("Personal_LockTime_Showed", m_PopShowed);
    }

    public void SetPopShowed()
    {
        m_PopShowed = true;
        GameMainController.Record.SetData("Personal_LockTime_Showed", m_PopShowed);
    }

    /// <summary>
    /// True only when the popup has not been shown since the last SaveTime and the unlock time has
    /// passed.
    /// </summary>
    public bool GetPopEnable()
    {
        if(m_PopShowed){ return false; }
        if(IsReady()){ return true; }

        return false;
    }

    public bool IsReady()
    {
        DateTime now = DateTime.Now;
        // The unlock moment itself counts as ready, since only a strictly positive remainder
        // blocks.
        if(((m_UnlockTime - now).TotalSeconds > 0)){ return false; }

        return true;
    }

    public TimeSpan GetTimeSpan()
    {
        // Negative once the unlock time has passed; the countdown treats zero or less as finished.
        return m_UnlockTime - DateTime.Now;
    }
}

public class MapGiftCountTimeView : GameView
{
    [SerializeField]
    private Text m_CountTimeText;

    [SerializeField]
    private GameSceneID m_LockedSceneID = GameSceneID.CoverPage;

    /// <summary>
    /// Defaults to an empty delegate so the countdown can invoke it without a null check.
    /// </summary>
    public System.Action OnFinishTimeCountDown = () => { };

    [Inject]
    public StoreUpdatePriceSignal priceUpdate { get; set; }

    [Inject]
    public GameMainController m_MainCtrl { get; set; }

    [Inject]
    public StoreData m_StoreData { get; set; }

    protected override void AddListeners()
    {
        priceUpdate.AddListener(OnPriceUpdate);

        base.AddListeners();

        // Init runs after the price listener is attached, so a store change during the countdown
        // still reaches OnPriceUpdate.
        Init();
    }
    protected override void RemoveListeners()
    {
        priceUpdate.RemoveListener(OnPriceUpdate);

        base.RemoveListeners();
    }
    public void Init()
    {        
        bool isLocked = m_StoreData.IsSceneLocked(m_LockedSceneID);

        if (isLocked)
        {
            StartCoroutine(TimeCount());
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private IEnumerator TimeCount()
    {
        // With no text field assigned nothing counts down, so neither the finish callback nor the
        // price update fires from here.
        if (m_CountTimeText == null) { yield break; }

        TimeSpan ts;
        string time;
        while (true)
        {
            ts = DailySceneLockData.Instance.GetTimeSpan();
            if (ts.TotalSeconds <= 0)
            {
                OnFinishTimeCountDown();                
                // Dispatching the price signal lets listeners, including this view's
                // OnPriceUpdate, recheck the store lock.
                priceUpdate.Dispatch();
                break;
            }

            // ts.Hours drops whole days, which the one-hour lock never reaches; e.g. 59 min 5 s
            // left shows 00:59:05.
            time = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            m_CountTimeText.text = time;

            yield return new WaitForSeconds(1f);
        }
    }

    private void OnPriceUpdate()
    {
        bool isLocked = m_StoreData.IsSceneLocked(m_LockedSceneID);
        if (!isLocked) {
            priceUpdate.RemoveListener(OnPriceUpdate);
            StopCoroutine("TimeCount");
            if(gameObject != null)
            {
                Destroy(gameObject);
            }            
        }
    }
}
