/*
 * Supplies animation clips for this scene. The next clip and the touch reaction both resolve to
 * the spa standby clip, and GetPoseAnimData picks a random entry of m_PoseData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;

public class FaceMorphBrideAnimData : ISceneAnimationData
{
    /// <summary>
    /// Static, so its value is shared by every instance; GetPoseAnimData sets it to false.
    /// </summary>
    public static bool isPlayStand = false;
    List<CCAnimationData> m_basicData;
    List<CCAnimationData> m_PoseData;
    int m_StandPlayTime;

    public FaceMorphBrideAnimData()
    {
        Init();
    }

    void Init()
    {
        GameData gameData = GameData.Instance;
        m_basicData = new List<CCAnimationData>()
        {
            gameData.CA_Spa_Standby,
        };
    }

    public CCAnimationData GetNextAnimData()
    {
        return m_basicData[0]; 
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return GameData.Instance.CA_Spa_Standby;
    }




    public CCAnimationData GetPoseAnimData()
    {
        isPlayStand = false;
        int i = UnityEngine.Random.Range(0, m_PoseData.Count);
        return this.m_PoseData[i];
    }



}
