/*
 * Runs the cover page scene. On start it hides the main character and sends the keep-transition
 * signal. A coroutine clears that signal after 0.1 s and then pops in the start button once no
 * scene switch is running. After loading, the age gate popup is shown unless its record key
 * already exists. Sign-in to the game service is tried both at start and when that popup closes.
 * The store button is hidden outside test mode, and a back-scene press can dispatch a
 * session-start signal.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class GameCoverPageManager : CCSceneBase
{
    [UnityEngine.SerializeField]
    private Transform mPlayerParent;
    [UnityEngine.SerializeField]
    private GameObject mSceneTransition;
    [UnityEngine.SerializeField]
    private Animation m_StartBtnAnim;
    [UnityEngine.SerializeField]
    private Camera m_CharacterCamera;
    [Inject]
    public ShowOrHideMoreAppsSignal moreAppsSignal { get; set; }
    [UnityEngine.SerializeField]
    private CameraFlowerControl m_CameraCtrl;
    [UnityEngine.SerializeField]
    private GameObject environmentParent;
    
    [Inject]
    public GameKeepTransitionSignal m_KeepSignal { get; set; }
    
    private float tShadowOffsetY;

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    
    [Inject]
    public PsdkSessionStartSignal psdkSessionStartSignal { get; set; }

    public override void InitButton(CCButton pBtn)
    {
        base.InitButton(pBtn);
        // The store button stays visible only when GameData.TestMode is set.
        if (!GameData.TestMode && pBtn.ButtonID == GameButtonID.Store_Btn)
        {
            pBtn.gameObject.SetActive(false);
        }
    }
    
    protected override void PlayStart()
    {
        // With no previous scene, the transition overlay is shown here, and KeepSignal hides it
        // 0.1 s later under the same test.
        if (m_MainController.gameData.lastSceneId == GameSceneID.None && mSceneTransition != null)
        {
            mSceneTransition.SetActive(true);
        }

        // The scene state is set before base.PlayStart runs.
        CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.CoverPage);
        m_KeepSignal.Dispatch(true);
        base.PlayStart();

        m_CharacterManager.MainCharacter.SetActive(false);
        
        // True is sent both before and after base.PlayStart. KeepSignal sends false after 0.1 s.
        m_KeepSignal.Dispatch(true);
        StartCoroutine(KeepSignal());
        // The button starts at zero scale so it can pop in once any scene switch is over.
        m_StartBtnAnim.transform.localScale = Vector3.zero;
        OpenGameCenter();
    }

    IEnumerator KeepSignal()
    {
        yield return new WaitForSeconds(0.1f);
        m_KeepSignal.Dispatch(false);
        if (m_MainController.gameData.lastSceneId == GameSceneID.None && mSceneTransition != null)
        {
            mSceneTransition.SetActive(false);
        }
    
        LeanTween.cancel(m_StartBtnAnim.gameObject);
        // This polls once per frame until the static sceneSwitchControl is cleared.
        while (GameMainController.sceneSwitchControl != null)
        {
            yield return new WaitForEndOfFrame();
        }

        LeanTween.scale(m_StartBtnAnim.gameObject, Vector3.one, 0.8f).setEase (LeanTweenType.easeOutElastic);
        // The two waits add up to 0.8 s, the length of the scale tween, so the ping-pong starts
        // only after the pop-in ends.
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(0.3f);
        m_StartBtnAnim.GetComponent<SceneNextButton>().PlayPingpong();
    }

    protected override void PlayEnd()
    {
        // The more-apps display is turned off as the scene ends.
        moreAppsSignal.Dispatch(false);
        base.PlayEnd();
    }

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
     
        OpenAgePopup();
    }

    protected override void OnPopupClosed(string popupkey)
    {
        base.OnPopupClosed(popupkey);
        // This key must match the one passed to ShowPopup in OpenAgePopup, so sign-in is retried
        // right after the age gate closes.
        if(popupkey == "GameAgeGatePopup")
        {
            OpenGameCenter();
        }
    }

    protected override bool OnBackButtonPress()
    {
        backButtonService.DefaultBackButtonAction();
        return true;
    }

    private void LoadCharacter()
    {
		// Both characters are loaded under this transform, each with its own cover animator
		// controller.
		CCCharacterControl boy = m_CharacterManager.LoadCharacter(GameCharacterID.Boy, transform);
		boy.Animation.SetAnimatorController("boy_cover_animator");
		boy.InitShadow();
		
		CCCharacterControl girl = m_CharacterManager.LoadCharacter(GameCharacterID.Girl, transform);
		girl.Animation.SetAnimatorController("girl_cover_animator");
		girl.InitShadow();

        // Both characters share one CPAnimationData, so their requests advance the same sequence.
        // If each asks once in turn, both get the same pose.
        CPAnimationData animData = new CPAnimationData();
        
        girl.Animation.SetAnimationData(animData);
        boy.Animation.SetAnimationData(animData);
        
		girl.Animation.SwitchAnimation();
        boy.Animation.SwitchAnimation();

        // Both characters sit at the parent's origin with zero rotation and hidden shadows.
        girl.transform.localEulerAngles = Vector3.zero;
        girl.transform.localPosition = Vector3.zero;
        girl.Shadow.gameObject.SetActive(false);

        boy.transform.localEulerAngles = Vector3.zero;
        boy.transform.localPosition =  Vector3.zero;
        boy.Shadow.gameObject.SetActive(false);
    }

    void PlayCameraAnim()
    {
        StartCoroutine(PlayCamera());
    }

    IEnumerator PlayCamera()
    {
        while (true)
        {
            // Each pass waits for one camera playback to finish and then starts the next one. The
            // loop ends only when the coroutine is stopped or the object is disabled.
            yield return m_CameraCtrl.Play(string.Empty);
        }
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);

        if (button.ButtonID == GameButtonID.Store_Btn)
        {
            m_MainController.ShowPopup("CoverpageTestPopup");
        }
        
        switch (button.ButtonID)
        {
            case GameButtonID.Scene_Back:
            // The session start is dispatched only while ShouldShowSessionStart is false. Setting
            // the flag stops later back presses from sending it again.
            if (!GameData.Instance.ShouldShowSessionStart)
            {
                GameData.Instance.ShouldShowSessionStart = true;
                psdkSessionStartSignal.Dispatch();
            }
                break;
        }
    }
    
    void SetColorGray()
    {
        // Without an environment parent there is nothing to darken.
        if (environmentParent == null)
        {
            return;
        }

        //Material
        Renderer[] render_arr_temp = environmentParent.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in render_arr_temp)
        {
            // Reading render.materials gives this renderer its own material instances, and these
            // edits are assigned back below.
            Material[] mat_arr = render.materials;

            foreach (Material mat in mat_arr)
            {
                if (!mat.HasProperty ("_Color")) 
                {
                    continue;
                }

                var tempColor = mat.GetColor("_Color");
                // Every channel is scaled by 0.7 and alpha is then forced to 1. For example, (1,
                // 0.5, 0.2, 0.4) becomes (0.7, 0.35, 0.14, 1).
                var newColor = tempColor * 0.7f;
                newColor.a = 1;
                mat.SetColor ("_Color", newColor);
            }

            render.materials = mat_arr;
        }
    }
    
    void OpenAgePopup()
    {
        // The popup is skipped once the AgeGatePopupShowed key exists in m_Record.
        if (m_Record.HasKey("AgeGatePopupShowed"))
        {
            return;
        }

        m_MainController.ShowPopup("GameAgeGatePopup");
    }
    
    void OpenGameCenter()
    {
        // Sign-in needs the age gate key first. Then a stored age of 13 does not sign in, while 14
        // does.
        if (recordStateModel.HasKey("AgeGatePopupShowed"))
        {
            // Sign-in to the game service only for stored ages above 13.
            if (recordStateModel.GetInt("GameAgeKey") > 13)
            {
                m_MainController.ProcessAuthenticateGameCenter();
            }
        }
    }
}
