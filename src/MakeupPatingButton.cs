/*
 * Painting item. It uses the same drag-to-paint flow as the lipstick, but the icon is drawn on
 * m_BgIcon. Dragging tilts the icon, loops the face pose and sends paint positions; release sends
 * the end signal with the button name and clears the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MakeupPatingButton : MakeupItemButton
{
	[SerializeField]
	private Image m_BgIcon;
	[SerializeField]
	private Transform m_PaintTrans;
	[SerializeField]
	private Transform m_StandbyAngle;
	[SerializeField]
	private Transform m_MoveAngle;
	[Inject]
	public MakeupPaintSignal m_PaintSignal{get;set;}
	[Inject]
	public MakeupPaintEndSignal m_PaintEndSignal{get;set;}

	private Camera m_UICamera;
	
	protected override void Init()
	{
		base.Init();

		// A missing m_BgIcon is only logged, and SetSprite is still called afterwards.
		if(m_BgIcon == null){
			Debug.LogError("m_BgIcon = bull");
		}
		CCLoad.SetSprite(m_BgIcon, m_Data.iconPath, true);

		m_UICamera = GameMainController.UICamera;
	}
	
	protected override void OnDragIconStart()
	{
		base.OnDragIconStart();
		onItemClick.Invoke(this);
		m_MoveTrans.transform.localEulerAngles = m_MoveAngle.localEulerAngles;
		m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby_loop);
		m_Character.Animation.SetAutoSwithEnable(false);
	}

	protected override void OnDragIconMove(PointerEventData eventData)
	{
		base.OnDragIconMove(eventData);

		// The tip transform is converted to screen pixels through the UI camera before dispatch.
		m_PaintSignal.Dispatch(m_UICamera.WorldToScreenPoint(m_PaintTrans.position));
	}
	
	protected override void OnDragIconEnd(PointerEventData eventData)
	{
		base.OnDragIconEnd(eventData);
		m_PaintEndSignal.Dispatch(transform.name);
		onItemClick.Invoke(null);
		m_Character.Animation.SetAutoSwithEnable(true);
		m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby);
	}

	public override void MoveBackFinish()
	{
		base.MoveBackFinish();
		// On return, position and angle snap to the standby marker transform.
		m_MoveTrans.transform.position = m_StandbyAngle.position;
		m_MoveTrans.transform.localEulerAngles = m_StandbyAngle.localEulerAngles;
	}
}
