using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using TabTale;
using TabTale.Zenmenia;
using TabTale.IAP;
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.signal.impl;
using TioSdk;

public class SceneProcessSaveSignal : Signal { }

public class CCSceneBase : CCGameView
{
	[Inject]
	public GameLoadLevelFinishedSignal loadFinishedSignal { get; set; }

	[Inject]
	public IAPPurchaseDoneSignal m_PurchaseDoneSignal {get;set;}

	[Inject]
	public GameMainController m_MainController { get; set; }

	[Inject]
	public GameData m_GameData {get;set;}

	[Inject]
	public StoreData m_StoreData {get;set;}

	[Inject]
	public CCCharacterManager m_CharacterManager {get;set;}

	[Inject]
	public SceneProcessSaveSignal m_ProcessSave {get;set;}

	[Inject]
	public CCPopupViewCloseSignal m_PopupViewCloseSignal {get;set;}

	[Inject]
	public OnPopupClosedSingnal m_OnPopCloseSignal {get;set;}
	
	[Inject]
	public GameRecordStateModel m_Record { get; set; }

	[Inject]
	public GameGoldModel m_gold { get; set; }

	protected override void AddListeners()
	{
		base.AddListeners();
		loadFinishedSignal.AddListener (OnLoadingFinished);
		m_PurchaseDoneSignal.AddListener(OnPurchasedSucceed);
		m_OnPopCloseSignal.AddListener (OnPopupClosed);
	}

	protected override void RemoveListeners()
	{
		m_PurchaseDoneSignal.RemoveListener(OnPurchasedSucceed);
		loadFinishedSignal.RemoveListener (OnLoadingFinished);
		m_OnPopCloseSignal.RemoveListener (OnPopupClosed);
		base.RemoveListeners();
	}

	protected GameSceneID m_SceneID;

	protected bool m_SceneLocked = false;

	protected virtual void PlayInit()
	{
		m_SceneID = m_GameData.CurSceneID;

		m_CharacterManager.InitMainCharacter ();
		CCAction.Stop (m_CharacterManager.MainCharacter.gameObject);
		m_CharacterManager.SaveState ();
		m_CharacterManager.MainCharacter.SetActive (true);
		CCBehavior.AddEntriesCount ();
	}

	protected override void Start()
	{
		base.Start ();

		PlayInit ();
		if(!StoreData.Instance.IsCurSceneLock)
		{
			GameData.Instance.AddRateusSceneList(m_SceneID);
		}
		PlayStart ();
	}

	protected virtual void PlayStart()
	{
		CCButton[] btns = GetComponentsInChildren<CCButton>();
		foreach(CCButton btn in btns)
		{
			InitButton (btn);
			btn.onClick += OnButtonClick;
		}

		if (m_GameData.lastSceneId == GameSceneID.Back)
			OnLoadingFinished ();
	}

	public GameSceneID NextSceneID = GameSceneID.Back;
	
	public virtual void InitButton(CCButton pBtn)
	{

	}
	
	public virtual void OnLoadingFinished()
	{
		CCSound.PlayBgMusic (m_SceneID);
		AddSceneLock ();
		SceneTimeStart ();
		SceneEntryProgressFlurry ();

		StartCoroutine (CleanTranstionAssets());
	}

	private IEnumerator CleanTranstionAssets()
	{
		yield return new WaitForEndOfFrame ();

		GameMainController.sceneSwitchControl = null;

		yield return new WaitForEndOfFrame ();

		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}

	public virtual void SceneEntryProgressFlurry()
	{
		#if UNITY_EDITOR
		return;
		#endif
		CCFlurry.Count ("Scene_Entry", GetEntryProgressFlurry().ToArray());
	}

	public virtual List<object> GetEntryProgressFlurry()
	{
		return new List<object>{
			CCBehavior.sceneEnterEvent,
			CCBehavior.sceneStateName,
			GetProgress(),CCBehavior.DoneNumber
		};
	}

	private string GetProgress()
	{
		if (!CCBehavior.FirstFlowFinished)
		{
			return "1_Progress";
		}
		if(CCBehavior.sceneEnterEvent.Contains("From_Done_Click"))
		{
			return "2_Progress";
		}

		return "0_Progress";
	}
	
	protected virtual void PlayEnd()
	{
		GameMainController.Instance.SetTouchEnable (true);

		SceneTimeEnd ();

		CCAction.Stop (m_CharacterManager.MainCharacter.gameObject);
		m_CharacterManager.LoadState ();

		m_ProcessSave.Dispatch (); 

		m_CharacterManager.MainCharacter.Animation.SetStopSound();
		m_CharacterManager.MainCharacter.SetActive (false);

		m_PopupViewCloseSignal.Dispatch ();
		SceneLockManager.ClearShowTime ();
		m_MainController.gameData.ClearSceneProcessData ();
		m_CharacterManager.MainCharacter.Animation.animator.Play("empty", 0, 0f);
		m_CharacterManager.MainCharacter.Animation.animator.runtimeAnimatorController = null;
		Resources.UnloadUnusedAssets ();
	}

	public void OnChangeScene()
	{
		PlayEnd ();
	}

	private void AddSceneLock()
	{
		if (m_StoreData.IsCurSceneLock)
		{
			if (m_SceneID == GameSceneID.PartyEntrance) 
			{
				return;
			}
			m_MainController.ShowPopup ("Panel_SceneLock", IModalMaskType.NonMasked);
		}
	}

	protected override bool OnBackButtonPress()
	{
		Debug.LogWarning("CCSceneBase.OnBackButtonPress "+NextSceneID);
		if(!m_MainController.GetTouchEnable()) 
			return true;

		if (m_MainController.isPopupShowing) 
			return true;
		
		SetBackSceneFlurry ();
		ChangeScene (NextSceneID);
		return true;
	}

	protected virtual void SceneTimeStart()
	{
		CCFlurry.CountSceneEntry (m_SceneID);
		m_SceneLocked = m_StoreData.IsCurSceneLock;
		CCFlurry.TimeStart(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
	}

	private void SceneTimeUpdate()
	{
		bool oldLocked = m_SceneLocked;
		m_SceneLocked = m_StoreData.IsCurSceneLock;

		if (oldLocked && !m_SceneLocked)
		{
			CCFlurry.TimeEnd (CCFlurry.GetSceneDurationKey (m_SceneID, oldLocked));
			CCFlurry.TimeStart(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
		}
	}

	protected virtual void SceneTimeEnd()
	{
		m_SceneLocked = m_StoreData.IsCurSceneLock;
		CCFlurry.TimeEnd (CCFlurry.GetSceneDurationKey (m_SceneID, m_SceneLocked));
	}

	protected virtual void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID) {
			case GameButtonID.Scene_Back:
				SetBackSceneFlurry ();
				ChangeScene (NextSceneID);
				break;
			case GameButtonID.GoStore:
				m_MainController.ShowPopup("Panel_MainStore", IModalMaskType.NonMasked);
				break;
			case GameButtonID.ItemStore:
				m_MainController.ShowPopup("Panel_MainStore", IModalMaskType.NonMasked);
				FindObjectOfType<MainStoreManager>().curButtonID = GameButtonID.ItemStore;
				break;
		}
	}

	protected virtual void ChangeScene(GameSceneID ID)
	{
		Debug.LogWarning ("ChangeScene " + ID);
		if (ID == GameSceneID.Map) 
		{
			AdManager.Instance.showAd (3, null);
		}
		else if(ID == GameSceneID.HairSalon)
		{
			AdManager.Instance.showAd (4, null);
		}
		else if(ID == GameSceneID.Dress_Boy)
		{
			AdManager.Instance.showAd (5, null);
		}
		else if(ID == GameSceneID.Dress_Girl)
		{
			AdManager.Instance.showAd (6, null);
		}
		else if(ID == GameSceneID.MakeUp)
		{
			AdManager.Instance.showAd (7, null);
		}
		else if(ID == GameSceneID.Spa)
		{
			AdManager.Instance.showAd (8, null);
		}
		else if(ID == GameSceneID.CoverShoot)
		{
			AdManager.Instance.showAd (9, null);
		}
		else if(ID == GameSceneID.NailSalon)
		{
			AdManager.Instance.showAd (10, null);
		}

		if (ID == GameSceneID.Back) 
		{
			backButtonService.DefaultBackButtonAction ();
			return;
		}

		GameMainController.EnterScene (ID);
	}

	protected virtual void OnPopupClosed(string popupkey)
	{

	}

	protected virtual void OnPurchasedSucceed(PurchaseIAPResult result)
	{
		if (result.result != RESULT_CODES.SUCCESS)
			return;
		SceneTimeUpdate ();
	}

	protected virtual void SetBackSceneFlurry()
	{
		CCBehavior.SetSceneState (SceneEnterEventType.From_Other, NextSceneID);
	}
}
