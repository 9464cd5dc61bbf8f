using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// One step in the spa step list: a normal or selected look, and a tick once the step is done.
/// </summary>
public class SpaCategoryButton : CCButton
{
    [SerializeField]
    private Image m_Background;
    [SerializeField]
    private Sprite m_Selected;
    [SerializeField]
    private Sprite m_UnSelected;
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private GameObject m_FinishedMark;

    private SpaCategory m_Category;
    /// <summary>
    /// False until SetSelected, so every step can be clicked at first.
    /// </summary>
    private bool m_InSelected;
    /// <summary>
    /// Nothing clears this once it is set.
    /// </summary>
    private bool m_Finished;

    public Action<SpaCategoryButton> onCategoryClick = delegate (SpaCategoryButton t) { };

    public static SpaCategoryButton Create(SpaCategory category, Transform parent)
    {
        SpaCategoryButton button = CCLoad.Load<SpaCategoryButton>("Spa/spa_category", parent);
        button.InitInfo(category);
        return button;
    }

    private void InitInfo(SpaCategory category)
    {
        m_Category = category;
        name = "spa_category_" + category.ToString().ToLower();
        m_Icon.SetSprite("Spa/Category/" + name, true);
        m_FinishedMark.SetActive(false);
    }

    public SpaCategory Category
    {
        get { return m_Category; }
    }

    /// <summary>
    /// Clicking the selected step does nothing.
    /// </summary>
    protected override void OnButtonClick()
    {
        // A click on the selected step skips the base click handling as well as the handler.
        if (!m_InSelected)
        {
            base.OnButtonClick();
            onCategoryClick(this);
        }
    }

    public void SetSelected()
    {
        // Other buttons are not unselected here; the caller calls SetUnSeclected on the previous
        // step.
        m_Background.sprite = m_Selected;
        m_InSelected = true;
    }

    public void SetUnSeclected()
    {
        m_Background.sprite = m_UnSelected;
        m_InSelected = false;
    }

    /// <summary>
    /// The tick stays on; there is no way to hide it again.
    /// </summary>
    public void SetFinished()
    {
        m_Finished = true;
        m_FinishedMark.SetActive(true);
    }

    public bool IsFinished()
    {
        return m_Finished;
    }
}
