/*
 * Supplies scene animation data for the photo scene: GetNextAnimData always returns the stand-by
 * clip, and GetTouchData returns the touch clip whatever part is passed. The constructor reads
 * both clips from GameData and fills the pose list with only the stand-by clip. RandomList
 * shuffles a copy of the poses into m_RandomData and reinserts the last animation anywhere except
 * the front.
 */
using System;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class CSAnimationData : ISceneAnimationData
{
	private List<CCAnimationData> m_PoseData;
	private List<CCAnimationData> m_RandomData = new List<CCAnimationData>();
	private CCAnimationData m_LastAnimation;

	private CCAnimationData m_StandBy;

	private bool m_StandByEnable = true;
	private bool m_repeat;
	private int poseIndex;

	public CSAnimationData ()
	{
		Init ();
	}
		
	void Init ()
	{
		GameData data = GameData.Instance;
		this.m_PoseData = new List<CCAnimationData> ()
		{ 
			data.CA_Photo_StandBy
		}; 
		this.m_StandBy = data.CA_Photo_StandBy;
	}


	public void SetStanbyEnable(bool enable)
	{
		this.m_StandByEnable = enable;
		this.m_repeat = false;
	}
		

	public CCAnimationData GetNextAnimData ()
	{
		return this.m_StandBy;
	}

	public CCAnimationData GetTouchData (CharacterPart part)
	{
		return GameData.Instance.CA_Touch;
	}

	/// <summary>
	/// Randoms the list.
	/// </summary>
	private void RandomList ()
	{
		// Copying first lets the removals below shrink anims without touching m_PoseData.
		List<CCAnimationData> anims = new List<CCAnimationData> (this.m_PoseData.ToArray ());
		if (this.m_LastAnimation != null) 
		{
			anims.Remove (this.m_LastAnimation);
		}

		m_RandomData.Clear ();
		// The count is cached because anims loses one item per pass; the loop moves every
		// remaining item into m_RandomData in random order.
		int count = anims.Count;
		for (int i = 0; i < count; i++) 
		{
			CCAnimationData data = anims.GetRandomItem ();
			m_RandomData.Add (data);
			anims.Remove (data);
		}

		if (this.m_LastAnimation != null) 
		{
			if (m_RandomData.Count == 0) 
			{
				m_RandomData.Add (this.m_LastAnimation);
			} 
			else 
			{
				// The integer Range excludes its upper bound, so the index is 1 to Count-1 and the
				// last animation is never first. With 3 items the index is 1 or 2. With 1 item
				// Range(1,1) returns 1, which appends it after that item.
				int index = UnityEngine.Random.Range (1, m_RandomData.Count);
				m_RandomData.Insert (index, this.m_LastAnimation);
			}
		}
	}
}
