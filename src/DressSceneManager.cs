/*
 * Runs one dress-up scene for either the boy or the girl, chosen by the serialized m_SceneType.
 * Start runs InitGuide and then InitCharacter, which places the character and camera and sets the
 * camera presets. Only after that does it hand the character to the dress UI. Injected signals
 * drive the rest: drags turn the character or slide the camera vertically, pinches zoom the camera
 * along the far–near line, and dress or category changes play a reaction and reframe the camera.
 * When the progress bar finishes, the next button appears. PlayEnd stores the dress score, and the
 * next button picks the following scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using strange.extensions.signal.impl;
using TabTale.Zenmenia;

public class DressSceneManager : CCSceneBase   {

    /// <summary>
    /// Chooses the boy or girl branch in InitCharacter, Start, PlayEnd and OnButtonClick; any other
    /// value skips the branches in Start and OnButtonClick.
    /// </summary>
    [SerializeField]
    private DressType m_SceneType;

    private Transform m_MainCamera;
    /// <summary>
    /// Holds far position minus near position, so subtracting a positive multiple of it moves the
    /// camera toward the near end; ResetCameraDir recomputes it for the current category.
    /// </summary>
    private Vector3 m_CameraMoveDir;
    /// <summary>
    /// Captured in InitCharacter after the camera is placed at m_CameraFarPos, so the origin
    /// position equals the far position; the fallback branch of ResetCameraAndCharaceter tweens
    /// back to it.
    /// </summary>
    private Vector3 m_CameraOriginPos;
    private Vector3 m_CameraOriginAngles;

    /// <summary>
    /// Vertical drag range used by CheckCameraPosY. The boy branch of InitCharacter replaces it
    /// with 0.4 to 1.16.
    /// </summary>
    private float Drag_Max_Y = 1.09048f;
    private float Drag_Min_Y = 0.3f;

    /// <summary>
    /// Camera presets for the girl. The boy branch of InitCharacter overwrites Far, Near, Shoes and
    /// Tie, while Acessory and Bottom keep these values for both characters.
    /// </summary>
    private Vector3 m_CameraFarPos = new Vector3(0.22f, 1.07f, -0.08f);
    private Vector3 m_CameraNearPos = new Vector3(0.51f, 1.09048f, -1.67f);

    private Vector3 m_Camera_Pos_Shoes = new Vector3(0.51f, 0.194f, -1.553f);
    private Vector3 m_Camera_Pos_Acessory = new Vector3(0.51f, 1.09048f, -1.67f);
    private Vector3 m_Camera_Pos_Bottom = new Vector3(0.43f, 1.025f, -1.08f);
    private Vector3 m_Camera_Pos_Tie = new Vector3(0.45f,1.55f,-1.12f);
    

    /// <summary>
    /// Tested at the start of each drag or pinch; if the touch hits it, the whole gesture leaves
    /// the character and camera alone.
    /// </summary>
    [SerializeField]
    private UnityEngine.Collider m_UICollider;
    [SerializeField]
    private GameObject m_HomeButton;



    #region signal

    [Inject]
    public DragGestureSignal dragGestureSignal{get;set;}
    [Inject]
    public PinchGestureSignal pinchGestureSignal{get;set;}
    [Inject]
    public DressSceneChangeDress dressChange{get;set;}
    [Inject]
    public DressSceneCategoryBtnClick dressCategoryClick{get;set;}

    [Inject]
    public ProcessBarFinishedSignal m_ProcessFinishedSignal{get;set;}
    [SerializeField]
    private GameProcessBarManager m_ProgressBar;
    [SerializeField]
    SceneNextButton m_NextSceneButton;

    #endregion

    /// <summary>
    /// Each signal added here is removed in RemoveListeners, so the two lists must stay in step or
    /// a handler keeps firing after the scene is torn down.
    /// </summary>
    protected override void AddListeners()
    {
        base.AddListeners();
        dragGestureSignal.AddListener(OnSceneDrag);
        pinchGestureSignal.AddListener(OnScenePinch);
        dressChange.AddListener(OnDressChange);
        dressCategoryClick.AddListener(OnCategoryBtnClick);
        m_ProcessFinishedSignal.AddListener(OnProcessFinished);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        dragGestureSignal.RemoveListener(OnSceneDrag);
        pinchGestureSignal.RemoveListener(OnScenePinch);
        dressChange.RemoveListener(OnDressChange);
        dressCategoryClick.RemoveListener(OnCategoryBtnClick);
        m_ProcessFinishedSignal.RemoveListener(OnProcessFinished);
    }


	
    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
        
        // isInGuide is set by InitGuide during Start, so the hand guide only starts when the
        // dress-up first-time guide is enabled in the record.
        if (isInGuide)
        {
            StartCoroutine(ShowFirstHandGuide());
        }

    }

    private DressCategory m_CurCategory;
    private GameObject m_GuideRotate;
    private DressUIControl m_DressUIControl;
    private CCCharacterControl m_CharacterControl;
    private bool m_InFirstGuide=false;

    private bool isInGuide=false;
    private string m_GuideKey;
    
    /// <summary>
    /// While the guide is enabled, the home and next buttons are hidden. The next button only
    /// returns in OnProcessFinished, so the player must fill the progress bar to leave. m_GuideKey
    /// stays null otherwise, which makes every later comparison against the guide key false.
    /// </summary>
    private void InitGuide()
    {
        isInGuide = false;
        if (m_Record.GetGuideEnable("firstguide_map_dressup"))
        {
            m_GuideKey = "firstguide_map_dressup";
            m_HomeButton.gameObject.SetActive(false);
            isInGuide = true;
            m_NextSceneButton.Hide();
        }
    }

    private CCCharacterAnimation mAnimCtrl;
    private DressBrideAnimationData aniData;
    private Vector3 groomOriEular;
    private Vector3 brideOriEular;
    /// <summary>
    /// Prepares the character, its animation and the camera. The boy branch hides the main
    /// character and loads a separate boy character. The girl branch reuses the main character.
    /// Both store their starting Euler angles, which ResetCameraAndCharaceter tweens back to on
    /// every category change.
    /// </summary>
    protected void InitCharacter()
    {
        if (m_SceneType == DressType.Boy)
        {
            m_CharacterManager.MainCharacter.gameObject.SetActive(false);
            m_CharacterControl = m_CharacterManager.LoadCharacter(GameCharacterID.Boy, null);
            m_CharacterControl.InitShadow();
            m_CharacterControl.Shadow.OffsetY = -0.13f;

            mAnimCtrl = m_CharacterControl.Animation;
            mAnimCtrl.SetAnimatorController("boy_dress_animator");
            mAnimCtrl = m_CharacterControl.Animation;
            mAnimCtrl.SetAnimationData(new DressGroomAnimationData());
            mAnimCtrl.SetAutoSwithEnable(true);
            mAnimCtrl.SwitchAnimation();

            m_CharacterControl.transform.position = new Vector3(0.69f, -0.11f, -2.408f);
            m_CharacterControl.transform.localEulerAngles = new Vector3(-5.93f, -7.401f, 2.9f);
            m_CharacterControl.Shadow.SetScale(new Vector3(10, 1, 8));
            groomOriEular = new Vector3(-5.93f, -7.401f, 2.9f);
            // The boy stands in a different spot, so his camera presets and drag range are
            // replaced here before the camera is placed below.
            m_CameraFarPos = new Vector3(0.28f, 1.12f, 0.3f);
            m_CameraNearPos = new Vector3(0.50f, 1.16f, -1.33f);
            m_Camera_Pos_Shoes = new Vector3(0.50f, 0.40f,-1.33f);
            m_Camera_Pos_Tie = new Vector3(0.50f, 1.16f,-1.33f);
            Drag_Min_Y = 0.4f;
            Drag_Max_Y = 1.16f;
        }
        else
        {
            aniData = new DressBrideAnimationData();
            m_CharacterControl = m_CharacterManager.MainCharacter;

            mAnimCtrl = m_CharacterControl.Animation;
            mAnimCtrl.SetAnimatorController("girl_dress_animator");
            mAnimCtrl.SetAnimationData(aniData);
            mAnimCtrl.SetAutoSwithEnable(true);
            mAnimCtrl.SwitchAnimation();

            m_CharacterControl.transform.position = new Vector3(0.69f, -0.15f, -2.65f);
            m_CharacterControl.transform.localEulerAngles = new Vector3(0.00f, -7.73794f, 1.7f);
            brideOriEular = new Vector3(0.00f, -7.73794f, 1.7f);
            m_CharacterManager.MainCharacter.Shadow.OffsetY = -0.16f;
            m_CharacterControl.Shadow.SetScale(new Vector3(9,1, 9));


            if(!CCBehavior.FirstFlowFinished)
                 CCFlurry.Count("First_Time_Flow_Reached_GirlDressup");
        }

        // Runs after the branch so the camera starts at whichever far position was chosen, with a
        // 12.26593 degree pitch and facing 180 degrees around Y.
        m_MainCamera = UnityEngine.Camera.main.transform;
        UnityEngine.Camera.main.transform.position=m_CameraFarPos;
        UnityEngine.Camera.main.transform.localEulerAngles = new Vector3(12.26593f,180,0);
        m_MainCamera = UnityEngine.Camera.main.transform;
        // Uses m_CameraNearPos directly because no category is chosen yet; the first category
        // click recomputes it through GetNearPos.
        m_CameraMoveDir = m_CameraFarPos - m_CameraNearPos;
        m_CameraOriginPos = m_MainCamera.position;
        m_CameraOriginAngles = m_MainCamera.eulerAngles;
    }

    private void OnProcessFinish()
    {
    }

    /// <summary>
    /// InitCharacter must run before the UI lines below, because it fills m_CharacterControl that
    /// SetCharacter receives.
    /// </summary>
    protected override void Start()
    {
		base.Start();
        InitGuide();
        InitCharacter();

        m_DressUIControl = GetComponentInChildren<DressUIControl>();
        
        m_DressUIControl.SetCharacter(m_CharacterControl);
        FindObjectOfType<DressColorControl>().SetCharacter(m_CharacterControl);
        m_DressUIControl.InitCategory(m_SceneType);

        // The rotate arrow is parented to this object. The boy branch also sets its rotation,
        // while the girl branch keeps the rotation it loads with. A horizontal drag destroys it.
        m_GuideRotate = CCLoad.LoadGameObject("character_rotate_arrow", transform,true);

        if (m_SceneType == DressType.Boy)
        {
            m_SceneID = GameSceneID.Dress_Boy;
            m_GuideRotate.transform.position = new Vector3(0.627f,-0.114f, -2.451f);
            m_GuideRotate.transform.localEulerAngles = new Vector3(-87f, -90, 0);
        }
        else if (m_SceneType == DressType.Girl)
        {
            m_SceneID=GameSceneID.Dress_Girl;
            m_GuideRotate.transform.position = new Vector3(0.674f,-0.168f, -2.708f);
        }

    }

	
	/// <summary>
	/// The arrow may already be destroyed by a drag, so it is checked against null first. The score
	/// goes to the girl or boy style category by scene type, and anything that is not Girl counts
	/// as Boy.
	/// </summary>
	protected override void PlayEnd()
	{
		base.PlayEnd();
        if (m_GuideRotate != null)
        {
            m_GuideRotate.SetActive(false);
        }
        m_CharacterManager.MainCharacter.Shadow.OffsetY = 0.002f;
        mAnimCtrl.SetCrossEnable(false);
        if(m_SceneType == DressType.Girl)
            PartyData.Instance.SetCategoryScore(PartyScoreCategory.GirlStyle, m_DressUIControl.GetDressScore());
        else
            PartyData.Instance.SetCategoryScore(PartyScoreCategory.BoyStyle, m_DressUIControl.GetDressScore());

        // Reports 100 when the progress bar has finished; otherwise it reports the bar's current
        // StatusValue. This only happens in the guided first run.
        if(m_GuideKey == "firstguide_map_dressup")
            if(m_ProcessFinished)
                CCFlurry.Count("FirstTimeFlow_4_DU_Progress","Progress", 100);
            else
                CCFlurry.Count("FirstTimeFlow_4_DU_Progress","Progress", m_ProgressBar.StatusValue);
	}
    #region touch
        
    void OnSceneTap(TapGesture pTapGesture)
    {
        if (GameMainController.SceneStaus != SceneStatus.Play)
            return;
        if (m_MainController.IsUITouched)
            return;
       if (m_CharacterControl.PlayTouch())
           return;
    }

    private bool isUGUITouched = false;
    private bool m_IsDragRotating = false;
    /// <summary>
    /// A drag does nothing unless m_GameData.canRotate is set. The Started phase fixes the mode for
    /// the whole gesture: if the first delta is more horizontal than vertical, the character turns;
    /// otherwise the camera slides vertically.
    /// </summary>
    void OnSceneDrag(DragGesture pDragGesture)
    {
        if (!m_GameData.canRotate)
            return;

        switch ( pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                isUGUITouched = CCCollider.IsTouchCollider(GameMainController.UICamera, m_UICollider);
                // For example, a first delta of (4, 10) gives a camera drag, and one of (10, 4)
                // gives a rotation; equal magnitudes count as a camera drag.
                m_IsDragRotating =Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);

                if(m_IsDragRotating)
                {
                    CCAction.Stop(m_CharacterControl.gameObject);
                }
                if(!isUGUITouched)
                {
                    CCAction.Stop(UnityEngine.Camera.main.gameObject);
                }
                break;
            case ContinuousGesturePhase.Updated:
                if(!isUGUITouched)
                {
                    if(m_IsDragRotating)
                    {
                        if(m_GuideRotate!=null)
                        {
                            Object.Destroy(m_GuideRotate);
                        }
                        // Turns 0.3 degrees per unit of horizontal movement, opposite in sign, so
                        // DeltaMove.x of 10 turns the character -3 degrees around Y.
                        m_CharacterControl.transform.Rotate(0,-pDragGesture.DeltaMove.x * 0.3f,0);
                    }
                    else
                    {
                        DragCamera(pDragGesture.DeltaMove.y);
                    }
                }
                break;
            case ContinuousGesturePhase.Ended:
                // isUGUITouched is shared with OnScenePinch, so each gesture clears it when it
                // ends.
                isUGUITouched=false;
                break;

        }



    }
    private bool pinchEnded = false;
    /// <summary>
    /// Zooms the camera between the category's near position and the far position. Each update
    /// first asks for the camera's pitch to tween back to the origin pitch. It then steps the
    /// camera along m_CameraMoveDir, clamps each axis between the two ends, and finally applies the
    /// height limits of CheckCameraPosY.
    /// </summary>
    void OnScenePinch(PinchGesture pPinchGesture)
    {
        switch (pPinchGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                isUGUITouched = CCCollider.IsTouchCollider(GameMainController.UICamera, m_UICollider);
                if (!isUGUITouched)
	                CCAction.Stop(UnityEngine.Camera.main.gameObject);
                break;
            case ContinuousGesturePhase.Updated:

                if(!isUGUITouched )
                {
                    float y, diffY;
                    Vector3 eulerAngles = UnityEngine.Camera.main.transform.eulerAngles;
                    Vector3 cameraOriginEulerAngles = m_CameraOriginAngles;
                    y = eulerAngles.x;
                    // Any difference in pitch from the origin, however small, starts a 0.2 second
                    // linear rotation back to the origin pitch.
                    diffY = Mathf.Abs(y - cameraOriginEulerAngles.x);
                    if (diffY > 0)
                    {                        
                        CCAction.RotateToX(UnityEngine.Camera.main.gameObject, cameraOriginEulerAngles.x, 0.2f, LeanTweenType.linear);
                    }
                    Vector3 nearPos = GetNearPos();
                    Vector3 cameraLocalPosition = m_MainCamera.transform.localPosition;
                    // Subtracting far-minus-near means a positive Delta moves toward the near
                    // position. The step scales with frame time and 0.15, so Delta 10 at 0.02 s
                    // moves 0.03 of the far–near vector.
                    cameraLocalPosition -= m_CameraMoveDir * pPinchGesture.Delta*Time.deltaTime * 0.15f;
                    
                    // Clamping each axis separately keeps the camera inside the box spanned by the
                    // near and far points, even if a step would overshoot either end.
                    cameraLocalPosition.x = CheckValue(cameraLocalPosition.x, nearPos.x, m_CameraFarPos.x);
                    cameraLocalPosition.y = CheckValue(cameraLocalPosition.y, nearPos.y, m_CameraFarPos.y);
                    cameraLocalPosition.z = CheckValue(cameraLocalPosition.z, nearPos.z, m_CameraFarPos.z);

                    m_MainCamera.position = cameraLocalPosition;
                    CheckCameraPosY();
                }
                break;
            case ContinuousGesturePhase.Ended:
                isUGUITouched=false;
                pinchEnded = true;
                break;
        }
    }

    /// <summary>
    /// Clamps a value between two bounds given in either order. For example, CheckValue(5, 3, 1)
    /// swaps the bounds to min 1 and max 3 and returns 3.
    /// </summary>
    float CheckValue(float value , float boundA , float boundB)
    {
        float min;
        float max;
        if(boundA > boundB)
        {
            min = boundB;
            max = boundA;
        }
        else
        {
            min = boundA;
            max = boundB;
        }
        value = Mathf.Clamp(value, min, max);

        return value;
    }

    /// <summary>
    /// Both handlers run, but each returns at once unless the character ID matches, so only the
    /// matching one plays a reaction and reframes the camera. A character that is neither boy nor
    /// girl gets no camera reset.
    /// </summary>
    void OnDressChange(DressCategory type)
    {
        OnBrideChangeDress(type);
        OnBridegroomChangeDress(type);
        
    }

    void OnBrideChangeDress(DressCategory type)
    {
        if (m_CharacterControl.CharacterID != GameCharacterID.Girl)
        {
            return;
        }
        List<CCAnimationData> reactions = new List<CCAnimationData>
        {
            GameData.Instance.CA_Dress_Satisfy,
            GameData.Instance.CA_Dress_UnSatisfy
        };
        // One random draw decides the branch. Above 0.5, the category's own animation plays;
        // otherwise one of the two reactions plays.
        var rate = Random.value;
        // Reactions only start when the current animation name contains "sta" or "du_p". During
        // any other clip, the dress change only reframes the camera.
        if (m_CharacterControl.Animation.CurrAnimData.AnimName.Contains("sta") || m_CharacterControl.Animation.CurrAnimData.AnimName.Contains("du_p"))
        {
            switch (type)
            {
                case DressCategory.Dress:
                case DressCategory.Top:
                    if (rate > 0.5f)
                    {
                        m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_Dress_Top);
                    }
                    else
                    {
                        // Random.Range with integer bounds excludes the upper bound, so this picks
                        // index 0 or 1 of the two-item list.
                        m_CharacterControl.Animation.PlayAnimation(reactions[Random.Range(0, 2)]);
                    }
                    break;
                case DressCategory.Shoes:
                    m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_Pose_01);
                    break;
                case DressCategory.Bottom:
                    if (rate > 0.5f)
                    {
                        m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_Dress_Bottom);
                    }
                    else
                    {
                        m_CharacterControl.Animation.PlayAnimation(reactions[Random.Range(0, 2)]);
                    }
                    break;
                case DressCategory.Necklace:
                case DressCategory.Earrings:
                case DressCategory.Acessory:
                    if (rate > 0.5f)
                    {
                        m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_Dress_Jewelry);
                    }
                    else
                    {
                        m_CharacterControl.Animation.PlayAnimation(reactions[Random.Range(0, 2)]);
                    }
                    break;
                default:
                    break;
            }
        }
        // Runs whether or not a reaction played, so every dress change also reframes the camera
        // for its category.
        OnCategoryBtnClick(type);
    }

    void OnBridegroomChangeDress(DressCategory type)
    {
        if (m_CharacterControl.CharacterID != GameCharacterID.Boy)
        {
            return;
        }
        
        List<CCAnimationData> reactions = new List<CCAnimationData>
        {
            GameData.Instance.CA_DressBoy_Satisfy,
            GameData.Instance.CA_DressBoy_UnSatisfy
        };
        var rate = Random.value;
        if (m_CharacterControl.Animation.CurrAnimData.AnimName.Contains("sta") || m_CharacterControl.Animation.CurrAnimData.AnimName.Contains("du_p"))
        {
            switch (type)
            {
                case DressCategory.Suit://Tuxedo
                case DressCategory.Hair://Hair
                    if(rate > 0.5f)
                    {
                        m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_DressBoy_Top);
                    }
                    else
                    {
                        m_CharacterControl.Animation.PlayAnimation(reactions[Random.Range(0, 2)]);
                    }
                    break;
                case DressCategory.Tie:
                    if (rate > 0.5f)
                    {
                        m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_DressBoy_Top);
                    }
                    else
                    {
                        m_CharacterControl.Animation.PlayAnimation(reactions[Random.Range(0, 2)]);
                    }
                    break;
                case DressCategory.Shoes:
                    if (rate > 0.5f)
                    {
                        m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_DressBoy_Shoe);
                    }
                    else
                    {
                        m_CharacterControl.Animation.PlayAnimation(reactions[Random.Range(0, 2)]);
                    }
                    break;
            }
        }
        OnCategoryBtnClick(type);
    }

    void OnCategoryBtnClick(DressCategory type)
    {
        ResetCameraAndCharaceter(type);
    }

    /// <summary>
    /// Records the category, recomputes the zoom direction for it, and tweens the character back to
    /// its starting angles. It then moves the camera over 0.8 seconds to the preset for that
    /// category, or back to its origin position and angles for any category without a preset.
    /// </summary>
    void ResetCameraAndCharaceter(DressCategory type)
    {
        // Must be set before ResetCameraDir, because GetNearPos reads it to choose the near point.
        m_CurCategory = type;

        ResetCameraDir();
        Vector3 cameraPos = m_MainCamera.position;
        cameraPos.y =m_CharacterControl.transform.position.y;

        {
            Quaternion lookAngle = Quaternion.LookRotation(cameraPos - m_CharacterControl.transform.position);
            if (m_CharacterControl.CharacterID == GameCharacterID.Boy)
            {
                CCAction.RotateTo(m_CharacterControl.gameObject, groomOriEular, 0.8f, LeanTweenType.easeInOutQuad);
            }
            if (m_CharacterControl.CharacterID == GameCharacterID.Girl)
            {
                CCAction.RotateTo(m_CharacterControl.gameObject, brideOriEular, 0.8f, LeanTweenType.easeInOutQuad);
            }
            // For shoes, only the girl's camera also tilts, to a 9.03 degree pitch. The boy's
            // camera keeps whatever pitch it has.
            if (type == DressCategory.Shoes)
            {
                CCAction.Move(UnityEngine.Camera.main.gameObject, m_Camera_Pos_Shoes, 0.8f, LeanTweenType.easeInOutQuad);
                if (m_CharacterControl.CharacterID == GameCharacterID.Girl)
                {
                    CCAction.RotateTo(UnityEngine.Camera.main.gameObject, new Vector3(9.03f,180,0), 0.8f, LeanTweenType.easeInOutQuad);
                }
            }
            else if (type == DressCategory.Acessory || type == DressCategory.Earrings || type == DressCategory.Necklace)
            {
                CCAction.Move(UnityEngine.Camera.main.gameObject, m_Camera_Pos_Acessory, 0.8f, LeanTweenType.easeInOutQuad);
            }
            else if (type == DressCategory.Tie || type == DressCategory.Hair)
            {
                CCAction.Move(UnityEngine.Camera.main.gameObject, m_Camera_Pos_Tie, 0.8f, LeanTweenType.easeInOutQuad);
            }
            else
            {
                // Dress, Top, Bottom, Suit and any other category not named above land here,
                // restoring both position and angles; the other branches move position only.
                CCAction.Move(UnityEngine.Camera.main.gameObject, m_CameraOriginPos, 0.8f, LeanTweenType.easeInOutQuad);
                CCAction.RotateTo(UnityEngine.Camera.main.gameObject, m_CameraOriginAngles, 0.8f, LeanTweenType.easeInOutQuad);
            }
        }
    }

    void ResetCameraDir()
    {
        // Keeps pinch zoom aligned with the current framing, so after a Shoes click the pinch runs
        // between the far position and the shoes position.
        m_CameraMoveDir = m_CameraFarPos - GetNearPos();
    }

    /// <summary>
    /// Shoes and Bottom have their own near points; every other category, and the state before any
    /// click, uses m_CameraNearPos.
    /// </summary>
    Vector3 GetNearPos()
    {
        if(m_CurCategory == DressCategory.Shoes)
        {
            return m_Camera_Pos_Shoes;
        }
        if(m_CurCategory == DressCategory.Bottom)
        {
            return m_Camera_Pos_Bottom;
        }
        return m_CameraNearPos;
    }
    #endregion

    #region drag camera

    /// <summary>
    /// Moves the camera down for positive DeltaY, scaled by frame time and 0.08. DeltaY 100 at
    /// 0.016 s lowers it by 0.128, after which CheckCameraPosY clamps the result.
    /// </summary>
    void DragCamera(float DeltaY)
    {
        float y = m_MainCamera.transform.position.y;
        y -= DeltaY * Time.deltaTime * 0.08f;
        CCPosition.Set_Y(m_MainCamera.transform, y);
        CheckCameraPosY();
    }

    /// <summary>
    /// restrict the (Drag_Max_Y , Drag_Min_Y)
    /// </summary>
    void CheckCameraPosY()
    {
        float far_z = m_CameraFarPos.z;
        float k;
        {
            // k measures how far the camera has come from the far position toward m_CameraNearPos
            // along z: 0 at the far end, 1 at the near end. This uses m_CameraNearPos.z even when
            // a category has another near point, so k can stay below 1 there.
            k = (far_z - m_MainCamera.position.z) / (far_z - m_CameraNearPos.z);//斜率

            float RangY = Drag_Max_Y - Drag_Min_Y;
            {
                // With the girl's defaults, k 0 gives max 1.07 and min 1.07, which locks the
                // height. k 1 gives max 1.09048 and min 0.3. k 0.5 gives max 1.08024 and min
                // 0.685, so the allowed height widens as the camera zooms in.
                float max = Drag_Max_Y - (1 - k) * (Drag_Max_Y - m_CameraFarPos.y);

                {
                    float min = max - (RangY) * k;


                    float y = m_MainCamera.transform.position.y;
                    y = Mathf.Clamp(y, min, max);//计算高度上限\下限

                    CCPosition.Set_Y(m_MainCamera.transform, y);
                }
            }

        }
    }



    #endregion

    /// <summary>
    /// Acts only on the Scene_Next button. The girl goes to the map during the first guide;
    /// otherwise she goes to the make-up scene. The boy otherwise goes to the spa. Either character
    /// goes to the party entrance instead when the current stars exactly equal the needed count and
    /// the full version is not purchased.
    /// </summary>
    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
		if (button.ButtonID == GameButtonID.Scene_Next)
		{
			if (m_SceneType == DressType.Girl)
			{
                if(m_GuideKey == "firstguide_map_dressup")
                {
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.Map);
                    GameMainController.EnterScene(GameSceneID.Map);
                }
                else
                {
                    // Uses an equality test, so a star count above the needed count falls through
                    // to the make-up scene.
                    if(StarData.Instance.CurStar == StarData.Instance.NeedStarCount && !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
					{
                        CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneID.Dress_Girl.GetFlurrySceneName());
                        CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
                        GameMainController.EnterScene(GameSceneID.PartyEntrance);
                    }
                    else
                    {
                        CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.MakeUp);
                        GameMainController.EnterScene(GameSceneID.MakeUp);
                    }
				}
			}
			if (m_SceneType == DressType.Boy)
			{                
                if(StarData.Instance.CurStar == StarData.Instance.NeedStarCount && !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
				{
                    CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneID.Dress_Boy.GetFlurrySceneName());
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
					GameMainController.EnterScene(GameSceneID.PartyEntrance);
				}
				else
				{
					CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.Spa);
					GameMainController.EnterScene(GameSceneID.Spa);
				}
			}
		}
	}
    
    /// <summary>
    /// Clears any guide, then waits 120 seconds before the first hint. After that it repeats, for
    /// as long as the coroutine runs: hide, wait 5 seconds, show a hand tap on the next button,
    /// wait 3 seconds.
    /// </summary>
    IEnumerator ShowFirstHandGuide()
    {
        GameMainController.Guide.Hide();
        yield return new WaitForSeconds(120);
        while (true)
        {
            GameMainController.Guide.Hide();
            yield return new WaitForSeconds(5);
            GameMainController.Guide.ShowHandClick(m_NextSceneButton.transform.position);
            yield return new WaitForSeconds(3);
        }
    }

    /// <summary>
    /// Reveals the next button that InitGuide hid, and sets the flag PlayEnd reads for its
    /// analytics. In the guided run, it also marks the dress-up guide finished.
    /// </summary>
    private void OnProcessFinished()
    {
        m_NextSceneButton.Show();
        m_NextSceneButton.PlayShowEffect();
        m_ProcessFinished = true;
        if(m_GuideKey == "firstguide_map_dressup")
            GameMainController.Record.SetGuideFinished("firstguide_map_dressup");
    }

    private bool m_ProcessFinished = false;
    /// <summary>
    /// While the dress-up guide is still enabled in m_Record, returns true without running the base
    /// back-button handling.
    /// </summary>
    protected override bool OnBackButtonPress()
    {
        if (m_Record.GetGuideEnable("firstguide_map_dressup")){
            return true;
        }
            
        
        return base.OnBackButtonPress();
    }
}
