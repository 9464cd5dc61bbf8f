/*
 * A hair salon item button that shows one dress item and reports clicks, drags and move-back to
 * its owner through delegates. Create loads the prefab, sets the step category, data and icon
 * index, then calls InitInfo, which builds the icon by category: a headdress sprite, a dye-color
 * sprite, or a loaded comb object with a brush sprite inside it. A lock overlay added by
 * SetLockState intercepts clicks while locked. Press scaling and drag-end reset act on Duicon, the
 * object that holds the visible icon.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

/// <summary>
/// 发型item 按钮
/// </summary>
public class HairSalonItemButton : CCScrollDragButton
{
    public CCDressItemData hairDressData;

    public HairSalonStepType categoryStep = HairSalonStepType.None;

    [SerializeField] private GameObject m_Selected;
    [SerializeField] private Image iconImage;

    private HairSalonButtonState m_StateControl;

    /// <summary>
    /// For head dress and hair color this is the icon image itself; for the other categories it is
    /// the loaded object that the icon image is moved into.
    /// </summary>
    private GameObject Duicon = null; //最新开发需求,提出隐藏Icon显示开发规范的Duicon

    /// <summary>
    /// 当前道具的颜色 (只有染色的时候有效)
    /// </summary>
    public Color hairColor;

    /// <summary>
    /// 头形 颜色的Icon 的位置下标
    /// </summary>
    public int iconIndex = 0;

    /// <summary>
    /// 第一次加载的时候是否选中
    /// </summary>
    public bool m_MoveSelectSprite = false;

    public bool InSelected = false;

    private bool isMoveOut;

    /// <summary>
    /// Each callback starts as an empty lambda, so the button can invoke them before any owner
    /// assigns one.
    /// </summary>
    public System.Action<HairSalonItemButton> onHairItemClick = t => { };

    public System.Action<CCDragButton> onDressDragStart = t => { };

    public System.Action<HairSalonItemButton, DragMoveType> onDressDragMove = (t, d) => { };

    public System.Action<HairSalonItemButton, DragMoveType> onDressDragEnd = (t, d) => { };

    public System.Action<HairSalonItemButton, Action<bool>> onMoveBackFinish = (t, d) => { };



    public GameObject selected { get { return m_Selected; } }

    protected override void OnButtonClick()
    {
        // A locked item opens its unlock offer and skips the base click and onHairItemClick.
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }

        base.OnButtonClick();
        onHairItemClick(this);
    }

    /// <summary>
    /// 创建
    /// </summary>
    public static HairSalonItemButton Create(Transform parent, CCDressItemData _data, HairSalonStepType category,
        int pIconIndex = 0)
    {
        HairSalonItemButton button = CCLoad.Load<HairSalonItemButton>("hair_item", parent);

        // These fields are set before InitInfo because InitInfo chooses the icon by categoryStep
        // and ColorPath reads iconIndex.
        button.categoryStep = category;
        button.hairDressData = _data;
        button.iconIndex = pIconIndex;

        button.InitInfo(_data);
        return button;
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

    /// <summary>
    /// 根据数据初始化物体
    /// </summary>
    public void InitInfo(CCDressItemData _data)
    {
        hairDressData = _data;

        if (categoryStep == HairSalonStepType.HeadDress)
        {
            string url = HeadDressPath();
            iconImage.sprite = CCLoad.LoadSprite(url);
            Duicon = iconImage.gameObject;
            iconImage.SetNativeSize();
        }
        else if (categoryStep == HairSalonStepType.HairColor)
        {
            string url = ColorPath();
            iconImage.sprite = CCLoad.LoadSprite(url);
            Duicon = iconImage.gameObject;
            iconImage.SetNativeSize();
        }
        else
        {
            // The comb object is loaded under this button and pushed to local z -2; the icon image
            // is then reparented into it.
            string efficPath = CombPath(_data);
            string spritePath = string.Empty;

            Duicon = CCLoad.LoadGameObject(efficPath, transform, true);
            var rect = Duicon.GetComponent<RectTransform>();
            Duicon.transform.SetLocal_Z(-2);

            if (_data.category == DressCategory.HairFront)
            {
                // Front hair gets a 68 by 108 frame and the first brush sprite, back hair a 160 by
                // 160 frame and the second.
                rect.SetSize(new Vector2(68, 108));
                spritePath = "hairsalon_brushe_000";
            }

            if (_data.category == DressCategory.HairBack)
            {
                rect.SetSize(new Vector2(160, 160));
                spritePath = "hairsalon_brushe_001";
            }

            iconImage.transform.SetParent(Duicon.transform);
            iconImage.sprite = CCLoad.LoadSprite(spritePath);
            iconImage.SetNativeSize();
        }
    }

    public void SetLockState(bool foreverLock, string key)
    {
        // The lock overlay is loaded as a child at local z -3, one step beyond the icon's -2.
        m_StateControl = CCLoad.Load<HairSalonButtonState>("HairSalonButtonState", this.transform);
        m_StateControl.foreverLock = foreverLock;
        m_StateControl.transform.SetLocal_Z(-3);
        m_StateControl.InitRVInfo(GameProductID.AllItems, key, CCMiniStoreType.Normal);
    }

    /// <summary>
    /// 头饰图片名称
    /// </summary>
    /// <returns>The dress path.</returns>
    private string HeadDressPath()
    {
        // Zero-pads itemIndex to three digits, so itemIndex 7 gives girl_deco_007.
        return string.Format("girl_deco_{0:D3}", hairDressData.itemIndex);
    }

    /// <summary>
    /// 发色 染色图片名称
    /// </summary>
    /// <returns>The path.</returns>
    private string ColorPath()
    {
        // Uses iconIndex, not the item data, padded to two digits: 3 gives hair_dye_03.
        return string.Format("hair_dye_{0:D2}", iconIndex);
    }

    /// <summary>
    /// 梳理图片名称
    /// </summary>
    /// <returns>The path.</returns>
    /// <param name="_data">Data.</param>
    private string CombPath(CCDressItemData _data)
    {
        // The category text from CCEnum.Get fills both {1} slots, and itemIndex 5 fills {0:D3} as
        // 005.
        return string.Format("UI/bride/{1}/DUICON_bridge_{1}_{0:D3}_color_001", _data.itemIndex,
            CCEnum.Get(_data.category, 0));
    }

    protected override void OnButtonPress(bool press)
    {
        // No press scaling while dragging or returning, so the drag and move-back keep control of
        // the icon.
        if (InDrag)
        {
            return;
        }

        if (InMoveBack)
        {
            return;
        }

        float factor = press ? 1.1f : 1f;

        if (m_UsePressAnim)
        {
            // Pressing scales the icon to 1.1 times _localScale; releasing returns it to
            // _localScale.
            Duicon.transform.localScale = _localScale * factor;
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Measured before the base drag starts; a first delta of (5, 2) counts as a horizontal
        // move out of the list.
        isMoveOut = (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y));
        base.OnBeginDrag(eventData);
        onDressDragStart(this);

        //播放2D点击音效 音效可以可配置
        CCSound.Play(m_SoundType);
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        if (!InDrag) { return; }

        // The owner hears every move while dragging, but the base drag movement only runs when the
        // scene status is Play.
        onDressDragMove(this, CurMoveType);

        if (GameMainController.SceneStaus != SceneStatus.Play) { return; }

        base.OnCCDragMove(eventData);
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        onDressDragEnd(this, CurMoveType);
        // Resets the icon scale to one, undoing any press scaling.
        Duicon.transform.localScale = Vector3.one;

        base.OnCCDragEnd(eventData);
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();

        if (m_MoveSelectSprite)
        {
            // With m_MoveSelectSprite set, the selection marker is moved back under this button at
            // unit scale and no longer takes raycasts.
            m_Selected.transform.SetParent(transform);
            m_Selected.transform.localScale = Vector3.one;
            m_Selected.GetComponent<Image>().raycastTarget = false;
        }

        // The owner decides whether the item ends up selected by calling OnDressSelected; a false
        // answer leaves the selection as it was.
        onMoveBackFinish(this, OnDressSelected);
    }

    private void OnDressSelected(bool pSelected)
    {
        if (pSelected)
        {
            SetSelected();
            selected.GetComponent<Image>().enabled = true;
        }
    }
}
