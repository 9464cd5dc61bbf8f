/*
 * A tab button that enlarges its icon by 1.1 while pressed and swaps between selected and normal
 * background sprites; a click runs the base handling, then onTableClick.
 */
using UnityEngine;
using TabTale;
using System;
using UnityEngine.UI;

public class RankTableButton : CCButton
{
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Sprite m_SelectedBg;
    [SerializeField]
    private Sprite m_NormalBg;

    private Image m_Bg;
    public int index;

    /// <summary>
    /// Starts as a no-op, so clicks before a handler is set do nothing.
    /// </summary>
    public Action<RankTableButton> onTableClick = (RankTableButton t) => { };

    protected override void Awake()
    {
        base.Awake();
        // m_Bg is taken from this object's Image here, so SetSelected and SetUnSelected rely on
        // Awake having run.
        m_Bg = GetComponent<Image>();
    }


    protected override void OnButtonPress(bool press)
    {
        float scale = press ? 1.1f : 1f;
        m_Icon.transform.localScale = _localScale * scale;
        onPress(this, press);
    }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        onTableClick(this);
    }

    public void SetSelected()
    {
        m_Icon.transform.localScale = Vector3.one * 1.1f;
        m_Bg.sprite = m_SelectedBg;
    }

    public void SetUnSelected()
    {
        m_Icon.transform.localScale = Vector3.one;
        m_Bg.sprite = m_NormalBg;
    }
}
