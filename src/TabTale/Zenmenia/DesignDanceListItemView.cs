/*
 * Drives one slot of the dance design list and mirrors its state into PartyData's shared arrays at
 * its own targetIndex: designDanceDataArray, designDanceAdvancedArray, danceListItemPosArray and
 * listAvailableDanceItem. The slot is locked unless DanceTime is purchased or neverLocked is set.
 * PartyData signals fill, clear or select slots. Filling a slot selects it and broadcasts the
 * index, so the other slots hide their tips. In the DesignDance step a filled slot can be dragged.
 * A drag longer than 50 pixels passes the camera, index and transform to
 * PartyData.CheckChangeDanceListItemData, and the item always snaps back to its recorded parent
 * and position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.CCLogin.Common;

namespace TabTale.Zenmenia
{
    public class DesignDanceListItemView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public GameObject lockEffectObj;
        public GameObject tipEffectObj;
        public GameObject selectEffectObj;
        public GameObject deleteButton;

        /// <summary>
        /// Offset in the item's own local space, applied after it is placed under the pointer; zero
        /// keeps it centred on the touch.
        /// </summary>
        public Vector3 offsetPos = Vector3.zero;

        #region Inject

        [Inject]
        public GameData mGameData
        {
            get;
            set;
        }

        [Inject]
        public GameRecordStateModel recordStateModel
        {
            get;
            set;
        }

        [Inject]
        public InventoryStateModel inventoryStateModel
        {
            get;
            set;
        }

        [Inject]
        public StoreUpdatePriceSignal refreshRvSignal { get; set; }

        [Inject]
        public PartyStepControlSignal processDanceStepSignal
        {
            get;
            set;
        }

        [Inject]
        public GamePluginManager pluginManager
        {
            get;
            set;
        }

        [Inject]
        public StoreData storeData
        {
            get;
            set;
        }

        #endregion

        #region Game Elements

        /// <summary>
        /// Temporary parent while dragging; the item returns to targetRecordParent on drop.
        /// </summary>
        public GameObject targetDragParent;
        [SerializeField]
        private int targetIndex;
        [SerializeField]
        private bool isLocked;
        /// <summary>
        /// Overrides the purchase check so this slot is never locked.
        /// </summary>
        public bool neverLocked = false;

        private bool isTipShow;
        /// <summary>
        /// Move index held by this slot; -1 means empty.
        /// </summary>
        private int targetAnimIndex = -1;
        private PartyData gameData { get { return PartyData.Instance; } }
        /// <summary>
        /// Home parent and local position, captured at registration; MoveTargetObj restores both
        /// when a drag ends.
        /// </summary>
        private GameObject targetRecordParent;
        private Vector3 recordPos;
        public bool IsLocked
        {
            get { return isLocked; }
        }

        private Camera uiCamera;

        /// <summary>
        /// True only while the slot holds a move; drags are ignored while it is false.
        /// </summary>
        private bool isInit = false;
        #endregion

        #region Register

        protected override void OnRegister()
        {
            base.OnRegister();

            gameData.initDanceListItemSignal.AddListener(InitItemEvent);
            gameData.curDanceListSelectSignal.AddListener(ProcessDanceListItemSelectedEvent);
            gameData.curDanceListSelectByIndexSignal.AddListener(ProcessDanceListItemSelectByIndexEvent);
            gameData.setDanceItemListItemDataSignal.AddListener(ProcessDanceListItemChangeEvent);
            processDanceStepSignal.AddListener(ProcessDanceStepEvent);

            // GetComponentInParent searches this object and its ancestors, so a Camera must sit in
            // that chain; drags use it to convert screen points.
            uiCamera = GetComponentInParent<Camera>();
            tipEffectObj.SetActive(false);
            selectEffectObj.SetActive(false);
            deleteButton.SetActive(false);
            // Captured before any drag reparents the item, so these are the layout values.
            targetRecordParent = transform.parent.gameObject;
            recordPos = transform.localPosition;

            // Re-checking the lock on store price updates lets a purchase unlock the slot and add
            // it to listAvailableDanceItem.
            refreshRvSignal.AddListener(InitLoackStatus);
            InitLoackStatus();
            Init();
        }

        protected override void OnUnRegister()
        {
            gameData.initDanceListItemSignal.RemoveListener(InitItemEvent);
            gameData.curDanceListSelectSignal.RemoveListener(ProcessDanceListItemSelectedEvent);
            gameData.curDanceListSelectByIndexSignal.RemoveListener(ProcessDanceListItemSelectByIndexEvent);
            gameData.setDanceItemListItemDataSignal.RemoveListener(ProcessDanceListItemChangeEvent);

            refreshRvSignal.RemoveListener(InitLoackStatus);
            processDanceStepSignal.RemoveListener(ProcessDanceStepEvent);
            base.OnUnRegister();
        }

        #endregion



        #region Interface

        public GameObject imageShield;

        /// <summary>
        /// Outside DesignDance presses are ignored. On a locked slot a press opens the DanceTime
        /// mini store instead.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
            { return; }
            // The optional shield is shown while pressed and hidden again in OnPointerUp.
            if (imageShield != null)
                imageShield.SetActive(true);
            CCSound.Play(GameAudioType.Button_Normal);
            if (isLocked)
            {
                MiniStoreManager.MiniType = CCMiniStoreType.DanceTime;
                GameMainController.Instance.ShowPopup("Panel_MiniStore", IModalMaskType.NonMasked);
                return;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance) { return; }

            if (imageShield != null)
                imageShield.SetActive(false);
            if (isLocked)
            { return; }

        }

        /// <summary>
        /// Hides the slot's effects and moves it under targetDragParent. startDragPos is kept for
        /// the distance test in OnEndDrag.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
            { return; }
            if (isLocked || !isInit) { return; }
            tipEffectObj.SetActive(false);
            deleteButton.SetActive(false);
            selectEffectObj.SetActive(false);

            startDragPos = eventData.position;
            transform.SetParent(targetDragParent.transform);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
            { return; }
            if (isLocked || !isInit) { return; }
            MoveTargetObj(eventData.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
            { return; }
            if (isLocked || !isInit) { return; }
            // 2500 is 50 squared, so only drags longer than 50 screen pixels count. A 30×40 drag
            // gives 2500 and does not pass; a 40×40 drag gives 3200 and does.
            if (Vector2.SqrMagnitude(eventData.position - startDragPos) > 2500)
            {
                gameData.CheckChangeDanceListItemData(uiCamera, targetIndex, transform);
                gameData.checkDesignDanceOverSignal.Dispatch();
            }
            // Whatever the drop point, the item returns home. Re-applying the current selection
            // then restores the effects hidden at drag start.
            MoveTargetObj(eventData.position, true);
            ProcessDanceListItemSelectedEvent(gameData.curDanceListIndex);
        }
        #endregion

        private Vector2 startDragPos = Vector2.zero;

        /// <summary>
        /// With pReset the item snaps back to its home parent and position. Otherwise it is placed
        /// at the pointer's world point and then shifted by offsetPos.
        /// </summary>
        private void MoveTargetObj(Vector2 pScreenPos, bool pReset = false)
        {
            if (pReset)
            {
                transform.SetParent(targetRecordParent.transform);
                transform.localPosition = recordPos;
                return;
            }
            Vector3 targetPos = uiCamera.ScreenToWorldPoint(pScreenPos);
            transform.position = targetPos;
            // Position is set first because TransformPoint uses the current position; the offset
            // is measured from the pointer point.
            transform.position = transform.TransformPoint(offsetPos);
        }

        #region Event Functions

        private void Init()
        {
            // A slot holds a move index only if unlocked and filled; otherwise -1 marks it empty.
            // The move's advanced flag is kept only as long as the move is.
            gameData.designDanceDataArray[targetIndex] = !isLocked && isInit ? targetAnimIndex : -1;
            gameData.designDanceAdvancedArray[targetIndex] = !isLocked && isInit && gameData.designDanceAdvancedArray[targetIndex];
            gameData.danceListItemPosArray[targetIndex] = transform;
            // Only unlocked slots are listed. The Contains check stops duplicates, since Init runs
            // at registration and on every price refresh.
            if (!isLocked && !gameData.listAvailableDanceItem.Contains(targetIndex))
            {
                gameData.listAvailableDanceItem.Add(targetIndex);
            }
        }

        /// <summary>
        /// Acts only when the signal targets this slot. A locked slot opens the mini store and
        /// stores nothing. Otherwise it builds a sprite from the whole texture with a centred pivot
        /// and writes the move and advanced flag to the shared arrays. It then marks itself filled
        /// and selected and broadcasts its index.
        /// </summary>
        private void InitItemEvent(int pTargetIndex, Texture2D pTexture, int pAnimIndex, bool pIsAdvanced)
        {
            if (pTargetIndex != targetIndex) { return; }
            if (isLocked)
            {
                MiniStoreManager.MiniType = CCMiniStoreType.DanceTime;
                GameMainController.Instance.ShowPopup("Panel_MiniStore", IModalMaskType.NonMasked);
                return;
            }

            GetComponent<Image>().sprite = Sprite.Create(pTexture, new Rect(0, 0, pTexture.width, pTexture.height), Vector2.one * 0.5f);
            GetComponent<Image>().color = Color.white;
            GetComponent<Image>().SetNativeSize();
            targetAnimIndex = pAnimIndex;
            gameData.designDanceDataArray[targetIndex] = pAnimIndex;
            gameData.designDanceAdvancedArray[targetIndex] = pIsAdvanced;
            isInit = true;
            selectEffectObj.SetActive(true);
            deleteButton.SetActive(true);

            gameData.curDanceListIndex = targetIndex;
            // curDanceListIndex was just set to targetIndex, so the tip is shown here.
            tipEffectObj.SetActive(gameData.curDanceListIndex == targetIndex);
            gameData.curDanceListSelectByIndexSignal.Dispatch(gameData.curDanceListIndex);
        }

        /// <summary>
        /// Empty slots keep their effects as they are. A filled slot shows the tip only when
        /// selected and keeps select and delete visible.
        /// </summary>
        private void ProcessDanceListItemSelectedEvent(int pTargetIndex)
        {
            isTipShow = pTargetIndex == targetIndex;
            if (targetAnimIndex < 0) { return; }
            tipEffectObj.SetActive(isTipShow);
            deleteButton.SetActive(true);
            selectEffectObj.SetActive(true);
        }

        /// <summary>
        /// Runs in every slot for each broadcast. Only the matching slot claims curDanceListIndex;
        /// the others hide their tip, even when empty.
        /// </summary>
        private void ProcessDanceListItemSelectByIndexEvent(int pSortIndex)
        {
            bool show = pSortIndex == targetIndex;
            tipEffectObj.SetActive(show);
            if (show)
            {
                gameData.curDanceListIndex = targetIndex;
            }
        }

        /// <summary>
        /// The move index comes from designDanceDataArray, not from the signal, so the array must
        /// already hold the new value when the signal fires. A null texture or a negative index
        /// clears the slot. For example, the remove button sends (2, null), so slot 2 stores -1
        /// even if the array held 5. Otherwise the texture becomes the image and the effects show,
        /// with the tip only on the selected slot.
        /// </summary>
        private void ProcessDanceListItemChangeEvent(int pTargetIndex, Texture2D pTexture)
        {
            if (targetIndex != pTargetIndex) { return; }
            targetAnimIndex = gameData.designDanceDataArray[pTargetIndex];
            isInit = targetAnimIndex >= 0;
            if (targetAnimIndex < 0 || pTexture == null)
            {
                gameData.designDanceDataArray[pTargetIndex] = -1;
                GetComponent<Image>().sprite = null;
                GetComponent<Image>().color = Color.clear;
                selectEffectObj.SetActive(false);
                deleteButton.SetActive(false);
                tipEffectObj.SetActive(false);
                isInit = false;
                targetAnimIndex = -1;
                return;
            }
            GetComponent<Image>().sprite = Sprite.Create(pTexture, new Rect(0, 0, pTexture.width, pTexture.height), Vector2.one * 0.5f);
            GetComponent<Image>().color = Color.white;
            GetComponent<Image>().SetNativeSize();
            selectEffectObj.SetActive(true);
            deleteButton.SetActive(true);

            tipEffectObj.SetActive(gameData.curDanceListIndex == targetIndex);
        }

        /// <summary>
        /// The lock follows the DanceTime purchase unless neverLocked is set. Init then rewrites
        /// the shared data, so a locked slot has -1 stored as its move.
        /// </summary>
        private void InitLoackStatus()
        {
            isLocked = !storeData.IsPurchased(GameProductID.DanceTime);
            if (neverLocked)
            {
                isLocked = false;
            }
            lockEffectObj.SetActive(isLocked);
            Init();
        }

        /// <summary>
        /// Only filled slots react: their effects show during DesignDance and hide during
        /// PlayDance. Other steps change nothing.
        /// </summary>
        private void ProcessDanceStepEvent(DanceStep pStep)
        {
            if (isInit == false) { return; }
            bool show = gameData.curDanceListIndex == targetIndex;
            switch (pStep)
            {
                case DanceStep.DesignDance:
                    tipEffectObj.SetActive(show);
                    selectEffectObj.SetActive(true);
                    deleteButton.SetActive(true);
                    break;
                case DanceStep.PlayDance:
                    tipEffectObj.SetActive(false);
                    selectEffectObj.SetActive(false);
                    deleteButton.SetActive(false);
                    break;
            }
        }

        #endregion
    }
}
