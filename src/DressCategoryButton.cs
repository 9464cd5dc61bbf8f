/*
 * A category tab on the dress screen that can be scrolled and dragged. Create loads the tab from a
 * resource and binds it to a scene type and a category, and together these choose its icon.
 * SetSelected swaps the background and icon to their selected variants and makes the tab ignore
 * clicks. SetUnSeclected restores the normal variants. A click on a tab that is not selected
 * raises onCategoryClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DressCategoryButton : CCScrollDragButton
{
    /// <summary>
    /// Starts as an empty delegate, so OnButtonClick can invoke it without a null check.
    /// </summary>
    public Action<DressCategoryButton> onCategoryClick = delegate{};

    [SerializeField]
    private DressCategory m_Category;
    public DressCategory Category {
        get { return m_Category; }
    }

    [SerializeField]
    private Sprite m_Selected;

    [SerializeField]
    private Sprite m_UnSelected;
    [SerializeField]
    private Image m_icon;

    /// <summary>
    /// Set by InitInfo. It chooses which sprite-name variant the category returns in SetSelected
    /// and SetUnSeclected.
    /// </summary>
    private DressType m_SceneType;

    public static DressCategoryButton Create(DressType _SceneType, DressCategory category, Transform parent)
    {
        DressCategoryButton item = CCLoad.Load<DressCategoryButton>("dress_category", parent);
        item.InitInfo(_SceneType, category);
        return item;
    }

    private Image m_Background;

    /// <summary>
    /// Fetches the Image on this object on first access and caches it.
    /// </summary>
    protected Image background
    {
        get
        {
            if (m_Background == null) {
                m_Background = GetComponent<Image> ();
            }

            return m_Background;
        }
    }

    protected override void Awake(){
        base.Awake ();
    }

    public bool InSelected;

    protected override void OnButtonClick ()
    {
        // A selected tab ignores clicks, so tapping the active category again neither runs base
        // click handling nor raises onCategoryClick again.
        if (InSelected)
            return;
        base.OnButtonClick();
        onCategoryClick (this);
    }

    public void SetBackground(Sprite bg){
        background.sprite = bg;
    }

    public void SetSelected()
    {
        background.sprite = m_Selected;
        InSelected = true;
        var iconName = m_Category.GetSpriteName_Selected(m_SceneType);
        CCLoad.SetSprite(m_icon, iconName);
        // Resizes after each sprite swap so the Image matches whichever sprite was just set.
        m_icon.SetNativeSize();
    }

    public void SetUnSeclected(){
        background.sprite = m_UnSelected;
        InSelected = false;
        var iconName = m_Category.GetSpriteName_Normal(m_SceneType);
        CCLoad.SetSprite(m_icon, iconName);
        m_icon.SetNativeSize();
    }

	/// <summary>
	/// Must run before SetSelected or SetUnSeclected, because both read the m_SceneType and
	/// m_Category values set here.
	/// </summary>
	public void InitInfo(DressType _SceneType, DressCategory _category)
	{
        m_SceneType = _SceneType;
        m_Category = _category;

		var iconName = _category.GetSpriteName_Normal (_SceneType);
		CCLoad.SetSprite(m_icon, iconName);
		m_icon.SetNativeSize();
	}
}
