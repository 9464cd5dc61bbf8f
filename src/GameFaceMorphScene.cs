/*
 * Runs the face-morph scene around the main character. Start poses the character, hides its veil
 * and wires the morph UI's item clicks to applying and saving the morph. On a first visit it also
 * starts a repeating hint at the name label. Drags that begin inside a central screen area spin
 * the character about its vertical axis. The name button opens a popup whose result comes back
 * through FaceMorphNameSignal and is saved only if the Android activity accepts it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using TabTale;

public class GameFaceMorphScene : CCSceneBase {
    
	[SerializeField] Text m_CharacterName;
	[SerializeField] SceneNextButton m_NextButton;
	Vector3 mCharacterOriginAngle;

	/// <summary>
	/// Viewport area, x from 0.1 to 0.7 and y from 0.1 to 0.9, in which a drag must start to rotate
	/// the character.
	/// </summary>
	Rect mRect = new Rect(0.1f, 0.1f, 0.6f, 0.8f);
    
	CCCharacterAnimation		mAnim;
    CCCharacterBody		m_CharacterBody;
	SkinnedMeshRenderer m_smrEyeBrow;
	SkinnedMeshRenderer m_smrEyeColor;

	[Inject]						public TabTale.Zenmenia.DragGestureSignal dragGestureSignal{ get; set; }
	[Inject]						public FaceMorphNameSignal m_NameSingal { get; set; }

    Coroutine m_GuideCoroutine;

    protected override void AddListeners ()
	{
		dragGestureSignal.AddListener (OnSceneDrag);
		m_NameSingal.AddListener (SetCharacterName);

        base.AddListeners();
	}

	protected override void RemoveListeners ()
	{
		dragGestureSignal.RemoveListener (OnSceneDrag);
		m_NameSingal.RemoveListener (SetCharacterName);

		base.RemoveListeners ();
	}

    bool mIsRoating = false;
    protected override void Start()
	{
		base.Start(); 

        InitCharacter();

        
        GetComponent<FaceMorphUIControl>().onItemClick = OnItemClick;

		m_CharacterName.text = m_GameData.CharacterName;

        if (GameMainController.Record.GetGuideEnable("first_guide_facemorph_name"))
        {
            // The guide is marked finished as soon as it starts, so it shows only on the first
            // visit.
            GameMainController.Record.SetGuideFinished("first_guide_facemorph_name");

            m_GuideCoroutine = StartCoroutine(ShowNameGuide());
        }
    }

    bool m_NextGuided = false;

    protected override void PlayEnd()
    {
        m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.Veil, true);
        mAnim.SetCrossEnable(false);

        base.PlayEnd();
    }

    void OnSceneDrag(DragGesture pDragGesture) {

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // Stops any action still running on the character so the drag takes over.
                CCAction.Stop(m_CharacterManager.MainCharacter.gameObject);

                Vector3 touchPos = Input.mousePosition;
                touchPos = GameMainController.UICamera.ScreenToViewportPoint(touchPos);
                // Once set, the flag stays true until the drag ends.
                mIsRoating = (mRect.Contains(touchPos)) || mIsRoating;
                break;
            case ContinuousGesturePhase.Updated:
                if (mIsRoating) {
                    // Turns 0.3 degrees per unit of horizontal drag, against its direction: a
                    // DeltaMove.x of 100 turns the character by -30 degrees.
                    m_CharacterManager.MainCharacter.transform.Rotate(0f, -pDragGesture.DeltaMove.x * 0.3f, 0f);
                }
                break;
            case ContinuousGesturePhase.Ended:
                mIsRoating = false;
                break;
            default:
                break;
        }

    }

    void InitCharacter() {

		m_CharacterManager.MainCharacter.SetActive (true);
		m_CharacterManager.MainCharacter.transform.localEulerAngles = new Vector3 (0, -7.7f, 0);
		mAnim = m_CharacterManager.MainCharacter.Animation;
		mAnim.SetAnimatorController ("bride_makeup_animator");
		mAnim.SetAnimationData (new FaceMorphBrideAnimData());
		mAnim.SetAutoSwithEnable (true);
		mAnim.SwitchAnimation ();
        mAnim.SetCrossEnable(true);


        // Captured after the fixed starting angle is set, so OnItemClick turns the character back
        // to that pose.
        mCharacterOriginAngle = m_CharacterManager.MainCharacter.transform.eulerAngles;
        m_CharacterManager.MainCharacter.Dress.SetObjectEnable (DressCategory.Veil, false);

        m_CharacterBody = m_CharacterManager.MainCharacter.Dress.body;

		m_smrEyeBrow = m_CharacterBody.EyeBlow.GetComponentInChildren<SkinnedMeshRenderer> ();
		m_smrEyeColor = m_CharacterBody.Eye.GetComponentInChildren<SkinnedMeshRenderer> ();
	}
    
    void OnItemClick(FaceMorphItemButton button)
    {
        m_CharacterBody.Morph(button.type, button.index);
        m_CharacterManager.SaveCharacterDress(m_CharacterManager.MainCharacter);
        // Each pick turns the character back to the starting angle over 0.3 seconds.
        LeanTween.rotate (m_CharacterManager.MainCharacter.gameObject, mCharacterOriginAngle, 0.3f);

        // The next button's show effect plays only on the first pick.
        if (!m_NextGuided)
        {
            m_NextGuided = true;
            m_NextButton.PlayShowEffect();
        }
    }
    
    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);

        if (button.ButtonID == GameButtonID.Morph_Name)
        {
            
            m_MainController.ShowPopup ("FaceMorphNamePop");

            // 引导结束
            if (m_GuideCoroutine != null)
            {
                StopCoroutine(m_GuideCoroutine);
                m_GuideCoroutine = null;

                GameMainController.Guide.Hide();
            }
        }

        if (button.ButtonID == GameButtonID.Scene_Next)
        {
            CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.Map);
            GameMainController.EnterScene(GameSceneID.Map);
        }


    }
	void SetCharacterName(string name)
	{
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        // The name is stored and displayed only when the activity's filterCharacterName returns
        // true.
        if(obj_Activity.Call<bool>("filterCharacterName", name))
        {
            m_GameData.CharacterName =name;
            m_CharacterName.text = m_GameData.CharacterName;
        }
        // Releases the Java references taken above.
        obj_Activity.Dispose();
        cls_UnityPlayer.Dispose();
	}

    IEnumerator ShowNameGuide()
    {
        yield return new WaitForSeconds(1f);

        // Loops until stopped from OnButtonClick: the hand shows for 2.5 seconds, then is hidden
        // for 5 seconds.
        while (true)
        {
            GameMainController.Guide.ShowHandClick(m_CharacterName.transform.position);
            yield return new WaitForSeconds(2.5f);
            GameMainController.Guide.Hide();
            yield return new WaitForSeconds(5f);
        }
    }
}
