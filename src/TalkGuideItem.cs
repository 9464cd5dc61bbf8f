using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

/// <summary>
/// Speech bubble that slides in from its side, scales the talk box open, and after a pause points a
/// hand hint at it before hiding. m_InAction guards Hide and HideMsg so a close never starts
/// mid-animation.
/// </summary>
public class TalkGuideItem : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // 字段
    //-------------------------------------------------------------------------
    [SerializeField]
    private GameObject      m_Talk;             // 对话框
    [SerializeField]
    private Text m_TextMsg;      // 信息
    [SerializeField]
    private Transform       m_GuidePositonTrans;// 指向图标
    [SerializeField]
    private float           m_ShowTime;         // 显示时间
    [SerializeField]
    private TalkDirection   m_Direction;        // 显示方向
    [SerializeField]
    private GameObject      m_GuideRoot;        // 指示箭头的位置信息
    [SerializeField]
    private ParticleSystem  m_Particle;         // 显示特效
    
    private TalkItemData    m_ItemData;         // 对应的数据
    private bool            m_InAction = false; // 在执行动作

    private CCGuideManager  m_Guide;            // 指南
    private CCButton        m_GoButton;         // Go按钮

    private String          m_Msg;
    
    private TalkIconControl m_IconControl;
    private TalkIcon        m_TalkIcon;         //左侧使用 背面显示

    /// <summary>
    /// Starts as an empty delegate so callers can invoke it without a null check; assigning
    /// replaces it rather than adding to it.
    /// </summary>
    public Action OnFinished = () => { };       // 对话框消失后响应
    public Action OnGoClick = () => { };        // 点击go按钮相应

    //-------------------------------------------------------------------------
    // 属性
    //-------------------------------------------------------------------------
    public TalkItemData ItemData
    {
        get { return m_ItemData; }
    }

    public Boolean InAction
    {
        get { return m_InAction; }
    }

    //-------------------------------------------------------------------------
    // 创建
    //-------------------------------------------------------------------------
    public static TalkGuideItem Create(TalkItemData itemData, Transform root)
    {
        // The prefab is chosen by character and side, so the serialized m_Direction comes from the
        // prefab and not from itemData.
        var item = CCLoad.Load<TalkGuideItem>(itemData.GetPrefabsName(), root);
        item.InitInfo(itemData);

        return item;
    }

    private void Awake()
    {
        // The box starts collapsed and off to its side (-150 left, 150 right) so Show can slide
        // the item in and then scale the box open.
        m_Talk.transform.localScale = Vector3.zero;
        float x = m_Direction == TalkDirection.Left ? -150 : 150;
        transform.SetLocal_X(x);

        CCButton[] buttons = GetComponentsInChildren<CCButton>();
        foreach (var button in buttons)
        {
            if (button.ButtonID == GameButtonID.Scene_Next)
            {
                m_GoButton = button;
                break;
            }
        }

        m_IconControl = GetComponentInChildren<TalkIconControl>();
    }

    /// <summary>
    /// 初始化信息
    /// </summary>
    /// <param name="data"></param>
    public void InitInfo(TalkItemData data)
    {
        m_ItemData = data;

        // The localized text is cached so InitInfo can set and measure it.
        m_Msg = GameLocalization.Get(data.msg);

        // Must run before the layout below, which reads m_TalkIcon to decide the extra height.
        AddEmojis();

        // 初始大小
        RectTransform bg = m_Talk.GetComponent<RectTransform>();
        RectTransform textRect = m_TextMsg.GetComponent<RectTransform>();
        // Resets the size first so a reused bubble from ShowMsg does not keep the previous
        // message's height.
        bg.SetSize(new Vector2(580, 120));
        textRect.SetWidth(480);
        m_TextMsg.fontSize = 36;
        textRect.SetLocal_Y(0);

        m_TextMsg.text = m_Msg;
        float height = m_TextMsg.preferredHeight;
        m_TextMsg.GetComponent<RectTransform>().SetHeight(height);
        // The 120-high box fits one 40-high line; each extra line grows it. Example:
        // preferredHeight 120 gives 120 + 80 = 200.
        bg.SetHeight(120 + (height - 40));       //如图对话只有一行，对话内容会显示不全
        float bgHeight = bg.GetHeight();

        // A visible emoji other than Heart sits under the text, so the box gains 30 and the text
        // moves up 15. Heart hides the text instead.
        if (m_TalkIcon != TalkIcon.Null && m_TalkIcon != TalkIcon.Heart)
        {
            bg.SetHeight(bgHeight + 30);
            m_TextMsg.transform.SetLocal_Y(15);
        }
        else
            m_TextMsg.transform.SetLocal_Y(0);

        // Prefabs without a Scene_Next button skip the go-button setup.
        if (m_GoButton == null)
            return;

        if (data.addGoButton)
        {
            m_GoButton.gameObject.SetActive(true);
            // Assigning, not adding, keeps repeated InitInfo calls from stacking handlers.
            m_GoButton.onClick = (CCButton t) =>
                {
                    OnGoClick.Invoke();
                };
        }
        else
        {
            m_GoButton.gameObject.SetActive(false);
        }
    }

    private TalkIcon GetIconType()
    {
        TalkIcon talkIcon = TalkIcon.Null;
        if (m_ItemData.icon == "talk_heart") talkIcon = TalkIcon.Heart;
        else if (m_ItemData.icon == "talk_happy") talkIcon = TalkIcon.Happy;
        else if (m_ItemData.icon == "talk_sad") talkIcon = TalkIcon.Sad;
        else if (m_ItemData.icon == "talk_heart_two") talkIcon = TalkIcon.HeartTwo;
        else if (m_ItemData.icon == "talk_like") talkIcon = TalkIcon.Like;

        return talkIcon;
    }
    
    /// <summary>
    /// Without a TalkIconControl the bubble counts as having no icon, so the text stays in its
    /// current state.
    /// </summary>
    private void AddEmojis()
    {
        if (m_IconControl == null)
        {
            m_TalkIcon = TalkIcon.Null;
            return;
        }

        m_IconControl.Hide();
        m_TalkIcon = GetIconType();
        m_IconControl.ShowIcon(m_TalkIcon);

        if (m_TalkIcon == TalkIcon.Heart)
            m_TextMsg.gameObject.SetActive(false);
        else
            m_TextMsg.gameObject.SetActive(true);
    }

    //-------------------------------------------------------------------------
    // 显示
    //-------------------------------------------------------------------------
    public void Show()
    {
        // Snaps back to the start position so Show can be called again after a hide.
        float x = m_Direction == TalkDirection.Left ? -150 : 150;
        transform.SetLocal_X(x);
        if (m_Direction == TalkDirection.Left)
            StartCoroutine(ShowLeft());
        else
            StartCoroutine(ShowRight());
    }

    public void Hide()
    {
        // A call during a show or hide animation is dropped, not queued.
        if (m_InAction) return;

        if (m_Guide != null)
        {
            m_Guide.Hide();
            Destroy(m_Guide);
        }

        // Stops a pending Guide so it cannot call HideMsg after this hide starts.
        StopAllCoroutines();
        if (m_Direction == TalkDirection.Left)
            StartCoroutine(HideLeft());
        else
            StartCoroutine(HideRight());
    }

    public IEnumerator ShowLeft()
    {
        m_InAction = true;
        CCSound.Play(GameAudioType.Story_Move);
        // Tweens ignore time scale so the bubble still animates while the game is paused; CCWait
        // durations match the tweens.
        LeanTween.moveLocalX(gameObject, 200, 0.3f).setIgnoreTimeScale(true);
        yield return new CCWait(0.3f);

        if (m_Particle != null)
            m_Particle.Play();
        
        // With no message the box never opens, and OnFinished fires as soon as the slide ends.
        if (!string.IsNullOrEmpty(m_ItemData.msg))
        {
            CCSound.Play(GameAudioType.Story_Scale);
            LeanTween.scale(m_Talk, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
            yield return new CCWait(0.2f);

            m_InAction = false;
            StartCoroutine(Guide());
        }
        else
        {
            m_InAction = false;
            OnFinished();
        }
    }

    /// <summary>
    /// Same as ShowLeft, mirrored, without the particle.
    /// </summary>
    public IEnumerator ShowRight()
    {
        m_InAction = true;
        CCSound.Play(GameAudioType.Story_Move);
        LeanTween.moveLocalX(gameObject, -200, 0.3f).setIgnoreTimeScale(true);
        yield return new CCWait(0.3f);

        if (!string.IsNullOrEmpty(m_ItemData.msg))
        {
            CCSound.Play(GameAudioType.Story_Scale);
            LeanTween.scale(m_Talk, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
            yield return new CCWait(0.2f);

            m_InAction = false;
            StartCoroutine(Guide());
        }
        else
        {
            m_InAction = false;
            OnFinished();
        }
    }

    //-------------------------------------------------------------------------
    // 显示消息
    //-------------------------------------------------------------------------
    public void ShowMsg (TalkItemData data)
    {
        m_ItemData = data;
        m_InAction = true;
        // Collapses the box, swaps the content while it is hidden, then reopens it. m_InAction
        // stays true until the reopen finishes.
        LeanTween.scale(m_Talk, Vector3.zero, 0.2f).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            InitInfo(data);
            CCSound.Play(GameAudioType.Story_Scale);
            LeanTween.scale(m_Talk, Vector3.one, 0.2f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutBack).
            setOnComplete(() =>
            {
                m_InAction = false;
            });
        });
        // The earlier line's hint and its pending countdown go; the new one starts right away,
        // while the swap animation is still running.
        if (m_Guide != null)
        {
            m_Guide.Hide();
            Destroy(m_Guide);
        }
        StopAllCoroutines();
        StartCoroutine(Guide());
    }
        
    //-------------------------------------------------------------------------
    // 隐藏消息
    //-------------------------------------------------------------------------
    public void HideMsg()
    {
        // Dropped during an animation, so the auto-close in Guide does nothing if it lands in one.
        if (m_InAction) return;

        if (m_Guide != null)
        {
            m_Guide.Hide();
            Destroy(m_Guide);
        }

        if (m_Particle != null)
            m_Particle.Stop();

        StopAllCoroutines();
        CCSound.Play(GameAudioType.Story_Scale);
        LeanTween.scale(m_Talk, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack).setIgnoreTimeScale(true)
        .setOnComplete(() =>
        {
            // autoHide also slides the whole item out; otherwise only the box closes and
            // OnFinished fires.
            if (m_ItemData.autoHide)
            {
                Hide();
            }
            else
            {
                OnFinished();
            }
        });
    }

    private IEnumerator HideLeft()
    {
        m_InAction = true;
        LeanTween.scale(m_Talk, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack).setIgnoreTimeScale(true);
        yield return new CCWait(0.2f);
        // Waits an extra frame so the scale tween has ended before the slide starts.
        yield return new WaitForEndOfFrame();
        CCSound.Play(GameAudioType.Story_Move);
        LeanTween.moveLocalX(gameObject, -150, 0.3f).setIgnoreTimeScale(true);
        yield return new CCWait(0.3f);
        m_InAction = false;
        OnFinished();
    }

    private IEnumerator HideRight()
    {
        m_InAction = true;
        LeanTween.scale(m_Talk, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack).setIgnoreTimeScale(true);
        yield return new CCWait(0.2f);
        yield return new WaitForEndOfFrame();
        CCSound.Play(GameAudioType.Story_Move);
        LeanTween.moveLocalX(gameObject, 150, 0.3f).setIgnoreTimeScale(true);
        yield return new CCWait(0.3f);
        m_InAction = false;
        OnFinished();
    }

    /// <summary>
    /// Only for autoDestory data: after 4 seconds a hand hint points at m_GuideRoot, and after 4
    /// more the box closes.
    /// </summary>
    private IEnumerator Guide()
    {
        if (m_ItemData.autoDestory)
        {
            yield return new CCWait(4);
            m_Guide = CCGuideManager.Create(m_Talk.transform);
            m_Guide.ShowHandClick(m_GuideRoot.transform.position);
            yield return new CCWait(4);
            HideMsg();
        }
    }
}
