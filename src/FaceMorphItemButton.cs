/*
 * A scroll-list button for one face-morph item: it shows the item's icon, marks selection with a
 * highlight image and reports clicks through onItemClick. A lock overlay added by InitState can
 * stop a click from selecting.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TabTale;

public class FaceMorphItemButton : CCScrollDragButton {

	[SerializeField] Image m_button;
    [SerializeField] Image m_select;
	[SerializeField] Image m_icon;

    bool _Select;
	int _index;
	FaceMorphType _type;

    public Action<FaceMorphItemButton> onItemClick = delegate { };

    DressButtonState m_StateControl;

    public bool select
    {
        get { return _Select; }
        set
        {
            _Select = value;
            m_select.gameObject.SetActive(value);
        }
    }

	public int index {
		get { return _index; }
	}

	public FaceMorphType type {
		get { return _type; }
	}

    /// <summary>
    /// Loads the category's button prefab under parent, then Init stores the category and item
    /// number.
    /// </summary>
    public static FaceMorphItemButton Create(FaceMorphType category, int textureIndex, Transform parent) {
		FaceMorphItemButton button = CCLoad.Load<FaceMorphItemButton>(category.GetButtonPrefabsName(), parent);
		button.Init(category, textureIndex);
		return button;
	}

	protected override void OnButtonPress(bool press) {
		float scale = press ? 1.1f : 1.0f;
		// The icon grows to 1.1 while pressed and goes back to 1.0 on release.
		if (m_UsePressAnim) {
			m_icon.transform.localScale = Vector3.one * scale;
		}

        onPress(this, press);
    }

    protected override void OnButtonClick()
    {
        // A locked item only calls ShowRV and stays unselected.
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }

        // Clicking the item that is already selected does nothing, so onItemClick fires once for
        // each new selection.
        if (select) return;


        select = true;

        base.OnButtonClick();
        onItemClick(this);
    }


    
    public void Init(FaceMorphType pCategory, int pIndex) {
		_type = pCategory;
		_index = pIndex;
        CCTool.SetImageAlpha(m_button, 0f);

        CCLoad.SetSprite(m_icon, pCategory.GetItemSpritePath (pIndex), true);
	}

    public void InitState(bool pForeverLock, bool pIsRVLovk, string pKey)
    {
        m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state_nomat", transform);

        m_StateControl.transform.SetLocal_Y(10);


        m_StateControl.InitRVInfo(GameProductID.AllItems, pKey, pForeverLock);
    }

}
