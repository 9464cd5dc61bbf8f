/*
 * Plays a dialogue story as speech bubbles: PlayTalk loads the lines from StoryData, and PlayNext
 * shows them one at a time on a left or right root. A side's bubble is reused when the next line
 * matches its data ID and side. The next button or the back key hides the current message, and a
 * bubble's finish callback calls PlayNext again while auto-next is on. After the last line the
 * bubbles are hidden, then onFinished runs once and the control destroys itself unless
 * SetAutoDestory(false) was called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TabTale;

public class TalkGuideControl : CCGameView
{
    [SerializeField]
    private GameObject m_NextButton;
    [SerializeField]
    private Transform m_LeftRoot;
    [SerializeField]
    private Transform m_rightRoot;

    public Transform m_Canvas;

    private List<TalkItemData> m_Datas;

    private TalkGuideItem m_CurItem;
    private TalkGuideItem m_LeftItem;
    private TalkGuideItem m_RightItem;

    private int m_Index;

    private bool m_Finished;

    /// <summary>
    /// Replaced by the two-argument PlayTalk; the one-argument form keeps whatever is already set.
    /// </summary>
    public Action onFinished = () => { };
    //点击GO按钮后 调用的方法
    public Action onGoClick = () => { };

    private bool m_IsAutoDesory = true;

    //是否自动播放下一句
    private bool m_AutoNext = true;

    public static TalkGuideControl Create()
    {
        return CCLoad.Load<TalkGuideControl>("talk_guide");
    }

    public void SetAutoDestory(bool enable)
    {
        m_IsAutoDesory = enable;
    }

    public void SetAutoNext(bool enable)
    {
        m_AutoNext = enable;
    }
        
    protected override void Awake()
    {
        base.Awake();
        // Only the first CCButton found among the children is wired to OnNextClick.
        this.GetComponentInChildren<CCButton>().onClick = OnNextClick;

    }

    private TalkItemData GetItemData(int index)
    {
        // An out-of-range index gives null, which PlayNext treats as the end of the story.
        if (index < 0 || index >= m_Datas.Count)
        {
            return null;
        }
        return m_Datas[index];
    }

    public void Hide()
    {
        if (m_LeftItem != null)
        {
            m_LeftItem.Hide();
            m_LeftItem = null;
        }
        if (m_RightItem != null)
        {
            m_RightItem.Hide();
            m_RightItem = null;
        }
    }

    public void PlayTalk(string storykey)
    {
        m_NextButton.SetActive(true);
        m_Datas = StoryData.Instance.GetStory(storykey);
        // A kept control plays the new story from its first line and reports its end again.
        m_Index = 0;
        m_Finished = false;
        PlayNext();
    }

    public void PlayTalk(string storykey, Action finishedAction)
    {
        m_NextButton.SetActive(true);
        m_Datas = StoryData.Instance.GetStory(storykey);
        m_Index = 0;
        m_Finished = false;
        onFinished = finishedAction;
        PlayNext();
    }

    private void OnNextClick(CCButton button)
    {
        if (m_CurItem != null)
        {
            m_CurItem.HideMsg();
        }
    }

    public void PlayNext()
    {
        TalkItemData data = GetItemData(m_Index);
        if (data == null)
        {
            // Ending takes two calls while a bubble is still up: the first hides the bubbles, and
            // a later call finds none and finishes.
            if (m_LeftItem != null || m_RightItem != null)
            {
                //上一句还在显示  下一句没有了 直接隐藏
                if (m_LeftItem != null)
                {
                    m_LeftItem.Hide();
                    m_LeftItem = null;
                }
                if (m_RightItem != null)
                {
                    m_RightItem.Hide();
                    m_RightItem = null;
                }
            }
            else
            {
                //如果已经通知过结束了  则不再处理
                if (m_Finished)
                {
                    return;
                }
                m_NextButton.SetActive(false);
                //播放结束后  触发回调
                if (onFinished != null)
                {
                    onFinished();
                }

                m_Finished = true;
                //播放后 销毁自己
                if (m_IsAutoDesory)
                {
                    Destroy(gameObject);
                }
            }
            return;
        }

        // A line is ignored while the current bubble is still animating; m_Index stays the same,
        // so the line plays on a later call.
        if (m_CurItem != null && m_CurItem.InAction)
        {
            return;
        }

        // If data ID or side differ, the old bubble is hidden and the method returns without
        // advancing, so the new bubble is only made on the next call.
        if (data.Direction == TalkDirection.Left && m_LeftItem != null)
        {
            if (m_LeftItem.ItemData.ID == data.ID && m_LeftItem.ItemData.Direction == data.Direction)
            {
                m_LeftItem.ShowMsg(data);
                m_Index++;
                m_CurItem = m_LeftItem;
                // The speaking side's root becomes sibling 1; a line with addGoButton moves it to
                // the end of its siblings instead, where UI draws it above the other root.
                m_LeftRoot.SetSiblingIndex(1);

                if (data.addGoButton)
                {
                    m_LeftRoot.SetSiblingIndex(100);
                }
                return;
            }
            m_LeftItem.Hide();
            m_LeftItem = null;
        }
        else if (data.Direction == TalkDirection.Right && m_RightItem != null)
        {
            if (m_RightItem.ItemData.ID == data.ID && m_RightItem.ItemData.Direction == data.Direction)
            {
                m_RightItem.ShowMsg(data);
                m_Index++;
                m_CurItem = m_RightItem;
                m_rightRoot.SetSiblingIndex(1);

                if (data.addGoButton)
                {
                    m_rightRoot.SetSiblingIndex(100);
                }
                return;
            }
            m_RightItem.Hide();
            m_RightItem = null;
        }
        else
        {
            // The side has no bubble here, so a new one is made and given OnTalkFinished and the
            // current onGoClick; onGoClick must therefore be set before this line is reached.
            m_Index++;
            if (data.Direction == TalkDirection.Left)
            {
                TalkGuideItem item = TalkGuideItem.Create(data, m_LeftRoot);
                item.OnFinished = OnTalkFinished;
                item.OnGoClick = onGoClick;
                item.Show();
                m_CurItem = item;
                m_LeftItem = item;
                m_LeftRoot.SetSiblingIndex(1);

                if (data.addGoButton)
                {
                    m_LeftRoot.SetSiblingIndex(100);
                }
            }
            else
            {
                TalkGuideItem item = TalkGuideItem.Create(data, m_rightRoot);
                item.OnFinished = OnTalkFinished;
                item.OnGoClick = onGoClick;
                item.Show();
                m_CurItem = item;
                m_RightItem = item;
                m_rightRoot.SetSiblingIndex(1);

                if (data.addGoButton)
                {
                    m_rightRoot.SetSiblingIndex(100);
                }
            }
        }
    }

    private void OnTalkFinished()
    {
        if (m_AutoNext)
        {
            PlayNext();
        }
    }

    protected override bool OnBackButtonPress()
    {
        // The back key acts as the next button and is always consumed.
        OnNextClick(null);

        return true;
    }
}
