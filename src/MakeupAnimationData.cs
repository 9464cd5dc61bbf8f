/*
 * Feeds the makeup scene's character animation. While the Eyelash category is selected it always
 * returns the standby clip; otherwise it returns standby three times and then one random pose.
 * Clips are read from GameData once, at construction. The constructor finds the MakeupUIControl on
 * the object named "SceneManager", so that object must already exist.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale.Zenmenia;
using TabTale;

public class MakeupAnimationData : ISceneAnimationData
{
	#region Animation

	private List<CCAnimationData> m_basicData;
	private List<CCAnimationData> m_PoseData;

	#endregion

	private int random_count = 0;

	private bool _skip_pos;

	public MakeupAnimationData()
	{
		Init();
        UIControll = GameObject.Find("SceneManager").GetComponent<MakeupUIControl>();

    }

	private void Init()
	{
		GameData gameData = GameData.Instance;

		m_basicData = new List<CCAnimationData>
		{
			gameData.CA_Makeup_face_standby
		};

		m_PoseData = new List<CCAnimationData>
		{
			gameData.CA_Makeup_face_hi,
			gameData.CA_Makeup_face_see,
			gameData.CA_Makeup_face_look,
			gameData.CA_Makeup_face_happylook,
			gameData.CA_Makeup_face_sing
		};
	}

    private MakeupUIControl UIControll;
    private int count;
    public CCAnimationData GetNextAnimData()
    {
        if (UIControll.m_SelectedCategoryButton.Data.type == MakeupCategoryType.Eyelash)
        {
            return m_basicData[0];
        }

        // count runs from 0 to 3: calls one to three return standby, and the fourth picks a pose
        // and resets it. Eyelash returns above never advance it.
        if (count < 3)
        {
            count++;
            return m_basicData[0];
        }
        else
        {
            count = 0;
            // Random.Range on ints excludes the upper bound, so every pose can be picked.
            return m_PoseData[Random.Range(0, m_PoseData.Count)];
        }
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return null;
    }

	public void skipPos(bool skip)
	{
		_skip_pos = skip;
	}
}
