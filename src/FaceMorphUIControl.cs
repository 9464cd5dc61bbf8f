/*
 * Builds the face-morph picker: a row of category buttons and, for the chosen category, a
 * scrolling grid of item buttons. Picking a category swaps the grid in a coroutine. Picking an
 * item moves the highlight and forwards the button through onItemClick. Each item gets a key from
 * its one-based position; some positions get a lock overlay and the rest are recorded as free so
 * their clicks can be counted.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using TabTale;

public class FaceMorphUIControl : GameView {

	[SerializeField] CCScrollControl m_CategoryScroll;
	[SerializeField] CCScrollControl m_ItemScroll;

	FaceMorphCategoryButton m_SelectedCategoryButton;
	FaceMorphItemButton m_SelectedItemButton;
	CCCharacterMorphData m_MorphData;

    public Action<FaceMorphItemButton> onItemClick = delegate { };

	[Inject]						public MakeupCategoryItemChangeSignal categoryItemChangeSignal{ get; set; }
    [Inject]                        public GameMainController m_MainControl { get; set; }
    [Inject]                        public CCCharacterManager m_CharacterManger { get; set; }

    List<string> m_FreeList = new List<string>();
    
    protected override void Start()
    {
        base.Start();
        Init();
    }

	public void Init() {
        // The morph data tells which item of each category is applied now, so that button can be
        // preselected.
        m_MorphData = m_CharacterManger.MainCharacter.Dress.body.m_MorphData;
		InitCategories();
	}

	void InitCategories() {
        List<FaceMorphType> allCategories = new List<FaceMorphType>();
        allCategories.Add(FaceMorphType.EyeColor);
        allCategories.Add(FaceMorphType.a_Color);
        allCategories.Add(FaceMorphType.b_Face);
        allCategories.Add(FaceMorphType.EyeBrow);
        allCategories.Add(FaceMorphType.c_Eye);
        allCategories.Add(FaceMorphType.d_Nose);
        allCategories.Add(FaceMorphType.e_Mouth);

		// 默认显示第一个
		FaceMorphType defaultType = allCategories [0];

		// The list order is the on-screen order; only the button of the first category is loaded
		// at start.
		foreach (FaceMorphType category in allCategories) {
			FaceMorphCategoryButton categoryButton = FaceMorphCategoryButton.Create (category, m_CategoryScroll.GridGroup.transform);
			categoryButton.onCategoryClick = OnCategoryClick;

			if (categoryButton.m_Category == defaultType) {
				LoadDefaultCategory (categoryButton);
			}
		}
		m_CategoryScroll.InitSize();
	}

	void LoadDefaultCategory(FaceMorphCategoryButton button) {
        string tSceneName = TabTale.Zenmenia.GameData.Instance.CurSceneID.GetFlurrySceneName();
		string tCategoty = button.m_Category.Get();

        // The automatic open is counted before the duplicate check, whereas OnCategoryClick skips
        // counting for a category that is already open.
        CCFlurry.Count("RV_Category_Open", "Automatically", tSceneName + "_" + tCategoty);

        if (button == m_SelectedCategoryButton)
        {
            return;
        }

        if (m_SelectedCategoryButton != null)
        {
            m_SelectedCategoryButton.Selected = false;
        }

        m_SelectedCategoryButton = button;
        m_SelectedCategoryButton.Selected = true;
        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.m_Category));
    }

    /// <summary>
    /// Input and scrolling stay off while the old items slide down 768 for 0.3 s and are cleared,
    /// so no click lands on a button being removed. On first load the grid is still empty and the
    /// slide is skipped.
    /// </summary>
    IEnumerator UpdateItemList(FaceMorphType category)
    {
        m_MainControl.SetTouchEnable(false);
        m_ItemScroll.ScrollRect.enabled = false;

        RectTransform gridRect = m_ItemScroll.GridGroup.GetComponent<RectTransform>();

		if(m_ItemScroll.GridGroup.transform.childCount > 0)
		{
			CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, -768, 0.3f, LeanTweenType.linear);
			yield return new WaitForSeconds(0.3f);

			m_ItemScroll.Clear();
			yield return new WaitForEndOfFrame();
		}

        // fill button
        InitCategoryItems(category);

        // Input comes back only one frame after the new buttons are created.
        yield return new WaitForEndOfFrame();
        m_ItemScroll.ScrollRect.enabled = true;
        m_MainControl.SetTouchEnable(true);
    }

    void InitCategoryItems(FaceMorphType category)
    {
        // Buttons follow the category's sort list, so a button's index is the item number from
        // that list, not its position; the applied item is matched by item number.
        List<int> sortList = category.GetSortList();
		int itemCount = sortList.Count;
		int curIndex = m_MorphData.GetMorphIndex (category);

        // Only the current category's free keys are kept.
        m_FreeList.Clear();

        for (int index = 0; index < itemCount; index ++)
        {
			int itemNumber =  sortList[index];
			FaceMorphItemButton itemButton = FaceMorphItemButton.Create (category, itemNumber, m_ItemScroll.GridGroup.transform);

            itemButton.onItemClick = OnItemClick;

            if (itemButton.index == curIndex)
            {
                itemButton.select = true;
                m_SelectedItemButton = itemButton;
            }
            else
            {
                itemButton.select = false;
            }

            // viewIndex is the one-based position on screen and decides both the key and the lock
            // pattern.
            int viewIndex = index + 1;

            string tKeyWord = category.GetRVKey(viewIndex); ;
            // The object name is set to the key, which OnItemClick later looks up in m_FreeList.
            itemButton.transform.name = tKeyWord;

            // Mouth items use a fixed pattern: positions 1 and 5 get InitState with pForeverLock
            // false, 3 and 6 with it true, and all others are free.
            if (category == FaceMorphType.e_Mouth)
            {
                if (viewIndex == 1 || viewIndex == 5)
                {
                    itemButton.InitState(false, true, tKeyWord);

                }
                else if (viewIndex == 3 || viewIndex == 6)
                {
                    itemButton.InitState(true, false, tKeyWord);

                }
                else
                {
                    m_FreeList.Add(tKeyWord);
                }
            }
            else
            {
                // Other categories repeat every three positions: 1, 4, 7 are free; 2, 5, 8 get
                // pForeverLock false; 3, 6, 9 get it true. Example: index 4 is position 5 and
                // gives mod 1.
                int mod = index % 3;
                if (mod == 1)
                {
                    itemButton.InitState(false, true, tKeyWord);

                }
                else if (mod == 2)
                {
                    itemButton.InitState(true, false, tKeyWord);

                }
                else
                {
                    m_FreeList.Add(tKeyWord);
                }

            }



            
        }
        m_ItemScroll.InitSize();
        m_ItemScroll.SetGridEnable(true);
    }

    void OnCategoryClick(FaceMorphCategoryButton button)
    {
        // Reopening the open category neither counts it nor rebuilds the grid.
        if (button == m_SelectedCategoryButton)
        {
            return;
        }

        string tSceneName = TabTale.Zenmenia.GameData.Instance.CurSceneID.GetFlurrySceneName();
        string tCategoty = button.m_Category.Get();
        CCFlurry.Count("RV_Category_Open", "Manually", tSceneName + "_" + tCategoty);

        if (m_SelectedCategoryButton != null)
        {
            m_SelectedCategoryButton.Selected = false;
        }

        m_SelectedCategoryButton = button;
        m_SelectedCategoryButton.Selected = true;
        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.m_Category));
    }

    void OnItemClick(FaceMorphItemButton button)
    {
        if (m_SelectedItemButton == button)
        {
            return;
        }

        // The new button has already marked itself selected before this callback, so only the old
        // one is cleared here.
        if (m_SelectedItemButton != null && m_SelectedItemButton != button)
        {
            m_SelectedItemButton.select = false;
        }

        m_SelectedItemButton = button;

        onItemClick(button);


        // button.name is the key set while the grid was filled, so only free items of the current
        // grid are counted.
        if (m_FreeList.Contains(button.name))
        {
            CCFlurry.Count("RV_Category_Free_Item_Clicked", "clicked", button.name);
        }


    }

    
}
