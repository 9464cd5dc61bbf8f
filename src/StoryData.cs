/*
 * Holds the guide dialogue scripts. A lazily created single instance fills a dictionary from story
 * key to an ordered list of talk lines, each with a speaker, a side and a text key. GetStory hands
 * a list to TalkGuideControl.PlayTalk, and the rank popup plays the 001_rank, 004 and 005 stories.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryData
{
    private static StoryData _this;

    /// <summary>
    /// Created on first access; the constructor fills every story, so each later GetStory sees the
    /// full set.
    /// </summary>
    public static StoryData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new StoryData();
            }
            return _this;
        }
    }

    private Dictionary<string, List<TalkItemData>> m_TalkData;

    public StoryData()
    {
        InitData();
    }

    /// <summary>
    /// The first story is stored under "intro", not under the constant's own name.
    /// </summary>
    public const string guide_map_story_001 = "intro";
    public const string guide_map_dressup = "guide_map_dressup";
    public const string guide_map_party = "guide_map_party";
    public const string guide_party_entrance_01 = "guide_party_entrance_01";
    public const string guide_party_entrance_02 = "guide_party_entrance_02";
    public const string guide_party_entrance_03 = "guide_party_entrance_03";

    public const string guide_map_story_001_rank = "guide_map_story_001_rank";

    public const string guide_map_story_nail_01 = "guide_map_story_nail_01";
    public const string guide_map_story_nail_02 = "guide_map_story_nail_02";

    public const string guide_map_story_changename = "guide_map_story_changename";


    public const string guide_map_story_002 = "guide_map_story_002";

    public const string guide_map_story_003 = "guide_map_story_003";
    public const string guide_map_story_004 = "guide_map_story_004";
    public const string guide_map_story_005 = "guide_map_story_005";
    public const string guide_map_story_006 = "guide_map_story_006";


    /// <summary>
    /// Each key goes in with Dictionary.Add, so reusing a key throws ArgumentException in the
    /// constructor and the instance is not stored.
    /// </summary>
    private void InitData()
    {
        m_TalkData = new Dictionary<string, List<TalkItemData>>();

        List<TalkItemData> introTalks = new List<TalkItemData>();
        // This line has an empty text key; the fourth argument, where given, goes to TalkItemData
        // as is.
        introTalks.Add(new TalkItemData(TalkCharacterID.Character_002, TalkDirection.Left, string.Empty));
        introTalks.Add(new TalkItemData(TalkCharacterID.Character_001, TalkDirection.Right, "story_key_01"));
		introTalks.Add (new TalkItemData (TalkCharacterID.Character_002, TalkDirection.Left, "story_key_02","talk_sad"));
        introTalks.Add(new TalkItemData(TalkCharacterID.Character_001, TalkDirection.Right, "story_key_03"));
		introTalks.Add (new TalkItemData (TalkCharacterID.Character_002, TalkDirection.Left,"story_key_04"));
		introTalks.Add (new TalkItemData (TalkCharacterID.Character_002, TalkDirection.Left,"story_key_05","talk_happy"));
        introTalks.Add(new TalkItemData(TalkCharacterID.Character_001, TalkDirection.Right, string.Empty,"talk_heart"));

        m_TalkData.Add(guide_map_story_001, introTalks);

        List<TalkItemData> dressupTalks = new List<TalkItemData>();
        dressupTalks.Add(new TalkItemData(TalkCharacterID.Character_002_02, TalkDirection.Left, "story_key_06"));
        m_TalkData.Add(guide_map_dressup, dressupTalks);

        List<TalkItemData> partyTalks = new List<TalkItemData>();
        partyTalks.Add(new TalkItemData(TalkCharacterID.Character_001, TalkDirection.Right, "story_key_07"));
        partyTalks.Add(new TalkItemData(TalkCharacterID.Character_002, TalkDirection.Left, "story_key_08"));

        m_TalkData.Add(guide_map_party, partyTalks);

        // From here on stories go through AddStory, which copies its lines in order into a new
        // list.
        AddStory(guide_party_entrance_01,
            new TalkItemData(TalkCharacterID.Character_003, TalkDirection.Right, "story_key_09"));

        AddStory(guide_party_entrance_02,
         new TalkItemData(TalkCharacterID.Character_003, TalkDirection.Right, "story_key_10"));

        AddStory(guide_party_entrance_03,
            new TalkItemData(TalkCharacterID.Character_003, TalkDirection.Right, "story_key_11"));

        AddStory(guide_map_story_001_rank,
            new TalkItemData(TalkCharacterID.Character_002_02, TalkDirection.Right, "story_key_14"));

        AddStory(guide_map_story_nail_01,
          new TalkItemData(TalkCharacterID.Character_004, TalkDirection.Left, "story_key_15","talk_heart_two"));

        AddStory(guide_map_story_nail_02,
            TalkItemData.CreateGoData(TalkCharacterID.Character_002_02, TalkDirection.Left, "story_key_16"));

        AddStory(guide_map_story_changename,
            TalkItemData.CreateGoData(TalkCharacterID.Character_002_02, TalkDirection.Left, "story_key_26"));

        AddStory(guide_map_story_002,
            new TalkItemData(TalkCharacterID.Character_003, TalkDirection.Right, "story_key_17"),
            new TalkItemData(TalkCharacterID.Character_002_02, TalkDirection.Left, "story_key_18"));


        AddStory(guide_map_story_003,
            new TalkItemData(TalkCharacterID.Character_001, TalkDirection.Right, "story_key_19"),
            new TalkItemData(TalkCharacterID.Character_002, TalkDirection.Left, "story_key_20"));

        // The first line of story 004 is built on its own so autoHide can be set before it is
        // added.
        TalkItemData talk = new TalkItemData(TalkCharacterID.Character_003, TalkDirection.Right, "story_key_21");
        talk.autoHide = true;

        // Story 004 has three lines: one on the right, then two on the left, the last one from
        // CreateGoData.
        AddStory(guide_map_story_004,
                talk,
                new TalkItemData(TalkCharacterID.Character_002_02, TalkDirection.Left, "story_key_22"),
                TalkItemData.CreateGoData(TalkCharacterID.Character_002_02, TalkDirection.Left, "story_key_23"));

        AddStory(guide_map_story_005,
                   new TalkItemData(TalkCharacterID.Character_001, TalkDirection.Right, "story_key_24", "talk_like")
        );

        AddStory(guide_map_story_006,
            new TalkItemData(TalkCharacterID.Character_002_02, TalkDirection.Left, "story_key_25")
        );

    }

    private void AddStory(string key, params TalkItemData[] story)
    {
        m_TalkData.Add(key, new List<TalkItemData>(story));
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, or null for an unknown key; TalkGuideControl
    /// reads the result without a null check, so only registered keys may be played.
    /// </summary>
    public List<TalkItemData> GetStory(string key)
    {
        if (m_TalkData.ContainsKey(key))
        {
            return m_TalkData[key];
        }
        return null;
    }
}
