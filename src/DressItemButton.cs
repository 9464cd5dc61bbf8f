/*
 * A draggable dress-item tile. Create loads the tile from a resource, and LoadIconPrefabs or
 * SetIconImage then attaches the item data. Index, Category and ItemData read that data, so one of
 * those methods must run first. A click first checks the optional lock created by SetLockState and
 * calls ShowRV when the tile is locked; otherwise it raises onDressItemClick. Drag start, move and
 * end are forwarded to their callbacks together with the current move type. MoveBackFinish hands
 * OnDressSelected to onMoveBackFinish, so the subscriber decides whether the tile becomes
 * selected.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DressItemButton : CCScrollDragButton
{
    /// <summary>
    /// Every callback starts as an empty delegate, so it can be invoked when nothing has
    /// subscribed.
    /// </summary>
    public Action<CCDragButton>
        onDressDragStart = delegate { };

    public Action<DressItemButton>
        onDressItemClick = delegate { };

    public Action<DressItemButton,DragMoveType>
        onDressDragMove = delegate { };

    public Action<DressItemButton,DragMoveType>
        onDressDragEnd = delegate { };

    public Action<DressItemButton,Action<bool>>
        onMoveBackFinish = delegate { };

    [SerializeField]
    private GameObject m_Selected;

    public GameObject selected
    {
        get { return m_Selected;}
    }

    [SerializeField]
    private Image m_icon;

  
    [Inject]
    public CCCharacterManager m_CharacterMgr{get;set;}
    [Inject]
    public GameGoldModel m_gold{get;set;}

	[SerializeField]
	private GameObject root;
    public bool m_MoveSelectSprite;
    public bool InSelected;

    private DressButtonState m_StateControl;

    private CCDressItemData m_ItemData;
    public int Index {
        get{
            return m_ItemData.itemIndex;
        }
    }
    public DressCategory Category { 
        get{
            return m_ItemData.category;
        }
    }

    public CCDressItemData ItemData{
        get{
            return m_ItemData;
        }
    }

    [SerializeField]
    private GameObject Duicon;

    private GameObject DuiconBg;

    public string m_FlurryKey;

    public static DressItemButton Create(Transform parent, CCDressItemData _data)
    {
        return CCLoad.Load<DressItemButton>("dress_item", parent);
    }

    public void LoadIconPrefabs(CCDressItemData _data)
    {
        m_ItemData = _data;
        LoadBridegroomHairBg();
        name = _data.GetDressItemName();
        // The label is filled with the category, a three-digit item index and a three-digit colour
        // index, and is then disabled further down so it does not show.
        GetComponentInChildren<Text>().text = string.Format("{0}_{1:D3}_color_{2:D3}",_data.category,_data.itemIndex,_data.colorIndex);

        var path = _data.GetDressIconPath(gameObject.name);
        // Body icons are set as sprites; every other category sets a material from the same path.
        if (Category == DressCategory.Body)
        {
            m_icon.SetSpriteWithRealPath(path, true);
        }
        else
        {
            m_icon.SetMaterialWithRealPath(path, true);
        }

        GetComponentInChildren<Text>().enabled = false;

        if (DuiconBg != null) {
            DuiconBg.transform.SetParent(Duicon.transform);
        }
    }

	private void LoadBridegroomHairBg(){
	    // Only boy-scene hair items activate root; all other items leave it unchanged.
	    if (m_ItemData.scene != DressType.Boy || m_ItemData.category != DressCategory.Hair)
	        return;

	    root.SetActive (true);
	}

    public void SetIconImage(CCDressItemData _data)
    {
        m_ItemData = _data;
        m_icon.gameObject.SetActive (true);
        m_icon.sprite = CCLoad.LoadSprite (_data.GetDressIconPath (gameObject.name));
        m_icon.SetNativeSize ();
    }

    protected override void OnButtonPress(bool press)
    {
        if (InDrag) return;
        if (InMoveBack)
            return;
        // A press scales Duicon to 1.1 times its stored scale and a release restores it. Both are
        // skipped while dragging or moving back.
        var scale = press ? 1.1f : 1f;
        if(m_UsePressAnim)
            Duicon.transform.localScale = _localScale * scale;
    }

    public void SetLockState(bool foreverLock, string key){
        // Loads a new state control as a child on every call and sets its z to -3. Necklace tiles
        // get a y of -20, and hair tiles in the boy dress scene get a y of -10.
        m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state", transform);

        m_StateControl.foreverLock = foreverLock;

        m_StateControl.transform.SetLocal_Z(-3);

        if(Category == DressCategory.Necklace){
            m_StateControl.transform.SetLocal_Y(-20);
        }

        m_StateControl.InitRVInfo(GameProductID.AllItems, key, CCMiniStoreType.Normal);

		if (m_ItemData.category == DressCategory.Hair && GameMainController.Instance.gameData.CurSceneID == GameSceneID.Dress_Boy)
        {
			CCTransformExtensions.SetLocal_Y (m_StateControl.transform, -10f);
		}
    }


    protected override void OnButtonClick()
	{
        if(m_StateControl != null && m_StateControl.IsLocked){
            m_StateControl.ShowRV();
            return;
        }

        base.OnButtonClick();
		
		onDressItemClick (this);
	}

    public void SetSelected()
    {
        m_Selected.SetActive(true);
        InSelected = true;
    }

    public void SetUnSelected()
    {
        m_Selected.SetActive(false);
        InSelected = false;
    }

    public void Switch()
    {
        if (InSelected)
        {
            SetUnSelected();
        }
        else
        {
            SetSelected();
        }
    }

    public bool EnableSelcted()
    {
        // Items with index 0 cannot be selected; any other index can.
        return Index != 0;
    }

    protected override void OnStartDarg()
    {
        base.OnStartDarg();
        onDressDragStart(this);
        CCSound.Play(m_SoundType);
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
       // Callbacks receive every move while dragging, but the base drag movement runs only when
       // the scene status is Play.
       if (!InDrag) return;
        onDressDragMove(this,CurMoveType);
        if (GameMainController.SceneStaus != SceneStatus.Play)
            return;
        base.OnCCDragMove(eventData);
    }


    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        onDressDragEnd(this,CurMoveType);
        // Resets Duicon to unit scale, which undoes any press scaling before base drag-end
        // handling runs.
        Duicon.transform.localScale = Vector3.one;
        base.OnCCDragEnd(eventData);
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();

        // When m_MoveSelectSprite is set, the highlight is reparented back to this tile at unit
        // scale and stops catching raycasts.
        if (m_MoveSelectSprite)
        {
            m_Selected.transform.SetParent(transform);
            m_Selected.transform.localScale = Vector3.one;
            m_Selected.GetComponent<Image>().raycastTarget = false;
        }
        onMoveBackFinish(this, OnDressSelected);
    }

    private void OnDressSelected(bool pSelected)
    {
        // A false result leaves the selection unchanged; true selects the tile and enables the
        // highlight image.
        if (pSelected)
        {
            SetSelected();
            selected.GetComponent<Image>().enabled = true;
        }
    }
}
