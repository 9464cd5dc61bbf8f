/*
 * Builds a category button from a prefab loaded by CCLoad and fills its normal and selected icons
 * from the data's paths. Setting Selected swaps which of the two icon images is shown and which of
 * the two background sprites is used. A click first runs the base drag-button handling, then
 * passes this button to onCategoryClick so the owner can change the selection.
 */
using System;

using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MakeupCategoryButton : CCScrollDragButton
{
	private MakeupCategoryTypeData m_Data;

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
	
	/// <summary>
	/// Starts as an empty delegate, so it can be invoked without a null check.
	/// </summary>
	public Action<MakeupCategoryButton> onCategoryClick = delegate(MakeupCategoryButton t) {};
	
	public static MakeupCategoryButton Create(MakeupCategoryTypeData data, Transform parent)
	{
		MakeupCategoryButton button = CCLoad.Load<MakeupCategoryButton>("makeup_category", parent);
		button.InitInfo(data);
		return button;
	}

	private void InitInfo(MakeupCategoryTypeData data)
	{
		m_Data = data;
		// The GameObject is named after the icon file name without folder or extension, so a path
		// ending in lip.png gives lip.
		name = Path.GetFileNameWithoutExtension(data.iconPath);
		
		CCLoad.SetSprite(m_Icon, data.iconPath, true);
		CCLoad.SetSprite(m_IconSelected, data.iconSelectedPath, true);
		// A new button starts in the unselected look, with only m_Icon showing.
		m_IconSelected.gameObject.SetActive(false);
		
		m_Bg.sprite = m_BgSprite;
	}
	
	public MakeupCategoryTypeData Data
	{
		get{
			return m_Data;
		}
	}
	
	public bool Selected
	{
		set{
			if(value == true)
			{
				m_Icon.gameObject.SetActive(false);
				m_IconSelected.gameObject.SetActive(true);
				m_Bg.sprite = m_BgSpriteSelected;
			}else{
				m_Icon.gameObject.SetActive(true);
				m_IconSelected.gameObject.SetActive(false);
				m_Bg.sprite = m_BgSprite;
			}
		}
	}
	
	protected override void OnButtonClick()
	{
		base.OnButtonClick();
		onCategoryClick(this);
	}
}
