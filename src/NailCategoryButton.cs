using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Nail salon category tab that swaps its icon and background between normal and selected looks.
/// </summary>
public class NailCategoryButton : CCButton
{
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

	private NailCategory m_Category;

	public NailCategory category { get { return m_Category; } }

	public string flurryKey;

	/// <summary>
	/// The empty default lets OnButtonClick call it without a null check. Assigning a handler
	/// replaces it rather than adding to it.
	/// </summary>
	public Action<NailCategoryButton> onCategoryClick = t=>{};

	public static NailCategoryButton Create(NailCategory category, Transform parent)
	{
		NailCategoryButton button = CCLoad.Load<NailCategoryButton>("Nail/nail_category", parent);
		button.InitInfo(category);
		return button;
	}

	private void InitInfo(NailCategory category)
	{
		m_Category = category;
		// Renames the GameObject; the same name is also the sprite file name.
		name = "nail_category_" + category.ToString().ToLower();
		m_Icon.SetSprite("Nail/Category/" + name, false);
		m_IconSelected.SetSprite("Nail/Category/" + name + "_selected", false);
		// Starts unselected until Selected is set.
		m_IconSelected.gameObject.SetActive(false);

		// Selected has only a setter, so the look cannot be read back.
		m_Bg.sprite = m_BgSprite;
	}

	public bool Selected
	{
		set
		{
			m_Icon.gameObject.SetActive(!value);
			m_IconSelected.gameObject.SetActive(value);
			m_Bg.sprite = value ? m_BgSpriteSelected : m_BgSprite;
		}
	}

	protected override void OnButtonClick()
	{
		// The base handling runs before the handler.
		base.OnButtonClick();
		onCategoryClick(this);
	}
}
