using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

/// <summary>
/// Party state shared by the entrance, the stage and dance design, the performance, the videos and
/// the final score. Lazily created single instance; only FinishedCount is saved.
/// </summary>
public class PartyData
{
    private static PartyData _this;

    public static PartyData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new PartyData();
            }
            return _this;
        }
    }

    // Slots of the dance list, and the moves a slot can hold (animator Blend 0 to 22).
    public const int DanceListCount = 8;
    public const int DanceMoveCount = 23;
    // Crew animators hold fewer moves; GetCrewAnimIndex wraps the others onto them.
    private const int CrewDanceMoveCount = 12;
    private const string FinishedCountKey = "party_finished_count";

    public DanceStep curDanceStep = DanceStep.None;
    public int curDanceListIndex;
    public int curDanceSkillIndex;
    public bool designDanceIsFull;
    public bool designDanceCanPreview;
    // Move per slot, -1 for an empty slot.
    public int[] designDanceDataArray;
    public bool[] designDanceAdvancedArray;
    public Transform[] danceListItemPosArray;
    // Slots that are not locked.
    public List<int> listAvailableDanceItem = new List<int>();
    public bool IsTeachStep;
    public bool IsDelayShowHandTip;
    // Screen pixels per canvas unit, 0 until measured.
    public float ScreenUIFactor;
    public bool UseRvInDance;
    public bool UseIapInDance;

    public Texture2D recordVideoTempTexture;
    public RecordVideoData curRecordVideoData;
    public RecordVideoData curRandomVideoData;
    // 0.1 s ticks since the performance began.
    public int curTimeIndex;
    public bool isPlayingRecord;
    public bool canPlayDanceEffect;
    // Positions of the crew couples behind the main couple.
    public List<Vector3> crewsPosData = new List<Vector3>()
    {
        new Vector3(-1.2f, 0f, -1.2f),
        new Vector3(1.2f, 0f, -1.2f),
    };

    // Set by the store's test button: the entrance opens without its star limit.
    public bool partyGod;
    public int TrophiesNum;
    public int CurShowAddFunsNum;
    // Four categories of 100 each.
    public int CategoryMaxScore = 400;
    public int BaseFunsGaim = 1000;
    public int ShowFactor = 50;
    private Dictionary<PartyScoreCategory, int> m_CategoryScore = new Dictionary<PartyScoreCategory, int>();
    // Slots a tapped move is flying to; the slot is written only when it lands.
    private List<int> m_FlyingTargets = new List<int>();

    public Signal checkDesignDanceOverSignal = new Signal();
    public Signal<DesignDanceEffectData> initDanceListItemDataSignal = new Signal<DesignDanceEffectData>();
    public Signal<DanceStep> showDanceStepTipSignal = new Signal<DanceStep>();
    public Signal<DanceStep> hideDanceStepTipSignal = new Signal<DanceStep>();
    public Signal<int> feedTipHandFinishedSignal = new Signal<int>();
    public Signal<int> hideFeedTipHandSignal = new Signal<int>();
    public Signal<int, bool, Vector3[]> showFeedTipHandSignal = new Signal<int, bool, Vector3[]>();
    public Signal<int> curDanceSkillSelectSignal = new Signal<int>();
    public Signal<int> showSkillItemTipSignal = new Signal<int>();
    public Signal<Transform> showSkillItemTipByDisSignal = new Signal<Transform>();
    public Signal<int> curDanceListSelectSignal = new Signal<int>();
    public Signal<int> curDanceListSelectByIndexSignal = new Signal<int>();
    public Signal<int> curDanceShowAnimSignal = new Signal<int>();
    // slot, move card texture, move, advanced
    public Signal<int, Texture2D, int, bool> initDanceListItemSignal = new Signal<int, Texture2D, int, bool>();
    // slot, texture; the slot reads its move from designDanceDataArray, a null texture clears it
    public Signal<int, Texture2D> setDanceItemListItemDataSignal = new Signal<int, Texture2D>();
    // video json, random video
    public Signal<string, bool> playRecordVideoSignal = new Signal<string, bool>();
    public Signal<RecordVideoData> playRecordVideoByVideoDataSignal = new Signal<RecordVideoData>();
    public Signal<RecordVideoData> playFullVideoDataSgnal = new Signal<RecordVideoData>();
    public Signal<bool> processRecordVideoSignal = new Signal<bool>();

    // Rank table rivals, strongest first: name, fans and shows of each.
    public string[] GamePlayersName = new string[]
    {
        "Amelia", "Olivia", "Isla", "Ava", "Emily", "Sophia", "Grace", "Mia", "Poppy", "Ella",
        "Lily", "Evie", "Isabella", "Sophie", "Ivy", "Freya", "Harper", "Willow", "Chloe", "Daisy",
        "Ruby", "Jessica", "Scarlett", "Phoebe", "Florence", "Alice", "Matilda", "Sienna", "Rosie", "Evelyn",
        "Luna", "Emma", "Zoe", "Hannah", "Layla", "Stella", "Nora", "Hazel", "Aurora", "Violet",
        "Penelope", "Lucy", "Maya", "Clara", "Eliza", "Julia", "Anna", "Ellie", "Naomi", "Leah",
        "Bella", "Eva", "Elena", "Aria", "Nina", "Sara", "Lena", "Mila", "Jade", "Kate",
        "Iris", "Megan", "Holly", "Amber", "Abby", "Faith", "Hope", "Paige", "Molly", "Erin",
        "Tessa", "Gemma", "Lola", "Maddie", "Piper", "Quinn", "Rose", "Tara", "Vera", "Wendy",
        "Yasmin", "Zara", "Bonnie", "Cora", "Delia", "Esme", "Fiona", "Gina", "Heidi", "Imogen",
        "Josie", "Kira", "Lexi", "Mabel", "Nell", "Opal", "Pearl", "Roxy", "Sadie", "Tilly",
    };
    public int[] GameFansLevelsNum;
    public int[] GameShowsNum;

    public PartyData()
    {
        designDanceDataArray = new int[DanceListCount];
        designDanceAdvancedArray = new bool[DanceListCount];
        danceListItemPosArray = new Transform[DanceListCount];
        for (int i = 0; i < DanceListCount; i++)
        {
            designDanceDataArray[i] = -1;
        }
        initDanceListItemSignal.AddListener((slot, texture, anim, advanced) => m_FlyingTargets.Remove(slot));
        // The design step clears every slot through this signal, also dropping flights that never
        // landed.
        setDanceItemListItemDataSignal.AddListener((slot, texture) => m_FlyingTargets.Remove(slot));

        // Fans fall from about 160000 for the first rival to 50 for the last, so a first show
        // (337 fans) already climbs the table; shows fall with them.
        int count = GamePlayersName.Length;
        GameFansLevelsNum = new int[count];
        GameShowsNum = new int[count];
        for (int i = 0; i < count; i++)
        {
            GameFansLevelsNum[i] = Mathf.RoundToInt(50f * Mathf.Pow(1.085f, count - 1 - i));
            GameShowsNum[i] = 1 + (count - 1 - i) / 4;
        }
    }

    public int FinishedCount
    {
        get { return PlayerPrefs.GetInt(FinishedCountKey, 0); }
    }

    public void AddFinishedCount()
    {
        PlayerPrefs.SetInt(FinishedCountKey, FinishedCount + 1);
    }

    public void SetCategoryScore(PartyScoreCategory category, int score)
    {
        m_CategoryScore[category] = score;
    }

    public int GetCategoryScore(PartyScoreCategory category)
    {
        int score;
        return m_CategoryScore.TryGetValue(category, out score) ? score : 0;
    }

    public void ClearCategoryScore()
    {
        m_CategoryScore.Clear();
    }

    public int CategoryTotalScore()
    {
        int total = 0;
        foreach (int score in m_CategoryScore.Values)
        {
            total += score;
        }
        return total;
    }

    public int GetCrewAnimIndex(int animIndex)
    {
        return animIndex % CrewDanceMoveCount;
    }

    public string GetRandomPlayerName()
    {
        return GamePlayersName[Random.Range(0, GamePlayersName.Length)];
    }

    /// <summary>
    /// A tapped move goes to the first empty slot, in slot order, that no earlier tap is flying to.
    /// A locked slot counts as empty, so once the open slots are full the move lands on a locked
    /// one, which offers the store. With every slot taken the selected slot is replaced.
    /// </summary>
    public void CheckDanceListItemInitDisByPress(Transform fromTrans, Texture2D texture, int animIndex, bool isAdvanced)
    {
        int target = curDanceListIndex;
        for (int i = 0; i < designDanceDataArray.Length; i++)
        {
            if (designDanceDataArray[i] < 0 && !m_FlyingTargets.Contains(i))
            {
                target = i;
                break;
            }
        }
        if (DispatchInitDanceListItem(fromTrans, target, texture, animIndex, isAdvanced))
        {
            m_FlyingTargets.Add(target);
        }
    }

    /// <summary>
    /// A dragged move goes to the slot it is dropped on; dropped elsewhere it goes nowhere.
    /// </summary>
    public void CheckDanceListItemInitDis(Camera uiCamera, Transform fromTrans, Texture2D texture, int animIndex, bool isAdvanced)
    {
        int target = GetDanceListIndexAt(fromTrans.position, -1);
        if (target < 0)
        {
            return;
        }
        DispatchInitDanceListItem(fromTrans, target, texture, animIndex, isAdvanced);
    }

    /// <summary>
    /// A slot dropped on another open slot trades places with it (moving into an empty slot
    /// leaves its own empty). The arrays are written before the signals, whose listeners read them.
    /// </summary>
    public void CheckChangeDanceListItemData(Camera uiCamera, int index, Transform dragTrans)
    {
        int target = GetDanceListIndexAt(dragTrans.position, index);
        if (target < 0 || !listAvailableDanceItem.Contains(target))
        {
            return;
        }
        Texture2D fromTexture = GetDanceListTexture(index);
        Texture2D toTexture = GetDanceListTexture(target);

        int anim = designDanceDataArray[target];
        designDanceDataArray[target] = designDanceDataArray[index];
        designDanceDataArray[index] = anim;
        bool advanced = designDanceAdvancedArray[target];
        designDanceAdvancedArray[target] = designDanceAdvancedArray[index];
        designDanceAdvancedArray[index] = advanced;

        curDanceListIndex = target;
        setDanceItemListItemDataSignal.Dispatch(target, fromTexture);
        setDanceItemListItemDataSignal.Dispatch(index, toTexture);
    }

    // False when the slot is not there to fly to.
    private bool DispatchInitDanceListItem(Transform fromTrans, int target, Texture2D texture, int animIndex, bool isAdvanced)
    {
        if (danceListItemPosArray[target] == null)
        {
            return false;
        }
        DesignDanceEffectData data = new DesignDanceEffectData();
        data.fromTrans = fromTrans;
        data.toTrans = danceListItemPosArray[target];
        data.targetIndex = target;
        data.targetImage = texture;
        data.targetAnimIndex = animIndex;
        data.isAdvanced = isAdvanced;
        initDanceListItemDataSignal.Dispatch(data);
        return true;
    }

    /// <summary>
    /// The slot whose rect holds the world position, the nearest one if rects overlap; -1 if none.
    /// </summary>
    private int GetDanceListIndexAt(Vector3 position, int exceptIndex)
    {
        int found = -1;
        float foundDistance = float.MaxValue;
        for (int i = 0; i < danceListItemPosArray.Length; i++)
        {
            RectTransform slot = danceListItemPosArray[i] as RectTransform;
            if (i == exceptIndex || slot == null)
            {
                continue;
            }
            Vector3 local = slot.InverseTransformPoint(position);
            if (Mathf.Abs(local.x) > slot.GetWidth() * 0.5f || Mathf.Abs(local.y) > slot.GetHeight() * 0.5f)
            {
                continue;
            }
            float distance = local.x * local.x + local.y * local.y;
            if (distance < foundDistance)
            {
                foundDistance = distance;
                found = i;
            }
        }
        return found;
    }

    private Texture2D GetDanceListTexture(int index)
    {
        if (designDanceDataArray[index] < 0)
        {
            return null;
        }
        Image image = danceListItemPosArray[index].GetComponent<Image>();
        return image != null && image.sprite != null ? image.sprite.texture : null;
    }
}
