using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// The player's persistent record: key/value data, guide flags and the achievement lists, all
    /// in PlayerPrefs. Every setter saves at once.
    /// </summary>
    public class GameRecordStateModel
    {
        const string VersionKey = "record_app_version";
        const string GuidePrefix = "record_guide_";

        List<string> m_DressupAchievements;
        List<string> m_MakeupAchievements;
        List<string> m_NailAchievements;
        List<int> m_DanceMovesAchievements;

        public GameRecordStateModel()
        {
            // New install: no version was stored by an earlier run.
            AppIsNewInstalled = !PlayerPrefs.HasKey(VersionKey);
            AppVersion = Application.version;
            SetData(VersionKey, AppVersion);
        }

        public bool AppIsNewInstalled { get; private set; }

        public string AppVersion { get; private set; }

        public bool HasKey(string pKey)
        {
            return PlayerPrefs.HasKey(pKey);
        }

        public void SetData(string pKey, int pValue)
        {
            PlayerPrefs.SetInt(pKey, pValue);
            PlayerPrefs.Save();
        }

        public void SetData(string pKey, string pValue)
        {
            PlayerPrefs.SetString(pKey, pValue);
            PlayerPrefs.Save();
        }

        public void SetData(string pKey, bool pValue)
        {
            SetData(pKey, pValue ? 1 : 0);
        }

        public int GetInt(string pKey)
        {
            return PlayerPrefs.GetInt(pKey, 0);
        }

        public string GetString(string pKey)
        {
            return PlayerPrefs.GetString(pKey, string.Empty);
        }

        public bool GetBool(string pKey)
        {
            return GetInt(pKey) == 1;
        }

        /// <summary>
        /// True while the guide still has to be shown: not finished and the guides not skipped in
        /// test mode.
        /// </summary>
        public bool GetGuideEnable(string pGuideKey)
        {
            return !CCBehavior.EditFlowFinished && !GetBool(GuidePrefix + pGuideKey);
        }

        public void SetGuideFinished(string pGuideKey)
        {
            SetData(GuidePrefix + pGuideKey, true);
        }

        // The lists are read once and then shared, so an Add on the returned list followed by the
        // setter saves it.
        public List<string> dressupAchievementsList
        {
            get { return m_DressupAchievements ?? (m_DressupAchievements = LoadList<string>("record_dressup_achievements")); }
            set { m_DressupAchievements = value; SaveList("record_dressup_achievements", value); }
        }

        public List<string> makeupAchievementsList
        {
            get { return m_MakeupAchievements ?? (m_MakeupAchievements = LoadList<string>("record_makeup_achievements")); }
            set { m_MakeupAchievements = value; SaveList("record_makeup_achievements", value); }
        }

        public List<string> nailAchievementsList
        {
            get { return m_NailAchievements ?? (m_NailAchievements = LoadList<string>("record_nail_achievements")); }
            set { m_NailAchievements = value; SaveList("record_nail_achievements", value); }
        }

        public List<int> danceMovesAchievementsList
        {
            get { return m_DanceMovesAchievements ?? (m_DanceMovesAchievements = LoadList<int>("record_dancemoves_achievements")); }
            set { m_DanceMovesAchievements = value; SaveList("record_dancemoves_achievements", value); }
        }

        List<T> LoadList<T>(string pKey)
        {
            string json = GetString(pKey);
            return string.IsNullOrEmpty(json) ? new List<T>() : JsonMapper.ToObject<List<T>>(json);
        }

        void SaveList<T>(string pKey, List<T> pList)
        {
            SetData(pKey, JsonMapper.ToJson(pList));
        }
    }
}
