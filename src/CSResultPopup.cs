/*
 * Result popup that shows the cover photos, lets the player pick one, then save it or leave the
 * scene. Awake collects the CSResultItem children into a dictionary keyed by photo ID and parks
 * each one above view. It also preselects cover 03 on the high root at 1.2 scale. Start runs
 * showAppear, which drops the photos in, slides the character in, pops the speech bubble and
 * reveals OK. OK runs showSelectEffect once, which swaps OK for the save, close and next buttons.
 * Save dispatches the chosen photo's path and enters the party entrance when the signal's callback
 * runs.
 */
using System;
using UnityEngine;
using System.Collections;
using TabTale;
using strange.extensions.command.impl;
using System.Collections.Generic;

public class CSResultPopup : CCPopupView
{
	/// <summary>
	/// Add throws if two children share a PhotoID. showAppear indexes covers 01, 02 and 03
	/// directly, so each must be present among the children.
	/// </summary>
	private Dictionary<CoverPhotoID, CSResultItem> m_PhotoViewDict;
	/// <summary>
	/// Only this item is selected and parented to m_Root_High at 1.2 scale. It starts as cover 03
	/// and OnPhotoClick swaps it.
	/// </summary>
	private CSResultItem m_SelectedItem;

	public GameObject m_Character;
	public GameObject mPeopleTalk;
	public SceneNextButton mBtnOk;
	public GameObject mBtnSave;
	[SerializeField]
	private SceneNextButton m_SceneNext;
	[SerializeField]
	private GameObject m_BtnClose;

	[SerializeField]
	private Transform m_Root_Low;
	[SerializeField]
	private Transform m_Root_High;

	[Inject]
	public SaveImageSignal m_SavePhotoSingal { get; set ;}

	[Inject]
	public CSRestartSingal m_RestartSingal { get; set; }

	protected override void Awake()
	{
		base.Awake ();
		// The character waits inactive at x -100 until showAppear slides it to x 300.
		m_Character.transform.SetLocal_X (-100f);
		m_Character.SetActive (false);

		mPeopleTalk.transform.localScale = Vector3.zero;

		m_PhotoViewDict = new Dictionary<CoverPhotoID, CSResultItem> ();
		// Passing true also finds inactive children, so hidden items get wired too.
		CSResultItem[] itemArray = this.GetComponentsInChildren<CSResultItem> (true);
		foreach (CSResultItem item in itemArray)
		{
			item.onPhotoClick = this.OnPhotoClick;
			m_PhotoViewDict.Add (item.PhotoID, item);
			// Each photo is parked at local y 768 so showAppear can tween it down to its resting
			// height.
			item.transform.SetLocal_Y (768f);
			item.SetSprite (GameCoverShootSceneManager.Instance.GetPhotoSprite (item.PhotoID));

			if (item.PhotoID == CoverPhotoID.CS_Cover_03) 
			{
				m_SelectedItem = item;
				m_SelectedItem.SetSelected (true);
				m_SelectedItem.transform.parent = this.m_Root_High;
				m_SelectedItem.transform.localScale = Vector3.one * 1.2f;
			}
		}


		// These buttons stay hidden until the animations reveal them: OK at the end of showAppear,
		// and the rest at the end of showSelectEffect.
		this.mBtnOk.gameObject.SetActive (false);
		this.mBtnSave.SetActive (false);
		this.m_SceneNext.gameObject.SetActive (false);
		this.m_BtnClose.SetActive (false);
	}

	protected override void Start()
	{
		base.Start ();
		StartCoroutine (showAppear ());
	}


	protected override void AddListeners()
	{
		base.AddListeners ();
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners ();
	}

	IEnumerator showAppear()
	{
		// Touch stays off for the whole intro, about 1.7 s of waits (0.2 + 0.2 + 0.8 + 0.3 + 0.2).
		this.m_MainCtrl.SetTouchEnable (false);

		// The drops are staggered 0.2 s apart. Covers 01 and 03 land at y 50 and cover 02 at y
		// 100, so the middle one sits higher.
		CCAction.MoveLocalY (m_PhotoViewDict [CoverPhotoID.CS_Cover_01].gameObject, 50, 0.8f, LeanTweenType.easeOutBack);
		yield return new WaitForSeconds (0.2f);

		CCAction.MoveLocalY (m_PhotoViewDict [CoverPhotoID.CS_Cover_02].gameObject, 100, 0.8f, LeanTweenType.easeOutBack);
		yield return new WaitForSeconds (0.2f);

		CCAction.MoveLocalY (m_PhotoViewDict [CoverPhotoID.CS_Cover_03].gameObject, 50, 0.8f, LeanTweenType.easeOutBack);
		yield return new WaitForSeconds (0.8f);


		this.m_Character.SetActive (true);
		CCSound.Play (GameAudioType.Story_Move);
		// The character slides from x -100 to 300, and the bubble pops in once the slide ends.
		LeanTween.moveLocalX (this.m_Character, 300f, 0.3f);
		yield return new WaitForSeconds (0.3f);

		CCSound.Play (GameAudioType.Story_Scale);
		LeanTween.scale (mPeopleTalk, Vector3.one, 0.2f).setEase (LeanTweenType.easeOutBack);
		this.mBtnOk.gameObject.SetActive (true);
		this.mBtnOk.Show ();

		yield return new WaitForSeconds (0.2f);
		CCLoad.LoadGameObject ("particle_getfree", this.mBtnOk.transform, true);
		CCSound.Play (GameAudioType.Gift_Open);
		this.m_MainCtrl.SetTouchEnable (true);
	}

	IEnumerator showSelectEffect()
	{
		foreach (KeyValuePair<CoverPhotoID, CSResultItem> kvp in this.m_PhotoViewDict)
		{
			kvp.Value.HideRight ();
		}
		yield return new WaitForSeconds (0.2f);

		// Range(0, 4) on integers gives 0 to 3, which matches the four names. Adding a name needs
		// the upper bound raised.
		string[] names = new string[]{"video_item_glow_pink","video_item_glow_purple","video_item_glow_white","video_item_glow_yellow"};
		foreach (KeyValuePair<CoverPhotoID, CSResultItem> kvp in this.m_PhotoViewDict)
		{
			int index = UnityEngine.Random.Range (0, 4);
			GameObject particle = CCLoad.LoadGameObject (names [index], kvp.Value.gameObject.transform, false);
			Vector3 pos = particle.transform.localPosition;
			// Moving 5 units toward the camera on z keeps the glow drawn in front of the photo.
			pos.z -= 5;
			particle.transform.localPosition = pos;

			// Touch is blocked during each 0.2 s highlight and restored after it. Each photo is
			// raised to the high layer one at a time in dictionary order.
			this.m_MainCtrl.SetTouchEnable (false);
			kvp.Value.SetHighLayer (true);
			CCSound.Play ("pop");
			yield return new WaitForSeconds (0.2f);

			kvp.Value.SetHighLayer (false);
			this.m_MainCtrl.SetTouchEnable (true);
		}

		// Once every photo has glowed, the bubble and OK go away, and save, close and next appear
		// while the character slides back to x 0.
		this.mPeopleTalk.transform.localScale = Vector3.zero;
		this.mBtnOk.Hide ();
		this.mBtnSave.SetActive (true);
		this.m_BtnClose.SetActive (true);
		this.m_SceneNext.gameObject.SetActive (true);
		this.m_SceneNext.Show ();
		CCAction.MoveLocalX (this.m_Character, 0, 0.3f, LeanTweenType.linear);
	}

	private void OnPhotoClick(CSResultItem item)
	{
		// The old selection shrinks to 1 and drops to the low root before the new one grows to 1.2
		// on the high root. Clicking the current item runs both steps on it and leaves it
		// selected.
		CCAction.ScaleTo (this.m_SelectedItem.gameObject, Vector3.one * 1f, 0.25f, LeanTweenType.linear);
		m_SelectedItem.SetSelected (false);
		this.m_SelectedItem.transform.SetParent (m_Root_Low);

		m_SelectedItem = item;
		CCAction.ScaleTo (this.m_SelectedItem.gameObject, Vector3.one * 1.2f, 0.3f, LeanTweenType.linear);
		m_SelectedItem.SetSelected (true);
		this.m_SelectedItem.transform.SetParent (m_Root_High);
	}

	/// <summary>
	/// These flags block repeat taps. isSelectEffect never resets, and issaveImage resets only when
	/// the save callback runs.
	/// </summary>
	bool issaveImage = false;
	bool isSelectEffect = false;
	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick (button);
		switch (button.ButtonID) 
		{
		case GameButtonID.CS_Result_OK:
			// The select effect runs once; OK is hidden at its end.
			if (isSelectEffect)
				return;
			isSelectEffect = true;
			StartCoroutine (showSelectEffect ());
			break;
		case GameButtonID.CS_Result_Save:
			if (issaveImage) 
			{
				return;
			}
			issaveImage = true;
			// The path is looked up for whichever item is selected at the moment Save is pressed.
			string path = GameCoverShootSceneManager.Instance.GetPhotoPath (this.m_SelectedItem.PhotoID);
			// The callback runs once the save signal finishes. It logs the unlock event, marks the
			// entry as From_Other and enters the party entrance.
			this.m_SavePhotoSingal.Dispatch (path, delegate {
				CCFlurry.Count ("Main_Scene_Unlocked_Enter", new object[]{
					"Source_Scene", GameSceneID.CoverShoot.GetFlurrySceneName ()
				});
				CCBehavior.SetSceneState (SceneEnterEventType.From_Other, GameSceneID.PartyEntrance);
				GameMainController.EnterScene (GameSceneID.PartyEntrance);
				issaveImage = false;
			});
			break;
		case GameButtonID.CS_SavePhoto:
			break;
		// Close and Back go to the map as From_Other. Scene_Next goes to the party entrance as
		// From_Done_Click, after logging the same unlock event as Save.
		case GameButtonID.CS_Result_Close:
			CCBehavior.SetSceneState (SceneEnterEventType.From_Other, GameSceneID.Map);
			GameMainController.EnterScene (GameSceneID.Map);
			break;
		case GameButtonID.Scene_Next:
			CCFlurry.Count ("Main_Scene_Unlocked_Enter", new object[]{
				"Source_Scene", GameSceneID.CoverShoot.GetFlurrySceneName ()
			});
			CCBehavior.SetSceneState (SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
			GameMainController.EnterScene (GameSceneID.PartyEntrance);
			break;
		case GameButtonID.Scene_Back:
			CCBehavior.SetSceneState (SceneEnterEventType.From_Other, GameSceneID.Map);
			GameMainController.EnterScene (GameSceneID.Map);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The hardware back key takes the same map route as Scene_Back, then returns the base result.
	/// </summary>
	protected override bool OnBackButtonPress()
	{
		CCBehavior.SetSceneState (SceneEnterEventType.From_Other, GameSceneID.Map);
		GameMainController.EnterScene (GameSceneID.Map);
		return base.OnBackButtonPress ();
	}
}
