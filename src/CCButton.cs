/*
 * Turns UI pointer events into a scale-up press effect, a click sound, and calls to the onClick
 * and onPress listeners, while m_Enable is set. Pointer down and up both go through OnButtonPress,
 * which scales from the size saved in Awake. They then call empty virtual hooks, which run even
 * while the button is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

public class CCButton : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	protected Vector3 _localScale;
	[SerializeField]
	private GameButtonID m_ButtonID;
	public GameButtonID ButtonID
	{
		get { return m_ButtonID; }
		set { m_ButtonID = value; }
	}

	public System.Action<CCButton> onClick = t=>{};
	public System.Action<CCButton, bool> onPress = (button, press)=>{};

	[SerializeField]
	protected GameAudioType m_SoundType = GameAudioType.Button_Normal;

	public bool PressAnimation = true;

	[SerializeField]
	protected bool m_Enable = true;

	protected override void Awake()
	{
		base.Awake();
		// Saving the base scale keeps press scaling from compounding: a base of 2 gives 2.2 while
		// pressed and 2 again on release.
		_localScale = transform.localScale;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (!m_Enable) return;
		OnButtonClick();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		OnButtonPress(true);
		OnButtonPressDown(eventData);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		OnButtonPress(false);
		OnButtonPressUp(eventData);
	}

	protected virtual void OnButtonPress(bool press)
	{
		if (!m_Enable) return;
		// With PressAnimation off, onPress listeners are not notified either, not just the scale.
		if (!PressAnimation) return;
		float scale = press ? 1.1f : 1f;
		transform.localScale = _localScale * scale;
		onPress(this, press);
	}

	protected virtual void OnButtonClick()
	{
		CCSound.Play(m_SoundType);
		onClick(this);
	}

	public void SetEnable(bool enable)
	{
		m_Enable = enable;
	}

	public virtual void OnButtonPressDown(PointerEventData eventData)
	{

	}

	public virtual void OnButtonPressUp(PointerEventData eventData)
	{
	}
}
