/*
 * Drives one dance-move button in a scrolling list. A tap selects the move, a mostly vertical drag
 * carries targetMoveObj out of the list, and a mostly horizontal drag scrolls the list by hand.
 * OnRegister caches the scale, parent, scroll rect and camera, subscribes to PartyData signals and
 * computes the lock state. The pointer and drag handlers then run in event order, and the draged
 * flag stops a drag from also counting as a tap. Locked items send taps to a rewarded ad or the
 * mini store.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale.Plugins;
using UnityEngine.EventSystems;
using TabTale;

namespace TabTale.Zenmenia
{
	public class DesignDanceSkillItemView : GameView,IPointerDownHandler,IPointerUpHandler,IBeginDragHandler,IDragHandler,IEndDragHandler{
	
		public int targetAnimIndex;
		private Vector3 recordScale;
		public GameObject targetMoveObj;
		public GameObject targetDragParent;
		private GameObject targetRecordParent;
		public GameObject selectEffectObj;
		[SerializeField]
		private bool isSelected;
		[SerializeField]
		private bool isLocked;
		public GameObject mLockekObj;
		public bool neverLocked;
		[SerializeField]
		private bool isAdvanced;
		public bool useScale = true;
		public Vector3 targetScale = Vector3.one *1.1f;
		public Vector3 offSetPos = Vector3.zero;
		private ScrollRect scrollRect;

		enum DragDirection {None,Horizontal,Vertical}

		[SerializeField]
		private DragDirection dragDir;
		private Camera uiCamera;
		[SerializeField]
		private float dragAngel = 45f;
		/// <summary>
		/// InitUiData overwrites both widths on each drag start. SetScrollData divides by their
		/// difference, so the grid must be wider than the canvas.
		/// </summary>
		private float uiCanvasScalerWith = 1366f;
		private float uiGridWith = 1366f;
		public GameObject imageShield;

		[Inject] public GameData mGameData {get;set;}
		[Inject] public SoundManager soundManager {get;set;}
		[Inject] public GameRecordStateModel recordStateModel{ get; set;}
		[Inject] public InventoryStateModel inventoryStateModel {get;set;}
		[Inject] public StoreUpdatePriceSignal refreshRvSignal {get;set;}
		[Inject] public UpdateRvButtonSignal refreshSignal {get;set;}
		[Inject] public GamePluginManager pluginManager {get;set;}
		[Inject] public StoreData storeData{get;set;}
		[Inject] public GameMainController mainController {get;set;}
		[Inject] public RequestRewardedAdsSignal requestRvSignal {get;set;}
		[Inject] public RewardedAdResultSignal rewardAdResultSignal {get;set;}
		[Inject] public TabTale.Publishing.IRewardedAds rewardedAds {get;set;}
		/// <summary>
		/// This is the PartyData singleton, separate from the injected mGameData.
		/// </summary>
		private PartyData gameData {
			get {
				return PartyData.Instance;
			}
		}
		protected override void OnRegister ()
		{
			base.OnRegister ();
			recordScale = targetMoveObj.transform.localScale;
			// Builds the per-item key; for example, index 3 turns "DanceMove_" into "DanceMove_3".
			// That key serves as the ad request key, the temp-release id and part of the
			// PlayerPrefs key.
			rvFlurryValue += targetAnimIndex.ToString ();
			tipHand = transform.parent.Find ("image_hand").gameObject;
			tipHand.SetActive (false);
			if (getFreeObj != null) {
				getFreeObj.SetActive (true);
				getFreeObj.GetComponent<Image> ().SetNativeSize ();
			}


			scrollRect = GetComponentInParent<ScrollRect> ();	
			if (scrollRect == null) {
				// Falls back to a ScrollRect found among the grandparent's children when none is
				// above this item.
				scrollRect = transform.parent.parent.GetComponentInChildren<ScrollRect> ();
			}
			uiCamera = GetComponentInParent<Camera> ();
			// Remembered so that MoveTargetObj can return the dragged object to its list slot.
			targetRecordParent = targetMoveObj.transform.parent.gameObject;
			mLockekObj.SetActive (false);
			selectEffectObj.SetActive (true);

			gameData.showSkillItemTipByDisSignal.AddListener (onShowSkillTipByDis);
			gameData.showSkillItemTipSignal.AddListener (onShowSkillItemTip);
			gameData.curDanceSkillSelectSignal.AddListener (ProcessSkillButtonClickEvent);
			refreshRvSignal.AddListener (InitLoackStatus);
			refreshSignal.AddListener (InitLoackStatus);
			InitLoackStatus ();
		}

		protected override void OnUnRegister ()
		{
			getFreeEffect = null;
			getFreeObj = null;
			getFreeEffect = null;
			gameData.curDanceSkillSelectSignal.RemoveListener (ProcessSkillButtonClickEvent);
			refreshRvSignal.RemoveListener (InitLoackStatus);
			refreshSignal.RemoveListener (InitLoackStatus);

			gameData.showSkillItemTipSignal.RemoveListener (onShowSkillItemTip);
			gameData.showSkillItemTipByDisSignal.RemoveListener (onShowSkillTipByDis);
			base.OnUnRegister ();
		}


		public void OnPointerDown(PointerEventData eventData){
			// check scalefactor
			if (gameData.ScreenUIFactor == 0) {
				CanvasScaler canvasScaler = GetComponentInParent<CanvasScaler> ();
				gameData.ScreenUIFactor = Screen.width / canvasScaler.GetComponent<RectTransform> ().GetWidth ();
			}
			// check step
			teachStep = gameData.IsTeachStep ? 0 : 1;
			gameData.IsTeachStep = false;

			// reset ui
			GetComponent<Image> ().raycastTarget = false;
			if (imageShield != null) {
				imageShield.SetActive (true);
			}

			// play sound
			CCSound.Play (GameAudioType.Button_Normal);

			// if locked
			if (isLocked) {
				return;
			}

			// if guiding
			if (guideSkill) {
				gameData.showSkillItemTipSignal.Dispatch (-1);
				recordStateModel.SetGuideFinished("fisrt_guide_danceMove");
			}
		}


		public void OnPointerUp(PointerEventData eventData){

			// reset ui
			if (imageShield != null) {
				imageShield.SetActive (false);
			}

			// return if dragged
			if (draged) {
				draged = false;
				return;
			}

			// play effect if locked
			if (isLocked) {
				// The reward listener is added only at click time. RewardResultEvent removes it
				// after the first result carrying this item's key.
				if (useRvLock && mIsRvReady) {
					// play rv 
					CCFlurry.RewardedVideosClicked(rvFlurryValue);
					// add listener for reward event
					rewardAdResultSignal.AddListener (RewardResultEvent);
					// dispatch event
					GameElementData pData = new GameElementData (GameElementType.State, rvFlurryValue, 0);
					requestRvSignal.Dispatch (pData);
				}else if (useRankLock && rankLock) {
					MiniStoreManager.MiniType = CCMiniStoreType.DanceMove;
					mainController.ShowPopup ("Panel_MiniStore", IModalMaskType.NonMasked);
					MiniStoreManager.MiniStoreType = CCStoreType.ItemMini;
				} else {
					MiniStoreManager.MiniType = CCMiniStoreType.DanceMove;
					MiniStoreManager.MiniStoreType = CCStoreType.ItemMini;
					GameMainController.Instance.ShowPopup ("Panel_MiniStore", IModalMaskType.NonMasked);
				}
				// goto store
				return;
			}

			// play skill anime
			if (!neverLocked && useRvLock) {
				PartyData.Instance.UseRvInDance = true;
			} else if(!neverLocked && !useRvLock){
				PartyData.Instance.UseIapInDance = true;
			}
			// This signal reaches ProcessSkillButtonClickEvent on every registered item, so only
			// the item whose index matches shows its selection arc.
			gameData.curDanceSkillSelectSignal.Dispatch(targetAnimIndex);
			gameData.curDanceSkillIndex = targetAnimIndex;
			gameData.CheckDanceListItemInitDisByPress (
				targetMoveObj.transform, 
				GetComponent<Image> ().sprite.texture, 
				targetAnimIndex, 
				isAdvanced);
			gameData.curDanceShowAnimSignal.Dispatch(gameData.curDanceSkillIndex);


			// reset step
			gameData.IsTeachStep = false;

			// free?
			if(neverLocked)
				CCFlurry.Count ("RV_Category_Free_Item_Clicked",new object[]{"clicked", rvFlurryValue});
		}


		public void OnBeginDrag(PointerEventData eventData){
			draged = true;
			startDragPos = eventData.position;
			startTime = Time.time;
			dragDir = DragDirection.None;
			InitUiData ();

			// if guiding
			if (guideSkill) {
				gameData.showSkillItemTipSignal.Dispatch (-1);
				recordStateModel.SetGuideFinished("fisrt_guide_danceMove");
			}

		}


		public void  OnDrag(PointerEventData eventData){
			switch (dragDir) {
			case DragDirection.None:
				var delta = eventData.position - startDragPos;
				// The direction is chosen once the pointer moves more than 2 px. A delta of (3, 5)
				// gives atan2(5, 3) ≈ 59°, above the default 45°, so the drag is vertical. A delta
				// of (5, 3) gives 31°, so it is horizontal.
				if (Vector2.SqrMagnitude (delta) > 4f) {
					float angel = Mathf.Atan2 (Mathf.Abs (delta.y), Mathf.Abs (delta.x)) * Mathf.Rad2Deg;
					dragDir = angel > dragAngel ? DragDirection.Vertical : DragDirection.Horizontal;
					// Unrestricted keeps the elastic pullback from fighting SetScrollData while it
					// moves the list. OnEndDrag restores Elastic.
					scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
					if (isLocked) {
						// Locked items can only scroll the list and never pull their figure out.
						dragDir = DragDirection.Horizontal;
					}
					if (dragDir == DragDirection.Vertical) {
						if (useScale) {
							targetMoveObj.transform.localScale = targetScale;
						}
						targetMoveObj.transform.SetParent (targetDragParent.transform);
					}
				}
				break;
			case DragDirection.Horizontal:
				SetScrollData (eventData);
				break;
			case DragDirection.Vertical:
				MoveTargetObj (eventData.position);
				break;
			}
		}



		public void OnEndDrag(PointerEventData eventData){
			if (dragDir == DragDirection.Vertical) {
				gameData.CheckDanceListItemInitDis (uiCamera, targetMoveObj.transform, 
					GetComponent<Image> ().sprite.texture, targetAnimIndex, isAdvanced);
				gameData.checkDesignDanceOverSignal.Dispatch ();
			} else if (dragDir == DragDirection.Horizontal) {
				// Flings the list with the average drag speed; for example, 300 px over 0.5 s
				// gives 600 px/s.
				scrollRect.velocity = (eventData.position - startDragPos) / (Time.time - startTime)*1f;
			}
			dragDir = DragDirection.None;
			scrollRect.movementType = ScrollRect.MovementType.Elastic;
			// Runs for every drag direction, putting targetMoveObj back in its list slot at local
			// zero.
			MoveTargetObj (eventData.position, true);
			if (useScale) {
				targetMoveObj.transform.localScale = recordScale;
			}
			gameData.showDanceStepTipSignal.Dispatch (DanceStep.DesignDance);
		}


		private void MoveTargetObj(Vector2 pScreenPos,bool pReset = false){
			// move to recordparent
			if (pReset) {
				targetMoveObj.transform.SetParent (targetRecordParent.transform);
				targetMoveObj.transform.localPosition = Vector3.zero;
				return;
			}
			// move to screen
			var pos = uiCamera.ScreenToWorldPoint (pScreenPos);
			targetMoveObj.transform.position = pos;
			// offSetPos is applied in the object's own local space, so its scale and rotation
			// change the final shift.
			targetMoveObj.transform.position = targetMoveObj.transform.TransformPoint(offSetPos);
		}

		private void SetScrollData(PointerEventData eventData){
			// Converts pointer pixels to canvas units, then to a fraction of the scrollable width.
			// With a 20 px move on a 2732 px screen, a 1366-wide canvas and a 2366-wide grid, that
			// gives 10 units / 1000 = 0.01. The value is subtracted, so dragging right moves
			// toward the start.
			var d = eventData.delta.x/Screen.width*uiCanvasScalerWith/(uiGridWith-uiCanvasScalerWith);
			scrollRect.horizontalNormalizedPosition -= d;
		}

		private void InitUiData(){
			var canvasScaler = GetComponentInParent<CanvasScaler> ();  
			var gridLayout =  GetComponentInParent<GridLayoutGroup> ();
			uiCanvasScalerWith = canvasScaler.GetComponent<RectTransform>().GetWidth();
			if (gridLayout == null) {
				gridLayout =  transform.parent.parent.GetComponentInChildren<GridLayoutGroup> ();
			}
			uiGridWith = gridLayout.GetComponent<RectTransform>().GetWidth();
		}



		void InitLoackStatus(){
			// Starts every pass from the ad-lock route, with all lock overlays hidden before they
			// are re-evaluated.
			useRvLock = true;
			useRankLock = false;
			if(mLockekObj != null)
				mLockekObj.SetActive (false);
			if (getFreeObj != null) {
				getFreeObj.SetActive (false);
			}
			if (rankLockUI != null) {
				rankLockUI.SetActive (false);
			}
			if (neverLocked) {
				isLocked = false;
				return;
			}

			// A DanceMoves purchase unlocks every item that can lock.
			isLocked = !(neverLocked) && !storeData.IsPurchased (GameProductID.DanceMoves);
			if(isLocked){
				if(useRvLock){
					if(mGameData.IsTempReleased (rvFlurryValue) == false) {
						isLocked = true;
						// A stored nonzero flag means an earlier reward unlocked this item.
						// Re-adding it to the temp-release list lets IsTempReleased pass on the
						// next check.
						if (PlayerPrefs.GetInt (GameProductID.DanceMoves.ToString () +"_" + rvFlurryValue, 0) == 0) {
							isLocked = true;
						}else {
							isLocked = false;
							mGameData.AddTempRelease (rvFlurryValue);
						}
					}else{
						isLocked = false;
					}
					if(isLocked) {
						mIsRvReady = rewardedAds.IsAdReady ();
						if(storeData.IsPurchased (GameProductID.NoAds)){
							// Owning NoAds hides the get-free badge and shows the lock icon
							// instead.
							mIsRvReady = false;
						}
						if (mLockekObj != null) {
							mLockekObj.SetActive (!mIsRvReady);
						}
						if (getFreeObj != null) {
							getFreeObj.SetActive (mIsRvReady);
						}
					}

				} else if(useRankLock)
				{
					if (rankLockUI != null) {
						rankLockUI.SetActive (rankLock);
						var spr = Resources.Load<Sprite> ("league" + rankLockLevel);
						rankLockUI.GetComponent<Image> ().sprite = spr;
						rankLockUI.GetComponent<Image> ().SetNativeSize ();
						rankLockUI.transform.localPosition = Vector3.down * 45f;
					}
					isLocked = rankLock;

				}else {
					if (mLockekObj != null) {
						mLockekObj.SetActive (true);
					}
				}
			}
		}


		void RewardResultEvent (bool pResult, GameElementData pData){
			// The result signal is shared, so results for other items' keys are ignored.
			if(pData.key != rvFlurryValue)
				return;
			
			// response result
			if (pResult) {
				if (getFreeEffect != null) {
					var effect = Instantiate (getFreeEffect) as GameObject;
					effect.transform.SetParent (transform);
					effect.transform.localPosition = Vector3.zero;
					effect.transform.localEulerAngles = Vector3.zero;
					// The spawned effect becomes a child at local zero, stretched to 160 × 130.
					effect.transform.localScale = new Vector3 (160, 130, 1);
				}
				mGameData.AddTempRelease (rvFlurryValue);
				PlayerPrefs.SetInt (GameProductID.DanceMoves.ToString () +"_" + rvFlurryValue, 1);
			}
			// refresh store button
			refreshRvSignal.Dispatch ();
			// remove listener for reward event
			rewardAdResultSignal.RemoveListener (RewardResultEvent);
		}

		void ProcessSkillButtonClickEvent(int pTargetIndex){
			isSelected = (targetAnimIndex == pTargetIndex);
			if (isSelected && !processSelectEffect) {
				StartCoroutine (ShowSelectEffect ());
			}
			processSelectEffect = isSelected;

			// Zeroing the fill on deselection also ends a running ShowSelectEffect at its next
			// loop check.
			selectEffectObj.GetComponent<Image> ().fillAmount = !processSelectEffect ? 0f : selectEffectObj.GetComponent<Image> ().fillAmount;
		}

		/// <summary>
		/// Drains the arc from full to empty over 5.5 seconds, one step per frame.
		/// </summary>
		IEnumerator ShowSelectEffect(){
			processSelectEffect = true;
			var arc = selectEffectObj.GetComponent<Image> ();
			arc.fillAmount = 1f;
			while (arc.fillAmount > 0f) {
				var fill = selectEffectObj.GetComponent<Image> ().fillAmount;
				fill -= Time.deltaTime / 5.5f;	
				fill = Mathf.Clamp(fill,0f,1f);
				selectEffectObj.GetComponent<Image> ().fillAmount = fill;
				yield return new WaitForEndOfFrame ();
			}
			processSelectEffect = false;
		}

		/// <summary>
		/// The hand is found under this item's parent. It shows only for a matching index, and any
		/// other index, such as the -1 sent on press or drag, hides it.
		/// </summary>
		private void onShowSkillItemTip(int pIndex){
			if (targetAnimIndex != pIndex) {
				tipHand.SetActive (false);
				return;
			}

			tipHand.SetActive (true);
		}

		GameObject tipHand;
		/// <summary>
		/// An item whose local x is within 50 units of the given transform asks for the tip at its
		/// own index.
		/// </summary>
		private void onShowSkillTipByDis(Transform pTrans){
			// dispatch signal if in range
			if(Mathf.Abs(transform.InverseTransformPoint(pTrans.position).x) < 50f)
				gameData.showSkillItemTipSignal.Dispatch (targetAnimIndex);
		}

		bool shouldResumeMusic;
		int teachStep;
		float startTime;
		/// <summary>
		/// Set by OnBeginDrag and cleared by the next OnPointerUp.
		/// </summary>
		bool draged;
		bool processSelectEffect;
		Vector2 startDragPos = Vector2.zero;


		// rv 
		private const string rvFlurryAvailKey = "Impression";
		private const string rvFlurryClickKye = "Clicks";

		public GameObject rankLockUI;
		public bool useRankLock;
		bool rankLock;
		public int rankLockLevel;


		public bool useRvLock;
		bool mIsRvReady;
		public GameObject getFreeObj;
		public GameObject getFreeEffect;
		/// <summary>
		/// OnRegister appends targetAnimIndex to this prefix.
		/// </summary>
		string rvFlurryValue = "DanceMove_";

		// offer
		public bool isFirstSkill;

		// guide
		bool guideSkill { get { return  recordStateModel.GetGuideEnable ("fisrt_guide_danceMove"); } }
	}
}
