/*
 * Runs the dress-up screen. InitCategory builds one tab per category of the scene's dress type and
 * opens the first one. Each category change starts the UpdateList coroutine, which slides the item
 * grid away, rebuilds it through LoadItemList and then turns input back on. In categories with
 * locking enabled, LoadItemList orders the items and tags them in a repeating cycle of free,
 * rewarded-ad and purchase slots, which it registers with SceneItemData. OnItemClick puts an item
 * on or takes it off the character given to SetCharacter, saves the dress, highlights worn buttons
 * and awards progress stars once per item.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = System.Random;

using TabTale;
using TabTale.Zenmenia;

public class DressUIControl : GameView
{
    /// <summary>
    /// The category shown in the item grid. SetCategory sets it; LoadItemList and CheckSetselected
    /// read it.
    /// </summary>
    DressCategory m_DressCategory;
    DressCategoryButton m_SelectedCategory;

    [Inject]
    public GameMainController m_MainControl { get; set; }
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }
    [Inject]
    public GameData m_GameDress { get; set; }
    [Inject]
    public DressColorInitSignal m_ColorInitSingal { get; set; }
    [Inject]
    public DressColorBarShowSignal m_ColorBarShowSingal { get; set; }
    [Inject]
    public DressSceneChangeDress dressChange { get; set; }
    [Inject]
    public DressSceneCategoryBtnClick dressCategoryClick { get; set; }

    [SerializeField]
    CCScrollControl m_CategoryScroll;
    [SerializeField]
    CCScrollControl m_ItemScroll;
    /// <summary>
    /// Items that have already paid out stars, so PlayStar rewards each entry at most once. Start
    /// recreates it empty.
    /// </summary>
    public List<CCDressItemData> m_DressHistory;

    DressType m_CurSceneType;

    CCCharacterControl m_CharacterControl;

    /// <summary>
    /// Records each category in which an item was clicked; GetFinishedScore scores it against the
    /// scene's category count.
    /// </summary>
    SceneProcessData<DressCategory> m_ProcessData;

    /// <summary>
    /// Buttons of the current grid. LoadItemList rebuilds it and Setselected scans it.
    /// </summary>
    List<DressItemButton> m_ButtonList = new List<DressItemButton>();

    /// <summary>
    /// m_RvButtonClicked and m_IapButtonClicked are only ever set to true in this class, so once
    /// set they stay set for the life of this view.
    /// </summary>
    bool m_RvButtonClicked;
    bool m_IapButtonClicked;
    DressItemButton m_selectedButton;
    /// <summary>
    /// Sprites keyed by index. DestroySprite destroys them and empties the map when this view is
    /// destroyed.
    /// </summary>
    Dictionary<int, Sprite> PlayerDesignSpr = new Dictionary<int, Sprite>();

    #region basic
    /// <summary>
    /// Must be called before a category loads, because LoadItemList (through CheckSetselected) and
    /// OnItemClick both dereference m_CharacterControl.
    /// </summary>
    public void SetCharacter(CCCharacterControl character)
    {
        m_CharacterControl = character;

    }

    /// <summary>
    /// m_ProcessData and m_DressHistory only exist after Start, so item clicks depend on Start
    /// having run.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_DressHistory = new List<CCDressItemData>();
        m_ProcessData = new SceneProcessData<DressCategory>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        DestroySprite();
    }
    #endregion

    #region category
    public void InitCategory(DressType _SceneType)
    {
        m_CurSceneType = _SceneType;
        DressCategory[] categorys = DressData.Instance.GetSceneCategory(m_CurSceneType);
        // The first category returned for the scene is the one opened at start. An empty array
        // throws at this index.
        DressCategory defalutCategory = categorys[0];
        foreach (DressCategory _Cat in categorys)
        {
            DressCategoryButton _CategoryButton = DressCategoryButton.Create(_SceneType, _Cat, m_CategoryScroll.GridGroup.transform);
            _CategoryButton.onCategoryClick = OnCategoryClick;
            if (_CategoryButton.Category == defalutCategory)
            {
                // The default tab goes through LoadDefaultCategory, which differs from
                // OnCategoryClick only in logging the open as automatic rather than manual.
                LoadDefaultCategory(_CategoryButton);
            }
        }
        m_CategoryScroll.InitSize();
    }

    void LoadDefaultCategory(DressCategoryButton button)
    {
        if (button.Category.GetLockEnable())
        {
            // Lock-enabled categories log an analytics count keyed as the scene name, an
            // underscore and the category name.
            string FlurryKey = GameData.Instance.CurSceneID.GetFlurrySceneName() + "_" + button.Category.ToString();

            CCFlurry.Count("RV_Category_Open", new object[] { "Automatically", FlurryKey });
        }


        // The previous tab is deselected before the new one is stored, so only one tab stays
        // highlighted. On the first call there is no previous tab.
        if (m_SelectedCategory != null)
        {
            m_SelectedCategory.SetUnSeclected();
        }
        button.SetSelected();
        m_SelectedCategory = button;

        SetCategory(button.Category);

        CCDragButton.Clear();
    }

    void OnCategoryClick(DressCategoryButton button)
    {
        if (button.Category.GetLockEnable())
        {
            string FlurryKey = GameData.Instance.CurSceneID.GetFlurrySceneName() + "_" + button.Category.ToString();
            CCFlurry.Count("RV_Category_Open", new object[] { "Manually", FlurryKey });
        }

        if (m_SelectedCategory != null)
        {
            m_SelectedCategory.SetUnSeclected();
        }
        button.SetSelected();
        m_SelectedCategory = button;

        SetCategory(button.Category);

        CCDragButton.Clear();
    }

    public void SetCategory(DressCategory category)
    {
        m_DressCategory = category;

        // The grid rebuilds asynchronously. Until UpdateList reaches LoadItemList, m_ButtonList
        // and the SceneItemData registrations still describe the old category.
        StartCoroutine(UpdateList());
    }

    IEnumerator UpdateList()
    {
        // Touch and scrolling stay off until the new grid exists, and come back only one frame
        // after it is built.
        m_MainControl.SetTouchEnable(false);
        m_ItemScroll.ScrollRect.enabled = false;
        var rect = m_ItemScroll.GridGroup.GetComponent<RectTransform>();

        // Slides the grid to local Y -768 over 0.3 s and waits the same time, so the old items
        // finish moving away before Clear removes them.
        CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, -768, 0.3f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.3f);

        m_ItemScroll.Clear();

        // One frame passes between clearing and loading.
        yield return new WaitForEndOfFrame();

        LoadItemList();
        yield return new WaitForEndOfFrame();

        m_ItemScroll.ScrollRect.enabled = true;
        m_MainControl.SetTouchEnable(true);
        // Listeners are told about the category only after its buttons exist.
        dressCategoryClick.Dispatch(m_DressCategory);


    }

    DressItemButton CreateItemButton(CCDressItemData _data)
    {
        // Every new button starts unselected. CheckSetselected, at the end of LoadItemList, then
        // highlights the ones already worn.
        DressItemButton _ItemButton = DressItemButton.Create(m_ItemScroll.GridGroup.transform, _data);
        _ItemButton.LoadIconPrefabs(_data);
        _ItemButton.onDressItemClick = OnItemClick;
        _ItemButton.SetUnSelected();
        return _ItemButton;
    }

    void OnItemClick(DressItemButton button)
    {
        if (button == null)
        {
            return;
        }
       
        CCDressItemData _Data = button.ItemData;
        // The drop type comes from the registration LoadItemList made for this button, and is read
        // before the dress changes.
        ButtonDropStarType type = SceneItemData.Instance.GetDropType(button.gameObject);
     
        CCDressItemData _CurrentData = m_CharacterControl.Dress.GetDressItem(_Data.category);
        

        // Clicking the item already worn in its category takes it off; clicking any other item
        // puts that item on.
        if (_CurrentData == _Data)
        {
            button.SetUnSelected();
            m_CharacterControl.Dress.RemoveDress(_Data);

            if (DressData.EnableColor(_Data.category))
            m_ColorBarShowSingal.Dispatch(false);
        }
        else
        {
            button.SetSelected();
            m_CharacterControl.Dress.AddDress(_Data);
            //Achievements
            string _Category = CCEnum.Get(m_CurSceneType, 0);
            string _Item = CCEnum.Get(_Data.category, 0);
            // With item index 5 and colour index 12, the key is the scene-type and category names
            // followed by 005_012.
            string ThisAchievement = string.Format("{0}{1}{2:D3}_{3:D3}", _Category, _Item, _Data.itemIndex, _Data.colorIndex);
            m_MainControl.SetDressupAchievements(ThisAchievement);

            m_ColorInitSingal.Dispatch(_Data);
            // PlayStar pays out only the first time this item is worn during this view's life.
            PlayStar(_Data, type);
            dressChange.Dispatch(_Data.category);

            if (DressData.EnableColor(_Data.category))
            m_ColorBarShowSingal.Dispatch(true);

            m_CharacterControl.Dress.AddDressEffect(_Data.category);

            // A purchase-locked item sets the purchase flag (35 in GetDressScore), a rewarded-ad
            // item the ad flag (20).
            if (m_IapButtonList.Contains(button))
            {
                m_IapButtonClicked = true;
            }
            else if (m_RvButtonList.Contains(button))
            {
                m_RvButtonClicked = true;
            }
        }

        // AddBasic and the save run on both branches, so the saved dress always reflects the
        // toggle.
        m_CharacterControl.Dress.AddBasic();

        m_CharacterManager.SaveCharacterDress(m_CharacterControl);

        CheckSetselected();

        // The category counts as finished even when the click took an item off.
        m_ProcessData.AddFinished(_Data.category);


        // Logged only for the free slots of a lock-enabled category; LoadItemList sets m_FlurryKey
        // on those buttons.
        if (m_DressCategory.GetLockEnable() && SceneItemData.Instance.GetDropType(button.gameObject) == ButtonDropStarType.Free)
        { 
        CCFlurry.Count("RV_Category_Free_Item_Clicked", new object[]
            {
                "clicked",              button.m_FlurryKey,
            });
        }
    }

    #endregion 

    #region Dress Data Control
    /// <summary>
    /// These two lists hold the current grid's rewarded-ad and purchase-slot buttons. LoadItemList
    /// clears and refills both, and OnItemClick checks them to set the score flags.
    /// </summary>
    List<DressItemButton> m_RvButtonList = new List<DressItemButton>();
    List<DressItemButton> m_IapButtonList = new List<DressItemButton>();
    bool InDressHistory(CCDressItemData _data)
    {
        // List.Contains is used, so membership follows whatever equality CCDressItemData defines.
        return m_DressHistory.Contains(_data);
    }

    void PlayStar(CCDressItemData _ItemData, ButtonDropStarType starType)
    {
        if (!InDressHistory(_ItemData))
        {
            int star;
     
            // A Free drop pays the scene's Released star value and an Rv or Iap drop pays the RV
            // value. The amount goes to the progress bar, and the item is then remembered so it
            // never pays twice.
            switch (starType)
            {
                case ButtonDropStarType.Free:  
                    star = GameData.Instance.GetSceneStar(GameSceneID.Dress, SceneStarState.Released); 
                    break;

                case ButtonDropStarType.Rv:
                case ButtonDropStarType.Iap: 
                    star = GameData.Instance.GetSceneStar(GameSceneID.Dress, SceneStarState.RV); 
                    break;

                default:  
                    // Any other drop type pays a fixed 25.
                    star = 25; 
                    break;
            }

            GameSignal.Instance.ProcessBarAdd(star);
            m_DressHistory.Add(_ItemData);
        }
    }

    #endregion
    void Setselected(CCDressItemData _data)
    {
        // Highlights the buttons holding _data and unhighlights those that IsDiffType reports for
        // it. Buttons that pass neither test keep their current state.
        foreach (DressItemButton _Button in m_ButtonList)
        {
            if (_Button.ItemData == _data)
            {
                _Button.SetSelected();
            }
            if (_Button.ItemData.IsDiffType(_data))
            {
                _Button.SetUnSelected();
            }
        }
    }

    void CheckSetselected()
    {
        List<CCDressItemData> _CheckData = m_CharacterControl.Dress.GetDressData();
        foreach (CCDressItemData _Data in _CheckData)
        {
            DressCategory _Cagetory = _Data.category;
            // Accessory sub-categories share the single Acessory tab, so worn accessories are
            // matched against that tab.
            if (_Cagetory.IsAcessory())
            {
                _Cagetory = DressCategory.Acessory;
            }
            if (_Cagetory == m_DressCategory)
            {
                Setselected(_Data);
            }
        }
    }

    void LoadItemList()
    {
        // Padding, cell size and spacing come from the category for this scene type, so every grid
        // rebuild can use a different layout.
        GridInfo _GridInfo = m_DressCategory.GetGridInfo(m_CurSceneType);
        m_ItemScroll.GridGroup.padding = _GridInfo.padding;
        m_ItemScroll.GridGroup.cellSize = _GridInfo.cellSize;
        m_ItemScroll.GridGroup.spacing = _GridInfo.spacing;

        // Only the list is reset here. The old button objects were already removed by
        // m_ItemScroll.Clear in UpdateList.
        m_ButtonList.Clear();

        bool enableLock = m_DressCategory.GetLockEnable();
        List<CCDressItemData> _SortList = GetSortList(m_DressCategory);

        // setPosition runs before slots are assigned, so the basic item it moves to the front gets
        // slot 1, which is always free.
        setPosition(_SortList);
        // Registrations and slot lists from the previous category are dropped before the new
        // buttons are tagged.
        SceneItemData.Instance.Clear();
        m_RvButtonList.Clear();
        m_IapButtonList.Clear();
        int count = 1;
       
        foreach (CCDressItemData _Data in _SortList)
        {

            DressItemButton _ItemButton = CreateItemButton(_Data);
            m_ButtonList.Add(_ItemButton);

            // Without locking, buttons are created but never registered in SceneItemData or given
            // an analytics key.
            if (!enableLock)
            {
                continue;
            }

            if (count != 0)
            {
                // For the fourth item this gives the scene name, the category name and 004, joined
                // by underscores.
                string FlurryKey = string.Format("{0}_{1}_{2:D3}", GameData.Instance.CurSceneID.GetFlurrySceneName(), m_DressCategory.ToString(), count);
     
                // Positions cycle in threes: positions 1, 4 and 7 are free, 2, 5 and 8 are
                // rewarded-ad, and 3, 6 and 9 are purchase slots.
                bool flag_Free_Category = (count - 1) % 3 == 0; 
                bool flag_RV_Category = (count - 1) % 3 == 1;
                bool flag_Iap_Category = (count - 1) % 3 == 2;

                if (flag_Free_Category)
                {
                    SceneItemData.Instance.AddObject(_ItemButton.gameObject, ButtonDropStarType.Free);
                    _ItemButton.m_FlurryKey = FlurryKey;
                }
                if (flag_RV_Category)
                {
                    // The first argument is false for rewarded-ad slots and true for purchase
                    // slots.
                    _ItemButton.SetLockState(false, FlurryKey);
                    m_RvButtonList.Add(_ItemButton);
                    SceneItemData.Instance.AddObject(_ItemButton.gameObject, ButtonDropStarType.Rv);
                }
                else if (flag_Iap_Category)
                {
                    _ItemButton.SetLockState(true, FlurryKey);
                    m_IapButtonList.Add(_ItemButton);
                    SceneItemData.Instance.AddObject(_ItemButton.gameObject, ButtonDropStarType.Iap);
                }

            }
            count++;
        }

        m_ItemScroll.InitSize();
        m_ItemScroll.SetGridEnable(true);

        CheckSetselected();
    }

    void setPosition(List<CCDressItemData> sortList)
    {
    
        // Finds the first item after position 0 that is in the Girl basic list and swaps it with
        // position 0, then stops. The Girl list is used whatever the scene type is.
        for(int i=0;i<sortList.Count;i++)
        {
            List<CCDressItemData> list = DressData.GetBasicDressData(DressType.Girl);
            if(list.Contains(sortList[i]) && i>0)
            {
                CCDressItemData tmp = sortList[i];

                sortList[i]=  sortList[0];
                sortList[0] = tmp;
                break;
            }
        }
    
    }

    #region sort
    /// <summary>
    /// Builds every item and colour pair of the category, or of each accessory sub-category,
    /// without the ignore filter that GetSourceDict applies.
    /// </summary>
    List<CCDressItemData> GetTestSortList(DressCategory category)
    {
        List<CCDressItemData> _DressItemList = new List<CCDressItemData>();
        List<DressCategory> _Categorys = new List<DressCategory>();
        _Categorys.Add(category);
        if (category == DressCategory.Acessory)
        {
            _Categorys = DressData.Instance.GetAcessory(m_CurSceneType);
        }
        foreach (DressCategory _Category in _Categorys)
        {
            int ItemCount = DressData.Instance.GetCount(m_CurSceneType, _Category);
            for (int _ItemIndex = 1; _ItemIndex <= ItemCount; _ItemIndex++)
            {
                int ColorCount = DressCategoryTypeExtensions.GetColorCount(m_CurSceneType, _Category);
                for (int _ColorIndex = 1; _ColorIndex <= ColorCount; _ColorIndex++)
                {
                   CCDressItemData _Data = new CCDressItemData(m_CurSceneType, _Category, _ItemIndex, _ColorIndex);
                    _DressItemList.Add(_Data);
                }
            }
        }
        return _DressItemList;
    }

    Dictionary<CCDressItemData, List<CCDressItemData>> GetSourceDict(DressCategory category)
    {
        // Maps each item's colour-1 entry to the list of all its colours, from 1 to the category's
        // colour count.
        Dictionary<CCDressItemData, List<CCDressItemData>> _DataSrc = new Dictionary<CCDressItemData, List<CCDressItemData>>();
        List<DressCategory> _Categorys = new List<DressCategory>();
        _Categorys.Add(category);
        if (category == DressCategory.Acessory)
        {
            _Categorys = DressData.Instance.GetAcessory(m_CurSceneType);
        }

        foreach (DressCategory _Category in _Categorys)
        {
            int ColorCount = DressCategoryTypeExtensions.GetColorCount(m_CurSceneType, _Category);
			int ItemCount = DressData.Instance.GetCount(m_CurSceneType, _Category);
			for (int _ItemIndex = 1; _ItemIndex <= ItemCount; _ItemIndex++)
            {
                CCDressItemData _SelectData = new CCDressItemData(m_CurSceneType, _Category, _ItemIndex, 1);
                // Whether an item is skipped is decided only by its colour-1 entry; an ignored
                // item contributes none of its colours.
                if (DressData.Instance.GetIgnoreEnable(_SelectData))
                {
                    continue;
                }
                List<CCDressItemData> _ColorDataList = new List<CCDressItemData>();
                for (int _ColorIndex = 1; _ColorIndex <= ColorCount; _ColorIndex++)
                {

                    CCDressItemData _Data = new CCDressItemData(m_CurSceneType, _Category, _ItemIndex, _ColorIndex);
                    _ColorDataList.Add(_Data);
                }
                _DataSrc.Add(_SelectData, _ColorDataList);
            }
        }
        return _DataSrc;
    }

    List<CCDressItemData> GetSortList(DressCategory category)
    {
        if (category == DressCategory.Acessory)
        {
            // The Acessory tab concatenates the sorted lists of its sub-categories and then
            // shuffles them in place with a fixed seed.
            List<CCDressItemData> _DataList = new List<CCDressItemData>();
            List<DressCategory> _Categorys = DressData.Instance.GetAcessory(m_CurSceneType);
            foreach (DressCategory _Category in _Categorys)
            {
                _DataList.AddRange(GetSortList(_Category).ToArray());
            }
            ListRandom(_DataList);
            return _DataList;
        }
        else
        {
            var _DataSrc = GetSourceDict(category);

            List<CCDressItemData> _DataList = new List<CCDressItemData>();

            int _ColorCount = DressCategoryTypeExtensions.GetColorCount(m_CurSceneType, category);
            if (_ColorCount == 1)
            {
                // With a single colour, each item contributes its one entry in the order
                // GetSourceDict built them.
                foreach (var _Item in _DataSrc)
                {
                    foreach (CCDressItemData _Data in _Item.Value)
                    {
                        _DataList.Add(_Data);
                    }
                }
                return _DataList;
            }

            List<CCDressItemData> _ItemList = new List<CCDressItemData>();
            foreach (var _Item in _DataSrc)
            {
                _ItemList.Add(_Item.Key);
            }
            // The fixed seed makes the colour order the same on every load. Both dictionaries draw
            // from this one generator, in this order.
            Random _Random = new Random(544654565);
            int _ListSize = _ItemList.Count;

            var _ColorDict = GetRandomDict(_ColorCount, _ListSize, _Random);
            // _SelectDict gives each item its own permutation of colour positions. For example,
            // with 3 items and 2 colours, item 0 might get [1,0], item 1 [0,1] and item 2 [1,0].
            var _SelectDict = GetRandomDict(_ListSize, _ColorCount, _Random);

            // Each round lists every item once, in one of its colours. Across all rounds each item
            // shows every colour exactly once. In the 3-item example, the result is item0/c2,
            // item1/c1, item2/c2, then item0/c1, item1/c2, item2/c1.
            for (int _ColorIndex = 0; _ColorIndex < _ColorCount; _ColorIndex++)
            {
                for (int _ItemIndex = 0; _ItemIndex < _ListSize; _ItemIndex++)
                {
                    int _SelectIndex = _ColorDict[_ColorIndex][_ItemIndex];
                    var _SelectData = _ItemList[_ItemIndex];
                    int cCIndex = _SelectDict[_ItemIndex][_ColorIndex];
                    CCDressItemData _Data = _DataSrc[_SelectData][cCIndex];
                    _DataList.Add(_Data);
                }
            }
            return _DataList;
        }
    }

    Dictionary<int, List<int>> GetRandomDict(int size, int listsize, Random rd)
    {
        // Returns keys 0 to size-1, each mapped to a permutation of 0 to listsize-1.
        Dictionary<int, List<int>> _Dict = new Dictionary<int, List<int>>();
        for (int i = 0; i < size; i++)
        {
            _Dict.Add(i, GetRandonList(listsize, rd));
        }
        return _Dict;
    }

    List<CCDressItemData> ListRandom(List<CCDressItemData> myList)
    {
        // Shuffles the list in place using its own fixed seed, so the accessory order repeats
        // across loads. The same list is also returned.
        System.Random random = new System.Random(123215);
        List<CCDressItemData> newList = new List<CCDressItemData>();
        int randomIndex = 0;
        CCDressItemData ChangeValue;
        for (int i = 0; i < myList.Count; i++)
        {
            randomIndex = random.Next(0, myList.Count - 1);//随机一个集合中的下标
            if (randomIndex != i)//交换随机得到的下标和集合中当前的下标不相等
            {
                ChangeValue = myList[i]; //交换数据
                myList[i] = myList[randomIndex];
                myList[randomIndex] = ChangeValue;

            }
        }

        return myList;
    }

    List<int> GetRandonList(int size, Random rd)
    {
        List<int> _Ints = new List<int>();
        for (int i = 0; i < size; i++)
        {
            _Ints.Add(i);
        }
        // Each position i swaps with a random position from i to size-1. For example, size 3 can
        // turn [0,1,2] into [2,0,1], and every index appears exactly once.
        for (int i = 0; i < size; i++)
        {
            int pick = rd.Next(i, size);
            int _temp = _Ints[i];
            _Ints[i] = _Ints[pick];
            _Ints[pick] = _temp;
        }
        return _Ints;
    }
    #endregion

    public float GetFinishedScore()
    {
        // m_ProcessData scores the categories recorded by OnItemClick against the full number of
        // categories in the scene.
        DressCategory[] categorys = DressData.Instance.GetSceneCategory(m_CurSceneType);
        return m_ProcessData.GetFinishedScore(categorys.Length);
    }

    #region save Sprite and init score
    public void DestroySprite()
    {
        // Null entries are skipped, and the map is emptied afterwards.
        foreach (KeyValuePair<int, Sprite> _Ins in PlayerDesignSpr)
        {
            if (_Ins.Value != null)
            {
                GameObject.Destroy(_Ins.Value);
            }
        }
        PlayerDesignSpr.Clear();
    }

    Sprite GetGownSprite(int index)
    {
        // Returns null when no sprite is stored under the index.
        if (PlayerDesignSpr.ContainsKey(index))
        {
            return PlayerDesignSpr[index];
        }
        return null;
    }

    public int GetDressScore()
    {
        // A purchase-slot click outranks an ad click instead of adding to it, so the result is 0,
        // 20 or 35.
        int score = 0;
        if (m_IapButtonClicked)
        {
            score += 35;
        }
        else if (m_RvButtonClicked)
        {
            score += 20;
        }
        return score;
    }
    #endregion
}
