using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One recorded party performance, saved as JSON in VideoData (the player's own videos and the
/// rank table's videos).
/// </summary>
public class RecordVideoData
{
    // "tick,category,index" per effect used during the dance.
    public List<string> danceEffectData;
    // Prefab names of the stage items.
    public List<string> sceneModels;
    // Moves in the order they are danced.
    public List<int> animOrderIndex;
    // Character JSON of the crew, a boy and a girl for each crew position.
    public List<string> crewCharacterData;
    public string girlCharacterData;
    public string boyCharacterData;
    public int showTimesIndex;
    public int likesNum;
    public int timeBaseFactor;
    public int fansNum;
    public string saveTime;
    public string preViewTexturePath;
    public string showName;
    public string avatarImage;
    public bool isMy;
    public bool isNew;

    public RecordVideoData()
    {
        danceEffectData = new List<string>();
        sceneModels = new List<string>();
        animOrderIndex = new List<int>();
        crewCharacterData = new List<string>();
    }

    /// <summary>
    /// A copy whose lists are its own, so changing one video leaves the other as it was.
    /// </summary>
    public RecordVideoData Clone()
    {
        RecordVideoData copy = (RecordVideoData)MemberwiseClone();
        copy.danceEffectData = new List<string>(danceEffectData);
        copy.sceneModels = new List<string>(sceneModels);
        copy.animOrderIndex = new List<int>(animOrderIndex);
        copy.crewCharacterData = new List<string>(crewCharacterData);
        return copy;
    }

    public void DebugDatas()
    {
        Debug.Log(string.Format("RecordVideoData show {0} moves [{1}] effects [{2}] scene [{3}] crew {4}",
            showTimesIndex,
            string.Join(",", animOrderIndex),
            string.Join(" ", danceEffectData),
            string.Join(",", sceneModels),
            crewCharacterData.Count));
    }

    /// <summary>
    /// Another player's performance: a random couple and crew, a random stage and 3 to 8 random
    /// moves (the judged replay dances the first three).
    /// </summary>
    public static RecordVideoData CreateRandomVideoData()
    {
        RecordVideoData data = new RecordVideoData();
        int moveCount = Random.Range(3, PartyData.DanceListCount + 1);
        for (int i = 0; i < moveCount; i++)
        {
            data.animOrderIndex.Add(Random.Range(0, PartyData.DanceMoveCount));
        }

        PartyCategory[] stage = { PartyCategory.Bg, PartyCategory.Floor, PartyCategory.Audio, PartyCategory.Light, PartyCategory.Music };
        foreach (PartyCategory category in stage)
        {
            data.sceneModels.Add(category.GetItemScenePrefabsName(Random.Range(1, category.GetCount() + 1)));
        }

        foreach (Vector3 pos in PartyData.Instance.crewsPosData)
        {
            data.crewCharacterData.Add(CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Boy, 0, 0).GetJsonData().ToJson());
            data.crewCharacterData.Add(CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Girl, 0, 0).GetJsonData().ToJson());
        }
        data.girlCharacterData = CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Girl, 0, 0).GetJsonData().ToJson();
        data.boyCharacterData = CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Boy, 0, 0).GetJsonData().ToJson();

        data.likesNum = Random.Range(15, 41);
        data.timeBaseFactor = Random.Range(60, 101);
        return data;
    }
}
