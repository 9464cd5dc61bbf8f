/*
 * Shows a scene-transition interstitial ad as a coroutine and waits for it to close. Show1 checks
 * eligibility, saves the current sound setting and mutes, asks the location manager to show the
 * ad, then polls a flag every frame. The injected LocationClosedSignal, subscribed in
 * AddListeners, sets that flag and restores the sound. The optional callback tells callers whether
 * an ad ran.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using TabTale.Publishing;

public class CCInterstitialControl : GameView
{
    private bool m_InterstitialFinished;
    private bool m_SoundEnable;
    
    [Inject]
    public LocationClosedSignal m_ResultSignal { get; set; }

    [Inject]
    public ILocationManager m_locationManager { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_ResultSignal.AddListener(OnInterstitialFinished);
    }

    protected override void RemoveListeners()
    {
        m_ResultSignal.RemoveListener(OnInterstitialFinished);

        base.RemoveListeners();
    }

    /// <summary>
    /// Returns false during a player's first session before the duration threshold, or once NoAds
    /// is owned. Otherwise the result depends on whether the SceneTransitions location has an ad
    /// ready.
    /// </summary>
    bool GetInsterstitialEnable()
    {
        if ((CCBehavior.SessionNumber == 1 && CCBehavior.GameDuration < 3)//Don't show IN the first 3 min for the first game
            || StoreData.Instance.IsPurchased(GameProductID.NoAds))
        {
            return false;
        }
        return m_locationManager.IsReady(ApplicationLocation.SceneTransitions);
    }

    public IEnumerator Show(System.Action<bool> onfinished = null)
    {
        Debug.Log("CCInterstitialControl.Show");

        yield break;
    }

    void OnInterstitialFinished(LocationResult pLocationResult) {
        Debug.LogWarning("Test : OnInterstitialAdResutl is : "+pLocationResult);
        if (pLocationResult.location == TabTale.ApplicationLocation.Interstitial || pLocationResult.location == TabTale.ApplicationLocation.SceneTransitions) {
            Debug.LogWarning("Test : Insterstitial End !!!");
            // A close of either location counts, since Show1 requests SceneTransitions. The sound
            // setting saved by Show1 is restored here, not in Show1.
            CCSound.SetSoundEnable(m_SoundEnable);
            m_InterstitialFinished = true;
        }
    }

    public IEnumerator Show1(System.Action<bool> onfinished = null)
    {
        if (!GetInsterstitialEnable())
        {
            if (onfinished != null)
                onfinished(false);
            yield break;
        }

        m_InterstitialFinished = false;
        // The prior setting must be saved before muting, because OnInterstitialFinished restores
        // exactly this value.
        m_SoundEnable = CCSound.GetSoundEnable();
        CCSound.SetSoundEnable(false);
        Debug.LogWarning("Test : Insterstitial Start !!!");
        m_locationManager.Show(ApplicationLocation.SceneTransitions);
        
        // Polls until the closed signal arrives; if no matching result is ever dispatched, this
        // coroutine never completes.
        while (!m_InterstitialFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        // The callback fires 0.3 s after the close signal, so callers resume slightly after the ad
        // closes.
        yield return new WaitForSeconds(0.3f);

        if (onfinished != null)
            onfinished(true);
    }
}
