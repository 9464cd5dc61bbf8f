/*
 * Runs an age picker as a looping wheel of text items. InitAgeItems builds one item per age with a
 * "--" placeholder centered, and drags, item clicks and arrow buttons move every item together.
 * CheckoutItemPos wraps items that pass either end to the other side. Clicks, arrows and flings
 * move dragRolerTrans off center, and Update eases it back to zero while shifting the items by the
 * same amount, so the item it sat on lands in the center. SetCurAge reads the centered item's age,
 * and OK stores it in the record model before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine.EventSystems;

public class GameAgeGateManagerView : CCPopupView
{
	public int minAge = 0;
	public int maxAge = 99;
	public int curAge = 26;
	public GameObject scaleParent;
	public GameObject scrollRect;
	public GameObject itemPrefab;

	Transform itemUIParent;
	Camera uiCamera;

	public float itemSizeY = 60;
	/// <summary>
	/// This is half the wheel's height plus one item; an item whose local y passes it either way is
	/// moved by totalLengthY to the opposite end.
	/// </summary>
	float limitPosY;
	float totalLengthY;

	List<GameObject> ageGateItemList = new List<GameObject>();
	/// <summary>
	/// This marker is placed off center and eased back to zero in Update, and the items follow its
	/// movement.
	/// </summary>
	public Transform dragRolerTrans;

	public float clickScrollSpeed = 15;
	public float dragScrollSpeed = 15;

	public GameObject disableOkButton;
	public GameObject imageBgUI;


	bool isDragItems = false;
	bool clickToScrollItems = false;
	bool dragToScrollitems = false;

	/// <summary>
	/// This holds the last pointer screen position, so onDragEvent moves the items by the per-event
	/// difference only.
	/// </summary>
	Vector3 recrodPos = Vector2.zero;


	Vector2 startDragPos = Vector3.zero;
	float dragEndSpeed = 0;
	float startTime;
	float distance;
	public float dragFactor = 10;

	[Inject]
	public GameRecordStateModel recordStateModel{ set; get; }

	private bool setDefaultAge = false;

	protected override void AddListeners()
	{
		base.AddListeners();
	}

	protected override void RemoveListeners()
	{
		// Removes the four item listeners and three background listeners that InitAgeItems and
		// Start added.
		for (int i = 0; i < ageGateItemList.Count; i++)
		{
			ageGateItemList[i].GetComponent<GameAgeGateDragView>().onClickSignal.RemoveListener(onClickEvent);
			ageGateItemList[i].GetComponent<GameAgeGateDragView>().onBeginDragSignal.RemoveListener(onBeginDragEvent);
			ageGateItemList[i].GetComponent<GameAgeGateDragView>().onDragSignal.RemoveListener(onDragEvent);
			ageGateItemList[i].GetComponent<GameAgeGateDragView>().onEndDragSignal.RemoveListener(onEndDragEvent);
		}
		imageBgUI.GetComponent<GameAgeGateDragView>().onBeginDragSignal.RemoveListener(onBeginDragEvent);
		imageBgUI.GetComponent<GameAgeGateDragView>().onDragSignal.RemoveListener(onDragEvent);
		imageBgUI.GetComponent<GameAgeGateDragView>().onEndDragSignal.RemoveListener(onEndDragEvent);
		base.RemoveListeners();
	}


	protected override void Start()
	{
		base.Start();

		if (scaleParent == null)
		{
			scaleParent = gameObject;
		}

		itemUIParent = scrollRect.transform;
		InitAgeItems();
		uiCamera = GameObject.Find("DialogCanvas Camera").GetComponent<Camera>();

		imageBgUI.GetComponent<GameAgeGateDragView>().onBeginDragSignal.AddListener(onBeginDragEvent);
		imageBgUI.GetComponent<GameAgeGateDragView>().onDragSignal.AddListener(onDragEvent);
		imageBgUI.GetComponent<GameAgeGateDragView>().onEndDragSignal.AddListener(onEndDragEvent);

		CCFlurry.Count("Age_Gate_Impression");
	}

	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick(button);
		switch (button.ButtonID)
		{
			case GameButtonID.AgeArrowUp:
				onClickArrawButton(true);
				break;
			case GameButtonID.AgeArrowDown:
				onClickArrawButton(false);
				break;
			case GameButtonID.AgeGateOK:
				onClickOkButton();
				break;
		}
	}

	void InitAgeItems()
	{
		int targetAge = curAge;
		curAge = -1;
		for (int i = minAge; i <= maxAge; i++)
		{
			int age = i;
			GameObject ageGateItem = Instantiate(itemPrefab);
			ageGateItem.name = itemPrefab.name + "_" + age.ToString();
			ageGateItem.transform.SetParent(itemUIParent);
			ageGateItem.transform.localScale = Vector3.one;
			ageGateItem.GetComponent<RectTransform>().SetHeight(itemSizeY);
			ageGateItemList.Add(ageGateItem);

			//设置位置
			ageGateItem.transform.localPosition = Vector3.up * itemSizeY * (targetAge - ageGateItemList.Count + 1);
			// limitPosY and totalLengthY are still zero here, so this call only sets scale and
			// colour; the loop after them applies the wrapping.
			CheckoutItemPos(ageGateItem);

			Text ageText = ageGateItem.GetComponentInChildren<Text>();
			ageText.text = age.ToString();

			// Item k sits at itemSizeY times (targetAge - k), so with minAge 0 the item made when
			// i reaches targetAge is at y 0. That item becomes the "--" placeholder with age -1,
			// and i is decremented so the real targetAge gets the next item.
			if (!setDefaultAge && i == targetAge)
			{
				age = -1;
				ageText.text = "--";
				i--;
				setDefaultAge = true;
			}

			ageGateItem.GetComponent<GameAgeGateDragView>().targetAge = age;
			ageGateItem.GetComponent<GameAgeGateDragView>().onClickSignal.AddListener(onClickEvent);
			ageGateItem.GetComponent<GameAgeGateDragView>().onBeginDragSignal.AddListener(onBeginDragEvent);
			ageGateItem.GetComponent<GameAgeGateDragView>().onDragSignal.AddListener(onDragEvent);
			ageGateItem.GetComponent<GameAgeGateDragView>().onEndDragSignal.AddListener(onEndDragEvent);


			// Creation stops after the first age above 80, whose label reads "80+". With the
			// defaults minAge 0 and curAge 26, the wheel holds ages 0 to 81 plus the placeholder,
			// 83 items.
			if (i > 80)
			{
				ageText.text = "80+";
				break;
			}
		}
		// With 83 items of height 60 this gives a limit of 2550 and a wrap length of 4981.
		limitPosY = (ageGateItemList.Count + 2) * itemSizeY / 2.0f;
		totalLengthY = ageGateItemList.Count * itemSizeY + 1;

		dragRolerTrans.localPosition = Vector3.zero;

		SetCurAge();
		for (int i = 0; i < ageGateItemList.Count; i++)
		{
			CheckoutItemPos(ageGateItemList[i]);
		}
	}

	void Update()
	{
		if (clickToScrollItems)
		{
			Vector3 beginDargPos = dragRolerTrans.position;

			// The marker is lerped by a per-frame factor, then snapped once within 0.05 of zero so
			// the motion ends exactly centered.
			dragRolerTrans.localPosition = Vector3.Lerp(dragRolerTrans.localPosition, Vector3.zero, Time.deltaTime * clickScrollSpeed);

			if (Mathf.Abs(dragRolerTrans.localPosition.y) < 0.05f)
			{
				dragRolerTrans.localPosition = Vector3.zero;
				clickToScrollItems = false;
			}

			// The marker's world movement this frame is applied to every item, so the item the
			// marker sat on reaches the center together with it.
			float offsetY = dragRolerTrans.position.y - beginDargPos.y;
			for (int i = 0; i < ageGateItemList.Count; i++)
			{
				ageGateItemList[i].transform.position += Vector3.up * offsetY;
				CheckoutItemPos(ageGateItemList[i]);
			}
			SetCurAge();
		}

		if (dragToScrollitems)
		{
			Vector3 beginDargPos = dragRolerTrans.position;

			dragRolerTrans.localPosition = Vector3.Lerp(dragRolerTrans.localPosition, Vector3.zero, Time.deltaTime * dragScrollSpeed);

			if (Mathf.Abs(dragRolerTrans.localPosition.y) < 0.05f)
			{
				dragRolerTrans.localPosition = Vector3.zero;
				dragToScrollitems = false;
			}


			float offsetY = dragRolerTrans.position.y - beginDargPos.y;
			for (int i = 0; i < ageGateItemList.Count; i++)
			{
				ageGateItemList[i].transform.position += Vector3.up * offsetY;
				CheckoutItemPos(ageGateItemList[i]);
			}
			SetCurAge();
		}
	}

	void onClickEvent(GameObject pSelectItem)
	{
		dragToScrollitems = false;

		if (pSelectItem.transform.localPosition.y == 0)
		{
			clickToScrollItems = false;
		}
		else
		{
			clickToScrollItems = true;
		}
		// Update then carries the clicked item to the center; an item already at local y 0 starts
		// no scroll.
		dragRolerTrans.position = pSelectItem.transform.position;

	}

	void onBeginDragEvent(PointerEventData eventData)
	{
		dragToScrollitems = false;

		isDragItems = true;
		recrodPos = eventData.position;
		startDragPos = eventData.position;
		startTime = Time.time;

		clickToScrollItems = false;
	}

	void onDragEvent(PointerEventData eventData)
	{
		Vector3 preDragPos = uiCamera.ScreenToWorldPoint(recrodPos);
		Vector3 curDragPos = uiCamera.ScreenToWorldPoint(eventData.position);

		Vector3 offset = Vector3.up * (curDragPos.y - preDragPos.y);
		for (int i = 0; i < ageGateItemList.Count; i++)
		{
			ageGateItemList[i].transform.position += offset;
			CheckoutItemPos(ageGateItemList[i]);
			SetItemScaleAndColor(ageGateItemList[i]);
		}
		recrodPos = eventData.position;
	}

	void onEndDragEvent(PointerEventData eventData)
	{
		isDragItems = false;
		// Flings the marker by the last frame's vertical pointer delta times dragFactor, e.g. a
		// delta of 3 with factor 10 puts it 30 units below center. It is then snapped to the
		// nearest item so the wheel stops on a whole item.
		dragEndSpeed = eventData.delta.y * dragFactor;

		// set position
		Vector3 targetPos = Vector3.down * dragEndSpeed;

		dragRolerTrans.localPosition = targetPos;

		float distance = float.MaxValue;
		Transform targetTrans = null;
		for (int i = 0; i < ageGateItemList.Count; i++)
		{
			float itemDis = Mathf.Abs(ageGateItemList[i].transform.position.y - dragRolerTrans.position.y);
			if (itemDis < distance)
			{
				distance = itemDis;
				targetTrans = ageGateItemList[i].transform;
			}
		}
		dragRolerTrans.position = targetTrans.position;
		dragToScrollitems = true;
	}

	//检测是否需要移动age item
	void CheckoutItemPos(GameObject pItem)
	{
		// An item pushed past the bottom limit jumps to the top and one past the top limit jumps
		// to the bottom, keeping the wheel endless.
		Vector3 tempPos = pItem.transform.localPosition;

		// item 上滑动
		if (tempPos.y < -limitPosY)
		{
			pItem.transform.localPosition += Vector3.up * totalLengthY;
		}
		// item 下滑动
		else if (pItem.transform.localPosition.y > limitPosY)
		{
			pItem.transform.localPosition -= Vector3.up * totalLengthY;
		}

		//计算缩放和颜色
		SetItemScaleAndColor(pItem);
	}

	void SetItemScaleAndColor(GameObject pItem)
	{
		//计算缩放和颜色
		Vector3 endScale = Vector3.one * 1.2f;
		Vector3 normalScale = Vector3.one;
		// The factor is 0 at the center and 1 from one item away on; e.g. an item 30 units off
		// with itemSizeY 60 gets factor 0.5, scale 1.1 and a colour halfway between the highlight
		// and white.
		float factor = Mathf.Clamp(Mathf.Abs(pItem.transform.localPosition.y) / itemSizeY, 0, 1);
		Vector3 resultScale = endScale - (endScale - normalScale) * factor;
		pItem.GetComponentInChildren<Text>().transform.localScale = resultScale;

		Color endColor = new Color32(103, 31, 88, 255);
		Color normalColor = Color.white;
		Color resultColor = endColor - (endColor - normalColor) * factor;
		pItem.GetComponentInChildren<Text>().color = resultColor;
	}

	// 中间的age
	void SetCurAge()
	{
		float distance = float.MaxValue;
		GameObject targetItem = null;
		for (int i = 0; i < ageGateItemList.Count; i++)
		{
			float itemDis = Mathf.Abs(ageGateItemList[i].transform.localPosition.y);
			if (itemDis < distance)
			{
				distance = itemDis;
				targetItem = ageGateItemList[i];
			}
		}

		if (targetItem == null)
		{
			return;
		}
		curAge = targetItem.GetComponent<GameAgeGateDragView>().targetAge;
		// The disabled OK cover stays shown while the "--" placeholder is centered.
		disableOkButton.SetActive(curAge < 0);
	}

	void onClickArrawButton(bool pIsUp)
	{
		// Moving the marker one item down makes Update move all items up one slot, bringing the
		// item below the center into it.
		Vector3 offset = pIsUp ? Vector3.down * itemSizeY : Vector3.up * itemSizeY;
		dragRolerTrans.localPosition += offset;
		dragToScrollitems = false;
		clickToScrollItems = true;
	}

	void onClickOkButton()
	{
		recordStateModel.SetData ("GameAgeKey", curAge);
		recordStateModel.SetData ("AgeGatePopupShowed", "AgeGatePopupShowed");
		ClosePopup();
	}



	protected override void PlayEnd()
	{
		itemPrefab = null;
		scrollRect = null;
		scaleParent = null;
		base.PlayEnd();
	}


	protected override bool OnBackButtonPress()
	{
		// The back button saves and closes only when the centered age is above 13, and reports the
		// press as handled only then.
		if (curAge > 13)
		{
			onClickOkButton();
			return true;
		}
		else
		{
			return false;
		}
	}
}
