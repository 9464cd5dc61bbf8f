/*
 * Perfume spray tool: while the button is dragged, Update fills a progress bar at 0.4 per second
 * and shows a perfume particle at a marker point each frame. Releasing after the bar is full plays
 * a perfume face animation and dispatches the next category. Releasing earlier just hides the
 * effects and reopens the eyes, and progress resets on the next drag.
 */
using System.Diagnostics.CodeAnalysis;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpaPerfumeButton : SpaDragButton
{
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
        m_Amount = 0;
        m_Progress.fillAmount = m_Amount;
        m_Progress.gameObject.SetActive(true);
        m_Shadow.SetActive(false);
        SpaData.CharacterControl.SetEyeOpenEnable(false);
        SpaData.CharacterControl.FaceToCamera();
        CCSound.Play(gameObject, GameAudioType.Spa_Perfume, true);
    }

    protected override void OnCCDragEnd (PointerEventData eventData)
    {
        base.OnCCDragEnd (eventData);
        SpaData.Particle.HidePerfume();
        m_Progress.gameObject.SetActive(false);
        m_Shadow.SetActive(true);
        CCSound.Stop(gameObject);
        // Exact comparison works because Update clamps the amount to precisely 1.
        if (m_Amount == 1.0f)
        {
            SpaData.CharacterControl.Character.Animation.SetAutoSwithEnable(true);
            SpaData.CharacterControl.SetEyeOpenEnable(true);
            SpaData.CharacterControl.Character.Animation.PlayAnimation(GameData.Instance.CA_Face_Perfume);
            m_NextSingal.Dispatch(SpaCategory.Perfume.GetNext());
        }
        else
        {
            SpaData.CharacterControl.SetEyeOpenEnable(true);

        }
    }

    #endregion


    private void Update()
    {
        if (!InDrag)
        {
            return;
        }

        UpdateParticle();

        float pre = m_Amount;
        // Starting from 0, filling takes 1 / 0.4 = 2.5 s of continuous dragging.
        m_Amount += Time.deltaTime * 0.4f;
        m_Amount = Mathf.Clamp(m_Amount, 0, 1);
        m_Progress.fillAmount = m_Amount;

        // True only on the frame the bar first reaches 1, so the face effect plays once per drag.
        if (pre < 1.0f && m_Amount == 1.0f)
        {
            SpaData.CharacterControl.PlayFaceEffect();
        }
    }

    private void UpdateParticle()
    {
        Vector3 screenPos = CCTool.GetUIToScreenPos(m_ParticlePos.position);
        SpaData.Particle.ShowPerfume(screenPos);
    }
}
