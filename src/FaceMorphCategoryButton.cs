/*
 * Tab button for one face-morph category. Create loads the prefab under the given parent and sets
 * the normal and selected icons from the category's sprite paths, with the button starting in its
 * unselected look. A click runs the base handling and then calls onCategoryClick, and the Selected
 * setter swaps both the icon and the background.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FaceMorphCategoryButton : CCScrollDragButton
{
    /// <summary>
    /// The default handler does nothing, so a click before a handler is assigned does not hit a
    /// null delegate.
    /// </summary>
    public Action<FaceMorphCategoryButton> onCategoryClick = (FaceMorphCategoryButton t) => 
    {
        
        return;
    };
    public FaceMorphType m_Category;

    [SerializeField]Image m_Icon;
    [SerializeField]Image m_IconSelected;
    [SerializeField]Image m_Bg;

    [SerializeField]Sprite m_BgSprite;
    [SerializeField]Sprite m_BgSpriteSelected;

    public static FaceMorphCategoryButton Create(FaceMorphType category, Transform parent)
    {
        FaceMorphCategoryButton button = CCLoad.Load<FaceMorphCategoryButton>("FaceMorphCategoryButton", parent);
        button.InitInfo(category);
        return button;
    }
    void InitInfo(FaceMorphType category)
    {
        m_Category = category;
        // The GameObject is named after the category's enum name.
        this.name = CCEnum.Get(category, 0);

        CCLoad.SetSprite(m_Icon, category.GetCategorySpritePath(false), true);
        CCLoad.SetSprite(m_IconSelected, category.GetCategorySpritePath(true), true);
        m_IconSelected.gameObject.SetActive(false);
        m_Bg.sprite = m_BgSprite;
    }


    protected override void OnButtonClick()
    {
        base.OnButtonClick();
   
        onCategoryClick(this);
    }

    /// <summary>
    /// Write-only. True shows the selected icon and background; false restores the normal ones.
    /// </summary>
    public bool Selected
    {
        set
        {
            if (value)
            {
                m_Icon.gameObject.SetActive(false);
                m_IconSelected.gameObject.SetActive(true);
                m_Bg.sprite = m_BgSpriteSelected;
            }
            else
            {
                m_Icon.gameObject.SetActive(true);
                m_IconSelected.gameObject.SetActive(false);
                m_Bg.sprite = m_BgSprite;
            }
        }
    }
}
