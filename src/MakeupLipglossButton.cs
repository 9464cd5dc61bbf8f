/*
 * Lip gloss item. While dragging, it hides the resting icon child, tilts the icon to m_MoveAngle
 * and holds the character in a looping face pose. Each move sends the screen position of
 * m_PaintTrans through MakeupPaintSignal. Release sends the button's name through
 * MakeupPaintEndSignal, clears the selection with onItemClick(null) and restores automatic
 * animation switching.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class MakeupLipglossButton : MakeupItemButton
{
	[SerializeField]
	private Transform m_PaintTrans;
	[SerializeField]
	private Transform m_StandbyAngle;
	[SerializeField]
	private Transform m_MoveAngle;
	[SerializeField]
	private Image m_BgImage;
	[SerializeField]
	private Image m_DragIcon;
	[SerializeField]
	private GameObject m_Shadow;
	[SerializeField]
	private GameObject moveTransChild;
	[Inject]
	public MakeupPaintSignal m_PaintSignal{get;set;}
	[Inject]
	public MakeupPaintEndSignal m_PaintEndSignal{get;set;}
	
	
	private Camera m_UICamera;
	
	protected override void Init()
	{
		base.Init();
		
		if(m_BgImage == null){
			Debug.LogError("m_BgIcon = bull");
		}
		// The item icon is used on both the background image and the moved child; the tool sprite
		// goes on m_DragIcon.
		CCLoad.SetSprite(m_BgImage, m_Data.iconPath, true);
		CCLoad.SetSprite(moveTransChild.GetComponent<Image>(), m_Data.iconPath, true);
		CCLoad.SetSprite(m_DragIcon, (m_Data as MakeupItemData_Tool).ToolPath, true);
		
		m_UICamera = GameMainController.UICamera;
	}
	
	protected override void OnDragIconStart()
	{
		base.OnDragIconStart();
		onItemClick.Invoke(this);
		moveTransChild.SetActive(false);
		m_MoveTrans.transform.localEulerAngles = m_MoveAngle.localEulerAngles;
		m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby_loop);
		m_Character.Animation.SetAutoSwithEnable(false);
	}
	
	protected override void OnDragIconMove(PointerEventData eventData)
	{
		base.OnDragIconMove(eventData);
		
		// The paint point is the tip transform, projected through the UI camera into screen
		// pixels.
		m_PaintSignal.Dispatch(m_UICamera.WorldToScreenPoint(m_PaintTrans.position));
	}
	
	protected override void OnDragIconEnd(PointerEventData eventData)
	{
		base.OnDragIconEnd(eventData);
		m_PaintEndSignal.Dispatch(transform.name);
		onItemClick.Invoke(null);
		m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby);
		m_Character.Animation.SetAutoSwithEnable(true);
	}

	public override void MoveBackFinish()
	{
		base.MoveBackFinish();
		// The resting pose uses a fixed local offset of 92.2 on x and the standby angle. It shows
		// the icon child again and refills the background to a fill amount of 1, which is full.
		m_MoveTrans.transform.localPosition = new Vector3(92.2f,0,0);
		m_MoveTrans.transform.localEulerAngles = m_StandbyAngle.localEulerAngles;
		moveTransChild.SetActive(true);
		m_BgImage.fillAmount = 1;
	}
}
