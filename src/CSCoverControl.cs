/*
 * Shows the chosen cover photo and its caption, driven by two injected signals. The show signal
 * carries a bool that swaps between the selected cover with its text and the normal background.
 * The selection signal carries a CoverPhotoID that picks the matching sprites by index and then
 * copies the photo's texture onto the background mesh material. Listeners are attached in
 * AddListeners and detached in RemoveListeners as matching pairs.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;

/// <summary>
/// True shows the selected cover and text, and false shows the normal background.
/// </summary>
public class CSCoverShowSingal : Signal<bool>{}

public class CSCoverControl : GameView
{
    [SerializeField] Sprite[] m_PhotoCoverArray;
    [SerializeField] Sprite[] m_CoverText;
    [SerializeField] GameObject m_Nomal_Bg;
    [SerializeField] Image m_SelectedCover;
    [SerializeField] Image m_SelectedText;
    [SerializeField] MeshRenderer m_BgMeshRenderer;

    [Inject]
    public CSCoverShowSingal m_CoverShowSingal { get; set; }
    [Inject]
    public CSStartSelectedSingal m_SelectedSingal { get; set; }

	protected override void AddListeners()
	{
		base.AddListeners();
        m_CoverShowSingal.AddListener(SetCoverEnable);
        m_SelectedSingal.AddListener(SetPhotoCover);
	}
	
	protected override void RemoveListeners()
	{
		base.RemoveListeners();
        m_CoverShowSingal.RemoveListener(SetCoverEnable);
        m_SelectedSingal.RemoveListener(SetPhotoCover);
	}
    
	protected override void Start()
	{
		base.Start();
	}

    public void SetCoverEnable(bool enable)
    {
        // Only the cover and text images are null-checked, so m_Nomal_Bg must always be assigned.
        if (m_SelectedCover != null)
        {
            m_SelectedCover.gameObject.SetActive(enable);
        }
        if (m_SelectedText != null)
        {
            m_SelectedText.gameObject.SetActive(enable);
        }

        m_Nomal_Bg.SetActive(!enable);
    }

    void SetPhotoCover(CoverPhotoID ID)
    {
        // IDs 01, 02 and 03 map to array slots 0, 1 and 2. Any other ID leaves the sprites as they
        // were, but the current texture is still reapplied below.
        switch (ID) 
        {
            case CoverPhotoID.CS_Cover_01:
            {
                m_SelectedCover.sprite = m_PhotoCoverArray[0];
                m_SelectedText.sprite = m_CoverText[0];
            }
                break;
            case CoverPhotoID.CS_Cover_02:
            {
                m_SelectedCover.sprite = m_PhotoCoverArray[1];
                m_SelectedText.sprite = m_CoverText[1];
            }
                break;
            case CoverPhotoID.CS_Cover_03: 
            {
                m_SelectedCover.sprite = m_PhotoCoverArray[2];
                m_SelectedText.sprite = m_CoverText[2];
            }
                break;
        }


        // Renderer.material gives this renderer its own material instance, so the texture change
        // does not reach other renderers sharing the asset.
        m_BgMeshRenderer.material.SetTexture ("_MainTex", m_SelectedCover.sprite.texture);
    }
}
