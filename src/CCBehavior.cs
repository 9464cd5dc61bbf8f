using UnityEngine;

/// <summary>
/// Tracks the player for analytics and the first-time flow: the session number, minutes played,
/// scene entries, how the current scene was entered and whether the guided flows are done, all
/// kept in PlayerPrefs. The component, added at start, saves the play time when the app pauses or
/// quits.
/// </summary>
public class CCBehavior : MonoBehaviour
{
    const string SessionKey = "CCBehavior_Session";
    const string DurationKey = "CCBehavior_Seconds";
    const string EntriesKey = "CCBehavior_Entries";
    const string DoneKey = "CCBehavior_Done";
    const string EnterEventKey = "CCBehavior_EnterEvent";
    const string StateNameKey = "CCBehavior_StateName";
    const string FirstFlowKey = "CCBehavior_FirstFlow";
    const string EditFlowKey = "CCBehavior_EditFlow";

    static int m_SessionNumber;
    static float m_SecondsBefore = -1f;

    /// <summary>
    /// 1 on the first run. The session is counted on the first read of each run.
    /// </summary>
    public static int SessionNumber
    {
        get
        {
            if (m_SessionNumber == 0)
            {
                m_SessionNumber = PlayerPrefs.GetInt(SessionKey, 0) + 1;
                PlayerPrefs.SetInt(SessionKey, m_SessionNumber);
                PlayerPrefs.Save();
            }
            return m_SessionNumber;
        }
    }

    /// <summary>
    /// Minutes played over all sessions, this one included.
    /// </summary>
    public static float GameDuration
    {
        get
        {
            if (m_SecondsBefore < 0f)
                m_SecondsBefore = PlayerPrefs.GetFloat(DurationKey, 0f);
            return (m_SecondsBefore + Time.realtimeSinceStartup) / 60f;
        }
    }

    public static int DoneNumber
    {
        get { return PlayerPrefs.GetInt(DoneKey, 0); }
    }

    public static string sceneEnterEvent
    {
        get { return PlayerPrefs.GetString(EnterEventKey, string.Empty); }
    }

    public static string sceneStateName
    {
        get { return PlayerPrefs.GetString(StateNameKey, string.Empty); }
    }

    // A skipped beginner guide counts as a finished first flow.
    public static bool FirstFlowFinished
    {
        get { return PlayerPrefs.GetInt(FirstFlowKey, 0) == 1 || EditFlowFinished; }
    }

    public static bool EditFlowFinished
    {
        get { return PlayerPrefs.GetInt(EditFlowKey, 0) == 1; }
    }

    public static void AddEntriesCount()
    {
        PlayerPrefs.SetInt(EntriesKey, PlayerPrefs.GetInt(EntriesKey, 0) + 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Records how the next scene is entered; each entry through a Done button is counted.
    /// </summary>
    public static void SetSceneState(SceneEnterEventType pType, GameSceneID ID)
    {
        PlayerPrefs.SetString(EnterEventKey, pType.ToString());
        PlayerPrefs.SetString(StateNameKey, CCFlurry.SceneName(ID));
        if (pType == SceneEnterEventType.From_Done_Click)
            PlayerPrefs.SetInt(DoneKey, DoneNumber + 1);
        PlayerPrefs.Save();
    }

    public static void SetFirstGuideFinished()
    {
        PlayerPrefs.SetInt(FirstFlowKey, 1);
        PlayerPrefs.Save();
    }

    public static void SetEditGuideFinished()
    {
        PlayerPrefs.SetInt(EditFlowKey, 1);
        PlayerPrefs.Save();
    }

    void Awake()
    {
        // Counts this session even if nothing has asked for it yet.
        int session = SessionNumber;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            SavePlayTime();
    }

    void OnApplicationQuit()
    {
        SavePlayTime();
    }

    void SavePlayTime()
    {
        PlayerPrefs.SetFloat(DurationKey, GameDuration * 60f);
        PlayerPrefs.Save();
    }
}
