using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Last button of every makeup list: dropped on the face, it wipes the makeup last put on with the
/// current category's tools.
/// </summary>
public class MakeupClearButton : MakeupItemButton
{
	[Inject]
	public MakeupClearSignal m_ClearSignal { get; set; }

	public static MakeupClearButton CreateClearButton(Transform parent)
	{
		return CCLoad.Load<MakeupClearButton>("makeup_item_clear", parent);
	}

	/// <summary>
	/// The clear entry belongs to the category it is listed in and is always free.
	/// </summary>
	public void SetData(MakeupCategoryTypeData data, MakeupClearControl clear, MakeupGuideControl guide)
	{
		MakeupItemData clearData = new MakeupItemData();
		clearData.belongCategoryData = data;
		clearData.key = "makeup_clear";
		clearData.iconPath = "Makeup/Icon/makeup_clear";
		InitInfo(clearData, guide, clear);
	}

	protected override void OnDragIconEnd(PointerEventData eventData)
	{
		base.OnDragIconEnd(eventData);
		if (m_ClearControl.IsTouchCollider(MakeupClearTag.Face))
		{
			m_ClearSignal.Dispatch();
		}
	}
}
