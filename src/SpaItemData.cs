using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Target spots of one spa tool (texture coordinates on the head) and which of them are done.
/// </summary>
public class SpaItemData
{
    public List<Vector2> m_PosData;

    private HashSet<int> m_Finished = new HashSet<int>();

    public SpaItemData(params Vector2[] positions)
    {
        m_PosData = new List<Vector2>(positions);
    }

    /// <summary>
    /// Forgets the finished spots; the spots stay.
    /// </summary>
    public void Clear()
    {
        m_Finished.Clear();
    }

    public bool IsFinished(int index)
    {
        return m_Finished.Contains(index);
    }

    public void AddFinished(int index)
    {
        m_Finished.Add(index);
    }

    public bool IsAllFinished()
    {
        return m_Finished.Count >= m_PosData.Count;
    }
}
