/*
 * Supplies the cover-page dance poses so that each picked pose is handed out twice in a row before
 * the next one. GetNextAnimData flips m_repeat on every call. One call takes the front entry of
 * m_RandomData and remembers it, and the next call returns that same entry again. When
 * m_RandomData runs empty it is refilled from m_PoseData. Touch requests ignore the part and get
 * one shared touch animation.
 */
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class CPAnimationData : ISceneAnimationData
{
    List<CCAnimationData> m_PoseData;
    List<CCAnimationData> m_RandomData = new List<CCAnimationData>();

    CCAnimationData m_LastAnimation = null;
    CCAnimationData m_StandBy = null;

    bool m_repeat = false;

    public CPAnimationData()
    {
        Init();
    }

    void Init()
    {
        GameData data = GameData.Instance;
        m_PoseData = new List<CCAnimationData>()
        {
            data.CA_Dance_001,              
            data.CA_Dance_008,
            data.CA_Dance_010,
        };

        m_StandBy = data.CA_Coverpage_transtion;
    }

    public CCAnimationData GetNextAnimData()
    {
        // Traced from a fresh object, the calls return A, A, B, B, C, C, and then A again after
        // the refill.
        if (m_repeat)
        {
            m_repeat = false;
            return m_LastAnimation;
        }
        else if (!m_repeat)
        {
            m_repeat = true;
        }

        // The refill happens only on a picking call, so a pose that is due to be repeated is never
        // lost to a refill.
        if (m_RandomData.Count == 0)
        {
            RandomList();
        }

        CCAnimationData data = m_RandomData[0];
        m_LastAnimation = data;
        m_RandomData.Remove(data);
        return data;
    }

    /// <summary>
    /// The character part is not used, so every part gets the same touch animation.
    /// </summary>
    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return GameData.Instance.CA_Touch;
    }


    /// <summary>
    /// Copies exactly three entries in m_PoseData order, so m_PoseData must hold at least three
    /// poses.
    /// </summary>
    void RandomList()
    {
        m_RandomData.Clear();

        for (int i = 0, iMax = 3; i < iMax; i++)
        {
            m_RandomData.Add(m_PoseData[i]);
        }
    }
}
