/*
 * A hint bubble that PromptBubbleManager loads and drives. Start switches its canvas to camera
 * space using the UI camera. A click plays a sound and runs onClick unless isDestorying is set.
 * SetSprite shows the hinted item's sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

// 弹窗提示（tips）
public class PromptBubbleController : TabTale.GameView, IPointerClickHandler
{
	public Action onClick = () => {};

	[SerializeField] private GameObject m_Parent;
	[SerializeField] private Image m_ItemImage;
	[SerializeField] private GameObject m_EndPoint;

	// 正在销毁中
	private bool isDestorying = false;

	protected override void Start ()
	{
		base.Start ();
		Canvas parentCanvas = m_Parent.GetComponentInChildren<Canvas>();
		parentCanvas.renderMode = RenderMode.ScreenSpaceCamera;
		parentCanvas.worldCamera = GameMainController.UICamera;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (isDestorying) 
		{
			return;
		}
		CCSound.Play (GameAudioType.Button_Normal);
		onClick();
	}

	public void SetSprite(Sprite pSprite)
	{
		m_ItemImage.sprite = pSprite;
		// Resizes the image to the sprite's pixel size, so bubbles fit items of different sizes.
		m_ItemImage.SetNativeSize();
	}
}
