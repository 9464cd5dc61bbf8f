/*
 * Shows one row of a ranking list, filled from a RecordVideoData entry: name, fan count, avatar, a
 * new badge and a rank number. Awake routes every child CCButton's click to
 * OnButtonClick(CCButton) and keeps the three buttons it recognises by ButtonID. SetData fills the
 * row for another entry; SetCharacterData fills it for the local character from GameData and a
 * saved snapshot. A click plays the entry's video, enters the face morph scene, or opens a naming
 * popup whose result comes back on FaceMorphNameSignal.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using GameData = TabTale.Zenmenia.GameData;

public class RankItemButton:CCButton
{
    [SerializeField]
    private int m_index;
    public int Index
    {
        get { return m_index; }
        set { m_index = value; }
    }

    [SerializeField]
    private Image m_HeadIcon;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_Score;

    [SerializeField]
    private GameObject m_NewIcon;

    [SerializeField]
    private Sprite m_SelectedSprite;
    [SerializeField]
    private Sprite m_NormalSprite;

    protected Image m_Bg;

    private RecordVideoData m_ItemData;

    private RankNumber m_RankNumber;

    private CCButton m_FaceEnterButton;
    private CCButton m_NameButton;
    private CCButton videoButton ;
    [Inject]
    public FaceMorphNameSignal m_NameSingal { get; set; }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_NameSingal.RemoveListener(SetCharacterName);
    }

    protected override void Awake()
    {
        base.Awake();

        // GetComponentsInChildren also returns this row itself, since it is a CCButton, so its own
        // onClick is replaced as well.
        var buttons = GetComponentsInChildren<CCButton>();
        foreach (var item in buttons)
        {
            item.onClick = OnButtonClick;
            if (item.ButtonID == GameButtonID.Rank_Morph_Enter)
            {
                m_FaceEnterButton = item;
            }
            else if (item.ButtonID == GameButtonID.Morph_Name)
            {
                m_NameButton = item;
            }
            else if(item.ButtonID == GameButtonID.Rank_Video)
            {
                videoButton = item;
            }
        }
    }

    /// <summary>
    /// Needs Awake to have found both the Morph_Name and the Rank_Morph_Enter children.
    /// </summary>
    public void SetButtonEnable(bool enable)
    {
        m_NameButton.SetEnable(enable);
        m_FaceEnterButton.SetEnable(enable);
    }
    public void SetNameButtonEnbale(bool enable)
    {
        m_NameButton.SetEnable(enable);
    }

    public void SetData(RecordVideoData data)
    {
        m_ItemData = data;
        m_NameText.text = data.showName;
        m_Score.text = data.fansNum.ToString();

        m_NewIcon.SetActive(data.isNew);

        // The background Image is fetched the first time either setter runs.
        if (m_Bg == null)
        {
            m_Bg = GetComponent<Image>();
        }
        // UpdateIcon reads m_ItemData, so it has to run after the assignment above.
        UpdateIcon();
        m_Bg.sprite = m_NormalSprite;
    }

    public void SetCharacterData(RecordVideoData data)
    {
        m_ItemData = data;
        m_NameText.text = GameData.Instance.CharacterName;
        m_Score.text = GameData.Instance.CharacterFans.ToString();
        if (m_Bg == null)
        {
            m_Bg = GetComponent<Image>();
        }
        m_Bg.sprite = m_SelectedSprite;
        // The snapshot is loaded with a 55×55 argument and lifted 4 units, while UpdateIcon sets
        // 66×66 at y 0, so each setter restores its own layout.
        var path = CharacterSnapshotControl.SnapShotPath(SnapshotPath.Character);
        CCTool.SetImageSprite(m_HeadIcon, path, new Vector2(55, 55));
        m_HeadIcon.transform.SetLocal_Y(4);
        UpdateNewIcon();
    }

    private void UpdateNewIcon()
    {
        if (m_ItemData == null)
        {
            m_NewIcon.SetActive(false);
        }
        else
        {
            m_NewIcon.SetActive(m_ItemData.isNew);
        }
    }

    public void UpdateIcon()
    {
        m_HeadIcon.SetSprite(m_ItemData.avatarImage);
        m_HeadIcon.transform.SetLocal_Y(0);
        m_HeadIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(66, 66);
    }

    /// <summary>
    /// Pressing stretches the row vertically to 1.1; releasing restores a uniform scale of 1.
    /// </summary>
    protected override void OnButtonPress(bool press)
    {
        var scale = Vector3.one;
        scale.y = press ? 1.1f : 1f;
        transform.localScale = scale;
    }

    public void SetNumber(int number)
    {
        // RankNumber is looked up once; a row without one shows no number.
        if (m_RankNumber == null)
        {
            m_RankNumber = GetComponentInChildren<RankNumber>();
        }
        if (m_RankNumber != null)
        {
            m_RankNumber.SetNumber(number);
        }
    }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
    }

    void OnButtonClick(CCButton button)
    {
        if (button == m_FaceEnterButton)
        {
            GameMainController.EnterScene(GameSceneID.FaceMorph);
        }
        else if (button == m_NameButton)
        {
            // A missing entry or the player's own entry opens the naming popup; any other entry
            // plays its video, just as the video button does.
            if (m_ItemData != null && !m_ItemData.isMy)
            {
                PartyData.Instance.playRecordVideoByVideoDataSignal.Dispatch(m_ItemData);
                // Playing marks the entry as seen, saves the new-video flags and hides the badge.
                m_ItemData.isNew = false;
                VideoData.Instance.SaveNewVideosData();
                UpdateNewIcon();
            }
            else
            {
                GameMainController.Instance.ShowPopup("FaceMorphNamePop");
                // AddOnce drops the listener after one name; RemoveListeners also removes it if no
                // name has arrived.
                m_NameSingal.AddOnce(SetCharacterName);
            }
        }
        else if (button == videoButton)
        {
            if (m_ItemData != null)
            {
                PartyData.Instance.playRecordVideoByVideoDataSignal.Dispatch(m_ItemData);
                m_ItemData.isNew = false;
                VideoData.Instance.SaveNewVideosData();
                UpdateNewIcon();
            }
        }
    }

    /// <summary>
    /// Stores the name in GameData first, so later SetCharacterData calls show it too.
    /// </summary>
    public void SetCharacterName(string _name)
    {
        TabTale.Zenmenia.GameData.Instance.CharacterName = _name;
        m_NameText.text = _name;
    }
}
