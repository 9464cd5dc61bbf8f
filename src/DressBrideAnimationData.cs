/*
 * Supplies animation data for the bride dressing scene: GetNextAnimData always returns GameData's
 * basic standby clip, GetTouchData always returns null, and LastAnimData only records the clip it
 * is given.
 */
using UnityEngine;
using TabTale.Zenmenia;
using System.Collections.Generic;

public class DressBrideAnimationData : ISceneAnimationData
{
	List<CCAnimationData> m_basicData ;
	List<CCAnimationData> m_PoseData ;
	private int random_count ;
	private CCAnimationData m_lastData;
	public	DressBrideAnimationData()
	{
		Init();
	}
	private void Init()
	{
		GameData g = GameData.Instance;

	}

	public void LastAnimData(CCAnimationData lastData)
	{
		this.m_lastData = lastData;
	}
	public CCAnimationData GetNextAnimData()
	{
		return  GameData.Instance.CA_Basic_Standby;

		
	}
	public CCAnimationData GetTouchData(CharacterPart part)
	{
		return null ;
	}
}
