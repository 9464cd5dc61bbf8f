/*
 * Drives the party entrance scene. After loading, it opens transport selection, or a limit popup
 * when the scene is locked and partyGod is false. When the selection popup closes with a transport
 * chosen, it removes the blur, plays the entrance and shows the shoot button. Shooting flashes a
 * white overlay and then opens the photo popup. Next stores the vote score and enters the Party
 * scene. Scene duration timing starts on entry and ends on a back action.
 */
using System;
using System.Collections;
using TabTale;
using UnityEngine;

public class PartyEntranceSceneManager : CCSceneBase
{
    [SerializeField]
    private RapidBlurEffect m_CameraEaffect;
    [SerializeField]
    private GameObject m_ShootButton;
    [SerializeField]
    private RectTransform m_Camera_White;
    [SerializeField]
    private PartyVoteControl m_VoteControl;
    [SerializeField]
    private SceneNextButton m_NextButton;

    PartyEntranceTransportControl m_EntranceControl;
    private bool m_InShot = false;

    protected override void SceneTimeStart()
    {
        CCFlurry.CountSceneEntry(m_SceneID);
        // The lock state is read again before building the duration key so the start key and the
        // end keys use the same value.
        m_SceneLocked = m_StoreData.IsCurSceneLock;
        CCFlurry.TimeStart(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
    }

    protected override void SceneTimeEnd()
    {

    }

    protected override void SetBackSceneFlurry()
    {
        base.SetBackSceneFlurry();
        m_SceneLocked = m_StoreData.IsCurSceneLock;
        CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
    }

    protected override void Start()
    {
        base.Start();
        // Fetched from this same GameObject; OnPopupClosed depends on it being present.
        m_EntranceControl = GetComponent<PartyEntranceTransportControl>();
        // The blur stays on behind the popups until a transport is chosen.
        m_CameraEaffect.enabled = true;
        m_ShootButton.SetActive(false);
        m_NextButton.Hide();
    }

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
        if (PartyData.Instance.partyGod)
        {
            m_MainController.ShowPopup("Transport_Select", IModalMaskType.NonMasked);
        }
        else
        {
            if (m_SceneLocked)
            {
                m_MainController.ShowPopup("PartyEnterLimitPopup");
            }
            else
            {
                m_MainController.ShowPopup("Transport_Select", IModalMaskType.NonMasked);
            }
        }
    }

    protected override void OnPopupClosed(String popupkey)
    {
        base.OnPopupClosed(popupkey);
        // After the limit popup, transport selection opens only if UltimateDance is purchased;
        // otherwise nothing further opens here.
        if (popupkey == "PartyEnterLimitPopup" && StoreData.Instance.IsPurchased(GameProductID.UltimateDance))
        {
            m_MainController.ShowPopup("Transport_Select", IModalMaskType.NonMasked);
        }
        // Closing selection with TransportType.NULL leaves the blur on and the shoot button
        // hidden.
        if (popupkey == "Transport_Select" && PartyEntranceData.Instance.transport != TransportType.NULL)
        {
            m_CameraEaffect.enabled = false;
            m_EntranceControl.Init();
            m_EntranceControl.Play();
            m_ShootButton.SetActive(true);
        }
    }

    protected override void PlayEnd()
    {
        base.PlayEnd();
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.Scene_Next:
                CCFlurry.Count("Prom_Voting_Game_V_Button_Clicked", m_VoteControl.GetFlurryStatus());
                PartyData.Instance.SetCategoryScore(PartyScoreCategory.Like, m_VoteControl.GetScore());
                GameMainController.EnterScene(GameSceneID.Party);
                break;
            case GameButtonID.Photo_Photoshot:
                // m_InShot blocks overlapping flashes until Shoot has opened the popup.
                if (!m_InShot)
                {
                    StartCoroutine(Shoot());
                }
                break;
        }
        if (button.ButtonID == GameButtonID.Scene_Back)
        {
            m_SceneLocked = m_StoreData.IsCurSceneLock;
            CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
        }
    }

    private IEnumerator Shoot()
    {
        m_InShot = true;
        Color color = Color.white;
        // The overlay goes to opaque white in 0.1 s, then back to transparent white in 0.1 s.
        LeanTween.color(m_Camera_White, color, 0.1f);
        yield return new WaitForSeconds(0.1f);
        color = new Color(1f, 1f, 1f, 0f);
        LeanTween.color(m_Camera_White, color, 0.1f);
        yield return new WaitForSeconds(0.1f);

        m_MainController.ShowPopup("entrance_shoot");
        m_InShot = false;
    }

    protected override bool OnBackButtonPress()
    {
        // While the firstguide_map_party guide flag is set, this returns true without the base
        // handling.
        if(m_Record.GetGuideEnable("firstguide_map_party"))
            return true;
        return base.OnBackButtonPress();
    }
}
