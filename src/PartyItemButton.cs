/*
 * An item button in a scroll list that carries a category and a 1-based index and shows its icon
 * and a selection marker. Once SetLockState has attached a lock control, clicks made while locked
 * open the rewarded offer through ShowRV instead of reaching onItemClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class PartyItemButton : CCScrollDragButton 
{
	[SerializeField]
	private Image m_Icon;
	[SerializeField]
	private GameObject m_Selected;
	public PartyCategory m_Category;
	public int m_index;
    private ButtonStateControl m_StateControl; // 状态控制

    public string flurryKey; 

	public static PartyItemButton Create(PartyCategory category,int index,Transform parent)
	{
		PartyItemButton button = CCLoad.Load<PartyItemButton>("button/PartyItemButton", parent);
		button.InitInfo(category,index);
        return button;
	}

    protected void InitInfo(PartyCategory category, int index)
	{
        // Init is a virtual hook called before the category and index are stored here, so an
        // override cannot rely on them.
        Init();
		Selected = false;

		m_Category = category;
		m_index = index;
		m_Icon.SetSprite(category.GetItemSpritePath(index),true);
	}

    protected override void Start()
    {
        base.Start();
    }

	public bool Selected
	{
		set
		{
			if (value)
			{
				m_Selected.SetActive (true);
			}
			else
			{
				m_Selected.SetActive (false);
			}
		}
	}

    protected virtual void Init()
    {

    }
		
    public Action<PartyItemButton> onItemClick=t=>{};
	protected override void OnButtonClick()
	{
        // Without a call to SetLockState, m_StateControl stays null and every click goes through.
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
        }
        else
        {
            base.OnButtonClick();

		    onItemClick (this);
		
        }
	}

    protected override void OnStartDarg()
    {
        base.OnStartDarg();
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);
    }

    public void SetLockState(bool foreverLock,string key)
    {
        // Each call loads a new state object under this button and replaces the reference.
        m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state", this.transform);
        (m_StateControl as DressButtonState).foreverLock = foreverLock;
        m_StateControl.InitRVInfo(GameProductID.UltimateDance, key, CCMiniStoreType.DancePack);
        return;
    }
}
