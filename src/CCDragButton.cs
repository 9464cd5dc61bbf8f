/*
 * Makes a UI element pressable and draggable. A press scales it up, a drag makes it follow the
 * pointer, and ending the drag glides it back to where it was pressed. The static m_CurDrag lets
 * one instance own the pointer at a time; it is released on pointer up, on disable or by Clear.
 * Dragging turns off game-wide touch through the injected controller, and the return coroutine
 * turns it back on. InDrag and InMoveBack stop a new press or drag from starting mid-drag or
 * mid-return.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System;
using strange.extensions.context.api;
using strange.extensions.mediation.api;
using TabTale;
using TioSdk;

public class CCDragButton : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, 
	IBeginDragHandler, IDragHandler, IEndDragHandler
{
	protected Vector3 _localScale;

	public GameButtonID m_ButtonID;

	protected Vector3 startPos;
	protected Vector3 startLocalPos;
	
	public GameAudioType m_SoundType = GameAudioType.Button_Normal;

	/// <summary>
	/// Shared by every instance; while another instance holds it, this one ignores pointer down,
	/// drag and click.
	/// </summary>
	public static CCDragButton m_CurDrag { get; set;}
	protected bool InDrag = false;
	protected bool InMoveBack = false;

	[Inject]
	public GameMainController m_MainCtrl {get;set;}

	public static void Clear()
	{
		m_CurDrag = null;
	}

	public System.Action<CCDragButton> onClick = t=>{};
	public System.Action<CCDragButton, bool> onPress = (button, press)=>{};
	public bool BackAnimation = true;

	//determine if needed to play button press animation
	public bool m_UsePressAnim = true;

	protected override void Awake ()
	{
		base.Awake ();

		_localScale = transform.localScale;
	}

	protected override void Start ()
	{
		base.Start ();
		startPos = transform.position;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (GameMainController.SceneStaus != SceneStatus.Play) return;
		
		OnButtonClick();
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (InDrag) return;
		if (InMoveBack) return;

		if (m_CurDrag != null) return;

		// The claim comes before the scene status check, so a press outside Play still holds the
		// slot until pointer up.
		if (m_CurDrag == null)
			m_CurDrag = this;

		if (GameMainController.SceneStaus != SceneStatus.Play) return;
		
		OnButtonPress (true);

		// Captured on each press, so the return target is wherever the button sat when it was
		// pressed.
		startPos = transform.position;
		startLocalPos = transform.localPosition;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		//otherwise two objects animate when transition to Dress_Girl
		transform.localScale = _localScale * 1f;

		if (m_CurDrag != this) return;		

		m_CurDrag = null;
		
		OnButtonPress (false);		
	}


	protected virtual void OnButtonPress(bool press)
	{
		if (InDrag) return;
		if (InMoveBack) return;
		
		float scale = press ? 1.1f : 1f;
		
		if (m_UsePressAnim) 
			transform.localScale = _localScale * scale;
			
		onPress (this, press);
	}

	protected virtual void OnButtonClick()
	{
		if (m_CurDrag != null && m_CurDrag != this) return;

		if (InDrag) return;

		CCSound.Play (m_SoundType);

		onClick (this);
	}
	
	public virtual void OnBeginDrag (PointerEventData eventData)
	{
		if (m_CurDrag != this) return;

		if (GameMainController.SceneStaus != SceneStatus.Play) return;
			
		OnCCDragStart (eventData);
	}

	public virtual void OnDrag (PointerEventData eventData)
	{
		if (m_CurDrag != this) return;

		OnCCDragMove (eventData);
	}

	public virtual void OnEndDrag (PointerEventData eventData)
	{
		// Not gated by m_CurDrag; StopDrag's InDrag check keeps instances that never started
		// dragging from moving back.
		OnCCDragEnd (eventData);
	}
	
	protected virtual void OnCCDragStart (PointerEventData eventData)
	{
		if (InMoveBack) return;
		if (InDrag) return;

		// Cancels the press scale as the drag begins, before InDrag is set and would block it.
		OnButtonPress (false);

		InDrag = true;

		m_MainCtrl.SetTouchEnable (false);
	}

	protected virtual void OnCCDragMove (PointerEventData eventData)
	{
		if (InMoveBack) return;
		if (!InDrag) return;

		transform.position = CCTool.GetScreenToUIWorldPos (eventData.position);
	}

	protected virtual void OnCCDragEnd(PointerEventData eventData)
	{
		StopDrag ();
	}

	public virtual void StopDrag()
	{
		if (InMoveBack) return;
		if (!InDrag) return;

		InDrag = false;
		MoveBack ();
	}

	protected void MoveBack ()
	{
		StartCoroutine (IMoveBack ());
	}

	protected IEnumerator IMoveBack()
	{
		if(BackAnimation)
		{
			InMoveBack = true;

			// Glides at 30 world units per second: 60 units from startPos takes 2 seconds.
			float glideTime = Vector3.Distance(transform.position ,startPos) / 30f;
			CCAction.MoveLocal(gameObject, startLocalPos, glideTime, LeanTweenType.linear);

			yield return new WaitForSeconds(glideTime);					
		}
		else
		{
			transform.localPosition = startLocalPos;
		}

		m_MainCtrl.SetTouchEnable (true);

		MoveBackFinish ();
	}

	public virtual void MoveBackFinish()
	{
		InMoveBack = false;

		InDrag = false;

		// Flags are cleared first because OnButtonPress returns early while either is set; this
		// restores the base scale and notifies onPress of the release.
		OnButtonPress (false);
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		// Frees the shared slot so a disabled button cannot block every other drag button.
		if (m_CurDrag == this)
			m_CurDrag = null;
	}
}
