/*
 * Base class for draggable makeup items. Create loads a prefab named by the item's category type,
 * and InitInfo stores the data and guide control, assigns a free, RV or IAP state from the item
 * index, and calls the virtual Init hook. Start points the inherited drag machinery at
 * m_MoveTrans. A press claims the shared CCDragButton.m_CurDrag slot, and the first move decides
 * between scrolling the list and dragging the icon. On release the icon returns to where it
 * started, and subclasses paint through the OnDragIconStart, OnDragIconMove and OnDragIconEnd
 * hooks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

using System.IO;

using strange.extensions.context.impl;


public class MakeupItemButton : CCScrollDragButton
{
	[SerializeField]
	protected Transform m_MoveTrans;
	protected MakeupItemData m_Data;
	protected ButtonStateControl m_ButtonStateControl;
	/// <summary>
	/// Taken from the character manager in Start; subclasses use it to drive face animations during
	/// a drag.
	/// </summary>
	protected CCCharacterControl m_Character;
	
	[Inject]
	public TabTale.Zenmenia.GameData m_GameData { get; set; }

	[Inject]
	public CCCharacterManager m_CharacterManager { get; set;  }

	protected MakeupGuideControl m_GuideControl;
	protected MakeupClearControl m_ClearControl;
	/// <summary>
	/// Starts as an empty delegate; subclasses invoke it with this button on drag start and with
	/// null on drag end.
	/// </summary>
	public Action<MakeupItemButton> onItemClick = delegate(MakeupItemButton t) {};

	public static MakeupItemButton Create(MakeupItemData data, MakeupGuideControl guide, MakeupClearControl clear, Transform parent)
	{
		string name = data.belongCategoryData.type.GetItemButtonPrefabsName();
		MakeupItemButton itemButton = CCLoad.Load<MakeupItemButton>(name, parent);
		itemButton.InitInfo(data, guide, clear);
		return itemButton;
	}

	protected void InitInfo(MakeupItemData data, MakeupGuideControl guide, MakeupClearControl clear)
	{
		m_Data = data;
		m_GuideControl = guide;
		m_ClearControl = clear;
		name = Path.GetFileNameWithoutExtension(data.iconPath);
		InitButtonState(data.index, data.key);
		Init();
	}

	protected override void Start()
	{
		base.Start();
		m_Character = m_CharacterManager.MainCharacter;
		// Records the parent of m_MoveTrans so ButtonMoveBack can reparent the icon after a drag,
		// and makes m_MoveTrans the transform the inherited drag code works on.
		m_StartParent = m_MoveTrans.parent;
		m_DragTransform = m_MoveTrans;
	}

	public MakeupItemData Data
	{
		get{
			return m_Data;
		}
	}

	protected void InitButtonState(int index, string flurrykey)
	{
		m_ButtonStateControl = GetComponentInChildren<ButtonStateControl>();
		// Prefabs without a ButtonStateControl child skip the lock setup and are not registered
		// with SceneItemData.
		if(m_ButtonStateControl == null){
			return;
		}
		// The state cycles by index. Indices 0, 3 and 6 are free and hide the state widget, 1, 4
		// and 7 are RV, and 2, 5 and 8 are IAP; for example 7 % 3 = 1 gives RV. A negative index
		// gives a negative remainder and matches no branch.
		int resultType = index % 3;
		if(resultType == 0){
			m_ButtonStateControl.gameObject.SetActive(false);
			SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Free);
		}else if(resultType == 1){
			m_ButtonStateControl.InitRVInfo(GameProductID.AllItems, flurrykey, false);
			SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Rv);
		}else if(resultType == 2){
			// The last argument is the only difference between the RV and IAP setups.
			m_ButtonStateControl.InitRVInfo(GameProductID.AllItems, flurrykey, true);
			SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Iap);
		}
	}

	protected virtual void Init()
	{
	}
	
	protected override void OnButtonClick()
	{
		base.OnButtonClick();
		if(m_ButtonStateControl != null){
			// On a plain click the return value of ShowRV is ignored; only OnStartDarg uses it to
			// cancel a drag.
			m_ButtonStateControl.ShowRV();
		}
		if(SceneItemData.Instance.GetDropType(gameObject) == ButtonDropStarType.Free){
			CCFlurry.Count("RV_Category_Free_Item_Clicked", "clicked", m_Data.key);
		}
	}

	/// <summary>
	/// Raises the pointer down event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public override void OnPointerDown( PointerEventData eventData )
	{
		if( InDrag ) {
			return;
		}
		
		if( InMoveBack ) {
			return;
		}
		
		// Only one drag button may be active at a time. A press is ignored while another button
		// holds the static slot; otherwise this button claims it, even if the status check below
		// then returns early.
		if( CCDragButton.m_CurDrag != null ) {
			return;
		}
		
		if( CCDragButton.m_CurDrag == null ) {
			CCDragButton.m_CurDrag = this;
		}
		
		if (GameMainController.SceneStaus != SceneStatus.Play) {
			return;
		}

		OnButtonPress(true);
		// The start positions are recorded for ButtonMoveBack, and the drag guide stops while the
		// user is interacting.
		startPos = m_MoveTrans.position;
		startLocalPos = m_MoveTrans.localPosition;
		m_GuideControl.StopDragGuide();
	}
	
	/// <summary>
	/// Raises the CC start darg event.
	/// </summary>
	protected override void OnStartDarg()
	{
		base.OnStartDarg();
		// When ShowRV returns true, the drag is ended at once through OnCCDragEnd with null event
		// data, before OnDragIconStart runs.
		if(m_ButtonStateControl != null && m_ButtonStateControl.ShowRV()){
			OnCCDragEnd(null);
			return;
		}
		if(SceneItemData.Instance.GetDropType(gameObject) == ButtonDropStarType.Free){
			CCFlurry.Count("RV_Category_Free_Item_Clicked", "clicked", m_Data.key);
		}
		OnDragIconStart();
	}

	/// <summary>
	/// Raises the CC drag move event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	protected override void OnCCDragMove(PointerEventData eventData)
	{
		if( InMoveBack ) {
			return;
		}
		
		if( !InDrag ) {
			return;
		}
		
		if( !m_EnableMove && m_ScrollView != null ) {
			m_ScrollView.OnDrag(eventData);
			return ;
		}
		
		if( CurMoveType == DragMoveType.None ) {
			// The first move after the press fixes the move type from the offset between
			// DragStartPos and the pointer, and later moves reuse it.
			CurMoveType = GetMoveType(DragStartPos, eventData.position);
			
			if( CurMoveType == m_ScrollView.DragType ) {
				// For a scroll-direction move, the press look is released and the gesture is
				// handed to the scroll view.
				base.OnButtonPress(false);
				
				if( m_ScrollView != null ) {
					m_ScrollView.OnDragStart(eventData);
				}
			}else if ( CurMoveType == m_DefaultDragType ) {
				// Reparenting to DragRoot lets the icon move outside the list; ButtonMoveBack
				// restores m_StartParent.
				m_MoveTrans.SetParent(m_ScrollView.DragRoot.transform);
				OnStartDarg();
			}
			
		}else {
			if( CurMoveType == m_DefaultDragType ) {
				// m_EnableSetPos decides whether the icon follows the pointer during an icon drag.
				if(m_EnableSetPos){
					OnDragIconMove(eventData);
				}
			} else {
				// While scrolling, the icon keeps its original sibling order in the list.
				m_MoveTrans.SetSiblingIndex(startSiblingIndex);
				if( m_ScrollView != null ) {
					m_ScrollView.OnDrag(eventData);
				}
			}
		}
	}

	/// <summary>
	/// Raises the CC drag end event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		if( InMoveBack ) {
			return;
		}
		
		if( !InDrag ) {
			return;
		}
		m_MoveTrans.SetSiblingIndex(startSiblingIndex);

		if( !m_EnableMove && m_ScrollView != null ) {
			m_ScrollView.OnDragEnd(eventData);
		}else if( CurMoveType == m_DefaultDragType || CurMoveType == DragMoveType.None ) {
		                        ButtonMoveBack();
			OnDragIconEnd(eventData);
		}else if( m_ScrollView != null ) {
			m_ScrollView.OnDragEnd(eventData);
		}
		

		// This cleanup runs on every path. It re-enables touch, clears the scroll view's drag
		// flag, releases the press look and restarts the guide after a delay.
		InitStatus();
		m_MainCtrl.SetTouchEnable(true);
		m_ScrollView.InDrag = false;
		base.OnButtonPress(false);
		m_GuideControl.PlayDragGuideWithDelay();
	}
	
	protected void ButtonMoveBack()
	{
		// The return is instant, not animated, so InMoveBack is only raised for the duration of
		// this call.
		InMoveBack = true;
		m_MoveTrans.SetParent(m_StartParent);
		m_MoveTrans.SetSiblingIndex(startSiblingIndex);
		m_MoveTrans.position = startPos;
		m_MainCtrl.SetTouchEnable(true);
		// Subclasses override MoveBackFinish to reset the pose after parent, sibling order and
		// position have been restored.
		MoveBackFinish();
		InMoveBack = false;
	}

	/// <summary>
	/// Raises the drag icon start event.
	/// </summary>
	protected virtual void OnDragIconStart()
	{
		CCSound.Play(m_SoundType);
		m_GuideControl.PlayFinger(m_Data.belongCategoryData.type, transform);
		// The icon is reset to the stored _localScale each time an icon drag begins.
		m_MoveTrans.localScale = _localScale;
	}
	
	/// <summary>
	/// Raises the drag icon move event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	protected virtual void OnDragIconMove(PointerEventData eventData)
	{
		// The pointer's screen position is converted to a UI world position so the icon sits under
		// the finger.
		m_MoveTrans.position = CCTool.GetScreenToUIWorldPos(eventData.position);
	}
	
	/// <summary>
	/// Raises the drag icon end event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	protected virtual void OnDragIconEnd(PointerEventData eventData)
	{
		// The guide finger is hidden when an icon drag ends.
		m_GuideControl.FingerGuide.HideFinger();
	}
}
