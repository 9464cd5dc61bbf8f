/*
 * Popup shown when the player lacks gold. It wires every child button to its click handler, gives
 * the Popup_Sure button a particle effect and sound, and logs its appearance. Only the first click
 * is handled. When the close finishes, OnDelayClose either opens the mini store, if Popup_False
 * was chosen, or logs a plain close.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class UnEnoughGoldPopup : CCPopupView {

    private bool mBtnClick;
    private bool mGoContest;
    private bool mShowMinistore;

    protected override void Init()
    {
        CCButton[] buttons = transform.GetComponentsInChildren<CCButton>();

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].onClick = OnButtonClick;

            if (buttons[i].ButtonID == GameButtonID.Popup_Sure){
                GameObject particle = CCLoad.LoadGameObject("particle_getfree", buttons[i].transform);
                // The scale is set per axis, so the effect is stretched to a wide, flat shape.
                particle.transform.localScale = new Vector3(120, 70, 0);

                CCSound.Play(GameAudioType.Button_Open);
            }
        }

        CCSound.Play(GameAudioType.Button_Normal);
        CCFlurry.CountWithLuanchInfo("Not_Enough_Coins_PopUp",
            "Scene", CCFlurry.SceneName(GameData.Instance.CurSceneID));
    }

    protected override void OnButtonClick(CCButton button)
    {
        // Later clicks are ignored, so the close cannot be started twice.
        if (mBtnClick) { return; }
        mBtnClick = true;

        switch (button.ButtonID)
        {
            case GameButtonID.Popup_Sure:
                ClosePopup();
                mGoContest = true;
                break;

            case GameButtonID.Popup_False:
                ClosePopup();
                mShowMinistore = true;         
                break;

            default:
                base.OnButtonClick(button);
                break;
        }
    }

    public override void OnDelayClose()
    {
        base.OnDelayClose();
        // Without the Popup_False choice, the close event is logged instead and no store opens.
        if (mShowMinistore){
            CCFlurry.CountWithLuanchInfo("Not_Enough_Coins_PopUp_GetNow",
                "Scene", CCFlurry.SceneName(GameData.Instance.CurSceneID));
            m_MainCtrl.ShowPopup("Panel_MiniStore", IModalMaskType.NonMasked);
        }else{
            CCFlurry.CountWithLuanchInfo("Not_Enough_Coins_PopUp_Close",
                "Scene", CCFlurry.SceneName(GameData.Instance.CurSceneID));
        }
    }
}
