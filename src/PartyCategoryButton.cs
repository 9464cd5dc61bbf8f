/*
 * A category tab button, made from a prefab by Create or found in a scene, that swaps between a
 * plain and a selected icon and background when its owner sets Selected, and passes each click on
 * to onCategoryClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PartyCategoryButton : CCButton 
{
	[SerializeField]
	private PartyCategory m_Category;
	[SerializeField]
	private Image m_Icon;
	[SerializeField]
	private Image m_IconSelected;
	[SerializeField]
	private Image m_Bg;
	[SerializeField]
	private Sprite m_BgSprite;
	[SerializeField]
	private Sprite m_BgSpriteSelected;

	public PartyCategory category { get { return m_Category; } }

    public string flurryKey; 

    public static PartyCategoryButton Create(PartyCategory category, Transform parent)
    {
        PartyCategoryButton button = CCLoad.Load<PartyCategoryButton>("button/PartyCategoryButton", parent);
        button.InitInfo(category);
        return button;
   }

	private void InitInfo(PartyCategory category)
	{
		m_Category = category;
		name = category.GetName();
		m_Icon.SetSprite(category.GetCategorySpritePath(false), false);
		m_IconSelected.SetSprite(category.GetCategorySpritePath(true), false);
		// The selected icon starts hidden, so a new tab first shows as unselected.
		m_IconSelected.gameObject.SetActive (false);

		m_Bg.sprite = m_BgSprite;
	}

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

    /// <summary>
    /// Starts as an empty lambda, so a click before an owner assigns a handler does nothing instead
    /// of hitting a null delegate.
    /// </summary>
    public Action<PartyCategoryButton> onCategoryClick = t=>{};
	protected override void OnButtonClick()
    {
		base.OnButtonClick();
        onCategoryClick (this);
    }
}
