using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// A nail salon item in the list: lifted out and dropped on a nail, it is put on that nail. The
/// clear button at the end of each list puts the category's default back.
/// </summary>
public class NailItemButton : CCScrollDragButton
{
	[Inject]
	public CCCharacterManager m_CharacterManager { get; set; }

	private NailItemData m_Data;
	private ButtonStateControl m_ButtonStateControl;
	private NailColliderControl m_ColliderControl;
	private NailGuideControl m_GuideControl;
	private bool m_Lifted;

	public Action<NailItemButton> onItemFinished = delegate (NailItemButton t) { };
	// true while an item is held over the hand.
	public Action<NailCategory, bool> onItemWork = delegate (NailCategory c, bool inWork) { };

	public static NailItemButton Create(NailItemData data, Transform parent)
	{
		NailItemButton button = CCLoad.Load<NailItemButton>("Nail/nail_item", parent);
		button.m_Data = data;
		button.GetComponentInChildren<Image>().SetSprite("Nail/Icon/" + data.key, true);
		return button;
	}

	public static NailItemButton CreateClearButton(NailItemData data, Transform parent)
	{
		NailItemButton button = CCLoad.Load<NailItemButton>("Nail/nail_item_clear", parent);
		button.m_Data = data;
		return button;
	}

	public NailItemData Data
	{
		get { return m_Data; }
	}

	public void SetControl(NailColliderControl colliderControl, NailGuideControl guideControl)
	{
		m_ColliderControl = colliderControl;
		m_GuideControl = guideControl;
	}

	/// <summary>
	/// The lock follows the list position: 0, 3, 6 are free, 1, 4, 7 reward-video, 2, 5, 8
	/// purchase.
	/// </summary>
	public void InitButtonState(int index, string flurryKey)
	{
		m_ButtonStateControl = GetComponentInChildren<ButtonStateControl>();
		if (m_ButtonStateControl == null)
		{
			return;
		}
		int resultType = index % 3;
		if (resultType == 0)
		{
			m_ButtonStateControl.gameObject.SetActive(false);
			SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Free);
		}
		else if (resultType == 1)
		{
			m_ButtonStateControl.InitRVInfo(GameProductID.AllItems, flurryKey, false);
			SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Rv);
		}
		else
		{
			m_ButtonStateControl.InitRVInfo(GameProductID.AllItems, flurryKey, true);
			SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Iap);
		}
	}

	/// <summary>
	/// A locked item shows its unlock offer and goes back to the list.
	/// </summary>
	protected override void OnStartDarg()
	{
		base.OnStartDarg();
		if (m_ButtonStateControl != null && m_ButtonStateControl.ShowRV())
		{
			StopDrag();
			return;
		}
		m_Lifted = true;
		m_GuideControl.StopFinger();
		onItemWork(m_Data.category, true);
	}

	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		if (m_Lifted)
		{
			m_Lifted = false;
			int nail = m_ColliderControl.GetTouchNail(eventData.position);
			if (nail > 0)
			{
				m_CharacterManager.MainCharacter.Dress.NailControl.SetItem(m_Data, nail);
				onItemFinished(this);
			}
			onItemWork(m_Data.category, false);
		}
		base.OnCCDragEnd(eventData);
	}
}
