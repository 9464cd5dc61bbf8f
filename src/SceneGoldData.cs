/*
 * Holds a fixed gold price table per scene, each entry with a freePrice, rvPrice and lockPrice.
 * SceneGoldData is a lazily created singleton whose constructor fills the table. GetGoldData scans
 * it in order and returns the first entry matching the scene, or null for a scene not listed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DressGoldData
{
    public GameSceneID sceneID;
    public int freePrice;
    public int rvPrice;
    public int lockPrice;

    /// <summary>
    /// Any price left out defaults to 0.
    /// </summary>
    public DressGoldData(GameSceneID pSceneID, int pFreeGoldPrice = 0, int pRVGoldPrice = 0, int pLockGoldPrice = 0)
    {
        sceneID = pSceneID;
        freePrice = pFreeGoldPrice;
        rvPrice = pRVGoldPrice;
        lockPrice = pLockGoldPrice;
    }
}

public class SceneGoldData
{
    private static SceneGoldData _this;
    private List<DressGoldData> mDressGoldData;

    public static SceneGoldData Instance
    {
        get
        {
            if(_this == null)
            {
                _this = new SceneGoldData();
            }

            return _this;
        }
    }

    /// <summary>
    /// The constructor is public, so an instance with its own separate list can be built beside
    /// Instance.
    /// </summary>
    public SceneGoldData()
    {
        Init();
    }
    
    private void Init()
    {
        mDressGoldData = new List<DressGoldData>();
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Summer, 40, 40, 60));
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Leisure_A, 60, 40,60));
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Nightclub, 100, 40,60));
        mDressGoldData.Add(new DressGoldData(GameSceneID.MakeUp, 40, 40,60));
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Sports, 40, 40,40));
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Leisure_B, 60, 60,60));
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Designer, 120, 120,120));
        mDressGoldData.Add(new DressGoldData(GameSceneID.HairSalon, 40, 40,40));
        mDressGoldData.Add(new DressGoldData(GameSceneID.PersonalShopper, 120, 120,120));
    }

    public DressGoldData GetGoldData(GameSceneID pSceneID)
    {
        foreach(var vData in mDressGoldData)
        {
            if(vData.sceneID == pSceneID)
            {
                return vData;
            }
        }

        // Scenes missing from the table, such as one absent from the list above, get null.
        return null;
    }
}
