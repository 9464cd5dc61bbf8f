/*
 * Daily gift popup that records that it was shown, hides the later button and centres the go
 * button while the first guide step is enabled, and keeps a static canGoMain flag other code can
 * read after it closes.
 */
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class DailyGiftPopupView : CCPopupView
{
    [Inject]
    public GameRecordStateModel m_Record { get; set; }

    [SerializeField]
    private GameObject m_LaterBtn;
    [SerializeField]
    private GameObject m_GoBtn;
    [SerializeField]
    private GameObject m_FirstText;
    [SerializeField]
    private GameObject m_NormalText;

    public static bool canGoMain;

    protected override void Start()
    {
        base.Start();
        DailySceneLockData.Instance.SetPopShowed();

        if (GameData.Instance.recordStateModel.GetGuideEnable("first_guide_step_003"))
        {
            m_LaterBtn.SetActive(false);
            m_GoBtn.transform.SetLocal_X(0);
        }

        // Starts true only while the first flow is unfinished; the sure button then sets it true,
        // while close leaves Start's value.
        canGoMain = !CCBehavior.FirstFlowFinished;
        popupkey = "DailyGiftCard";
    }

    protected override void OnButtonClick(CCButton button)
    {
        GameButtonID id = button.ButtonID;
        if (id == GameButtonID.Popup_Sure)
        {
            canGoMain = true;
            ClosePopup();
        }
        else if (id == GameButtonID.Popup_Close)
        {
            ClosePopup();
        }
    }
}
