/*
 * Shows the ranking popup. Show resets and opens the panel and builds a 100-row rank table around
 * the player, then tweens the panel in. When that tween ends, the rows are filled and the grid
 * scrolls to the player's row. If the player has climbed since the last view, the player's row
 * then flies from its old slot to its new one while the passed rows slide down. A guide story,
 * picked by finished-party count, plays after the scroll; m_InAction stops a second close while a
 * panel tween runs, and touch stays off from opening until the panel is open, or until the guide
 * starts if one is queued.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;

public class RankPopControl : CCGameView
{
    [SerializeField]
    private GridLayoutGroup m_ItemGrid;
    [SerializeField]
    private CCScrollControl m_ScrollRect;
    [SerializeField]
    private GameObject m_ScaleRoot;
    [SerializeField]
    private GameObject m_ScaleMask;
    [SerializeField]
    private ParticleSystem m_Particle;
    [SerializeField]
    private GameObject m_Mask;
    [SerializeField]
    private CCButton m_CloseButton;
    [SerializeField]
    private Transform m_StartPosTrans;

    /// <summary>
    /// Row buttons under m_ItemGrid, sorted by Index; LoadList and the rank-change code index this
    /// list by table position and need at least 100 rows.
    /// </summary>
    private List<RankItemButton> m_ItemList;
    private RankItemButton m_UserItem;
    /// <summary>
    /// Local position of the user's row in its final grid slot, captured in LoadList before
    /// InitUserSpace moves the row; OnMoveEnd flies the row back here.
    /// </summary>
    private Vector3 m_UserItemPositon;

    private RankTableButton m_SelectedTableButton;

    /// <summary>
    /// Table position at the last view; a smaller position is a higher place.
    /// </summary>
    private int m_UserLastIndex = -1;
    private int m_UserIndex = 10;

    /// <summary>
    /// True when the user has climbed since the last view; it turns on the climb animation in
    /// InitUserSpace and OnMoveEnd.
    /// </summary>
    private bool m_ShowRankChangeEnable;

    private RankTableData m_TableData;
    private CCGuideManager m_Guide;

    private bool m_InAction;

    public static bool ShowEnable{ get; set; }

    [Inject]
    public RankLevelChangedSingal m_LevelChangedSingal { get; set; }

    [Inject]
    public GamePluginManager pluginManager{ get; set;}

    [Inject]
    public GameMainController m_Mainctrl { get; set; }

    [Inject]
    public GameData gameData{ get; set; }

    [Inject]
    public OnPopupClosedSingnal m_OnCloseSignal { get; set; }

    private string m_PopupKey = "RankBackground";


    /// <summary>
    /// Guide story to play after the table settles; empty means none, and it is cleared again when
    /// the popup closes.
    /// </summary>
    private string m_GuideKey = string.Empty;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    public void Show()
    {
        // Scroll view and panel start at zero scale, so nothing shows until ShowPopup grows the
        // panel and InitTable restores the list.
        m_ScrollRect.transform.localScale = Vector3.zero;
        m_ScaleRoot.transform.localScale = Vector3.zero;
        this.gameObject.SetActive(true);
        m_ScaleMask.SetActive(true);
        m_ScaleRoot.transform.position = m_StartPosTrans.position;

        // Rows must be collected before LoadList indexes them, and InitData sets the user index
        // and the rank-change flag that the open tween's callback later reads.
        InitItemList();
        InitButtton();
        InitData();

        ShowPopup();

        CCFlurry.TimeStart(CCFlurry.GetSceneDurationKey("Ranking"));
		CCFlurry.CountWithLuanchInfo ("Ranking_entry_unlocked", new object[]{
			"Progress",
			TabTale.Zenmenia.StarData.Instance.CurStar
		});
    }

    protected override bool OnBackButtonPress()
    {
        // While a recording plays or the popup is hidden, the press is left unconsumed (false);
        // otherwise it closes the popup and is consumed.
        if (PartyData.Instance.isPlayingRecord || !this.gameObject.activeSelf)
        {
            return false;
        }

        ClosePopup();

        return true;
    }

    private bool foceUpdateRank = false;
    private void InitData()
    {
        InitGuideData();
        // For the fourth story, fans are added to saved rank entries around the saved position
        // before the table is built; AddOtherFuns skips out-of-range indices, so with a saved 0
        // only entries 1 and 0 change.
        if (m_GuideKey == "guide_map_story_004")
        {
            int index = GameMainController.Record.GetInt("rank_last_index");

            RankTableData.AddOtherFuns(index + 1, 250);
            RankTableData.AddOtherFuns(index, 300);
            RankTableData.AddOtherFuns(index - 1, 250);
            RankTableData.AddOtherFuns(index - 2, 100);

            foceUpdateRank = true;
        }

        m_TableData = new RankTableData();
        m_UserIndex = m_TableData.character_Index;

        // Read before UserLastIndex is overwritten below, so the animation still knows the old
        // place.
        m_UserLastIndex = RankTableData.UserLastIndex;

        // A smaller index is a higher place, so last 12 and now 9 means the user climbed three
        // places.
        if (m_UserLastIndex > m_UserIndex)
        {
            m_ShowRankChangeEnable = true;

            // When this returns true, the table is rebuilt and the user index read again;
            // m_UserLastIndex is kept, so the climb is still measured from the old place.
            if (m_Mainctrl.SetLeagueAchievements(m_UserIndex))
            {
                m_TableData = new RankTableData();
                m_UserIndex = m_TableData.character_Index;
            }
        }
        else
        {
            m_ShowRankChangeEnable = false;
        }

        if (m_UserIndex > RankTableData.UserLastIndex)
        {
            // A drop is counted with the one-based rank, e.g. index 14 is sent as 15.
            CCFlurry.CountWithLuanchInfo("Rank_Reached_Down", new object[2] { "Rank", m_UserIndex + 1 });
        }

        // The new position is stored both in the static and in the saved record, so the next view
        // compares against it.
        if (RankTableData.UserLastIndex != m_TableData.character_Index)
        {
            RankTableData.UserLastIndex = m_TableData.character_Index;
            GameMainController.Record.SetData("rank_last_index", m_TableData.character_Index);
        }

        m_Mainctrl.SetLeaderboardScore("leaderboard_prom_queen", gameData.CharacterFans);

        if (foceUpdateRank)
        {
            // Cleared before the dispatch so the flag never carries into the next open.
            foceUpdateRank = false;
            m_LevelChangedSingal.Dispatch();
        }
    }

    private void AddAchievementFans()
    {
         
    }

    private void InitGuideData()
    {
        // Checks run in order and the first match wins: with 5 finished parties and the first
        // guide still enabled, the first guide is picked over the fourth and fifth.
        if (PartyData.Instance.FinishedCount >= 1 && GameMainController.Record.GetGuideEnable("FirstGuide_Map_Story_001_End"))
        {
            m_GuideKey = "FirstGuide_Map_Story_001_End";
        }
        else if (PartyData.Instance.FinishedCount >= 4&&GameMainController.Record.GetGuideEnable("guide_map_story_004"))
        {
            m_GuideKey = "guide_map_story_004";
        }
        else if (PartyData.Instance.FinishedCount >= 5 && GameMainController.Record.GetGuideEnable("guide_map_story_005"))
        {
            m_GuideKey = "guide_map_story_005";
        }

        if (m_GuideKey == "FirstGuide_Map_Story_001_End")
        {
            CCFlurry.Count("FirstTimeFlow_18_Ranking");
        }
    }

    private void ShowPopup()
    {
        m_InAction = true;
		// Touch comes back in the callback only when no guide is queued; otherwise ShowGuide turns
		// it on.
		GameMainController.Instance.SetTouchEnable(false);

        LeanTween.moveLocal(m_ScaleRoot, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInSine);
        // Move and scale both last 0.5 s; only the scale tween's completion fills the table.
        LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
        {
            m_InAction = false;
            m_ScaleMask.SetActive(false);
            if (string.IsNullOrEmpty(m_GuideKey))
            {
                GameMainController.Instance.SetTouchEnable(true);
            }
            InitTable();
        });
    }

    private void ClosePopup()
    {
        // Ignored while either panel tween runs, so the close button and the back key can't start
        // two close tweens.
        if (m_InAction)
        {
            return;
        }
        m_InAction = true;
        LeanTween.move(m_ScaleRoot, m_StartPosTrans.position, 0.3f);
        LeanTween.scale(m_ScaleRoot, Vector3.zero, 0.3f).setOnComplete(() =>
        {
            m_InAction = false;
            m_ScaleMask.SetActive(false);
            this.gameObject.SetActive(false);
            // Sent with the key RankBackground so listeners can tell which popup closed.
            m_OnCloseSignal.Dispatch(m_PopupKey);
            CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey("Ranking"));
            if(m_GuideKey == "FirstGuide_Map_Story_001_End")
            {
                pluginManager.RegistNotification();
            }
            m_GuideKey = string.Empty;
        });

        // The guide hand is removed at once, not after the close tween.
        if (m_Guide != null)
        {
            GameObject.Destroy(m_Guide.gameObject);
            m_Guide = null;
        }
    }

    private void InitButtton()
    {
        m_CloseButton.onClick = OnButtonClick;
    }

    private void OnButtonClick(CCButton button)
    {
        switch (button.ButtonID)
        {
            case GameButtonID.Popup_Close:
                ClosePopup();
                break;
        }
    }

    private void InitTable()
    {
        m_ScrollRect.transform.localScale = Vector3.one;
        LoadList();
    }

    private void InitItemList()
    {
        // Sorting by Index makes list position follow each row's Index rather than the child
        // order.
        m_ItemList = new List<RankItemButton>(m_ItemGrid.GetComponentsInChildren<RankItemButton>());
        m_ItemList.Sort((RankItemButton x, RankItemButton y) =>
        {
            return (x.Index - y.Index);
        });

        InitGridSize(100);
    }

    private void InitGridSize(int count)
    {
        // Height is count rows with count-1 gaps plus top and bottom padding, e.g. cell 100,
        // spacing 10, no padding and 100 rows give 10000 + 990 = 10990.
        float height = m_ItemGrid.cellSize.y * count + m_ItemGrid.spacing.y * (count - 1);
        height += m_ItemGrid.padding.top + m_ItemGrid.padding.bottom;
        m_ItemGrid.GetComponent<RectTransform>().SetHeight(height);
    }

    private void LoadList()
    {
        m_UserItem = null;
        List<RecordVideoData> data = m_TableData.m_AllData;

        InitGridSize(100);
        // Exactly 100 rows are filled; RankTableData supplies 99 entries plus the user.
        for (int i = 0; i < 100; i++)
        {
            RecordVideoData recordData = data[i];
            RankItemButton itemButton = m_ItemList[i];
            itemButton.SetNumber(itemButton.Index);

            // The user's row shows the last dance video data and is enabled as a button; every
            // other row gets its table entry and an active name button.
            if (i == m_UserIndex)
            {
                m_UserItem = itemButton;
                m_UserItem.SetCharacterData(VideoData.Instance.AllVideosData.lastDanceVideoData);
                m_UserItemPositon = m_UserItem.transform.localPosition;

                itemButton.SetButtonEnable(true);
            }
            else
            {
                itemButton.SetData(recordData);
                itemButton.SetNameButtonEnbale(true);
            }
        }

        // InitAction reads m_UserItem, so it runs after the loop; InitUserSpace then moves rows
        // while the scroll tween runs.
        InitAction();
        InitUserSpace();
    }

    private void InitAction()
    {
        // Dragging and the layout group are turned off so neither overrides the tween or the
        // manual row moves; only the scroll is turned on again when the tween ends.
        m_ScrollRect.ScrollRect.enabled = false;
        m_ItemGrid.enabled = false;

        float scrollHeight = m_ScrollRect.GetComponent<RectTransform>().GetHeight();
        float gridHeight = m_ItemGrid.GetComponent<RectTransform>().GetHeight();

		// Start y for a view of 800 and a grid of 10990: (800 + 10990) / -2 = -5895; with no user
		// row, the end is 800 higher, at -5095.
		float startPosY = (scrollHeight + gridHeight) / -2f;
        m_ItemGrid.transform.SetLocal_Y(startPosY);

        float endPosY = startPosY + scrollHeight;
        if (m_UserItem != null)
        {
            Vector3 viewPoint = m_ItemGrid.transform.InverseTransformPoint(m_ScrollRect.transform.position);
            // Vertical offset of the user's row from the view centre in grid space; moving the
            // grid by minus this brings the row to the centre.
            float itemHeight = m_ItemGrid.transform.InverseTransformPoint(m_UserItem.transform.position).y - viewPoint.y;
            endPosY = startPosY - itemHeight;
            // The end is clamped to ±(gridHeight - scrollHeight) / 2, ±5095 with the numbers
            // above, so the grid never scrolls past either end.
            if (endPosY > 0)
            {
                endPosY = Mathf.Clamp(endPosY, 0, (gridHeight - scrollHeight) / 2f);
            }
            else
            {
                endPosY = Mathf.Clamp(endPosY, (gridHeight - scrollHeight) / -2f, 0);
            }
        }

        if (m_ShowRankChangeEnable)
        {
            m_Mask.gameObject.SetActive(true);
        }
        // The scroll moves at 1200 units per second, capped at 0.5 s: 300 units take 0.25 s, while
        // 600 units or more take 0.5 s.
        float scrollTime = Mathf.Abs(endPosY - startPosY) / 1200f;
        scrollTime = Mathf.Min(scrollTime, 0.5f);

        // A scroll still running from an earlier open is cancelled before the new one starts.
        LeanTween.cancel(m_ItemGrid.gameObject);
        LeanTween.moveLocalY(m_ItemGrid.gameObject, endPosY, scrollTime).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            m_ScrollRect.ScrollRect.enabled = true;
            OnMoveEnd();
        });
    }

    private void InitUserSpace()
    {
        if (!m_ShowRankChangeEnable || m_UserItem == null)
        {
            return;
        }
        m_Mask.gameObject.SetActive(true);

        // One row step is cell height plus spacing.
        float addY = m_ItemGrid.spacing.y + m_ItemGrid.cellSize.y;

        //更改玩家的序号
        m_UserItem.SetNumber(m_UserLastIndex + 1);

        //----- 把中间的东西都上移  -----	
        for (int i = m_UserIndex + 1; i <= m_UserLastIndex; i++)
        {
            // Passed rows are shown as they stood before the user passed them, one rank number
            // lower and one row higher; e.g. new 9, old 12: positions 10 to 12 move up, and the
            // user's row shows the old rank.
            RankItemButton item = m_ItemList[i];
            item.SetNumber(item.Index - 1);

            if (i == m_UserLastIndex)
            {
                // The user takes the last passed row's slot before that row moves, which is the
                // slot the user held at the last view.
                m_UserItem.transform.localPosition = item.transform.localPosition;
                m_UserItem.transform.localScale = Vector3.one * 1.1f;
            }
            item.transform.AddLocal_Y(addY);
        }
    }

    private void OnMoveEnd()
    {
        //滚动结束后的动作
        if (!m_ShowRankChangeEnable || m_UserItem == null)
        {
            ShowGuide();
            return;
        }

        int itemCount = m_ItemList.Count;

        //----- 移除序号的框框 飞过去成为中间序列 -----
        m_UserItem.transform.parent = m_ScrollRect.DragRoot.transform;
        // The user's row is lifted onto the scroll's drag root and flies for 0.5 s to its saved
        // slot, converted from grid space to world space, while the passed rows slide back down
        // over the same time.
        LeanTween.move(m_UserItem.gameObject, m_ItemGrid.transform.TransformPoint(m_UserItemPositon), 0.5f).setOnComplete(() =>
        {
            m_UserItem.transform.parent = m_ItemGrid.transform;
            // Back in the grid, the row goes to sibling index Index - 1 and takes its own Index as
            // its number.
            m_UserItem.transform.SetSiblingIndex(m_UserItem.Index - 1);
            m_UserItem.transform.localScale = Vector3.one;

            m_UserItem.SetNumber(m_UserItem.Index);

            // Every row from list position m_UserIndex - 1 to the end gets its own Index back as
            // its number, undoing InitUserSpace; i == 0 is skipped, so position -1 is never read.
            for (int i = m_UserIndex; i <= itemCount; i++)
            {
                if (i == 0)
                {
                    continue;
                }
                RankItemButton item = m_ItemList[i-1];
                item.SetNumber(item.Index);
            }
            m_Particle.Play();
            CCSound.Play(GameAudioType.Score_FireWork);
            m_Mask.gameObject.SetActive(false);
            ShowGuide();
            // The level change is signalled only after the whole climb animation ends.
            m_LevelChangedSingal.Dispatch();
        });

        //移动中间的数据项过去

        float addy = m_ItemGrid.spacing.y + m_ItemGrid.cellSize.y;

        // Each passed row tweens one step down from where InitUserSpace put it, back to its layout
        // slot.
        for (int i = m_UserIndex+1; i <= m_UserLastIndex; i++)
        {
            Component item = m_ItemList[i];

            float posy = item.transform.localPosition.y - addy;
            LeanTween.moveLocalY(item.gameObject, posy, 0.5f);
        }
    }

    private void ShowGuide()
    {
        if (string.IsNullOrEmpty(m_GuideKey))
        {
            return;
        }
		
		// Touch comes back here for guides, since ShowPopup left it off.
		GameMainController.Instance.SetTouchEnable(true);

        if (m_GuideKey == "FirstGuide_Map_Story_001_End")
        {
            // The first guide is marked finished before its talk plays; when the talk ends, a hand
            // points at the close button, and closing then registers notifications.
            CCBehavior.SetFirstGuideFinished();
            GameMainController.Record.SetGuideFinished("FirstGuide_Map_Story_001_End");
            TalkGuideControl.Create().PlayTalk(StoryData.guide_map_story_001_rank, () =>
            {
                m_Guide = CCGuideManager.Create(m_ScaleRoot.transform);
                m_Guide.ShowHandClick(m_CloseButton.transform.position);
            });
        }
        else if (m_GuideKey == "guide_map_story_004")
        {
            CCFlurry.Count("Story4_Impression");
            TalkGuideControl talkCtrl = TalkGuideControl.Create();
            // Set before PlayTalk, since TalkGuideControl copies onGoClick into each bubble when
            // it creates it.
            talkCtrl.onGoClick = () =>
            {
                GameMainController.Record.SetGuideFinished("guide_map_story_004");
                GameMainController.EnterScene(GameSceneID.MakeUp);
            };

            // If the talk ends without the go button, the popup closes and the guide is marked
            // finished.
            talkCtrl.PlayTalk(StoryData.guide_map_story_004, () =>
            {
                ClosePopup();
                GameMainController.Record.SetGuideFinished("guide_map_story_004");
                VideoData.Instance.SaveNewVideosData();
            });
        }
        else if (m_GuideKey == "guide_map_story_005")
        {
            CCFlurry.Count("Story5_Impression");
            TalkGuideControl.Create().PlayTalk(StoryData.guide_map_story_005,()=>
                {
                    GameMainController.Record.SetGuideFinished("guide_map_story_005");
                }
            );
        }
        
    }
}
