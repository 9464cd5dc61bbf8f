/*
 * Implements a category tab that swaps background and icon between selected and unselected sprites
 * and reports clicks through onCategoryClick only while unselected.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TabTale;

public class HairSalonCategoryButton : CCButton
{
    [SerializeField]
    private Sprite m_Selected;
    [SerializeField]
    private Sprite m_UnSelected;
    [SerializeField]
    private Image m_icon;
    public Sprite m_IconSelected;
    public Sprite m_IconUnSelected;
    public HairSalonStepType m_stepType;

    private Image m_Background;
    protected Image background
    {
        get
        {
            // Looks up the sibling Image on first use and caches it.
            if (m_Background == null)
                m_Background = GetComponent<Image>();
            return m_Background;
        }
    }

    public bool InSelected;

    protected override void OnButtonClick()
    {
        // A click on the already selected tab skips both the base click handling and the callback.
        if (!InSelected)
        {
            base.OnButtonClick();
            onCategoryClick(this);
        }
    }

    public void SetSelected()
    {
        background.sprite = m_Selected;
        m_icon.sprite = m_IconSelected;
        InSelected = true;
    }

    public void SetUnSeclected()
    {
        background.sprite = m_UnSelected;
        m_icon.sprite = m_IconUnSelected;
        InSelected = false;
    }

    /// <summary>
    /// The empty default delegate lets the button invoke it before anyone subscribes.
    /// </summary>
    public Action<HairSalonCategoryButton> onCategoryClick = delegate (HairSalonCategoryButton t) { };
}
