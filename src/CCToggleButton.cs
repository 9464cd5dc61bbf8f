/*
 * A CCButton whose click flips isOn and swaps the image between onSprite and offSprite at native
 * size. The override skips the base click sound and onClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCToggleButton : CCButton
{
    [SerializeField]
    public Sprite onSprite;
    [SerializeField]
    public Sprite offSprite;
	[SerializeField]
	public Image m_IconImage;

	[SerializeField]
	public bool isOn;

	protected override void Awake()
	{
		// Falls back to an Image on the same object, and sets the sprite before base.Awake so it
		// matches the serialized isOn from the start.
		if(m_IconImage == null) m_IconImage = GetComponent<Image>();
		UpdateSprite();
		base.Awake();
	}

	protected override void Start ()
	{
		base.Start();
	}

	protected override void OnButtonClick()
	{
		if(m_IconImage == null) return;

		isOn = !isOn;
		UpdateSprite();
	}


	protected virtual void UpdateSprite()
    {
        // With either sprite or the image missing, the state still flips but no image changes.
        if(onSprite == null || offSprite == null || m_IconImage == null) return;

        m_IconImage.sprite = (isOn?onSprite:offSprite);
        m_IconImage.SetNativeSize();
    }

    public void SetOn(bool enable)
    {
        isOn = enable;
        UpdateSprite();
    }
}
