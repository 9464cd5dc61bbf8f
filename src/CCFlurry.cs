using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Analytics: events with their key/value parameters and timed events, written to the log.
/// </summary>
public static class CCFlurry
{
    static Dictionary<string, float> m_TimerStart = new Dictionary<string, float>();

    public static void Count(string pEvent, params object[] pParams)
    {
        StringBuilder text = new StringBuilder("Flurry: ").Append(pEvent);
        // The params alternate name and value: Count("Buy", "Item", "hat", "Price", 3) logs
        // "Flurry: Buy {Item: hat, Price: 3}". An odd last name is logged without a value.
        for (int i = 0; i < pParams.Length; i += 2)
        {
            text.Append(i == 0 ? " {" : ", ").Append(pParams[i]);
            if (i + 1 < pParams.Length)
                text.Append(": ").Append(pParams[i + 1]);
        }
        if (pParams.Length > 0)
            text.Append("}");
        Debug.Log(text.ToString());
    }

    /// <summary>
    /// The event with the player's session number and minutes played added.
    /// </summary>
    public static void CountWithLuanchInfo(string pEvent, params object[] pParams)
    {
        List<object> info = new List<object>(pParams);
        info.Add("Session");
        info.Add(CCBehavior.SessionNumber);
        info.Add("Minutes_Played");
        // The cast drops the fraction.
        info.Add((int)CCBehavior.GameDuration);
        Count(pEvent, info.ToArray());
    }

    public static void CountSceneEntry(GameSceneID ID)
    {
        Count(SceneName(ID) + "_Entry");
    }

    public static string SceneName(GameSceneID ID)
    {
        return ID.GetFlurrySceneName();
    }

    public static string GetSceneDurationKey(GameSceneID ID, bool pLocked)
    {
        return GetSceneDurationKey(SceneName(ID), pLocked);
    }

    public static string GetSceneDurationKey(string pName, bool pLocked = false)
    {
        // For example ("Spa", true) gives "Spa_Locked_Duration".
        return string.Format("{0}_{1}_Duration", pName, pLocked ? "Locked" : "Unlocked");
    }

    public static void TimeStart(string pKey)
    {
        // Starting a key again replaces its earlier start time.
        m_TimerStart[pKey] = Time.realtimeSinceStartup;
    }

    // Ends a timed event with its length in seconds; an event that was not started is ignored.
    public static void TimeEnd(string pKey)
    {
        float start;
        if (!m_TimerStart.TryGetValue(pKey, out start))
            return;
        m_TimerStart.Remove(pKey);
        // realtimeSinceStartup is not slowed by Time.timeScale. The cast drops the fraction, so
        // 2.9 seconds reports 2.
        Count(pKey, "Seconds", (int)(Time.realtimeSinceStartup - start));
    }

    public static void RewardedVideosImpression(string pKey)
    {
        Count("RV_Impression", "Item", pKey);
    }

    public static void RewardedVideosNotImpression(string pKey)
    {
        Count("RV_Not_Available", "Item", pKey);
    }

    public static void RewardedVideosClicked(string pKey)
    {
        Count("RV_Clicked", "Item", pKey);
    }

    public static void OnPurchase(GameSceneID ID, CCStoreType pStore)
    {
        CountWithLuanchInfo("Purchase", "Scene", SceneName(ID), "Store", pStore);
    }
}
