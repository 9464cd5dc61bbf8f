/*
 * Periodically points the player at an unfinished scene item with a hint bubble. Init collects the
 * unfinished items and the grid Next and Prev buttons, then starts Play if autoPlay is set. Each
 * ShowPrompt cycle waits a random 7.5 to 8.5 seconds, polls once a second until the scene is in
 * Play, and shows a random item's sprite for 5 seconds. It then restarts itself.
 * ShowPromptBubbleSignal restarts a cycle without the delay. Scene status changes start or stop
 * cycles. A bubble click pages the grid towards an off-screen item and wobbles the item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TabTale;

namespace TabTale.Zenmenia
{

	// 显示Prompt信号
	public class ShowPromptBubbleSignal : strange.extensions.signal.impl.Signal
	{
	}

	// 提示气泡的入口
	public class PromptBubbleManager : GameView
	{
		/// <summary>
		/// When true, Init starts the first cycle.
		/// </summary>
		[SerializeField]public bool autoPlay = true;

		private float m_MinRandomTime = 7.5f;
		private float m_MaxRandomTime = 8.5f;
		private float mContinueTime = 5.0f;

		[Inject] public GameMainController m_MainCtrl{get; set;}
		[Inject] public ShowPromptBubbleSignal m_ShowBubbleSignal {get;set;}
		[Inject] public SceneStatusChangedSingal m_SceneStatusSignal{get;set;}

		/// <summary>
		/// Holds the unfinished items to hint. For Clinic_Pill it stores the parent transform, so
		/// the parent's sprite and position are used.
		/// </summary>
		private Dictionary<GameItemID, Transform> mItemDic;
		private CCButton mGrideNext;
		private CCButton mGridePrev;
		private PromptBubbleController mPromptCtrl;

		private Transform mCurTrans = null;
		/// <summary>
		/// Non-null while a cycle is running. Play does nothing then.
		/// </summary>
		private Coroutine mPlayCoroutine = null;


		protected override void AddListeners()
		{
			base.AddListeners();
			m_ShowBubbleSignal.AddListener(RightNowPlay);
			m_SceneStatusSignal.AddListener(OnSceneStatusChange);

			Init ();
		}

		protected override void RemoveListeners()
		{
			m_ShowBubbleSignal.RemoveListener(RightNowPlay);
			m_SceneStatusSignal.RemoveListener(OnSceneStatusChange);
			base.RemoveListeners();
		}

		private void OnSceneStatusChange(SceneStatus pVal)
		{
			if(pVal==SceneStatus.Play)
			{
				Play();
			}
			else
			{
				Stop();
			}
		}

		private void Init()
		{
			// Built only once. UpdateItemDic can replace the dictionary later.
			if (mItemDic == null) 
			{
				mItemDic = new Dictionary<GameItemID, Transform> ();

				IGameItem[] tItemArr = GameMainController.SceneManagerRoot.GetComponentsInChildren<IGameItem>();
				foreach(IGameItem item in tItemArr)
				{
					if (m_MainCtrl.gameData.GetCurSceneItemFinish (item.ItemID) == false) {
						if (item.ItemID == GameItemID.Clinic_Pill) {
							mItemDic.Add (item.ItemID, item.ItemTrans.parent);
						} else {
							mItemDic.Add (item.ItemID, item.ItemTrans);
						}
					}
				}
			}

			// If several buttons share an ID, the last one found is kept.
			CCButton[] tBtnArr = GameMainController.SceneManagerRoot.GetComponentsInChildren<CCButton>();
			foreach (CCButton item in tBtnArr) {
				if (item.ButtonID == GameButtonID.Grid_Next) {
					mGrideNext = item;
				} else if (item.ButtonID == GameButtonID.Grid_Prev) {
					mGridePrev = item;
				}
			}

			if (autoPlay == true) {
				Play ();
			}
		}

		public void UpdateItemDic(Dictionary<GameItemID, Transform> pDic){

			mItemDic = pDic;
		
		}

		public void Play()
		{
			if (mPlayCoroutine != null) {
				return;
			}
			mPlayCoroutine = StartCoroutine (ShowPrompt ());
		}

		// 立刻展示
		private void RightNowPlay()
		{
			// Stopping first ensures only one cycle runs.
			Stop ();
			mPlayCoroutine = StartCoroutine (ShowPrompt (true));
		}

		//暂停
		private void Stop(bool pLoop = false)
		{
			if (mPlayCoroutine != null) {
				StopCoroutine (mPlayCoroutine);
				mPlayCoroutine = null;
			}
			if (mPromptCtrl != null) {
				mPromptCtrl.gameObject.SetActive(false);
			}
			if (pLoop) {
				Play ();
			}
		}

		private void OnClick()
		{
			Stop ();
			// A viewport y above 1 means the item is above the screen, so Prev is clicked. Below 0
			// means it is below, so Next is clicked. Either case delays the wobble by 0.3 s while
			// the grid moves.
			Vector3 tViewPos =  GameMainController.UICamera.WorldToViewportPoint(mCurTrans.position);
			float tDelay = 0;
			if (tViewPos.y > 1f && mGridePrev != null) {	
				mGridePrev.onClick(mGridePrev);
				tDelay = 0.3f;
			} else if (tViewPos.y < 0 && mGrideNext != null) {
				mGrideNext.onClick(mGrideNext);
				tDelay = 0.3f;
			}

			StartCoroutine(PlayIconAnim (tDelay));
			Play ();
		}

		private IEnumerator ShowPrompt(bool showNow = false)
		{
			if (showNow == false) {
				yield return new WaitForSeconds (Random.Range (m_MinRandomTime, m_MaxRandomTime));
			}
			// 这里一直等到已经有Item需要提示了或者超时了
			while (UpdataItemStatus () == true) 
			{
				// Outside Play status, the loop polls again every second.
				if (GameMainController.SceneStaus == SceneStatus.Play) {
					mCurTrans = randomItem;
					if (mCurTrans == null) {
						yield break;
					}
					if (mPromptCtrl == null) {
						mPromptCtrl = CCLoad.LoadResource<PromptBubbleController> ("Prompt_Popup", GameMainController.UICamera.transform);
						mPromptCtrl.onClick = OnClick;
						mPromptCtrl.gameObject.SetActive(false);
					}
					// The hinted transform must carry an Image, whose sprite the bubble copies.
					mPromptCtrl.SetSprite (mCurTrans.GetComponent<Image> ().sprite);
					mPromptCtrl.gameObject.SetActive (true);
					yield return new WaitForSeconds (mContinueTime);
					// Hides the bubble and starts a fresh delayed cycle. The coroutine stopped
					// here is this running one.
					Stop (true);
					break;
				}
				yield return new WaitForSeconds (1);
			}
		}

		private Transform randomItem{
			get { 
				if (mItemDic.Keys.Count == 0)
					return null;
				List<GameItemID> tList = new List<GameItemID> (mItemDic.Keys);
				return mItemDic[tList.GetRandomItem ()];
			}
		}

		private bool UpdataItemStatus()
		{
			// Drops items now finished. The count tested is the snapshot taken before removal, so
			// a call that removes the last items still returns true. The next call returns false.
			List<GameItemID> tList = new List<GameItemID> (mItemDic.Keys);
			foreach(GameItemID item in tList){
				if (m_MainCtrl.gameData.GetCurSceneItemFinish (item)) {
					mItemDic.Remove (item);
				}
			}
			if (tList.Count == 0)
				return false;

			return true;
		}

		private IEnumerator PlayIconAnim(float pDelatTime)
		{
			// The object is captured before the delay. Then it rotates to -10 over 0.1 s, to 10
			// over 0.2 s and back to 0 over 0.1 s, 0.4 s in all after the delay.
			if (mCurTrans != null && mCurTrans.gameObject != null) {
				GameObject tObj = mCurTrans.gameObject;
				yield return new WaitForSeconds (pDelatTime);
				CCAction.RotateToZ (tObj, -10, 0.1f, LeanTweenType.linear);
				yield return new WaitForSeconds (0.1f);
				CCAction.RotateToZ (tObj, 10, 0.2f, LeanTweenType.linear);
				yield return new WaitForSeconds (0.2f);
				CCAction.RotateToZ (tObj, 0, 0.1f, LeanTweenType.linear);
				yield return new WaitForSeconds (0.1f);
			}
		}
	}
}
