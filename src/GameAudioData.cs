/*
 * Lazily built singleton that maps each GameAudioType to an audio resource name and each
 * GameSceneID to a background music path. The table is filled once in the constructor and read by
 * CCSound. CCSound prefixes GameObject clip names with Sounds/ and passes other names straight to
 * the sound manager. Types that are not in the table yield an empty string instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameAudioData
 {


	static GameAudioData()
	{
	}

    /// <summary>
    /// Created on the first read of Instance and reused afterwards.
    /// </summary>
    private static GameAudioData _this;
    /// <summary>
    /// Keys are unique but values can repeat: Gift_Star_Drop and Button_Store both map to 1.06, and
    /// Home_Model_Click reuses the 1.01 of Button_Normal.
    /// </summary>
    private Dictionary<GameAudioType, string> mGameAudioData;

    public GameAudioData()
    {
        InitAudioData();
    }

    public static GameAudioData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new GameAudioData();
            }
            return _this;
        }
    }

    private void InitAudioData()
    {

   

        // Dictionary.Add throws ArgumentException on a duplicate key, so listing a type twice
        // would make the constructor, and with it the first Instance read, fail.
        mGameAudioData = new Dictionary<GameAudioType, string>();

        mGameAudioData.Add(GameAudioType.Button_Normal, "1.01");
        mGameAudioData.Add(GameAudioType.Button_Category, "1.02");
        mGameAudioData.Add(GameAudioType.Button_Item, "1.03");
        mGameAudioData.Add(GameAudioType.Button_Photo, "1.04");
        mGameAudioData.Add(GameAudioType.Gift_Open, "1.05");
        mGameAudioData.Add(GameAudioType.Gift_Star_Drop, "1.06");
        mGameAudioData.Add(GameAudioType.Button_Store, "1.06");
        mGameAudioData.Add(GameAudioType.Button_StarTouch, "1.07");
        mGameAudioData.Add(GameAudioType.Button_Complete, "1.08");
        mGameAudioData.Add(GameAudioType.Gift_Fireworks, "1.09");
        mGameAudioData.Add(GameAudioType.Button_Open, "1.10");
        mGameAudioData.Add(GameAudioType.Character_Change_Dress, "1.10");
        mGameAudioData.Add(GameAudioType.Home_Model_Click, "1.01");
        mGameAudioData.Add(GameAudioType.Home_Model_Putdown, "1.11");
        mGameAudioData.Add(GameAudioType.Home_Gift_Falldown, "1.13");
        mGameAudioData.Add(GameAudioType.Home_Gift_Click_1, "1.14");
        mGameAudioData.Add(GameAudioType.Home_Gift_Click_2, "1.15");
        // Every value is used as a resource name exactly as written, so it must match the audio
        // file name, whether numbered or a plain word like these.
        mGameAudioData.Add(GameAudioType.Party_Vote_Add, "right");
        mGameAudioData.Add(GameAudioType.Party_Vote_Reduce, "wrong");

        mGameAudioData.Add(GameAudioType.HairSalon_pao, "3.01");
        mGameAudioData.Add(GameAudioType.HairSalon_water, "3.02");
        mGameAudioData.Add(GameAudioType.HairSalon_wind, "3.03");
        mGameAudioData.Add(GameAudioType.HairSalon_hair, "3.04");
        mGameAudioData.Add(GameAudioType.HairSalon_findBug1, "3.05");
        mGameAudioData.Add(GameAudioType.HairSalon_findBug2, "3.06");
        mGameAudioData.Add(GameAudioType.HairSalon_findBug3, "3.07");
        mGameAudioData.Add(GameAudioType.HairSalon_findBug4, "3.08");
        mGameAudioData.Add(GameAudioType.hairSalon_changeType, "3.10");
        mGameAudioData.Add(GameAudioType.HairSalon_scissors, "3.11");
        mGameAudioData.Add(GameAudioType.HairSalon_Curler, "3.12");
        mGameAudioData.Add(GameAudioType.HairSalon_Oil, "3.13");

        // Contest_GoldDown shares 7.01 with Spa_Cleanser further down; the two types will always
        // play the same file.
        mGameAudioData.Add(GameAudioType.Contest_GoldDown, "7.01");
        mGameAudioData.Add(GameAudioType.Contest_GoldFlyToTarget, "7.02");


        mGameAudioData.Add(GameAudioType.Gowndesign_Ruler, "5.01");
        mGameAudioData.Add(GameAudioType.Gowndesign_MeasureFinish, "5.02");
        mGameAudioData.Add(GameAudioType.Gowndesign_Seal, "5.03");


        mGameAudioData.Add(GameAudioType.Spa_Cleanser, "7.01");
        mGameAudioData.Add(GameAudioType.Spa_PimpleSwab, "7.04");
        mGameAudioData.Add(GameAudioType.Spa_Pimple, "7.05");
        mGameAudioData.Add(GameAudioType.Spa_NosestripUp, "7.06");
        mGameAudioData.Add(GameAudioType.Spa_NosestripDown, "7.07");
        mGameAudioData.Add(GameAudioType.Spa_Steam, "7.08");
        mGameAudioData.Add(GameAudioType.Spa_Pouch, "7.09");
        mGameAudioData.Add(GameAudioType.Spa_Concealer, "7.10");
        mGameAudioData.Add(GameAudioType.Spa_Perfume, "7.11");



        mGameAudioData.Add(GameAudioType.Cakedesign_Frosting, "6.02");
        mGameAudioData.Add(GameAudioType.Cakedesign_2D, "6.03");
        mGameAudioData.Add(GameAudioType.Cakedesign_Top, "6.04");
        mGameAudioData.Add(GameAudioType.Cakedesign_Ribbon, "6.05");

        
        // Names are not grouped by prefix; Wedding_CountDown points at a 3.x name among 4.x ones,
        // and lookup works the same either way.
        mGameAudioData.Add(GameAudioType.Wedding_Cheer, "4.11");
        mGameAudioData.Add(GameAudioType.Wedding_Pony, "4.14");
        mGameAudioData.Add(GameAudioType.Wedding_CountDown, "3.69");


        mGameAudioData.Add(GameAudioType.Progress_Star_Down, "1.05_star");
        mGameAudioData.Add(GameAudioType.Progress_Star_End, "1.07_star");

        mGameAudioData.Add(GameAudioType.Score_FireWork, "firework2");
        mGameAudioData.Add(GameAudioType.Score_Score, "7.15");


        mGameAudioData.Add(GameAudioType.Story_Move, "1.21");
        mGameAudioData.Add(GameAudioType.Story_Scale, "1.16");

        mGameAudioData.Add(GameAudioType.Nail_Remove, "4.01");
        mGameAudioData.Add(GameAudioType.Nail_Replace, "4.02");




    }


    /// <summary>
    /// ContainsKey guards the lookup, so an unmapped type returns an empty string. The GameObject
    /// Play overload in CCSound treats that as nothing to play, while the manager-based calls pass
    /// it on unchanged.
    /// </summary>
    public string GetAudioName(GameAudioType pType)
    {
        if (mGameAudioData.ContainsKey(pType))
        {
            return mGameAudioData[pType];
        }
        return string.Empty;
    }


    /// <summary>
    /// Only GameSceneID.Map gets the map track; every other value falls to the default activities
    /// track, and both paths sit under a bg folder.
    /// </summary>
    public  string GetBgName(GameSceneID ID)
    {
        switch (ID)
        {
            case GameSceneID.Map:
                return "bg/prom_queen_map_music";
            default:
                {
                    return "bg/prom_queen_activities_music";
                }
                
        }
    }

	

}
