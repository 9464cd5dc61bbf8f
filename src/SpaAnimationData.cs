/*
 * Supplies the spa scene's character animations: GetNextAnimData picks at random from a list built
 * once in the constructor, which holds only the spa standby clip, and every touched part gets that
 * same standby clip.
 */
using System;
using UnityEngine;
using TabTale.Zenmenia;
using System.Collections.Generic;

public class SpaAnimationData : ISceneAnimationData
{
    private List<CCAnimationData> m_basicData;

    public SpaAnimationData()
    {
        Init();
    }

    private void Init()
    {
        GameData gameData = GameData.Instance;
        m_basicData = new List<CCAnimationData>
        {
            gameData.CA_Spa_Standby,
        };
    }

    public CCAnimationData GetNextAnimData()
    {
        int index = UnityEngine.Random.Range(0, m_basicData.Count);
        return m_basicData[index];
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return GameData.Instance.CA_Spa_Standby;
    }
}
