/*
 * Builds the stage-design screen. Tabs for Bg, Floor, Audio, Light and Music fill one scroll list;
 * choosing a tab rebuilds a second list of numbered item buttons, where items 1 and 3 are free and
 * the rest are locked behind a rewarded offer. Clicking an item swaps that part of the scene for
 * the item's prefab under m_SceneRoot and records the index in m_PartyDict, which is exposed as
 * PartyDict. The step signal shows the design UI only during DesignStage and darkens the
 * environment when the dance starts. InitScene must run before InitCategories, because the Bg tab
 * opens at once and its item list reads m_PartyDict.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

/// <summary>
/// 装饰场景部分带掉落特效和飘星星特效的UI
/// </summary>
public class PartyLyoutControl : GameView
{
    [SerializeField]
    private CCScrollControl	m_ScrollCategory;
    [SerializeField]
    private CCScrollControl	m_ScrollItem;

    [SerializeField]
    private Transform		m_SceneRoot;
    [SerializeField]
    private GameObject		m_SceneBackground;
    [SerializeField]
    private GameObject		m_SceneDecorate;
    [SerializeField]
    private GameObject		m_SceneStage;
    [SerializeField]
    private GameObject		m_Scene_light;
    public GameObject		m_Scene_music;


    private PartyCategoryButton	m_SelectedCategoryButton;
    private PartyItemButton		m_SelectedItemButton;
    private Dictionary<PartyCategory, int>	m_PartyDict;

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public PartyStepControlSignal partyStepSignal { get; set; }

    [SerializeField]
    private GameObject environmentParent;

    [SerializeField]
    private GameObject homeButton;
    [SerializeField]
    private GameObject nextStepButton;
    [SerializeField]
    private GameObject designStageMainUIPanel;

    /// <summary>
    /// Stays true until the first item click marks the design guide finished.
    /// </summary>
    private bool needGuide{get { return m_MainControl.gameRecord.GetGuideEnable("first_guide_desginStage"); }}
    /// <summary>
    /// Set on the first item click; it limits the next-step button's pop-in to once and lets
    /// PartyStepCommond restart its pulse.
    /// </summary>
    private bool haveShowNextButton = false;

    public Dictionary<PartyCategory, int> PartyDict{get { return m_PartyDict; }}

    protected override void AddListeners()
    {
        partyStepSignal.AddListener(PartyStepCommond);
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        partyStepSignal.RemoveListener(PartyStepCommond);
        base.RemoveListeners();
    }

    protected override void Start()
    {
        base.Start();

        Init();
    }

    public void Init()
    {
        InitScene();
        InitCategories();

        if (CCSound.GetSoundEnable() && m_Scene_music != null)
        {
            m_Scene_music.GetComponent<AudioSource>().Play();
        }

        haveShowNextButton = false;
        // The next-step button stays invisible at zero scale until the first item click.
        nextStepButton.transform.localScale = Vector3.zero;
    }

    private void InitScene()
    {
        m_PartyDict = new Dictionary<PartyCategory, int>();
        // Every category starts on item 1. LoadItems reads these values with the indexer, so a
        // category missing from here would throw when its tab is opened.
        m_PartyDict.Add(PartyCategory.Floor, 1);
        m_PartyDict.Add(PartyCategory.Bg, 1);
        m_PartyDict.Add(PartyCategory.Audio, 1);
        m_PartyDict.Add(PartyCategory.Light, 1);
        m_PartyDict.Add(PartyCategory.Music, 1);
    }

    public Action<PartyCategoryButton> OnSelectCategory;
    private void InitCategories()
    {
        List<PartyCategory> allCategories = new List<PartyCategory> ()
        {
            PartyCategory.Bg,
            PartyCategory.Floor,
            PartyCategory.Audio,
            PartyCategory.Light,
            PartyCategory.Music,
        };
        foreach (var category in allCategories)
        {
            PartyCategoryButton button = PartyCategoryButton.Create(category, m_ScrollCategory.GridGroup.transform);
            button.onCategoryClick = OnCategoryClick;
            // The Flurry key is the scene's Flurry name joined to the category name with an
            // underscore.
            button.flurryKey = GameSceneIDExtensions.GetFlurrySceneName(GameSceneID.Party) + "_" + category.ToString();
            if (button.category == PartyCategory.Bg)
            {
                // The Bg tab is opened as soon as it is created and logged as an automatic open;
                // the tabs after it are still created by the loop.
                OnAutoCategoryClick(button);
            }
        }
        m_ScrollCategory.InitSize();
    }

    IEnumerator UpdateItemList(PartyCategory category)
    {
        // Touch and scrolling stay off until the new items exist, so no item can be clicked while
        // the list is half rebuilt.
        m_MainControl.SetTouchEnable(false);
        m_ScrollItem.ScrollRect.enabled = false;
        if(m_SelectedCategoryButton!=null){
            // The grid slides down 768 units in 0.3 s, and the wait matches that tween before the
            // old buttons are cleared.
            CCAction.MoveLocalY(m_ScrollItem.GridGroup.gameObject, -768, 0.3f, LeanTweenType.linear);

            yield return new WaitForSeconds(0.3f);
        }
        m_ScrollItem.Clear();

        // One frame passes between clearing and loading, and another before scrolling is
        // re-enabled.
        yield return new WaitForEndOfFrame();

        LoadItems(category);

        yield return new WaitForEndOfFrame();
        m_ScrollItem.ScrollRect.enabled = true;

        m_MainControl.SetTouchEnable(true);
        if (needGuide)
        {
            yield return new WaitForSeconds(0.5f);
            // Child 2 is the third button, item 3, which LoadItems leaves free; the guide hand is
            // parented to it so it moves with the list.
            GameMainController.Guide.transform.SetParent(m_ScrollItem.GridGroup.transform.GetChild(2));
            GameMainController.Guide.ShowHandClick(m_ScrollItem.GridGroup.transform.GetChild(2).position);
        }
    }

    private void LoadItems(PartyCategory category)
    {
        // SceneItemData is reset on each load, so it holds only the free buttons of the current
        // category.
        SceneItemData.Instance.Clear();
        m_ScrollItem.GridGroup.SetInfo(category.GetGridInfo());
		
        int count = category.GetCount();
        for (int index = 1; index <= count; index++)
        {
            int i = index;
            PartyItemButton button = PartyItemButton.Create(category, i, m_ScrollItem.GridGroup.transform);
			button.onItemClick = OnItemClick;
            var rvkey = category.GetRVKey(i);
            button.name = rvkey;
            button.flurryKey = rvkey;
            // Only items 1 and 3 are free. With a count of 5, items 2, 4 and 5 get a lock control
            // keyed by their RV key, while 1 and 3 are registered as free.
            bool lockFlag = (index == 3 || index == 1) ? false : true;
            if (lockFlag)
            {
                button.SetLockState(false,rvkey);
            }
            else
            {
                SceneItemData.Instance.AddObject(button.gameObject,ButtonDropStarType.Free);
            }
           
            // The item stored in m_PartyDict for this category (1 until another is chosen) is
            // shown as selected and becomes m_SelectedItemButton.
            if (i == m_PartyDict[category])
            {
                button.Selected = true;
                m_SelectedItemButton = button;
            }
        }
        m_ScrollItem.InitSize();
        m_ScrollItem.SetGridEnable(true);
    }

    private void OnCategoryClick(PartyCategoryButton button)
    {
        if (button == m_SelectedCategoryButton)
            return;

        // Same as OnAutoCategoryClick apart from the "Manually" label sent to Flurry.
        CCFlurry.Count("RV_Category_Open",new object[]{"Manually",button.flurryKey});
        if (needGuide) GameMainController.Guide.HideHandClick();
        if (m_SelectedCategoryButton != null)
            m_SelectedCategoryButton.Selected = false;

        m_SelectedCategoryButton = button;
        m_SelectedCategoryButton.Selected = true;

        if (OnSelectCategory != null)
            OnSelectCategory(button);

        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.category));
    }

    private void OnAutoCategoryClick(PartyCategoryButton button)
    {
        if (button == m_SelectedCategoryButton)
            return;

        CCFlurry.Count("RV_Category_Open",new object[]{"Automatically",button.flurryKey});
        if (needGuide) GameMainController.Guide.HideHandClick();
        if (m_SelectedCategoryButton != null)
            m_SelectedCategoryButton.Selected = false;

        m_SelectedCategoryButton = button;
        m_SelectedCategoryButton.Selected = true;

        if (OnSelectCategory != null)
            OnSelectCategory(button);

        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.category));
    }

    public Action<PartyItemButton> onItemClick = t=>{};
    private void OnItemClick(PartyItemButton button)
    {
        // The pop-in happens on the first item click even if that item is already selected. After
        // an elastic 0.3 s grow, the button pulses between scale 1 and 1.1 over one second.
        if (!haveShowNextButton)
        {
            haveShowNextButton = true;
            LeanTween.scale(nextStepButton, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutElastic).onComplete = ()=>
            {
                LeanTween.scale(nextStepButton, Vector3.one*1.1f, 1f).setLoopPingPong().setDelay(0.1f);
            };
        }
        if (m_SelectedItemButton == button)
            return;
        
        // Only clicks on items registered as free in the current list are counted here.
        if (SceneItemData.Instance.GetDropType(button.gameObject) == ButtonDropStarType.Free)
            CCFlurry.Count("RV_Category_Free_Item_Clicked",new object[]{"clicked",button.flurryKey});
        if (needGuide)
        {
            // The first item click ends the design guide: the hand is hidden, the guide is marked
            // finished and its object destroyed, so needGuide is false from then on.
            GameMainController.Guide.HideHandClick();
            m_MainControl.gameRecord.SetGuideFinished("first_guide_desginStage");
            Destroy(GameMainController.Guide.gameObject);
        }
        if (m_SelectedItemButton != null)
            m_SelectedItemButton.Selected = false;

        m_SelectedItemButton = button;
        m_SelectedItemButton.Selected = true;

        SetScene(button.m_Category, button.m_index);

        onItemClick(button);
        // Any item other than the free ones, 1 and 3, flags PartyData as having used rewarded
        // content in this dance.
        if (button.m_index != 1 && button.m_index != 3)
            PartyData.Instance.UseRvInDance = true;
    }

    private void SetScene(PartyCategory category, int index)
    {
        string path = category.GetItemScenePrefabsName(index);
        switch (category)
        {
            case PartyCategory.Bg:
                Replace(ref m_SceneBackground, path);
                break;
            case PartyCategory.Audio:
                Replace(ref m_SceneDecorate, path);
                break;
            case PartyCategory.Floor:
                Replace(ref m_SceneStage, path);
                break;
            case PartyCategory.Light:
                Replace(ref m_Scene_light, path);
                break;
            case PartyCategory.Music:
                Replace(ref m_Scene_music, path);
                if (CCSound.GetSoundEnable())
                {
                    m_Scene_music.GetComponent<AudioSource>().Play();
                }
                break;
        }
        if (m_PartyDict.ContainsKey(category))
        {
            // Recording the index lets LoadItems reselect this item when the tab is opened again.
            m_PartyDict[category] = index;
        }
    }

    private void Replace(ref GameObject obj, string path)
    {
        if (obj != null)
        {
            Destroy(obj);
        }
        // The old object is destroyed first; the new one is loaded under m_SceneRoot and named
        // after its prefab path.
        obj = CCLoad.LoadGameObject(path, m_SceneRoot, true);
        obj.name = path;
    }

    private void PartyStepCommond(DanceStep step)
    {
        bool isDesignStage = (step == DanceStep.DesignStage);
        homeButton.SetActive(isDesignStage);
        // Hiding the parent leaves the button's own scale untouched.
        nextStepButton.transform.parent.gameObject.SetActive(isDesignStage);
        designStageMainUIPanel.SetActive(isDesignStage);
        if (isDesignStage && haveShowNextButton)
        {
            // On a return to DesignStage after the first item click, any running scale tween is
            // stopped and the pulse restarts from scale 1 without the 0.1 s delay.
            LeanTween.cancel(nextStepButton);

            nextStepButton.transform.localScale = Vector3.one;
            LeanTween.scale(nextStepButton, Vector3.one*1.1f, 1f).setLoopPingPong();
        }
        if (step == DanceStep.PlayDance)
        {
            SetColorGray();
        }
    }

    private void SetColorGray()
    {
        if(environmentParent==null)
            return;
        
        // GetComponentsInChildren skips inactive objects, so turning the light off first keeps its
        // renderers out of the darkening if it lies under environmentParent; the light is turned
        // back on afterwards.
        m_Scene_light.SetActive(false);
        Renderer[] allRender = environmentParent.GetComponentsInChildren<Renderer>();

        foreach (var render in allRender)
        {
            // Renderer.materials returns per-renderer material instances, so the edited array is
            // assigned back at the end.
            var mats = render.materials;
            
            foreach (Material mat in mats)
            {
                //判断如果有_Color属性则转换，否则跳过
                if (mat.HasProperty("_Color") == false)
                    continue;

                var oldColor = mat.GetColor("_Color");

                // Each material keeps 70% of its colour and becomes opaque: (1, 0.5, 0.2, 0.4)
                // becomes (0.7, 0.35, 0.14, 1).
                Color newColor = oldColor * 0.7f;
                newColor.a = 1;
                
                mat.SetColor("_Color",newColor);
            }

            render.materials = mats;
        }

        m_Scene_light.SetActive(true);
    }
}
