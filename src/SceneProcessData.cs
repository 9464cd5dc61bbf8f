/*
 * Tracks distinct finished items of type T and reports them as a count or as a fraction of a given
 * maximum.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneProcessData<T>
{
    List<T> m_FinishedData;

    public SceneProcessData()
    {
        m_FinishedData = new List<T>();
    }

    /// <summary>
    /// Duplicates are ignored, so the count covers distinct items only.
    /// </summary>
    public void AddFinished(T category)
    {
        if (!m_FinishedData.Contains(category))
        {
            m_FinishedData.Add(category);
        }
    }

    public int GetFinishedCount()
    {
        return m_FinishedData.Count;
    }

    /// <summary>
    /// Example: 3 finished against MaxCount 4 gives 0.75; MaxCount 0 returns 0 instead of dividing,
    /// and the result passes 1 when more items than MaxCount are finished.
    /// </summary>
    public float GetFinishedScore(int MaxCount)
    {
        if (MaxCount == 0)
        {
            return 0f;
        }
        return (float)(m_FinishedData.Count) / (MaxCount);
    }

}
