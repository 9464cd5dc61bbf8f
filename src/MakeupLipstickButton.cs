/*
 * Lipstick item. It follows the lip gloss drag-to-paint flow, but only puts the icon on the moved
 * image, and on return it snaps position and angle to the m_StandbyAngle transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class MakeupLipstickButton : MakeupItemButton
{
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
		// GetComponentInChildren also searches m_MoveTrans itself, so the first Image found there
		// or below gets the icon.
		CCLoad.SetSprite(m_MoveTrans.GetComponentInChildren<Image>(), m_Data.iconPath, true);
		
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
		
		// Each move reports the tip's screen position, taken through the UI camera, for painting.
		m_PaintSignal.Dispatch(m_UICamera.WorldToScreenPoint(m_PaintTrans.position));
	}
	
	protected override void OnDragIconEnd(PointerEventData eventData)
	{
		base.OnDragIconEnd(eventData);
		m_PaintEndSignal.Dispatch(transform.name);
		onItemClick.Invoke(null);
		// Here auto switching is re-enabled before the standby animation is played, the reverse of
		// the lip gloss order.
		m_Character.Animation.SetAutoSwithEnable(true);
		m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby);
	}
	
	public override void MoveBackFinish()
	{
		base.MoveBackFinish();
		// Both the world position and the local angle come from the standby marker transform.
		m_MoveTrans.transform.position = m_StandbyAngle.position;
		m_MoveTrans.transform.localEulerAngles = m_StandbyAngle.localEulerAngles;
	}
}
