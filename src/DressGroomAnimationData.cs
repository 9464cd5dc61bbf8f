/*
 * Animation data for the groom dress scene. It reads the standby clip from the shared game data
 * when constructed. It returns that clip for every next-animation request and returns null for
 * touches.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using UnityEngine.SceneManagement;

public class DressGroomAnimationData: ISceneAnimationData
{
	CCAnimationData m_basicData;
	List<CCAnimationData> m_PoseData;

    public DressGroomAnimationData() {
		Init();
	}

	private void Init(){
		var gameData = TabTale.Zenmenia.GameData.Instance;
		m_basicData = gameData.CA_Groom_Dress_Standby;
	}

	private int random_count = 0;

    public CCAnimationData GetNextAnimData()
    {
        return m_basicData;
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return null;
    }
}
