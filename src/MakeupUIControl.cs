/*
 * Builds the makeup category and item lists and routes selections. A category click slides the
 * item list out, rebuilds its buttons and dispatches the category change. An item click dispatches
 * the item change and starts the matching position guide. Touch input and item scrolling are off
 * while the list is swapped. The item button nearest the top marker is supplied as the drag
 * guide's start point.
 */
using UnityEngine;
using TabTale;
using System.Collections.Generic;
using System.Collections;
using TabTale.Zenmenia;

public class MakeupUIControl : GameView
{
    #region Property

    [SerializeField]
    private CCScrollControl m_CategoryScroll;

    [SerializeField]
    private CCScrollControl m_ItemScroll;

    [SerializeField]
    private MakeupClearControl m_ClearControl;

	[SerializeField]
	private MakeupGuideControl m_GuideControl;

    [SerializeField]
    private Transform m_TopTransform;

    #endregion

    #region Event Handler

    [Inject]
    public MakeupCategoryChangeSignal categoryChangeSignal { get; set; }

    [Inject]
    public MakeupCategoryItemChangeSignal categoryItemChangeSignal { get; set; }
    
    [Inject]
    public MakeupData m_MakeupData { get; set; }
    #endregion

    /// <summary>
    /// Item buttons of the current category only, rebuilt in InitCategoryItems; the clear button is
    /// not added.
    /// </summary>
    private List<MakeupItemButton> m_ButtonList = new List<MakeupItemButton>();
    /// <summary>
    /// Public so MakeupAnimationData can read the active category.
    /// </summary>
    public MakeupCategoryButton m_SelectedCategoryButton;

    private MakeupItemButton m_SelectedItemButton;
    private MakeupItemButton m_CategoryDefaultItemButton;

    public void Init()
    {
        InitCategories();
    }

    [Inject]
    public GameMainController m_MainControl { get; set; }

    /// <summary>
    /// Creates one button per category in CategoryList order, then selects the first automatically.
    /// With an empty list firstButton stays null, which equals the initial selection, so nothing is
    /// selected.
    /// </summary>
    private void InitCategories()
    {
        List<MakeupCategoryTypeData> data = m_MakeupData.CategoryList;

        MakeupCategoryButton firstButton = null;

        for (int i = 0; i < data.Count; i++)
        {
            MakeupCategoryButton button = MakeupCategoryButton.Create(data[i], m_CategoryScroll.GridGroup.transform);
            button.onCategoryClick = OnCategoryClick;

            if (firstButton == null)
            {
                firstButton = button;
            }
        }

        m_CategoryScroll.InitSize();

        OnDefaultCategoryClick(firstButton);
    }

    /// <summary>
    /// Same as OnCategoryClick except for the analytics label; clicking the already selected
    /// category does nothing.
    /// </summary>
    private void OnDefaultCategoryClick(MakeupCategoryButton button)
    {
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
       
        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.Data));

        string scene = GameData.Instance.CurSceneID.GetFlurrySceneName() + "_" + button.Data.type;
        CCFlurry.Count("RV_Category_Open", "Automatically", scene);


    }

    private void OnCategoryClick(MakeupCategoryButton button)
    {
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

        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.Data));

        string scene = GameData.Instance.CurSceneID.GetFlurrySceneName() + "_" + button.Data.type;
        CCFlurry.Count("RV_Category_Open", "Manually", scene);

    }

    /// <summary>
    /// Slides the grid down 768 units over 0.3 s, clears it and builds the new items. It then
    /// dispatches the category change before turning input back on and restarting the delayed drag
    /// guide for the new category.
    /// </summary>
    private IEnumerator UpdateItemList(MakeupCategoryTypeData data)
    {
        // 屏蔽按钮控制
        m_GuideControl.StopDragGuide();
        m_MainControl.SetTouchEnable(false);
        m_ItemScroll.ScrollRect.enabled = false;

        RectTransform gridTransform = m_ItemScroll.GridGroup.GetComponent<RectTransform>();

        CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, -768f, 0.3f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.3f);

        m_ItemScroll.Clear();
        yield return new WaitForEndOfFrame();
        InitCategoryItems(data);

        categoryChangeSignal.Dispatch(data);
        yield return new WaitForEndOfFrame();

        m_ItemScroll.ScrollRect.enabled = true;
        m_MainControl.SetTouchEnable(true);
        m_GuideControl.SetGuideCategory(data.type);
        m_GuideControl.PlayDragGuideWithDelay();
    }

    /// <summary>
    /// Selected and default buttons are matched by reference against the category's data. The clear
    /// button is added last and takes its category from itemList[0], so the list must not be empty.
    /// </summary>
    private void InitCategoryItems(MakeupCategoryTypeData data)
    {
        m_ItemScroll.GridGroup.SetInfo(data.type.GetGridInfo());

        List<MakeupItemData> itemList = data.itemList;

        m_SelectedItemButton = null;
        m_CategoryDefaultItemButton = null;

        m_ButtonList.Clear();
        SceneItemData.Instance.Clear();

        for (int i = 0; i < itemList.Count; i++)
        {
            MakeupItemButton button = MakeupItemButton.Create(itemList[i], m_GuideControl, m_ClearControl, m_ItemScroll.GridGroup.transform);
            button.onItemClick = OnItemClick;

            if (data.selectedItemData == button.Data)
            {
                m_SelectedItemButton = button;
            }

            if (data.defaultItemData == button.Data)
            {
                m_CategoryDefaultItemButton = button;
            }

            m_ButtonList.Add(button);
        }

        {
            MakeupClearButton clearButton = MakeupClearButton.CreateClearButton(m_ItemScroll.GridGroup.transform);
            clearButton.SetData(itemList[0].belongCategoryData, m_ClearControl, m_GuideControl);
            clearButton.onItemClick = OnItemClick;
        }

        m_ItemScroll.InitSize();
        m_ItemScroll.SetGridEnable(true);
    }

    /// <summary>
    /// Clicking the selected button again deselects it and falls back to the category's default
    /// button. The signal and guide still use the clicked button's data.
    /// </summary>
    private void OnItemClick(MakeupItemButton button)
    {
        m_SelectedItemButton = m_SelectedItemButton == button ? null : button;

        if (m_SelectedItemButton == null)
        {
            m_SelectedItemButton = m_CategoryDefaultItemButton;
        }

		if (button != null)
		{
            categoryItemChangeSignal.Dispatch(button.Data);

			PlayGuide(button.Data.belongCategoryData.type, button.Data.textureIndex);
		}
		else
		{
            categoryItemChangeSignal.Dispatch(null);
			m_GuideControl.Stop();
		}
    }

    /// <summary>
    /// The Clear category stops all guides instead of showing a marker.
    /// </summary>
    private void PlayGuide(MakeupCategoryType category, int index)
    {
        if (category == MakeupCategoryType.Clear)
        {
            m_GuideControl.Stop();
            return;
        }

        m_GuideControl.PlayPosGuide(category, index);
    }
    
    /// <summary>
    /// Picks the item button whose Y is closest to m_TopTransform. Buttons 1000 or more units away
    /// are never chosen, ties keep the earlier button, and an empty list returns null. With the top
    /// at y 5 and buttons at 4.2 and 6.5, the gaps are 0.8 and 1.5, so the first wins.
    /// </summary>
    public Transform GetDragStartPosition()
    {
        float nearestGap = 1000f;
        Transform nearest = null;
        foreach (MakeupItemButton button in m_ButtonList)
        {
            float gap;
            Vector3 topPos = m_TopTransform.position;
            gap = Mathf.Abs(topPos.y - button.transform.position.y);

            if (gap < nearestGap)
            {
                nearestGap = gap;
                nearest = button.transform;
            }
        }

        return nearest;
    }
}
