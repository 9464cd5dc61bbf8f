/*
 * Builds the rank table: the first 99 saved rank entries plus a user entry inserted by fan count,
 * kept as a single table with key 0. Statics track the user's position from the last view, loaded
 * once from the saved record.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale.Zenmenia;

public class RankTableData
{
    public Dictionary<int, List<RecordVideoData>> m_RankData;

    public List<RecordVideoData> m_AllData;
    public int character_Index = -1;
    public int character_TableIndex = -1;

    public static int UserLastTable = -1;

    public static int UserLastIndex = -1;

    public RankTableData()
    {
        Init();

        UserLastTable = character_TableIndex;

        // The statics load only on the first construction; a saved 0 counts as unset, so the
        // current position is taken and saved instead.
        if (UserLastIndex == -1)
        {
            int lastIndex = GameMainController.Record.GetInt("rank_last_index");
            if (lastIndex == 0)
            {
                UserLastIndex = character_Index;
                GameMainController.Record.SetData("rank_last_index", character_Index);
            }
            else
            {
                UserLastIndex = lastIndex;
            }

        }
    }

    public List<RecordVideoData> GetTableList(int index)
    {
        if (m_RankData.ContainsKey(index))
        {
            return m_RankData[index];
        }
        return new List<RecordVideoData>();
    }

    private void Init()
    {
        AllVideos allVideos = VideoData.Instance.AllVideosData;

        int userFans = GameData.Instance.CharacterFans;
        int insertIndex = -1;

        RecordVideoData userData = new RecordVideoData();
        userData.fansNum = userFans;
        userData.isMy = true;

        //从排行榜数据读出0-99名  默认是这么多了  然后遍历 查询粉丝数 然后插入
        List<RecordVideoData> tempList = new List<RecordVideoData>(allVideos.rankVideoData.GetRange(0, 99));
        // GetRange(0, 99) needs at least 99 saved entries. The user goes before the first entry
        // with fewer fans, so ties rank below: with fans 500, 300, 200 and a user with 300, the
        // user lands at 2.
        int count = tempList.Count;
        for (int i = 0; i < count; i++)
        {
            RecordVideoData rankData = tempList[i];
            if (rankData.fansNum < userFans)
            {
                insertIndex = i;
                break;
            }
        }

        //插入数据
        if (insertIndex >= 0)
        {
            tempList.Insert(insertIndex, userData);
        }
        else
        {
            // With no entry below the user, the user is appended at 99, giving 100 rows.
            insertIndex = count;
            tempList.Insert(insertIndex, userData);
        }

        //存储所有数据
        m_AllData = tempList;
        character_Index = insertIndex;
        // The 100 rows make up the one table, so the player is always in table 0.
        m_RankData = new Dictionary<int, List<RecordVideoData>> { { 0, tempList } };
        character_TableIndex = 0;
    }
    public static void AddOtherFuns(int otherIndex, int funsNum)
    {
        List<RecordVideoData> rankVideos = VideoData.Instance.AllVideosData.rankVideoData;
        // Out-of-range indices are ignored; the fans go into the shared saved list, so every table
        // built afterwards includes them.
        if (otherIndex < 0 || rankVideos.Count <= otherIndex)
        {
            return;
        }
        rankVideos[otherIndex].fansNum += funsNum;
    }
}
