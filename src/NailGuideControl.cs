using UnityEngine;

/// <summary>
/// Nail salon hints: a finger dragging from the list to a nail when a category opens, and a tap on
/// the nail while an item is held.
/// </summary>
public class NailGuideControl : MonoBehaviour
{
	// The middle finger's nail, which the hints point at.
	private const int GuideNail = 3;

	[SerializeField]
	private CCGuideManager m_FingerGuide;

	private NailColliderControl m_ColliderControl;
	private NailCategory m_Category;
	private Vector3 m_StartPos;

	public void InitGuide(NailColliderControl colliderControl)
	{
		m_ColliderControl = colliderControl;
	}

	public void StopFinger()
	{
		m_FingerGuide.Drag.Stop();
		m_FingerGuide.HideHandClick();
	}

	/// <summary>
	/// startPos is the category's first item.
	/// </summary>
	public void ShowCategoryGuide(NailCategory category, Vector3 startPos)
	{
		m_Category = category;
		m_StartPos = startPos;
		m_FingerGuide.Drag.Play(startPos, GetNailUIPos());
	}

	public void ShowGuide(NailCategory category)
	{
		m_FingerGuide.Drag.Stop();
		m_FingerGuide.ShowHandClick(GetNailUIPos());
	}

	/// <summary>
	/// Accessories are shown from the far camera; once it is in place the drag hint is aimed
	/// again.
	/// </summary>
	public void InitAccessoryPosition()
	{
		if (m_Category == NailCategory.Accessory)
		{
			m_FingerGuide.Drag.Play(m_StartPos, GetNailUIPos());
		}
	}

	private Vector3 GetNailUIPos()
	{
		return CCTool.GetScreenToUIWorldPos(m_ColliderControl.GetNailScreenPos(GuideNail));
	}
}
