/*
 * Swaps the flower's sprite while it is dragged and restores it once the move-back finishes. On
 * every drag move, OnCloseCenter fires if the button sits within 80 units of targetPos. OnRegister
 * must run before any drag, because it caches the Image and its default sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
public class FlowerDragButton : CCDragButton {
	public Action OnCloseCenter;

	[SerializeField]
	Sprite DragSprite;

	Sprite DefaultSrite;

	public Vector2 targetPos;
	Image mImage;

	protected override void OnCCDragMove (PointerEventData eventData)
	{
		base.OnCCDragMove (eventData);
		if (CloseToCenter ()) {
			if (OnCloseCenter != null) {
				OnCloseCenter ();
			}
		}
	}


	/// <summary>
	/// Compares only the x and y of the local position with targetPos, and counts strictly under 80
	/// as close. For example, (50, 60) against (0, 0) gives about 78.1, so it returns true.
	/// </summary>
	bool CloseToCenter(){
		float distance;
		var pos = transform.localPosition;
		distance = Vector2.Distance (new Vector2 (pos.x, transform.localPosition.y), targetPos);
		if (distance < 80) {
			return true;
		}
		return false;
	}


	protected override void OnRegister ()
	{
		base.OnRegister ();
		mImage = GetComponent<Image> ();
		DefaultSrite = mImage.sprite;
	}

	// drag event
	public override void OnBeginDrag (PointerEventData eventData)
	{
		base.OnBeginDrag (eventData);
		if (DragSprite != null) {
			mImage.sprite = DragSprite;
			mImage.SetNativeSize ();
		}
	}


	public override void MoveBackFinish ()
	{
		base.MoveBackFinish ();
		mImage.sprite = DefaultSrite;
		mImage.SetNativeSize ();
	}
	public bool IsDrag{
		get{ return InDrag;}
	}
}
