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
}
