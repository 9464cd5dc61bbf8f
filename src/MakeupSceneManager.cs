/*
 * Runs the makeup scene. On start it sets up the main character with the makeup animator and
 * animation data, hides the veil and bouquet, disables multi-touch, and initialises the makeup and
 * UI controls. On end it restores the veil, bouquet, SetCrossEnable and multi-touch settings.
 * Drags rotate the character and pinches move the camera between two fixed points; a drag that
 * begins on the UI collider does neither. Each gesture pauses the drag guide and restarts it with
 * a delay when it finishes.
 */
using UnityEngine;
using TabTale;
using System.Collections;
using TabTale.Zenmenia;
using Gato;

public class MakeupSceneManager : CCSceneBase
{
    #region Property

    protected CCCharacterControl m_Character;

    #endregion

    #region Event Handler

    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }

    [Inject]
    public PinchGestureSignal pinchGestureSignal { get; set; }

    #endregion

    #region Inspector Property

    [SerializeField]
    private MakeupGuideControl m_GuideControl;

    [SerializeField]
    private Collider m_UICollider;

    [SerializeField]
    private BoxCollider EyeLeft;
    [SerializeField]
    private BoxCollider EyeRight;

    [SerializeField]
    private GameObject m_NextSceneButton;

    #endregion

    #region Override Method
    private CCCharacterControl m_CharacterControl;
    private CCCharacterAnimation m_CharacterAnim;
     

    /// <summary>
    /// Camera positions at the two zoom limits. A pinch moves along the line between them, and each
    /// axis is clamped to their range.
    /// </summary>
    private Vector3 m_CameraNearPos = new Vector3(-0.06f, 1.14f, 0.5f);
    private Vector3 m_CameraFarPos = new Vector3(-0.1f, 1.16f, 0.74f);

    /// <summary>
    /// Multi-touch setting found at start, put back in PlayEnd.
    /// </summary>
    private bool m_RecordMultiTouchEnabled;
    #endregion 

	private MakeupControl m_MakeupControl;
    private CCCharacterBody body;
    private MakeupUIControl uiControl;
    private Camera m_MainCamera;

	protected override void AddListeners()
	{
		base.AddListeners ();
		dragGestureSignal.AddListener(OnSceneDrag);
        pinchGestureSignal.AddListener(OnScenePinch);
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners ();
		dragGestureSignal.RemoveListener(OnSceneDrag);
        pinchGestureSignal.RemoveListener(OnScenePinch);
	}

    protected override void PlayStart()
    {
        base.PlayStart();

        m_MainCamera = Camera.main;

		m_Character = m_CharacterManager.MainCharacter;

		m_RecordMultiTouchEnabled = Input.multiTouchEnabled;
        Input.multiTouchEnabled = false;

        // StartCoroutine runs InitSceneElements up to its first yield at once, so InitCharacter
        // has set m_CharacterControl before the Dress calls below use it.
        StartCoroutine(InitSceneElements());

		m_CharacterControl.Dress.SetObjectEnable(DressCategory.Veil, false);
		m_CharacterControl.Dress.SetObjectEnable(DressCategory.Bouquets, false);

        body = m_CharacterManager.MainCharacter.Dress.body;

    }

    protected override void PlayEnd()
    {
        // Rotation is reset only when the next-scene button is showing.
        if (m_NextSceneButton.activeSelf)
        {
            m_CharacterManager.MainCharacter.transform.localEulerAngles = Vector3.zero;
        }

        m_CharacterControl.Dress.SetObjectEnable(DressCategory.Veil, true);
        m_CharacterControl.Dress.SetObjectEnable(DressCategory.Bouquets, true);

        m_CharacterControl.Animation.SetCrossEnable(false);

        Input.multiTouchEnabled = m_RecordMultiTouchEnabled;

        base.PlayEnd();
    }

    /// <summary>
    /// InitControls runs a frame after InitCharacter. MakeupAnimationData.GetNextAnimData reads
    /// m_SelectedCategoryButton, which is first set during InitControls.
    /// </summary>
    private IEnumerator InitSceneElements()
	{
        InitCharacter();
        m_CharacterAnim.PlayAnimation(GameData.Instance.CA_Makeup_face_openeyes);
        yield return new WaitForEndOfFrame();
        InitControls();

        m_CharacterAnim.SwitchAnimation();
    }

	protected void InitCharacter()
	{
		m_CharacterControl = m_CharacterManager.MainCharacter;
		m_CharacterControl.Animation.SetAnimatorController("bride_makeup_animator");
		m_CharacterControl.Animation.SetCrossEnable(true);

		// Its constructor looks up MakeupUIControl on the object named SceneManager, before that
		// control's Init has selected a category.
		MakeupAnimationData animationData = new MakeupAnimationData();

		m_CharacterAnim = m_CharacterControl.Animation;
		m_CharacterAnim.SetAnimationData(animationData);

		m_CharacterControl.transform.eulerAngles = new Vector3(0f, -8f, 0f);
    }

	private void InitControls()
	{
        m_MakeupControl = GetComponentInChildren<MakeupControl>();
		m_MakeupControl.Init();

        uiControl = GetComponentInChildren<MakeupUIControl>();
        uiControl.Init();
    }

    #region Scene UI Gesture Handler
    /// <summary>
    /// Ignored while GameData.canRotate is false. A drag starting on the UI collider is flagged and
    /// never rotates. Any other drag pauses the guide and turns the character by minus half the
    /// horizontal delta per update: a delta of 20 gives -10 degrees about Y. Rotation is skipped
    /// while LeanTween moves the character.
    /// </summary>
    private void OnSceneDrag(DragGesture pDragGesture)
    {
        if (!m_GameData.canRotate)
        {
            return;
        }

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                isUGUITouched = CCCollider.IsTouchCollider(GameMainController.UICamera, m_UICollider);

                if (!isUGUITouched)
                {
                    m_GuideControl.StopDragGuide();
                }
                break;

            case ContinuousGesturePhase.Updated:
                if (!isUGUITouched && !LeanTween.isTweening(m_CharacterControl.gameObject))
                {
                    m_CharacterControl.transform.Rotate(0f, -pDragGesture.DeltaMove.x * 0.5f, 0f);
                }
                break;

            case ContinuousGesturePhase.Finished:
                isUGUITouched = false;
                m_GuideControl.PlayDragGuideWithDelay();
                break;
        }
    }

    /// <summary>
    /// Set only at drag start and cleared when a drag or pinch finishes; pinch updates also honour
    /// it.
    /// </summary>
    private bool isUGUITouched;

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
       
        // The party entrance is chosen only when the star count exactly equals the required count
        // and the full version is not purchased. Every other case goes to the hair salon.
        if (button.ButtonID == GameButtonID.Scene_Next)
        {
            if (TabTale.Zenmenia.StarData.Instance.CurStar == TabTale.Zenmenia.StarData.Instance.NeedStarCount &&
            !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
            {
                {
                    CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneID.MakeUp.GetFlurrySceneName());
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
                    GameMainController.EnterScene(GameSceneID.PartyEntrance);
                    return;
                }
            }
            else
            {
                CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.HairSalon);
                GameMainController.EnterScene(GameSceneID.HairSalon);
            }
        }
    }

    private void OnScenePinch(PinchGesture pPinchGesture)
    {
        switch (pPinchGesture.Phase)
        {
            // Stops any CCAction running on the camera before the pinch moves it.
            case ContinuousGesturePhase.Started:
                CCAction.Stop(m_MainCamera.gameObject);
                m_GuideControl.StopDragGuide();
                break;

            case ContinuousGesturePhase.Updated:
                if (!isUGUITouched)
                {
                    Vector3 cameraPosition = m_MainCamera.transform.localPosition;

                    // Steps along far minus near, (-0.04, 0.02, 0.24), scaled by Delta, frame time
                    // and 0.15. With Delta × deltaTime = 1 the step is (0.006, -0.003, -0.036),
                    // toward the near point.
                    cameraPosition -= (m_CameraFarPos - m_CameraNearPos) * pPinchGesture.Delta * Time.deltaTime * 0.15f;

                    cameraPosition.x = CheckValue(cameraPosition.x, m_CameraNearPos.x, m_CameraFarPos.x);
                    cameraPosition.y = CheckValue(cameraPosition.y, m_CameraNearPos.y, m_CameraFarPos.y);
                    cameraPosition.z = CheckValue(cameraPosition.z, m_CameraNearPos.z, m_CameraFarPos.z);

                    m_MainCamera.transform.position = cameraPosition;
                }
                break;
                
            case ContinuousGesturePhase.Finished:
                isUGUITouched = false;
                m_GuideControl.PlayDragGuideWithDelay();
                break;
        }
    }

    /// <summary>
    /// Clamps value between x and y, whichever is larger. For the x axis, limits -0.06 and -0.1
    /// give min -0.1 and max -0.06, so -0.12 becomes -0.1.
    /// </summary>
    private float CheckValue(float value, float x, float y)
    {
        float min, max;
        if (x > y)
        {
            min = y;
            max = x;
        }
        else
        {
            min = x;
            max = y;
        }

        return Mathf.Clamp(value, min, max);
    }
    #endregion
}
