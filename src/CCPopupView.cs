/*
 * Shows and hides a modal popup with an optional scale tween and reports when it has closed. Awake
 * hides the object at zero scale, and Start runs the show coroutine. A Popup_Close child button,
 * the injected close signal and the back button all lead to ClosePopup. Closing marks the status
 * Close, waits out the hide tween, closes the AppModalView and dispatches popupkey on the closed
 * signal.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using strange.examples.inject.minimal;
using strange.extensions.context.api;
using strange.extensions.mediation.api;
using TabTale;
using strange.extensions.signal.impl;
using TabTale.Internal;
using TabTale.Plugins.Ads;
using TabTale.Plugins;

public class CCPopupViewCloseSignal : Signal { }
public class OnPopupClosedSingnal : Signal<string> { }

[RequireComponent(typeof(AppModalView))]
public class CCPopupView : CCGameView
{
	protected AppModalView _view;

	public string popupkey = string.Empty;

	[Inject]
	public CCPopupViewCloseSignal m_CloseSignal { get; set; }
	[Inject]
	public OnPopupClosedSingnal m_OnCloseSignal { get; set; }
	[Inject]
	public GameMainController m_MainCtrl { get; set; }

	protected override void AddListeners ()
	{
		base.AddListeners ();
		m_CloseSignal.AddListener(ClosePopup);
	}

	protected override void RemoveListeners ()
	{
		base.RemoveListeners ();
		m_CloseSignal.RemoveListener(ClosePopup);
	}

	public const string mTargetPrefabName = "PhoneMessage/TestPopup";

	protected override void Awake()
	{
		base.Awake();

		_view = GetComponent<AppModalView>();

		Init ();

		transform.localScale = Vector3.zero;
		
		gameObject.SetActive(false);
	}

	protected virtual void Init()
	{
		CCButton[] btns = transform.GetComponentsInChildren<CCButton>();
		foreach(CCButton button in btns)
		{
			// Assignment replaces any onClick listener the child button already had rather than
			// adding to it.
			button.onClick = OnButtonClick;
		}
	}

	protected virtual void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID) {
		case GameButtonID.Popup_Close:
			ClosePopup();
			break;
		}
	}

	protected override void Start()
	{
		base.Start();
		PlayStart();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// A close requested while the object was inactive could not start its coroutine, so it is
		// finished here once the object is enabled.
		if (m_status == PopupStatus.Close)
			HardClose();
	}

	protected enum PopupStatus
	{
		Non,
		Show,
		Close
	}

	protected PopupStatus m_status = PopupStatus.Non;
	[SerializeField]
	protected bool AnimationEnable = true;

	public void ClosePopup()
	{
		if (m_status == PopupStatus.Close)
			return;

		m_status = PopupStatus.Close;

		PlayEnd ();

		// StartCoroutine needs an active object; otherwise OnEnable completes the close later.
		if (gameObject.activeSelf)
			StartCoroutine (DelayClose());
	}

	protected void HardClose()
	{
		m_status = PopupStatus.Close;
		
		PlayEnd ();
		
		StartCoroutine (DelayClose());
	}

	protected IEnumerator DelayClose()
	{
		m_status = PopupStatus.Close;

		if (AnimationEnable) {
			float time = Hide();
			yield return new WaitForSeconds (time);
		}

		_view.Close();
		OnDelayClose();

		m_OnCloseSignal.Dispatch(popupkey);
	}

	public virtual void OnDelayClose()
	{

	}

	protected virtual void PlayStart()
	{
		StartCoroutine (StartShow());
	}

	protected virtual void PlayEnd()
	{

	}

	protected override bool OnBackButtonPress()
	{
		// While touch is disabled, the press is still reported as handled but the popup stays
		// open.
		if(!m_MainCtrl.GetTouchEnable()) return true;

		ClosePopup();

		return true;
	}

	protected IEnumerator StartShow()
	{
		if (AnimationEnable) {
			// Show returns its tween length, so OnShow runs after the 0.5 second scale-in.
			float time = Show();
			yield return new WaitForSeconds (time);	
		}
		else
		{
			transform.localScale = Vector3.one;
			gameObject.SetActive(true);
		}

		OnShow();
	}
	
	protected virtual float Show()
	{
		transform.localScale = Vector3.zero;
		gameObject.SetActive(true);
		
		LeanTween.scale(gameObject, Vector3.one, 0.5f)
			.setEase(LeanTweenType.easeInOutSine)
				.setIgnoreTimeScale(true);
		
		return 0.5f;
	}
	
	protected virtual float Hide()
	{
		LeanTween.scale(gameObject, Vector3.zero, 0.5f)
			.setEase(LeanTweenType.easeInOutSine)
				.setIgnoreTimeScale(true);
		
		return 0.5f;
	}

	protected virtual void OnShow()
	{

	}
}
