using System;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class CSResultItem : CCButton
{
    [SerializeField] CoverPhotoID m_PhotoID;

    [SerializeField] GameObject m_Selected;
    [SerializeField] GameObject m_Normal;
    [SerializeField] Image m_Photo;

	/// <summary>
	/// Starts as an empty handler so clicks with no subscriber do not throw.
	/// </summary>
	public Action<CSResultItem> onPhotoClick = obj => { };

    public CoverPhotoID PhotoID
    {
        get { return m_PhotoID; }
    }
	
    public void SetSprite(Sprite _sprite)
    {
        m_Photo.sprite = _sprite;
    }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        onPhotoClick(this);
    }

    /// <summary>
    /// Exactly one of the selected and normal visuals is active at a time.
    /// </summary>
    public void SetSelected(bool enable)
    {
        m_Selected.SetActive(enable);
        m_Normal.SetActive(!enable);
    }

    // Slides the item a little to the right in 0.2 s, the popup's wait before the glows.
    public void HideRight()
    {
        CCAction.MoveLocalX(gameObject, transform.localPosition.x + 100f, 0.2f, LeanTweenType.linear);
    }

    int m_SiblingIndex;

    // Draws the item above its siblings while it flashes, then puts it back in its place.
    public void SetHighLayer(bool enable)
    {
        if (enable)
        {
            m_SiblingIndex = transform.GetSiblingIndex();
            transform.SetAsLastSibling();
        }
        else
        {
            transform.SetSiblingIndex(m_SiblingIndex);
        }
    }
}
