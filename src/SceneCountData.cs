/*
 * A lazily created singleton that counts how often each scene is finished. Counts live in
 * GameRecordStateModel under "<scene>_Finish_Status". Add reads the count, increments it and
 * writes it back.
 */
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

/// <summary>
/// 用于统计一些会计数的数据
/// </summary>
public class SceneCountData
{
	private static SceneCountData _this;
	public static SceneCountData Instance
	{
		get
		{
			if(_this == null)
			{
				_this = new SceneCountData ();
			}
			return _this;
		}
	}

	/// <summary>
	/// For a scene S, GetKey yields "S_Finish_Status".
	/// </summary>
	private static string keySuffix = "_Finish_Status";

	public SceneCountData()
	{
		this.m_Record = CCTool.GetInstance<GameRecordStateModel>();
	}

	public GameRecordStateModel m_Record{get;set;}

	public int Get(GameSceneID pSceneID)
	{
		return m_Record.GetInt(GetKey(pSceneID));
	}

	public void Add(GameSceneID pSceneID)
	{
		int count = m_Record.GetInt(GetKey(pSceneID));
		count = count+1;
		m_Record.SetData(GetKey(pSceneID),count);
	}

	private string GetKey(GameSceneID pSceneID)
	{
		return pSceneID+keySuffix;
	}
}
