/*
 * Steam tool: while dragged, it swaps to a drag sprite, loops the steam sound and shows steam
 * particles at a marker point, updating them on each drag move. Update fills the progress bar at
 * 0.4 per second only while that marker's screen point touches the face. Reaching full erases the
 * steam textures and plays the face effect, and releasing with a full bar dispatches
 * SpaCategory.Steam.
 */
using System.Diagnostics.CodeAnalysis;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpaSteamButton : SpaDragButton {

    [SerializeField]
    private Sprite m_Spirte_Normal;

    [SerializeField]
    private Sprite m_Spirte_Drag;

    [SerializeField]
    private Image m_IconImage;

    [SerializeField]
    private Image m_Progress;

    [SerializeField]
    private Transform m_ParticlePos;

    [SerializeField]
    private GameObject m_Shadow;

    private float m_Amount;

    #region implemented abstract members of CCDragButton

    protected override void OnCCDragStart (PointerEventData eventData)
    {
        base.OnCCDragStart (eventData);
        m_IconImage.sprite = m_Spirte_Drag;
        m_Amount = 0;
        m_Progress.fillAmount = m_Amount;
        m_Progress.gameObject.SetActive(true);
        BackAnimation = false;
        m_Shadow.SetActive(false);
        SpaData.CharacterControl.FaceToCamera();
        SpaData.CharacterControl.SetEyeOpenEnable(false);
        SpaData.Instance.canDrag = false;
        CCSound.Play(gameObject, GameAudioType.Spa_Steam, true);
        // Shows particles immediately instead of waiting for the first move.
        UpdateParticle();
    }

    protected override void OnCCDragMove (PointerEventData eventData)
    {
        base.OnCCDragMove (eventData);
        UpdateParticle();
    }

    protected override void OnCCDragEnd (PointerEventData eventData)
    {
        base.OnCCDragEnd (eventData);
        CCSound.Stop(gameObject);
        m_IconImage.sprite = m_Spirte_Normal;
        SpaData.Particle.HideSteam();
        m_Progress.gameObject.SetActive(false);
        SpaData.CharacterControl.SetEyeOpenEnable(true);
        SpaData.Instance.canDrag = true;
        m_Shadow.SetActive(true);
        // The exact check holds because the amount is clamped to 1; partial progress is lost
        // because the next drag resets it to 0.
        if (m_Amount == 1.0f)
        {
            m_NextSingal.Dispatch(SpaCategory.Steam);
        }
    }

    #endregion

    private void Update()
    {
        if (!InDrag)
        {
            return;
        }

        Vector3 screenPos = CCTool.GetUIToScreenPos(m_ParticlePos.transform.position);
        // Time spent off the face adds nothing, so 2.5 s of on-face dragging fills the bar from 0.
        if (SpaData.CharacterControl.IsTouchFace(screenPos))
        {
            float pre = m_Amount;
            m_Amount += Time.deltaTime * 0.4f;
            m_Amount = Mathf.Clamp(m_Amount, 0, 1);
            m_Progress.fillAmount = m_Amount;
            // Fires only on the frame the bar first becomes full.
            if (pre < 1.0f && m_Amount == 1.0f)
            {
                SpaData.CharacterControl.EraseTextures(SpaCategory.Steam);
                SpaData.CharacterControl.PlayFaceEffect();
            }
        }
    }

    private void UpdateParticle()
    {
        Vector3 screenPos = CCTool.GetUIToScreenPos(m_ParticlePos.position);
        SpaData.Particle.ShowSteam(screenPos);
    }
}
