/*
 * Drives the nail salon's item panel and camera. Init, which the scene calls once loading ends,
 * finds the collider and guide controls, builds one button per category and selects Shape.
 * Selecting a category runs a coroutine that blocks touch, slides the old list out, fills the grid
 * with that category's items and a clear button, slides it back in and shows the category guide,
 * while the camera tweens to a near or far mark. Item buttons report finished items, which add
 * stars and an achievement once per key, and work starting or stopping, which moves the camera to
 * the work mark and back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using strange.extensions.signal.impl;

public class NailUIControl : GameView
{
	[SerializeField]
	private CCScrollControl m_CategoryScroll;
	[SerializeField]
	private CCScrollControl m_ItemScroll;
	
	[SerializeField]
	private Transform m_CameraFar;
	[SerializeField]
	private Transform m_CameraNear;
	[SerializeField]
	private Transform m_CameraWork;
	
	private NailCategoryButton m_SelectedCategoryButton;

	private NailColliderControl m_ColliderControl;
	private NailGuideControl m_GuideControl;

	private List<string> m_UsedHistory;
    private NailItemButton m_GuideStartButton;

	[Inject]
	public GameMainController m_MainControl{ get; set;}
	
	protected override void Start()
	{
		base.Start();
	}

	public void Init()
	{
		m_ColliderControl = GetComponentInChildren<NailColliderControl>();
		m_ColliderControl.InitShapeIndex();

		// The guide control must be found before InitCategories: selecting Shape there starts
		// UpdateItemList, which calls StopFinger on it before its first yield.
		m_GuideControl = GetComponentInChildren<NailGuideControl>();

		InitCategories();

		m_UsedHistory = new List<string>();
	}

	private void InitCategories()
	{
		var categoryList = new List<NailCategory>(){NailCategory.Shape, NailCategory.Polish, NailCategory.Pattern,
			NailCategory.Ring, NailCategory.Accessory};

		foreach(var category in categoryList)
		{
            NailCategoryButton button = NailCategoryButton.Create(category, m_CategoryScroll.GridGroup.transform);
            button.onCategoryClick = OnCategoryClick;
            button.flurryKey = GameSceneIDExtensions.GetFlurrySceneName(GameSceneID.NailSalon) + "_" + category.ToString();
			// Shape is selected as soon as its button exists, which also starts the first list
			// load and camera move.
			if (button.category == NailCategory.Shape)
            {
                OnDefaultCategoyClick(button);
			}
		}

		m_CategoryScroll.InitSize();
	}
    IEnumerator UpdateItemList(NailCategory category)
    {
	    m_GuideControl.StopFinger();

		// Touch and list scrolling stay off until the new list has finished sliding in, so no item
		// can be used mid-swap.
		m_MainControl.SetTouchEnable(false);
		m_ItemScroll.ScrollRect.enabled = false;

		SceneItemData.Instance.Clear();
		
		if (m_SelectedCategoryButton != null)
		{
			// The old grid slides down over 0.3 s and is only cleared after that wait plus one
			// more frame.
			CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, -768f, 0.3f, LeanTweenType.linear);
			yield return new WaitForSeconds(0.3f);
		
			m_ItemScroll.Clear();
			yield return new WaitForEndOfFrame();
		}

		LoadItems(category);
		// The new grid is placed one grid height up before sliding to 0, so it enters from above.
		CCPosition.SetLocal_Y(m_ItemScroll.GridGroup.transform, m_ItemScroll.GridGroup.GetComponent<RectTransform>().GetHeight());		

		CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, 0f, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds(0.3f);
		yield return new WaitForEndOfFrame();
		
		m_ItemScroll.ScrollRect.enabled = true;
		m_MainControl.SetTouchEnable(true);

		m_GuideControl.ShowCategoryGuide(m_SelectedCategoryButton.category, m_GuideStartButton.transform.position);
    }

    private void LoadItems(NailCategory category)
    {
        // Items follow the category's sort array when it has one, otherwise texture indices run
        // from the start index up to the count inclusive; either way the first button becomes the
        // guide's start point.
        m_ItemScroll.GridGroup.SetInfo(category.GetGridInfo());
        int[] sortArray = category.GetSortArray();
        if (sortArray != null)
        {
            for(int i = 0, length = sortArray.Length; i < length; i++)
            {
                NailItemButton button = AddItemButton(category, sortArray[i], i);
                if (i == 0)
                {
                    m_GuideStartButton = button;
                }
            }
        }
        else
        {
			int count = category.GetCount();
            int start = category.GetStartIndex();
            // Example: start 1 and count 5 gives textures 1 to 5 with sort indices 0 to 4.
            for (int j = start, sortIndex = 0; j <= count; ++j, ++sortIndex)
            {
                NailItemButton button = AddItemButton(category, j, sortIndex);
                if (sortIndex == 0)
                {
                    m_GuideStartButton = button;
                }
			}
		}
		
        // Shape's clear button uses texture index 1; every other category's uses 0.
        int textureIndex = (category == NailCategory.Shape ? 1 : 0);
        NailItemButton clearButton = NailItemButton.CreateClearButton(new NailItemData(category, textureIndex), m_ItemScroll.GridGroup.transform);
        clearButton.SetControl(m_ColliderControl, m_GuideControl);

        m_ItemScroll.InitSize();
        m_ItemScroll.SetGridEnable(true);
    }

	private NailItemButton AddItemButton(NailCategory category, int textureIndex, int sortIndex)
	{
        NailItemData nailItem = new NailItemData(category, textureIndex);
        NailItemButton button = NailItemButton.Create(nailItem, m_ItemScroll.GridGroup.transform);
        button.onItemFinished = OnItemFinished;
        button.onItemWork = OnItemWork;
        button.SetControl(m_ColliderControl, m_GuideControl);
        // Name and state key come from the one-based list position, not the texture: with sort
        // array {4, 2}, texture 4 gets GetKey(1).
        button.name = nailItem.GetKey(sortIndex + 1);
        button.InitButtonState(sortIndex, nailItem.GetKey(sortIndex + 1));
		return button;
	}

    /// <summary>
    /// Matches OnCategoryClick except that the count is labelled as an automatic selection.
    /// </summary>
    private void OnDefaultCategoyClick(NailCategoryButton button)
    {
        if (button == m_SelectedCategoryButton)
        {
            return;
        }

        CCFlurry.Count("RV_Category_Open", "Automatically", button.flurryKey);

        if (m_SelectedCategoryButton != null)
        {
            m_SelectedCategoryButton.Selected = false;
        }

        m_SelectedCategoryButton = button;
        m_SelectedCategoryButton.Selected = true;
        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.category));
        MoveCamera(button.category);
    }

	private void OnCategoryClick(NailCategoryButton button)
	{
		if (button == m_SelectedCategoryButton)
		{
			return;
		}

        CCFlurry.Count("RV_Category_Open", "Manually", button.flurryKey);

		if (m_SelectedCategoryButton != null)
		{
			m_SelectedCategoryButton.Selected = false;
		}

		m_SelectedCategoryButton = button;
		m_SelectedCategoryButton.Selected = true;

		StartCoroutine(UpdateItemList(m_SelectedCategoryButton.category));

        MoveCamera(button.category);
	}

	private void OnItemFinished(NailItemButton button)
	{
		// The history lets each key reward at most once per Init; the key is recorded before the
		// Polish check, so that item counts as used without ever rewarding.
		if (!m_UsedHistory.Contains(button.Data.key))
		{
            m_UsedHistory.Add(button.Data.key);
            // fixed polish has refresh issue, so this cant give more achievement
            if (button.Data.category == NailCategory.Polish && button.Data.texture_index == 1)
            {
                return;
            }
            GameSignal.Instance.ProcessBarAdd(GetStarValue(button));
			m_MainControl.SetNailSalonAchievements(button.Data.key);
		}
	}

	/// <summary>
	/// Star values are read for the Dress scene by drop type: Free uses its released value, Rv and
	/// Iap both use its RV value, and any other type gets 25.
	/// </summary>
	int GetStarValue(NailItemButton button)
	{
		int starvalue;
		switch (SceneItemData.Instance.GetDropType(button.gameObject))
		{
			case ButtonDropStarType.Free:
				starvalue = TabTale.Zenmenia.GameData.Instance.GetSceneStar(GameSceneID.Dress,SceneStarState.Released);
				break;
			case ButtonDropStarType.Rv:
			case ButtonDropStarType.Iap:
				starvalue = TabTale.Zenmenia.GameData.Instance.GetSceneStar(GameSceneID.Dress,SceneStarState.RV);
				break;
			default:
				starvalue = 25;
				break;
		}
		return starvalue;
	}

	private void OnItemWork(NailCategory category, bool inWork)
	{
		GameObject gameCamera = Camera.main.gameObject;
		// Pending camera tweens are cancelled so a new move does not compete with one still
		// running.
		LeanTween.cancel(gameCamera);

		if (inWork)
		{
			LeanTween.moveLocal(gameCamera, m_CameraWork.position, 0.3f);
			// The work guide appears only after the 0.3 s rotation into the work view completes.
			LeanTween.rotate(gameCamera, m_CameraWork.eulerAngles, 0.3f).setOnComplete(() =>
             {
                 m_GuideControl.ShowGuide(category);
             });
		}
		else
		{
			LeanTween.moveLocal(gameCamera, m_CameraNear.position, 0.3f);
			LeanTween.rotate(gameCamera, m_CameraNear.eulerAngles, 0.3f);
		}
	}

	public void MoveCamera(NailCategory category)
	{
		GameObject gameCamera = Camera.main.gameObject;
		LeanTween.cancel(gameCamera);

		Transform cameraMark = null;
		if (category == NailCategory.Accessory)
		{
			cameraMark = m_CameraFar;
		}
		else
		{
			cameraMark = m_CameraNear;
		}
		LeanTween.moveLocal(gameCamera, cameraMark.position, 0.5f).setEase(LeanTweenType.linear)
			.setOnComplete(()=>
			{
				if (category == NailCategory.Accessory)
				{
					m_GuideControl.InitAccessoryPosition();
				}
			});
		LeanTween.rotate(gameCamera, cameraMark.eulerAngles, 0.5f).setEase(LeanTweenType.linear);
    }
}
