/*
 * Shows an item button's lock overlays and runs the flows that unlock the item. Exactly one of the
 * free, lock or gold overlays is active, or none once the item is released. InitRVInfo stores the
 * product ID and key and then calls UpdateState. UpdateState re-reads the lock from PlayerPrefs
 * and StoreData, then picks a state: gold ownership first, then foreverLock, then NoAds and ad
 * readiness. ShowRV is the tap entry point and starts a gold purchase, a rewarded ad or the mini
 * store popup. The one-shot result handlers unlock the item, record the unlock, play the effect
 * and dispatch refreshRvSignal so every listening button redraws.
 */
using UnityEngine;
using System;
using TabTale;
using TabTale.Zenmenia;

//刷新RV
public class UpdateRvButtonSignal : strange.extensions.signal.impl.Signal{}

//按钮状态控制
public class ButtonStateControl : TabTale.GameView
{
	/// <summary>
	/// When true and the item is locked, UpdateState shows the lock overlay and turns the rewarded
	/// video off, so a tap opens the mini store.
	/// </summary>
	[HideInInspector]
	public bool foreverLock
	{
		get;
		set;
	}

	/// <summary>
	/// When set, a locked item unlocks only through m_gold. UpdateState and ShowRV check this
	/// before any ad logic.
	/// </summary>
	public bool isGoldLock
	{
		get;set;
	}

	/// <summary>
	/// InitRVInfo sets this to true only when neither isGoldLock nor foreverLock is set.
	/// </summary>
	public bool isRVLovk
	{
		get;set;
	}

	/// <summary>
	/// True while the item is locked and the last non-gold UpdateState chose the rewarded-video
	/// path.
	/// </summary>
	public bool RVState
	{
		get
		{
			if (IsLocked && m_bShowRVEnable) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// True while the item is locked and the last decision turned the rewarded video off, so ShowRV
	/// opens the store popup instead.
	/// </summary>
	public bool StoreState
	{
		get
		{
			if (IsLocked && !m_bShowRVEnable) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Overlay objects for the free, lock and gold states. m_GoldObj may be null, and each state
	/// method then skips it.
	/// </summary>
	[SerializeField] protected GameObject m_FreeObj;
    [SerializeField] protected GameObject m_LockObj;
	[SerializeField] public GameObject m_GoldObj;

	// 重写入口
	[HideInInspector] public bool IsLocked;
	/// <summary>
	/// Snapshot of GameSignal.Instance.IsRvReady, taken only on the non-gold locked path of
	/// UpdateState.
	/// </summary>
	public bool IsRvReady;
	private bool b_NoAdsPurchased;
	/// <summary>
	/// Set by UpdateState and read by ShowRV to choose between requesting an ad and opening the
	/// store popup.
	/// </summary>
	private bool m_bShowRVEnable;

	/// <summary>
	/// Together with m_RVKey, this forms the PlayerPrefs key "&lt;ID&gt;_&lt;key&gt;" and
	/// identifies the item to StoreData. m_RVKey alone identifies it to m_gold and to the result
	/// handlers.
	/// </summary>
	protected GameProductID m_ProductID = default(GameProductID);
	protected string m_RVKey = string.Empty;

	/// <summary>
	/// Raised only after a rewarded-ad unlock, not a gold one. The empty default means callers need
	/// not subscribe.
	/// </summary>
	public System.Action<ButtonStateControl> action_OnReleased = (t)=>{};

	#region 依赖注入

	[Inject] public UpdateRvButtonSignal refreshRvSignal { get; set; }
	[Inject] public RequestRewardedAdsSignal requestRvSignal { get; set; }
	[Inject] public RewardedAdResultSignal rewardAdResultSignal { get; set; }
	[Inject] public GameMainController m_MainControl { get; set; }
	[Inject] public GameData m_GameData { get; set; }
	[Inject] public StoreData m_StoreData { get; set; }

	[Inject] public StoreUpdatePriceSignal m_RequestUpdatePriceSignal{get;set;}

	[Inject] public GameGoldModel m_gold{get;set;}
	[Inject] public GoldBuySignal mGoldBuySignal{get;set;}
	[Inject] public GoldBugUpdataPrice mGoldUpdataPriceSignal{get;set;}

	#endregion

	/// <summary>
	/// The gold result listener is not added here. ShowRV adds it only when a gold purchase starts.
	/// </summary>
	protected override void AddListeners ()
	{
		base.AddListeners ();
		refreshRvSignal.AddListener (UpdateState);
		m_RequestUpdatePriceSignal.AddListener (UpdateState);
	}

	protected override void RemoveListeners ()
	{
		base.RemoveListeners ();
		refreshRvSignal.RemoveListener (UpdateState);
		m_RequestUpdatePriceSignal.RemoveListener (UpdateState);
		// Also drops a gold result listener that ShowRV may have left pending.
		mGoldUpdataPriceSignal.RemoveListener(GoldResultEvent);
	}

	/// <summary>
	/// lockforever sets foreverLock; the other overload keeps the value a caller set before.
	/// </summary>
	public void InitRVInfo (GameProductID ID, string pRVKey, bool lockforever)
	{
		foreverLock = lockforever;
		// Forwards with the Normal mini store type.
		InitRVInfo (ID, pRVKey,CCMiniStoreType.Normal);
	}
	/// <summary>
	/// isGoldLock and foreverLock must be set before this call, because isRVLovk is derived from
	/// them here. For example, false and false gives isRVLovk true.
	/// </summary>
	public void InitRVInfo(GameProductID ID, string pRVKey,CCMiniStoreType type = CCMiniStoreType.Normal)
	{
		MiniStoreManager.MiniType = type;
		m_ProductID = ID;
		m_RVKey = pRVKey;
		isRVLovk = (!isGoldLock)&&(!foreverLock);
		UpdateState ();
	}

	protected override void Start ()
	{
		base.Start ();
	}

	public void UpdateState ()
	{
		// An inactive button skips the refresh and keeps its old overlay until UpdateState runs
		// while it is active.
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		UpdateLockState ();

		if(IsLocked)
		{
			if(isGoldLock)
			{
				// Gold path: not yet owned in m_gold shows the gold overlay, owned releases the
				// item. The return leaves m_bShowRVEnable untouched.
				if(!m_gold.ContainsItem(m_RVKey))
				{

					SetGoldState();
				}
				else
				{
					IsLocked = false;
					SetReleasedState();
				}
				return;
			}

			IsRvReady = GameSignal.Instance.IsRvReady;
			b_NoAdsPurchased = m_StoreData.IsPurchased (GameProductID.NoAds);

			if(foreverLock)
			{
				SetLockState ();
				m_bShowRVEnable=false;
			}
			else 
			if(!b_NoAdsPurchased && IsRvReady)
			{
				// Free state only when NoAds was not bought and an ad is ready. With NoAds bought,
				// the item falls to the lock state even if an ad is ready. Each refresh logs an
				// impression or a non-impression.
				SetFreeState ();
				CCFlurry.RewardedVideosImpression(m_RVKey);
				m_bShowRVEnable = true;
			}
			else
			{
				SetLockState ();
				CCFlurry.RewardedVideosNotImpression(m_RVKey);
				m_bShowRVEnable = false;
			}
		}
		else
		{
			SetReleasedState ();
		}
	}

	protected virtual void SetLockState()
	{
		m_FreeObj.SetActive(false);
		m_LockObj.SetActive(true);
		if (m_GoldObj != null) {
			m_GoldObj.SetActive (false);
		}
	}

	protected virtual void SetFreeState()
	{
		m_FreeObj.SetActive(true);
		m_LockObj.SetActive(false);
		if(m_GoldObj!=null)
		{
			m_GoldObj.SetActive(false);
		}
	}

	protected virtual void SetGoldState()
	{
		m_FreeObj.SetActive(false);
		m_LockObj.SetActive(false);
		if(m_GoldObj!=null)
		{
			m_GoldObj.SetActive(true);
		}
	}

	/// <summary>
	/// Released: every overlay is off.
	/// </summary>
	protected virtual void SetReleasedState()
	{
		m_FreeObj.SetActive(false);
		m_LockObj.SetActive(false);
		if(m_GoldObj!=null)
		{
			m_GoldObj.SetActive(false);
		}
	}

	/// <summary>
	/// Removes itself first, so it handles a single result per ShowRV. A result for another key or
	/// a failed ad still consumes the listener and leaves the item locked.
	/// </summary>
	protected virtual void RewardResultEvent(bool pResult, GameElementData pData)
	{
		rewardAdResultSignal.RemoveListener(RewardResultEvent);

		if (pData.key != m_RVKey) {
			return;
		}

		if (pResult == false) {
			return;
		}
            IsLocked = false;
		GameData.Instance.AddTempRelease (m_RVKey);
		// Writing 1 here makes UpdateLockState read the item as unlocked from now on. For product
		// P and key "hat", the key is "P_hat".
		PlayerPrefs.SetInt(m_ProductID + "_" + m_RVKey, 1);
		OnRvReleased();
		// Every listening button, this one included, re-runs UpdateState.
		refreshRvSignal.Dispatch ();

		action_OnReleased.Invoke (this);
	}

	/// <summary>
	/// One-shot, like RewardResultEvent. The reply is matched by the button's key, not by
	/// reference.
	/// </summary>
	protected virtual void GoldResultEvent(ButtonStateControl pBtn)
	{
		mGoldUpdataPriceSignal.RemoveListener (GoldResultEvent);
		if (pBtn.m_RVKey != m_RVKey) {
			return;
		}
		IsLocked = false;
		// Ownership is recorded only in m_gold, so later refreshes release the item through the
		// gold branch of UpdateState.
		m_gold.AddItem (m_RVKey);
        	OnGoldReleased();
		refreshRvSignal.Dispatch ();
	}

	// 展示激励视频
	public bool ShowRV()
	{
		// Returns false when inactive or already unlocked. Otherwise it returns true once a flow
		// has started.
		if (!this.gameObject.activeSelf) {
			return false;
		}

		// 是否被金币购买
		if (isGoldLock && IsLocked) {
			if(!m_gold.ContainsItem(m_RVKey))
			{
				Debug.LogWarning ("ShowRV gold lock");
				// The listener is added before the dispatch, so a synchronous reply is still
				// caught.
				mGoldUpdataPriceSignal.AddListener(GoldResultEvent);
				mGoldBuySignal.Dispatch (this);
			}
			// If the purchase finished during the dispatch, the item is owned and this returns
			// false.
			return !m_gold.ContainsItem(m_RVKey);
		}
        
		if (!IsLocked) {
			return false;
		}

		//是否展示激励视频，否则显示弹窗
		if (m_bShowRVEnable) {
			Debug.LogWarning ("ShowRV RV lock");
			CCFlurry.RewardedVideosClicked(m_RVKey);

			rewardAdResultSignal.AddListener (RewardResultEvent);
			// RewardResultEvent matches the result against this key.
			GameElementData tData = new GameElementData (GameElementType.State, m_RVKey, 0);
			requestRvSignal.Dispatch(tData);
		}
		else
		{
			m_MainControl.ShowPopup("Panel_MiniStore", IModalMaskType.NonMasked);
			MiniStoreManager.MiniStoreType = CCStoreType.ItemMini;
		}

		return true;
	}

	//更新按钮状态
	protected virtual void UpdateLockState()
	{
		// A missing key reads as 0, meaning locked; a stored 1 or the bought pack unlocks.
		bool tLocked = PlayerPrefs.GetInt(m_ProductID + "_" + m_RVKey, 0) == 0 && m_StoreData.IsItemLocked(m_ProductID, m_RVKey);
		// Records a temporary release when an item goes from locked to unlocked between refreshes.
		// The very first refresh starts with IsLocked false, so it records nothing.
		if (IsLocked == true && tLocked == false) {
			GameData.Instance.AddTempRelease (m_RVKey);
		}
		IsLocked = tLocked;
	}

	/// <summary>
	/// Loads the particle under the button's parent and plays the open sound. Subclasses can
	/// override it.
	/// </summary>
	protected virtual void OnRvReleased()
	{
		CCLoad.LoadGameObject("particle_getfree", this.transform.parent);
		CCSound.Play(GameAudioType.Button_Open);
	}

	protected virtual void OnGoldReleased()
	{
		CCLoad.LoadGameObject("particle_getfree", this.transform.parent);
		CCSound.Play(GameAudioType.Button_Open);
	}
}
