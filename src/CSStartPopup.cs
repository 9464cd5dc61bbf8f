/*
 * Start popup where the player picks which cover photo to shoot. Awake calls InitPosition on every
 * CSStartItem child, which records its placed position and parks it at y 768. Awake also hooks
 * each item's click. showAppear shows the items in turn, slides the bottom panel in and pops the
 * speech bubble. A pick plays the item's particle and dispatches CSStartSelectedSingal with its
 * photo ID. MyDelayClose then reverses the bubble and panel and closes the popup.
 */
using System;
using UnityEngine;
using System.Collections;
using TabTale;
using strange.extensions.command.impl;
using System.Collections.Generic;
using strange.extensions.signal.impl;

public class CSStartItem:CCButton
{
	[SerializeField]
	private CoverPhotoID m_PhotoID;
	public CoverPhotoID PhotoID { get { return this.m_PhotoID; } }


	/// <summary>
	/// Recorded only in InitPosition. Show tweens back to it, so Show before InitPosition would
	/// move the item to the default zero vector.
	/// </summary>
	private Vector3 m_StartPositon;


	/// <summary>
	/// The empty default lets Invoke run before a handler is assigned.
	/// </summary>
	public System.Action<CSStartItem> onPhotoClick = delegate {};
	protected override void OnButtonClick()
	{
		base.OnButtonClick ();
		// This needs a ParticleSystem on the item or one of its children. It plays before the
		// click handler runs.
		this.GetComponentInChildren<ParticleSystem> ().Play ();
		onPhotoClick.Invoke (this);
	}

	public void InitPosition()
	{
		this.m_StartPositon = this.transform.localPosition;
		this.transform.SetLocal_Y (768f);
	}

	public void Show()
	{
		CCAction.MoveLocal (this.gameObject, this.m_StartPositon, 0.8f, LeanTweenType.easeOutBack);
	}
}

public class CSStartSelectedSingal:Signal<CoverPhotoID>
{
}

public class CSStartPopup : CCPopupView 
{
	[SerializeField]
	private GameObject m_Character;
	[SerializeField]
	private GameObject m_Talk;
	[SerializeField]
	private GameObject m_Bottom;

	[Inject]
	public CSStartSelectedSingal m_SelectedSingal { get; set; }

	private CSStartItem[] m_ButtonArray;
	protected override void Awake ()
	{
		base.Awake ();
		AnimationEnable = false;
		m_Talk.transform.localScale = Vector3.zero;
		// The bottom panel starts at x -100, slides to 300 in showAppear and back to 0 on close.
		m_Bottom.transform.SetLocal_X (-100);

		m_ButtonArray = this.GetComponentsInChildren<CSStartItem> (true);
		foreach (CSStartItem item in m_ButtonArray) 
		{
			item.InitPosition ();
			item.onPhotoClick = this.OnPhotoClick;
		}
	}

	protected override void Start ()
	{
		base.Start ();
		StartCoroutine (showAppear ());
	}

	IEnumerator showAppear()
	{
		this.m_MainCtrl.SetTouchEnable (false);
		// Items appear 0.2 s apart in GetComponentsInChildren order. With three items the intro
		// blocks touch for about 0.6 + 0.3 + 0.2 = 1.1 s.
		for (int i = 0; i < m_ButtonArray.Length; i++) 
		{
			CSStartItem item = m_ButtonArray [i];
			item.Show ();
			yield return new WaitForSeconds (0.2f);
		}

		CCSound.Play (GameAudioType.Story_Move);
		CCAction.MoveLocalX (m_Bottom, 300f, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds (0.3f);


		CCSound.Play (GameAudioType.Story_Scale);
		CCAction.ScaleTo (m_Talk, Vector3.one, 0.2f, LeanTweenType.linear).setEase (LeanTweenType.easeOutBack);
		yield return new WaitForSeconds (0.2f);

		this.m_MainCtrl.SetTouchEnable (true);
	}

	private void OnPhotoClick(CSStartItem item)
	{
		// The photo ID is dispatched before the close animation starts, so listeners react at the
		// moment of the pick.
		this.m_SelectedSingal.Dispatch (item.PhotoID);
		StartCoroutine (MyDelayClose ());
	}

	IEnumerator MyDelayClose()
	{
		// Touch is blocked from the pick on, so a second cover cannot be picked while closing.
		m_MainCtrl.SetTouchEnable (false);
		CCSound.Play (GameAudioType.Story_Scale);
		CCAction.ScaleTo (m_Talk, Vector3.zero, 0.2f, LeanTweenType.linear).setEase (LeanTweenType.easeInBack);
		yield return new WaitForSeconds (0.2f);

		CCSound.Play (GameAudioType.Story_Move);
		CCAction.MoveLocalX (m_Bottom, 0f, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds (0.3f);
		ClosePopup ();
		m_MainCtrl.SetTouchEnable (true);
	}

	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick (button);
		if (button.ButtonID == GameButtonID.Scene_Back) 
		{
			CCBehavior.SetSceneState (SceneEnterEventType.From_Other, GameSceneID.Map);
			GameMainController.EnterScene (GameSceneID.Map);
		}
	}

	/// <summary>
	/// Goes to the map and returns true without calling the base handler.
	/// </summary>
	protected override bool OnBackButtonPress ()
	{
		CCBehavior.SetSceneState (SceneEnterEventType.From_Other, GameSceneID.Map);
		GameMainController.EnterScene (GameSceneID.Map);
		return true;
	}
}
