/*
 * Runs the map scene: after loading, the map scrolls and the party stars play, then the rank
 * popup, one first-time or story guide, or the rate-us and daily gift popups follow. InitGuide
 * picks at most one guide key at Start from the guide record and finished-party count. ShowGuide
 * plays it and clears it, while m_EndGuideKey keeps it so EnterScene can log entries that guides
 * invited. House buttons are gathered into m_HouseDict by scene ID, and entering a house zooms the
 * map toward it before the scene changes. Guides lift buttons above m_FirstProcessMask, and
 * entering a scene or ending a guide puts them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class MapSceneManager : CCSceneBase
{
    [SerializeField]
    private GameObject m_MapParent;
    [SerializeField]
    private Image m_FaceMorphIcon;
    [SerializeField]
    private GameObject m_MoreApp;
    [SerializeField]
    private GameObject m_TopLeft;
    [SerializeField]
    private GameObject m_TopRight;
    [SerializeField]
    private GameObject m_BottomLeft;
    [SerializeField]
    private GameObject m_FirstProcessMask;
    [SerializeField]
    private GameObject m_GuideCircle;
    [SerializeField]
    private GameObject m_FaceGuidePos;
    [SerializeField]
    private Text m_RankText;
    [SerializeField]
    private GameObject m_FaceButton;
    [SerializeField]
    private GameObject m_TopCanvas;
    [SerializeField]
    private RankPopControl m_RankControl;

    /// <summary>
    /// Button of the last visited scene, or the PartyEntrance button when that scene has no house;
    /// set in InitMapUiState.
    /// </summary>
    private MapHouseButton mLastHouseButton;
    [Inject]
    public RankLevelChangedSingal rankLevelChangedSingal { get; set; }
    /// <summary>
    /// Maps each scene ID to its house button; filled once in InitMapUiState, so lookups need Start
    /// to have run.
    /// </summary>
    Dictionary<GameSceneID, MapHouseButton> m_HouseDict;
    private MapMoveTool m_MapDragControl;
    private MapStarManager m_PartyStarManager;

    /// <summary>
    /// Guide still to play on this visit; ShowGuide empties it after starting the guide, so a guide
    /// plays once per visit.
    /// </summary>
    private string m_GuideKey = string.Empty;
    /// <summary>
    /// Copy of the chosen guide key that outlives ShowGuide, used by EnterScene to log entry from a
    /// guided invite.
    /// </summary>
    private string m_EndGuideKey = string.Empty;

    /// <summary>
    /// Seconds for the zoom into a house, and also how long EnterSceneAnim waits before changing
    /// scene.
    /// </summary>
    private float mAnimTime = 0.8f;
    /// <summary>
    /// Map scale reached during the zoom; GetTargetPosition scales the button offset by the same
    /// factor so the button ends near the centre.
    /// </summary>
    private float mAnimScals = 1.8f;

    /// <summary>
    /// Set once a house zoom starts; ShowWeddingPop gives up while it is set, so the gift card
    /// doesn't open during the transition.
    /// </summary>
    private bool m_InMapAction = false;
    /// <summary>
    /// Snapshot of RankPopControl.ShowEnable taken at Start; the nail guide adds an extra talk, and
    /// story 6 plays only when it is true.
    /// </summary>
    private bool m_AfterRankTalkEnable = false;

    /// <summary>
    /// True while a guide is pending, meaning m_GuideKey is not empty.
    /// </summary>
    private bool InGuide
    {
        get
        {
            return !string.IsNullOrEmpty(m_GuideKey);
        }
    }

    [Inject]
    public FaceMorphNameSignal m_NameSingal { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        // The rank text refreshes whenever the rank level signal is dispatched; RemoveListeners
        // detaches it again.
        rankLevelChangedSingal.AddListener(SetRankText);
    }
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        rankLevelChangedSingal.RemoveListener(SetRankText);
    }

    protected override void Awake()
    {
        base.Awake();
        // Both components are looked up under this object and used without null checks, so the
        // scene must contain them.
        m_MapDragControl = GetComponentInChildren<MapMoveTool>();
        m_PartyStarManager = GetComponentInChildren<MapStarManager>();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // The guide key must be chosen here, before OnLoadingFinished leads to OnMoveEnd, which
        // branches on it.
        InitGuide();

        StartCoroutine(ShotCharacterIcon());

        // Shows the rank from the previous visit first, so a change can be revealed after the map
        // move.
        SetLastRankText();

        InitMapUiState();

        // Single touch only while on the map; PlayEnd turns multi-touch back on.
        Input.multiTouchEnabled = false;
    }

    /// <summary>
    /// Picks the first pending guide in a fixed priority: intro, dress-up, party, then nail and
    /// face after one finished party, then story guides gated by finished-party counts. Example:
    /// with intro and dress-up done, party pending and FinishedCount 0, the key becomes
    /// firstguide_map_party. If nothing matches, the key stays empty and no guide runs.
    /// </summary>
    void InitGuide()
    {
        m_AfterRankTalkEnable = RankPopControl.ShowEnable;
        if (m_Record.GetGuideEnable("firstguide_map_intro"))
        {
            m_GuideKey = "firstguide_map_intro";
        }
        else if (m_Record.GetGuideEnable("firstguide_map_dressup"))
        {
            m_GuideKey = "firstguide_map_dressup";
        }
        else if (m_Record.GetGuideEnable("firstguide_map_party"))
        {
            m_GuideKey = "firstguide_map_party";
        }
        else if (PartyData.Instance.FinishedCount >= 1 && m_Record.GetGuideEnable("firstguide_map_nail") && m_AfterRankTalkEnable)
        {
            m_GuideKey = "firstguide_map_nail";
        }
        else if (PartyData.Instance.FinishedCount >= 1 && m_Record.GetGuideEnable("firstguide_map_face"))
        {
            m_GuideKey = "firstguide_map_face";
        }
        else if (PartyData.Instance.FinishedCount >= 2 &&
                 m_Record.GetGuideEnable("guide_map_story_002"))
        {
            m_GuideKey = "guide_map_story_002";
        }
        else if (PartyData.Instance.FinishedCount >= 3 &&
                 m_Record.GetGuideEnable("guide_map_story_003"))
        {
            m_GuideKey = "guide_map_story_003";
        }
        else if (PartyData.Instance.FinishedCount >= 4 &&
                 GameMainController.Record.GetGuideEnable("guide_map_story_004"))
        {
            m_GuideKey = "guide_map_story_004";
        }
        else if (PartyData.Instance.FinishedCount >= 6 &&
                 m_Record.GetGuideEnable("guide_map_story_006"))
        {
            m_GuideKey = "guide_map_story_006";
        }

        if (m_GuideKey == "firstguide_map_party")
        {
            TabTale.Zenmenia.StarData.Instance.CurStar = 1;
        }
        m_EndGuideKey = m_GuideKey;
    }

    /// <summary>
    /// Before leaving, records the current stars and fans as the old values so the next visit
    /// compares against them (setPartyLock reads OldStar), and restores multi-touch.
    /// </summary>
    protected override void PlayEnd()
    {
        TabTale.Zenmenia.StarData.Instance.OldStar = TabTale.Zenmenia.StarData.Instance.CurStar;
        Input.multiTouchEnabled = true;
        m_GameData.CharacterLastFans = m_GameData.CharacterFans;
        base.PlayEnd(); 
    }

    /// <summary>
    /// Poses the main character in the map standby animation and waits for the end of the frame so
    /// that pose is rendered. It then snapshots the head to a file and loads that file into
    /// m_FaceMorphIcon.
    /// </summary>
    IEnumerator ShotCharacterIcon()
    {
        m_CharacterManager.MainCharacter.Animation.SetAnimatorController("map_bride_animator");
        m_CharacterManager.MainCharacter.Animation.SetAutoSwithEnable(false);
        m_CharacterManager.MainCharacter.Animation.PlayAnimation(m_GameData.CA_Basic_Standby);
        yield return new WaitForEndOfFrame();

        string head_path = CharacterSnapshotControl.SnapShotPath(SnapshotPath.Character);
        CharacterSnapshotControl.ShotHead(m_CharacterManager.MainCharacter.Dress.body, head_path);

        // The placement depends on whether the snapshot could be loaded as a 140 by 140 sprite;
        // the icon stays hidden until one of the two placements is applied.
        if (CCTool.SetImageSprite(m_FaceMorphIcon, head_path, new Vector2(140, 140)))
        {
            m_FaceMorphIcon.transform.localPosition = Vector3.up * 10.3f;
            m_FaceMorphIcon.transform.localScale = Vector3.one * 0.84f;
        }
        else
        {
            m_FaceMorphIcon.transform.localPosition = Vector3.down * 6f;
            m_FaceMorphIcon.transform.localScale = Vector3.one * 0.85f;
        }

        m_FaceMorphIcon.gameObject.SetActive(true);
    }

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
        // Scrolls the map; OnMoveEnd runs when the move finishes and decides what plays next.
        m_MapDragControl.PlayMove(OnMoveEnd);
    }

    /// <summary>
    /// Compares the current rank index with the one saved at the last visit; a lower index is a
    /// better rank. Example: last index 7, current 5, so the rank went up and rank 6 is logged.
    /// </summary>
    void OnMoveEnd()
    {
        /// log
        int pre_index = new RankTableData().character_Index;
        if (pre_index < RankTableData.UserLastIndex)
        {
            CCFlurry.CountWithLuanchInfo("Rank_Reached_Up", "Rank", pre_index + 1);
        }
        else if (pre_index > RankTableData.UserLastIndex)
        {
            CCFlurry.CountWithLuanchInfo("Rank_Reached_Down", "Rank", pre_index + 1);
        }

        if (pre_index > RankTableData.UserLastIndex)
        {
            // Refreshes the rank text when the rank dropped. A climb opens the rank popup below,
            // which refreshes it once the climb is shown.
            rankLevelChangedSingal.Dispatch();
        }

        // The rank popup takes the place of the guide; OnPopupClosed runs ShowGuide once it
        // closes. Story 4 plays inside the rank popup, so it opens the popup too.
        if (pre_index < RankTableData.UserLastIndex || RankPopControl.ShowEnable || m_GuideKey == "guide_map_story_004")
        {
            m_PartyStarManager.Play(() =>
            {
                ShowRank();
                // Cleared once the popup opens, so a later OnMoveEnd won't open it for this
                // reason.
                RankPopControl.ShowEnable = false;
            });
        }
        else if (InGuide)
        {
            // Touch stays off while the stars play, so the map can't be used before the guide
            // starts.
            m_MainController.SetTouchEnable(false);
            m_PartyStarManager.Play(() =>
            {
                m_MainController.SetTouchEnable(true);
                ShowGuide();
            });
        }
        else
        {
            // With no rank popup or guide to play, the map offers rate-us once the stars have flown.
            m_PartyStarManager.Play(() => StartCoroutine(ShowPopup()));
        }
    }

    protected override void OnButtonClick(CCButton button)
    {
        switch (button.ButtonID)
        {
            // Goes straight to FaceMorph, marked as entered from a map click.
            case GameButtonID.FaceMorph:
                CCBehavior.SetSceneState(SceneEnterEventType.From_Map_Click, GameSceneID.FaceMorph);
                EnterScene(GameSceneID.FaceMorph);
                break;
            case GameButtonID.Map_Video:
                m_MainController.ShowPopup("Map_Video", IModalMaskType.NonMasked);
                break;
            case GameButtonID.Map_Rank:
                ShowRank();
                break;
            default:
                base.OnButtonClick(button);
                break;
        }
    }

    /// <summary>
    /// Wired to every house button in InitMapUiState; hides any guide hand before entering that
    /// house's scene.
    /// </summary>
    void OnHouseButtonClick(MapHouseButton pButton)
    {
        GameMainController.Guide.Hide();
        GameSceneID sceneID = pButton.sceneId;

        CCBehavior.SetSceneState(SceneEnterEventType.From_Map_Click, sceneID);

        EnterScene(sceneID);
    }

    /// <summary>
    /// Starts leaving the map for ID. With a house button, the map zooms to it first; without one,
    /// the scene changes at once. None is ignored.
    /// </summary>
    public void EnterScene(GameSceneID ID)
    {
        if (ID == GameSceneID.None) return;
        m_GuideCircle.SetActive(false);
        m_FirstProcessMask.SetActive(false);

        MapHouseButton button = GetHouseButton(ID);

        if (button != null)
        {
            // Puts a button that a guide may have lifted onto the mask or top canvas back under
            // the map, so it zooms with the map.
            button.transform.parent = m_MapParent.transform;

            if (ID == GameSceneID.PartyEntrance)
            {
                // The star display follows the party house for the same reason.
                m_PartyStarManager.transform.parent = m_MapParent.transform;
            }

            StartCoroutine(EnterSceneAnim(button));
        }
        else
        {
            ChangeScene(ID);
        }

        // Logs entry into the scene a guide invited to, matched on m_EndGuideKey because ShowGuide
        // has already cleared m_GuideKey. Only the face guide is marked finished here.
        if (m_EndGuideKey == "firstguide_map_dressup" && ID == GameSceneID.Dress_Girl)
        {
            CCFlurry.Count("FirstTimeFlow_3_DU_Enter");
        }
        else if (m_EndGuideKey == "firstguide_map_party" && ID == GameSceneID.PartyEntrance)
        {
            CCFlurry.Count("FirstTimeFlow_6_Prom_Enter");
        }
        else if (m_EndGuideKey == "firstguide_map_nail" && ID == GameSceneID.NailSalon)
        {
            CCFlurry.Count("FirstTimeFlow_19b_Nail_Salon_Entered");
        }
        else if (m_EndGuideKey == "firstguide_map_face" && ID == GameSceneID.FaceMorph)
        {
            m_Record.SetGuideFinished("firstguide_map_face");
            CCFlurry.Count("FirstTimeFlow_20b_Face_Enter");
        }
        else if (m_EndGuideKey == "guide_map_story_002" && ID == GameSceneID.Dress_Girl)
        {
            CCFlurry.Count("Story2_DU_Entered");
        }
        else if (m_EndGuideKey == "guide_map_story_003" && ID == GameSceneID.MakeUp)
        {
            CCFlurry.Count("Story3_MU_Entered");
        }
        else if (m_EndGuideKey == "guide_map_story_004" && ID == GameSceneID.MakeUp)
        {
            CCFlurry.Count("Story4_MU_Entered");
        }

        // Entering the nail salon by any route while its talk is up tears the nail guide down and
        // marks it finished.
        if (m_NailGuide != null && ID == GameSceneID.NailSalon)
        {
            OnNailGuideFinished();
        }

        if (ID == GameSceneID.PartyEntrance)
        {
            CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneID.Map.GetFlurrySceneName());
        }
    }

    /// <summary>
    /// Blocks touch, tweens the map's position and scale together over mAnimTime, then changes
    /// scene after that same time.
    /// </summary>
    IEnumerator EnterSceneAnim(MapHouseButton pButton)
    {
        GameMainController.Instance.SetTouchEnable(false);
        m_InMapAction = true;
        LeanTween.moveLocal(m_MapParent, GetTargetPosition(pButton), mAnimTime).setEase(LeanTweenType.easeOutQuad);
        LeanTween.scale(m_MapParent, Vector3.one * mAnimScals, mAnimTime).setEase(LeanTweenType.easeOutQuad);

        yield return new WaitForSeconds(mAnimTime);

        ChangeScene(pButton.sceneId);

        GameMainController.Instance.SetTouchEnable(true);
    }

    /// <summary>
    /// Starts the guide named by m_GuideKey, mostly by locking map drag and raising the mask, then
    /// unlocking them when the talk ends. A key with no branch here, such as story 4, or story 6
    /// without the rank talk, plays nothing. Either way the key and the rank-talk flag are cleared
    /// at the end, so a second call does nothing.
    /// </summary>
    private void ShowGuide()
    {
        if (m_GuideKey == "firstguide_map_intro")
        {
            CCFlurry.Count("FirstTimeFlow_0_Intro_Started");
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            var talk = TalkGuideControl.Create();
            talk.PlayTalk("intro");
            // When the intro ends, it moves straight on to the dress-up invite and updates both
            // keys so EnterScene logs the dress-up entry.
            talk.onFinished = () =>
            {
                CCFlurry.Count("FirstTimeFlow _1_Intro_Completed");
                m_Record.SetGuideFinished("firstguide_map_intro");
                CCFlurry.Count("FirstTimeFlow_2_DU_Invite");
                m_GuideKey = "firstguide_map_dressup";
                m_EndGuideKey = "firstguide_map_dressup";
                TalkGuideControl.Create().PlayTalk("guide_map_dressup", () =>
                {
                    ShowHouseGuide(GameSceneID.Dress_Girl);
                });
            };
        }
        else if (m_GuideKey == "firstguide_map_dressup")
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("FirstTimeFlow_2_DU_Invite");
            TalkGuideControl.Create().PlayTalk("guide_map_dressup", () =>
            {
                ShowHouseGuide(GameSceneID.Dress_Girl);
            });
        }
        else if (m_GuideKey == "firstguide_map_party")
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("FirstTimeFlow_5_PromInvite");
            TalkGuideControl.Create().PlayTalk("guide_map_party", () =>
            {
                ShowHouseGuide(GameSceneID.PartyEntrance);
            });
        }
        else if (m_GuideKey == "firstguide_map_nail")
        {
            ShowNailGuide();
        }
        else if (m_GuideKey == "firstguide_map_face")
        {
            ShowFaceGuide();
        }
        else if (m_GuideKey == "guide_map_story_002")
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("Story2_Impression");
            TalkGuideControl.Create().PlayTalk("guide_map_story_002", () =>
            {
                m_MapDragControl.SetMoveEnable(true);
                m_FirstProcessMask.SetActive(false);
                GameMainController.Record.SetGuideFinished("guide_map_story_002");
            });
        }
        else if (m_GuideKey == "guide_map_story_003")
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("Story3_Impression");
            TalkGuideControl.Create().PlayTalk("guide_map_story_003", () =>
            {
                m_MapDragControl.SetMoveEnable(true);
                m_FirstProcessMask.SetActive(false);
                GameMainController.Record.SetGuideFinished("guide_map_story_003");
            });
        }
        else if (m_GuideKey == "guide_map_story_006" && m_AfterRankTalkEnable)
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("Story6_Impression");
            TalkGuideControl.Create().PlayTalk("guide_map_story_006", () =>
            {
                m_MapDragControl.SetMoveEnable(true);
                m_FirstProcessMask.SetActive(false);
            });
        } 
        m_GuideKey = string.Empty;
        m_AfterRankTalkEnable = false;
    }

    /// <summary>
    /// Points the player at one house. The button, and for the party the star display, is lifted
    /// under m_FirstProcessMask so it sits in front of it. The guide moves to the top canvas, and
    /// the hand and circle are placed on the button. The mask is made fully transparent but stays
    /// active. The house must exist in m_HouseDict.
    /// </summary>
    void ShowHouseGuide(GameSceneID ID)
    {
        MapHouseButton button = GetHouseButton(ID);
        button.transform.parent = m_FirstProcessMask.transform;
        if (ID == GameSceneID.PartyEntrance)
        {
            m_PartyStarManager.transform.parent = m_FirstProcessMask.transform;
        }
        GameMainController.Guide.transform.parent = m_TopCanvas.transform;

        GameMainController.Guide.ShowHandClick(button.transform.position);
        m_GuideCircle.transform.position = button.transform.position;
        m_FirstProcessMask.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        m_GuideCircle.SetActive(true);
    }

    /// <summary>
    /// Wires every house button to OnHouseButtonClick and refreshes its lock state. If two buttons
    /// share a scene ID, the first one found stays in the dictionary.
    /// </summary>
    void InitMapUiState()
    {
        m_HouseDict = new Dictionary<GameSceneID, MapHouseButton>();
        MapHouseButton[] buttons = m_MapParent.GetComponentsInChildren<MapHouseButton>();
        foreach (MapHouseButton button in buttons)
        {
            button.onHouseClick = OnHouseButtonClick;
            
            
            if(!m_HouseDict.ContainsKey(button.sceneId))m_HouseDict.Add(button.sceneId, button);

            button.UpdataLockState();
        }

        if(m_HouseDict.ContainsKey(m_GameData.lastSceneId))
        {
            mLastHouseButton = m_HouseDict[m_GameData.lastSceneId];
        } 
        // Falls back to the party house; the map must have a PartyEntrance button, or the indexer
        // throws KeyNotFoundException.
        if(mLastHouseButton == null)
        {
            mLastHouseButton = m_HouseDict[GameSceneID.PartyEntrance];
        }
    }

    /// <summary>
    /// Returns null for scenes without a house, which EnterScene treats as a direct scene change.
    /// </summary>
    MapHouseButton GetHouseButton(GameSceneID ID)
    {
        if (m_HouseDict.ContainsKey(ID))
        {
            return m_HouseDict[ID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Moves the map opposite to the button's offset, scaled by the zoom, so the button lands near
    /// the centre, clamped to ±1000 by ±300. Example: a button at (400, 250) gives (-720, -450),
    /// clamped to (-720, -300).
    /// </summary>
    Vector3 GetTargetPosition(MapHouseButton pButton)
    {
        float x = Mathf.Clamp(pButton.transform.localPosition.x * -1f * mAnimScals, -1000f, 1000f);
        float y = Mathf.Clamp(pButton.transform.localPosition.y * -1f * mAnimScals, -300f, 300f);

        return new Vector2(x, y);
    }

    /// <summary>
    /// Offers rate-us when the game data allows it, waits until no popup is showing, then tries the
    /// daily gift card.
    /// </summary>
    IEnumerator ShowPopup()
    {
        if (TabTale.Zenmenia.GameData.Instance.FinishRateusShowedLimit())
        {
            m_MainController.ShowPopup("RateUsPopup");
        }

        while (m_MainController.isPopupShowing)
        {
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(ShowWeddingPop());
    }

    void SetUIEnable(bool pEnable)
    {
        m_TopLeft.SetActive(pEnable);
        m_TopRight.SetActive(pEnable);
        m_BottomLeft.SetActive(pEnable);
        m_MoreApp.SetActive(pEnable);
    }
   
    /// <summary>
    /// Shows the card only outside a house zoom, after other popups close, when the daily pop is
    /// allowed and the wedding ceremony isn't purchased.
    /// </summary>
    IEnumerator ShowWeddingPop()
    {
        // Stops at once, without waiting, while a zoom into a house is under way.
        while(m_InMapAction)
        {
           yield break;
        }

        while(m_MainController.isPopupShowing)
        {
            yield return new WaitForEndOfFrame();
        }

        if (DailySceneLockData.Instance.GetPopEnable() && !StoreData.Instance.IsPurchased(GameProductID.WeddingCeremony))
        {
            m_MainController.ShowPopup("DailyGiftCard");
        }
    }

    /// <summary>
    /// Closing the rank popup, whose key is RankBackground, restores the map drag that ShowRank
    /// locked.
    /// </summary>
    protected override void OnPopupClosed(string popupkey)
    {
        base.OnPopupClosed(popupkey);
        if (popupkey == "RankBackground")
        {
            m_MapDragControl.SetMoveEnable(true);
            ShowGuide();
        }
    }

    /// <summary>
    /// The nail salon talk while it waits for Go, kept so OnNailGuideFinished can destroy it when
    /// the salon is entered another way.
    /// </summary>
    TalkGuideControl m_NailGuide;

    /// <summary>
    /// Guides the player to the face button: lifts it onto the top canvas above the mask, shows a
    /// hand on it and a circle at m_FaceGuidePos, and plays the name talk. Go destroys the talk and
    /// enters FaceMorph; letting the talk finish restores the map instead. Both paths mark the face
    /// guide finished and put the button back under m_TopLeft.
    /// </summary>
    void ShowFaceGuide()
    {
        Action<TalkGuideControl> OnNameGoClick = (talk) =>
        {
            m_FaceButton.transform.parent = m_TopLeft.transform;
            Destroy(talk.gameObject);
            m_FirstProcessMask.SetActive(false);
            m_GuideCircle.gameObject.SetActive(false);
            m_Record.SetGuideFinished("firstguide_map_face");
            CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.FaceMorph);
            EnterScene(GameSceneID.FaceMorph);
        };

        m_MapDragControl.SetMoveEnable(false);
        m_FirstProcessMask.SetActive(true);
        m_GuideCircle.gameObject.SetActive(true);
        m_FirstProcessMask.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        m_GuideCircle.transform.position = m_FaceGuidePos.transform.position;
        CCFlurry.Count("FirstTimeFlow_20а_Face_Invite");
        m_GuideKey = "firstguide_map_face";
        m_EndGuideKey = "firstguide_map_face";
        TalkGuideControl changename_guide = TalkGuideControl.Create();
        m_FaceButton.transform.parent = m_TopCanvas.transform;
        // A separate guide hand under the top canvas, hidden when the talk finishes.
        var clickguide = CCGuideManager.Create(m_TopCanvas.transform);
        clickguide.ShowHandClick(m_FaceButton.transform.position);
        changename_guide.onGoClick = () => { OnNameGoClick(changename_guide); };
        changename_guide.PlayTalk("guide_map_story_changename", () =>
        {
       
            m_MapDragControl.SetMoveEnable(true);
            m_FirstProcessMask.SetActive(false);
            m_GuideCircle.gameObject.SetActive(false);
            m_FaceButton.transform.parent = m_TopLeft.transform;
            m_Record.SetGuideFinished("firstguide_map_face");

            clickguide.Hide();
            m_GuideKey = string.Empty;
        });
    }

    /// <summary>
    /// Scrolls to the nail salon and shows its talk with a Go choice; with the rank-talk flag set,
    /// an extra nail talk plays before the scroll. Go enters the salon. Letting the talk finish
    /// marks the guide done and continues with the face guide.
    /// </summary>
    void ShowNailGuide()
    {
        CCFlurry.Count("FirstTimeFlow_19a_Nail_Salon_Invite");
        MapHouseButton button = GetHouseButton(GameSceneID.NailSalon);
        Action<TalkGuideControl> OnNailGoClick = (talk) =>
        {
            button.transform.parent = m_MapParent.transform;
            Destroy(talk.gameObject);
            m_FirstProcessMask.SetActive(false);
            m_GuideCircle.gameObject.SetActive(false);
            m_Record.SetGuideFinished("firstguide_map_nail");
            CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.NailSalon);
            EnterScene(GameSceneID.NailSalon);
        };
        Action OnTalkFinished = () =>
        {
            m_Record.SetGuideFinished("firstguide_map_nail");
            button.transform.parent = m_MapParent.transform;
            ShowFaceGuide();
        };
        if (m_AfterRankTalkEnable)
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            TalkGuideControl.Create().PlayTalk("guide_map_story_nail_01", () =>
            {
                m_MapDragControl.MoveWithSceneID(GameSceneID.NailSalon, () =>
                {
                    m_FirstProcessMask.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                    m_GuideCircle.transform.position = button.transform.position;
                    m_GuideCircle.gameObject.SetActive(true);
                    TalkGuideControl nail_talk_02 = TalkGuideControl.Create();
                    nail_talk_02.onGoClick = () => { OnNailGoClick(nail_talk_02); };
                    nail_talk_02.PlayTalk("guide_map_story_nail_02", OnTalkFinished);
                    // Lifted onto the top canvas so the house shows in front of the mask while the
                    // talk waits.
                    button.transform.parent = m_TopCanvas.transform;
                    m_NailGuide = nail_talk_02;
                });
            });
        }
        else
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            m_MapDragControl.MoveWithSceneID(GameSceneID.NailSalon, () =>
            {
                m_FirstProcessMask.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                m_GuideCircle.transform.position = GetHouseButton(GameSceneID.NailSalon).transform.position;
                // Only this path enlarges the circle, to 1.8 times its scale.
                m_GuideCircle.transform.localScale = Vector3.one * 1.8f;
                m_GuideCircle.gameObject.SetActive(true);
                TalkGuideControl nail_talk_02 = TalkGuideControl.Create();
                nail_talk_02.onGoClick = () => { OnNailGoClick(nail_talk_02); };
                nail_talk_02.PlayTalk("guide_map_story_nail_02", OnTalkFinished);
                button.transform.parent = m_TopCanvas.transform;
                m_NailGuide = nail_talk_02;
            });
        }
    }

    /// <summary>
    /// Removes the nail talk if one is up, puts the salon button back under the map, unlocks drag
    /// and hides the mask and circle.
    /// </summary>
    void OnNailGuideFinished()
    {
        if (m_NailGuide != null)
        {
            Destroy(m_NailGuide.gameObject);
        }
        GetHouseButton(GameSceneID.NailSalon).transform.parent = m_MapParent.transform;
        m_MapDragControl.SetMoveEnable(true);
        m_FirstProcessMask.SetActive(false);
        m_GuideCircle.gameObject.SetActive(false);
        m_Record.SetGuideFinished("firstguide_map_nail");
    }

    /// <summary>
    /// Drag stays locked until OnPopupClosed sees the rank popup close.
    /// </summary>
    void ShowRank()
    {
        m_RankControl.Show();
        m_MapDragControl.SetMoveEnable(false);
    }

    /// <summary>
    /// Shows the current rank one-based, followed by a fixed suffix, so index 0 shows 1; also
    /// refreshes the fans count.
    /// </summary>
    void SetRankText()
    {
        var data = new RankTableData();
        m_RankText.text = (data.character_Index + 1) + "名";
        Fans.text = m_GameData.CharacterFans.ToString();
    }
    /// <summary>
    /// Same layout, but from the rank index saved at the last visit.
    /// </summary>
    void SetLastRankText()
    {
        var data = new RankTableData();
        m_RankText.text = (RankTableData.UserLastIndex + 1) + "名";
        Fans.text = m_GameData.CharacterFans.ToString();
    }

    /// <summary>
    /// Greys the party image when stars rose since the last visit and now equal the needed count
    /// with forceID set. It does nothing once UltimateDance is purchased or for other scenes. The
    /// 128 grey tint roughly halves each colour channel.
    /// </summary>
    public void setPartyLock(GameSceneID ID, Image PartyImage)
    {
        if (StoreData.Instance.IsPurchased(GameProductID.UltimateDance)) return;
        if ( ID != GameSceneID.PartyEntrance) return;
        if (TabTale.Zenmenia.StarData.Instance.OldStar < TabTale.Zenmenia.StarData.Instance.CurStar)
        {
            if (  TabTale.Zenmenia.StarData.Instance.forceID != null &&  TabTale.Zenmenia.StarData.Instance.CurStar ==  TabTale.Zenmenia.StarData.Instance.NeedStarCount)
            {
                UnityEngine.Color32 color = new Color32(128, 128, 128, 255);
                PartyImage.color = color;
            }
        }
    }

    /// <summary>
    /// Fans count label, written together with the rank text.
    /// </summary>
    public Text Fans;

    /// <summary>
    /// While PartyData reports a record playing, returns false without passing the press to the
    /// base scene.
    /// </summary>
    protected override bool OnBackButtonPress()
    {
        Debug.LogWarning("PartyData.Instance.isPlayingRecord " + PartyData.Instance.isPlayingRecord.ToString());
        if (PartyData.Instance.isPlayingRecord)
        {
            return false;
        }
        else
        {
            return base.OnBackButtonPress();
        }

    }
}
