/*
 * A colour swatch for the current dress item. Init stores the item data and stamps this button's
 * colorIndex onto it. It then loads the matching swatch sprite and sets up a lock for certain
 * indices. A click on a locked swatch calls ShowRV instead of raising onColorClick. Selection is
 * tracked in a static field, so selecting one swatch clears the highlight of the one selected
 * before it. AddDress applies the stored item to a character.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DressColorButton : CCButton
{
    public Action<DressColorButton> onColorClick = delegate{};

    [SerializeField]
    private int colorIndex = 1;

    [Inject]
    public GameMainController m_MainCtrl{ get; set; }

    [Inject]
    public DressSceneChangeDress dressChange {get;set;}

    [SerializeField]
    private Image m_ImageColor;

    [SerializeField]
    private GameObject m_Selected;

    /// <summary>
    /// Shared by all instances. It holds the last swatch passed to SetSelected so the next
    /// selection can clear that swatch's highlight.
    /// </summary>
    private static DressColorButton m_SelectedButton;

    private bool InSelected;

    public CCDressItemData dressItemData;

    private ButtonStateControl m_StateControl;

    protected override void Start ()
    {
        base.Start ();
        m_ImageColor = GetComponent<Image> ();
    }

    protected override void AddListeners ()
    {
        base.AddListeners ();
    }

    protected override void RemoveListeners ()
    {
        base.RemoveListeners ();
    }

    protected override void OnButtonClick ()
    {
        // On a locked swatch only ShowRV runs; base click handling and onColorClick are skipped.
        if(m_StateControl != null && m_StateControl.IsLocked){
            m_StateControl.ShowRV();
            return;
        }

        base.OnButtonClick ();
        onColorClick (this);
    }

    public void SetSelected()
    {
        InSelected = true;
        m_Selected.SetActive (true);
        // Selecting the current swatch again skips the unselect step, which would otherwise hide
        // the highlight that was just shown.
        if (m_SelectedButton != this) {
            if (m_SelectedButton != null) {
                m_SelectedButton.SetUnSeclected ();
            }
            m_SelectedButton = this;
        }
    }

    public void SetUnSeclected()
    {
        InSelected = false;
        m_Selected.SetActive (false);
    }

    public void SetSprite(CCColorType type)
    {
        string path = string.Empty;
        m_ImageColor.sprite = CCLoad.LoadSprite(path);
        m_ImageColor.SetNativeSize ();
    }

    /// <summary>
    /// The category signal goes out before the dress is added to the scene's character.
    /// </summary>
    public void AddDress(CCCharacterControl character)
    {
        dressChange.Dispatch(dressItemData.category);
        character.Dress.AddDress(dressItemData);
    }

    public void Init(CCDressItemData data){
        dressItemData = data;
        dressItemData.colorIndex = colorIndex;
        var spriteName = m_MainCtrl.gameData.ChangeColorBtnSpriteName(data, colorIndex);
        m_ImageColor.sprite = CCLoad.LoadSprite(spriteName);
        m_ImageColor.SetNativeSize();
        if(colorIndex == data.colorIndex){
            SetSelected();
        }

        InitLock();
    }

    private void InitLock()
    {
        // Only colour indices 2 and 4 get a lock. The state control is loaded once and reused on
        // later Init calls. Its key joins the category name with a three-digit item index and a
        // three-digit colour index, so item 7 in colour 2 of Hair gives "Hair_007_002".
        if(colorIndex == 2||colorIndex==4){
            if(m_StateControl == null){
                m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState", transform);
            }
            var name = string.Format ("{0}_{1:D3}_{2:D3}", dressItemData.category.ToString(),
                dressItemData.itemIndex, dressItemData.colorIndex);
            m_StateControl.InitRVInfo(GameProductID.AllItems, name, CCMiniStoreType.Normal);
        }
    }
}
