using UnityEngine;
using UnityEngine.UI;
using TabTale;

public class CoverpageTestPopup : CCPopupView
{
    [SerializeField]
    private Text m_Msg;

    protected override void Start()
    {
        base.Start();

        // Shows whether the beginner guide is already skipped.
        m_Msg.text = CCBehavior.EditFlowFinished ? "新手引导： 已跳过" : "新手引导： 未跳过";
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);

        // Confirming marks the guide finished and updates the label to match.
        if (button.ButtonID == GameButtonID.Popup_Sure)
        {
            CCBehavior.SetEditGuideFinished();
            m_Msg.text = "新手引导： 已跳过";
        }
    }
}
