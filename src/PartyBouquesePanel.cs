/*
 * Slides a floor panel holding a draggable flower into view and loops a hand guide until the
 * flower is dragged near its target. Awake parks the panel at y -250, disables the button and
 * hooks its close-center callback. ShowFlower raises the panel and then enables the button. From
 * then on, Update starts or stops the guide depending on whether a drag is in progress.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PartyBouquesePanel : GameView {

	[SerializeField]
	GameObject floorPanel;
	[SerializeField]
	GameObject flower;
	[SerializeField]
	FlowerDragButton flowerButton;

	// guide
	[SerializeField]
	Sprite[] guideHandSprite;
	[SerializeField]
	float animSpeed;
	[SerializeField]
	Image guideHand;
	[SerializeField]
	GameObject guideTarge;
	[SerializeField]
	Vector3 targetPos;
	Coroutine guideCoroutine;
	
	[Inject]
	public GameMainController mainControl {get;set;}

	public Action OnCloseCenter;

	protected override void Awake(){
		CCPosition.SetLocal_Y (floorPanel.transform, -250f);
		flowerButton.enabled = false;
		flowerButton.OnCloseCenter = OnDrageCloseCenter;
		// The first guide starts with no delay. Once a drag stops the guide, ControlGuide raises
		// the delay to 3 seconds.
		guideInterval = 0f;
		guideHand.gameObject.SetActive (false);
		flowerButton.targetPos = targetPos;
		base.Awake ();
	}

	public void ShowFlower(){
		StartCoroutine (ShowFlowerAnim ());
	}

	IEnumerator  ShowFlowerAnim(){
		// set scale
		transform.localScale = Vector3.one;
		yield return new WaitForEndOfFrame ();
		LeanTween.moveLocalY(floorPanel,0,0.4f);
		yield return new WaitForSeconds (0.4f);
		// --------- DelayEnd
		flowerButton.enabled = true;
	}

	void Update(){
		if (!flowerButton.enabled) {
			return;
		}
		if (flowerButton.IsDrag) {
			ControlGuide (false);
		} else {
			ControlGuide (true);
		}
	}

	void OnDrageCloseCenter() {
		LeanTween.moveLocalY (floorPanel, -250f, 0.3f);
		flower.SetActive (false);
		GameMainController.Instance.SetTouchEnable (true);
		if (OnCloseCenter != null) {
			OnCloseCenter ();
			// Cleared after the call, so further close-center hits during the same drag do not run
			// the caller's handler again.
			OnCloseCenter = null;
		}
	}

	/// <summary>
	/// Each pass steps the hand through its frames at animSpeed frames per second, so 4 frames at
	/// speed 8 take 0.5 s. It then tweens the marker from the flower to targetPos over 1 s.
	/// </summary>
	IEnumerator ShowGuide(){
		while (true) {
			// set cnt
			yield return new WaitForSeconds(guideInterval);
			// swtich on 
			guideHand.gameObject.SetActive(true);
			guideHand.sprite = guideHandSprite [0];
			guideTarge.transform.position = flower.transform.position;
			for (int i = 0; i < guideHandSprite.Length; i++) {
				guideHand.sprite = guideHandSprite [i];
				yield return new WaitForSeconds (1f / animSpeed);
			}
			LeanTween.moveLocal (guideTarge.gameObject,targetPos,1f);
			yield return new WaitForSeconds (1f);
		}
	}

	/// <summary>
	/// guideCoroutine doubles as the running flag, so at most one guide loop runs at a time.
	/// </summary>
	void ControlGuide(bool show){
		if (show) {
			if (guideCoroutine == null) {
				guideCoroutine = StartCoroutine (ShowGuide ());
			}
		} else {
			if (guideCoroutine != null) {
				StopCoroutine (guideCoroutine);
				guideCoroutine = null;
				guideInterval = 3f;
				guideHand.gameObject.SetActive (false);
			}
		}
	}

	float guideInterval;
}
