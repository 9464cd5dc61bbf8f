/*
 * Holds a lazily created single instance of all video data, loaded from and saved to the record
 * state model under one JSON key. When nothing is stored, or the stored JSON maps to null, it
 * builds a ranking list with one random entry per PartyData player and saves it at once. AllVideos
 * groups the ranking entries, the player's own recordings and the last dance.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 视频 （录制+排行）
/// </summary>
public class VideoData
{
    TabTale.Zenmenia.GameRecordStateModel recordStateModel;


    private const string VideoDataKey = "VIDEOS_DATA";

    private AllVideos _allVideos;


    private static VideoData _this;
    /// <summary>
    /// Reads GameData.Instance.recordStateModel on construction, so GameData must be ready before
    /// Instance is first used.
    /// </summary>
    public VideoData()
    {
        recordStateModel = TabTale.Zenmenia.GameData.Instance.recordStateModel;
        InitData();
    }

    public AllVideos AllVideosData
    {
        get
        {
            return _allVideos;
        }
    }

    public static VideoData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new VideoData();
            }
            return _this;
        }
    }

    PartyData partyData {
        get {
            return PartyData.Instance;
        }
    }

    private void InitData()
    {
        if (recordStateModel.HasKey(VideoDataKey))
        {
            string json = recordStateModel.GetString(VideoDataKey);
            _allVideos = JsonMapper.ToObject<AllVideos>(json);
        }
        if (_allVideos == null)
        {
            _allVideos = new AllVideos();
            // Index i is also used in GameFansLevelsNum and GameShowsNum, so both must be at least
            // as long as GamePlayersName.
            for (int i = 0; i < partyData.GamePlayersName.Length; i++)
            {
                RecordVideoData randomVideo = RecordVideoData.CreateRandomVideoData();
                randomVideo.showName = partyData.GamePlayersName[i];
                randomVideo.fansNum = partyData.GameFansLevelsNum[i];
                randomVideo.showTimesIndex = partyData.GameShowsNum[i];
                // Avatar numbers cycle 1 to 20: i=0 gives 20, i=1 to 19 give themselves, i=20
                // gives 20 and i=21 gives 1.
                int targetIndex = i % 20 != 0 ? i % 20 : 20;
                randomVideo.avatarImage = string.Format("50head/head_{0}", targetIndex);
                randomVideo.isNew = true;
                _allVideos.rankVideoData.Add(randomVideo);
            }
            SaveNewVideosData();
        }
    }

    /// <summary>
    /// Stores the JSON as given without parsing it; the overload below serialises the current
    /// AllVideos.
    /// </summary>
    public void SaveNewVideosData(string jsonData)
    {
        recordStateModel.SetData(VideoDataKey, jsonData);
    }
    public void SaveNewVideosData()
    { 
        SaveNewVideosData(LitJson.JsonMapper.ToJson(_allVideos));
    }
}


public class AllVideos
{
    /// <summary>
    /// 观赛视频
    /// </summary>
    public List<RecordVideoData> rankVideoData = new List<RecordVideoData>();
    /// <summary>
    /// 自己录制的视频
    /// </summary>
    public List<RecordVideoData> myDanceVideoData = new List<RecordVideoData>();
    public RecordVideoData lastDanceVideoData;
    /// <summary>
    /// Returns the last entry of the player's own recordings, or null when there are none.
    /// </summary>
    public RecordVideoData GetCharacterData()
    {
        if (myDanceVideoData.Count > 0)
        {
            return myDanceVideoData[myDanceVideoData.Count - 1];
        }
        return null;
    }
}
