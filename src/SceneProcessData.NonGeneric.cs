using System.Collections.Generic;

/// <summary>
/// Progress of one scene during a visit: the bar value, stars earned but not yet collected, the
/// finished items, and how often the scene was completed, which lowers the stars of repeat plays.
/// </summary>
public class SceneProcessData
{
    List<GameItemID> m_CompletedItems = new List<GameItemID>();

    // One per scene; GameData keeps them by scene id.
    public SceneProcessData(GameSceneID ID)
    {
    }

    public int SceneValue { get; set; }

    public int SceneValue_Unpick { get; set; }

    public int CompleteTime { get; private set; }

    public bool IsItemCompleted(GameItemID pID)
    {
        return m_CompletedItems.Contains(pID);
    }

    public void AddItem(GameItemID pID)
    {
        if (!m_CompletedItems.Contains(pID))
            m_CompletedItems.Add(pID);
    }

    /// <summary>
    /// The scene was completed: progress starts again and the completion is counted.
    /// </summary>
    public void Clear()
    {
        SceneValue = 0;
        SceneValue_Unpick = 0;
        m_CompletedItems.Clear();
        CompleteTime++;
    }
}
