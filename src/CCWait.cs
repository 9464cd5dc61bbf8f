using System.Collections;
using UnityEngine;

/// <summary>
/// Waits in real time inside a coroutine, so it also ends while the game is paused.
/// </summary>
public class CCWait : IEnumerator
{
    float m_EndTime;

    public CCWait(float seconds)
    {
        m_EndTime = Time.realtimeSinceStartup + seconds;
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        return Time.realtimeSinceStartup < m_EndTime;
    }

    public void Reset()
    {
    }
}
